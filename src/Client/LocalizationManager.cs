/*
 * Switches the Unity Localization selected locale between English and Russian by locale code, and
 * reports whether Russian is active.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace Client
{
    public class LocalizationManager : MonoBehaviour
    {
        public bool IsRussian()
        {
            // Compares the code exactly, so a regional code such as "ru-RU" is not treated as
            // Russian.
            return LocalizationSettings.SelectedLocale.Identifier.Code == "ru";
        }

        public void SetEnglish()
        {
            SetLocale("en");
        }

        public void SetRussian()
        {
            SetLocale("ru");
        }

        private void SetLocale(string code)
        {
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale(code);
            Debug.Log($"[LocalizationManager] Locale set to {code}");
        }
    }
}
