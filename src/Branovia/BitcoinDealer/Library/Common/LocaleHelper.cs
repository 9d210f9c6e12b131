/*
 * Serves the game's texts by key from the strings file of the chosen locale (Locale/<key>.json
 * beside the program); the choice is kept between runs. An unknown key is shown as it is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class LocaleHelper
    {
        private const string LocalePref = "LocaleHelper_locale";
        private static readonly string[] LocaleKeys = { "en", "ru" };

        private string _localeKey;
        private Dictionary<string, string> _texts;

        public LocaleHelper()
        {
            SetLocale(PlayerPrefs.GetString(LocalePref, LocaleKeys[0]));
        }

        public string GetText(string key)
        {
            string text;
            return _texts.TryGetValue(key, out text) ? text : key;
        }

        public string GetCurrentLocaleKey()
        {
            return _localeKey;
        }

        public string GetNextLocaleKey()
        {
            return LocaleKeys[(Array.IndexOf(LocaleKeys, _localeKey) + 1) % LocaleKeys.Length];
        }

        public void SetLocale(string localeKey)
        {
            if (Array.IndexOf(LocaleKeys, localeKey) < 0)
                localeKey = LocaleKeys[0];
            _localeKey = localeKey;
            _texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Locale", localeKey + ".json")));
            PlayerPrefs.SetString(LocalePref, localeKey);
        }
    }
}
