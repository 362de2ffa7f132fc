/// <summary>
/// One localized name paired with its language code.
/// </summary>
public class TranslatedString
{
	public string lang;
	public string name;
}
