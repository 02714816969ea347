using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;

namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// Switches the UI language: each language is a ResourceDictionary Lang/&lt;name&gt;.xaml
    /// holding the texts and layout numbers, and the choice is kept in the UsedLang setting.
    /// </summary>
    public static class ChangeLang
    {
        private static ResourceDictionary current;
        private static string currentLang;

        public static void UseSavedLang()
        {
            Load(GetLang());
        }

        public static string GetLang()
        {
            return Properties.Settings.Default.UsedLang;
        }

        /// <summary>
        /// Loads the language, saves the choice and then tells the screens with "DoLangChange".
        /// </summary>
        public static void DoChangeLang(string lang)
        {
            Load(lang);
            Properties.Settings.Default.UsedLang = lang;
            Properties.Settings.Default.Save();
            Messenger.Default.Send<string>(lang, "DoLangChange");
        }

        /// <summary>
        /// Loads the language unless it is already the one loaded (every GoldIcon asks again).
        /// </summary>
        private static void Load(string lang)
        {
            if (current != null && lang == currentLang)
                return;
            ResourceDictionary dictionary = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/WinPadTrainingApp;component/Lang/" + lang + ".xaml")
            };
            var merged = Application.Current.Resources.MergedDictionaries;
            if (current != null)
                merged.Remove(current);
            merged.Add(dictionary);
            current = dictionary;
            currentLang = lang;
        }
    }
}
