/*
 * Picks the UI language from the device's system language: English, Chinese and Japanese get their
 * own localization name and font, and any other language falls back to English. The font is
 * switched by setting the replacement of the shared DefaultFont prefab's UIFont, so labels using
 * DefaultFont draw with the chosen font.
 */
using UnityEngine;

namespace Calnevan.HitTower.Engine
{
    public class LanguageManager
    {
        public LanguageManager()
        {
        }

        public static void SetGameLanguage ()
        {
            // Set default language (English)
            // if current language is Chinese or Japanese, change to corresponding language.
            SystemLanguage systemLang = Application.systemLanguage;
            // Only SystemLanguage.Chinese matches here; the separate ChineseSimplified and
            // ChineseTraditional values fall to the English default.
            switch (systemLang) {
            case SystemLanguage.English:
                Localization.language = "English";
                Resources.Load<GameObject> ("Prefab/DefaultFont").GetComponent<UIFont> ().replacement = Resources.Load<GameObject> ("Prefab/EnglishFont").GetComponent<UIFont> ();
                break;
            case SystemLanguage.Chinese:
                Localization.language = "Chinese";
                Resources.Load<GameObject> ("Prefab/DefaultFont").GetComponent<UIFont> ().replacement = Resources.Load<GameObject> ("Prefab/ChineseFont").GetComponent<UIFont> ();
                break;
            case SystemLanguage.Japanese:
                Localization.language = "Japanese";
                Resources.Load<GameObject> ("Prefab/DefaultFont").GetComponent<UIFont> ().replacement = Resources.Load<GameObject> ("Prefab/JapaneseFont").GetComponent<UIFont> ();
                break;
            default:
                Localization.language = "English";
                Resources.Load<GameObject> ("Prefab/DefaultFont").GetComponent<UIFont> ().replacement = Resources.Load<GameObject> ("Prefab/EnglishFont").GetComponent<UIFont> ();
                break;
            }

        }
    }
}
