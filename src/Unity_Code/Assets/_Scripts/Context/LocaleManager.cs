/// <summary>
/// Lazily created singleton holding the current language code, "en" by default.
/// </summary>
public class LocaleManager
{
	private static LocaleManager instance;
	public static LocaleManager Instance {
		get {
			if(instance == null) {
				instance = new LocaleManager();
			}
			return instance;
		}
	}

	public string currentLanguage = "en";
}
