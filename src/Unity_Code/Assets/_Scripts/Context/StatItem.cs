/*
 * A stat goal with a progress value and per-language names.
 */
using System.Collections.Generic;

public class StatItem
{
	public string type;
	public string subType;
	public int goalValue;
	public int level;
	public Dictionary<string, TranslatedString> translates;
	public float Value;
	public bool isShown;

	public bool isDone {
		get { return Value >= goalValue; }
	}

	public string GetTranslate(string lang)
	{
		TranslatedString translated;
		// Unknown languages fall back to the "en" entry, which must exist or the indexer throws
		// KeyNotFoundException.
		if(!translates.TryGetValue(lang, out translated)) {
			translated = translates["en"];
		}
		return translated.name;
	}
}
