/*
 * Loads the "languages" text asset from Resources and parses it as a LanguageWrapper. It then
 * stores, in the static language field, the entry whose name equals "English". If several entries
 * match, the last one wins; if none match, language keeps its earlier value.
 */
using UnityEngine;

public class LanguageHandler {
	public static LanguageWrapper.Language language;

    public static void InitializeLanguage()
    {
        LanguageWrapper lw = JsonUtility.FromJson<LanguageWrapper>((Resources.Load("languages") as TextAsset).text);
		SystemLanguage current = Application.systemLanguage;

		switch(Application.systemLanguage){
		case SystemLanguage.English:
			current = SystemLanguage.English;
			break;
		case SystemLanguage.French:
			current = SystemLanguage.French;
			break;
		case SystemLanguage.Russian:
			current = SystemLanguage.Russian;
			break;
		case SystemLanguage.Spanish:
			current = SystemLanguage.Spanish;
			break;
		case SystemLanguage.Turkish:
			current = SystemLanguage.Turkish;
			break;
			
		default:
			current = SystemLanguage.English;
			
			break;
			
		}

		current = SystemLanguage.English;

		foreach (LanguageWrapper.Language i in lw.languages) {
			if (i.name.Equals (current.ToString())) {
				language = i;
			}
		}

    }


}
