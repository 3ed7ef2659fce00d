using System;
using System.Globalization;
using Android.Content;

namespace Fluid.Android
{
    /// <summary>
    /// Typed access to shared preferences; each Set is written at once. A date is kept as
    /// round-trip text, and a missing one reads as DateTime.MinValue.
    /// </summary>
    public class AndroidPreferences
    {
        private readonly ISharedPreferences _preferences;

        public AndroidPreferences(ISharedPreferences preferences)
        {
            _preferences = preferences;
        }

        public string GetString(string key, string defaultValue = null) => _preferences.GetString(key, defaultValue);

        public void SetString(string key, string value) => _preferences.Edit().PutString(key, value).Apply();

        public bool GetBool(string key, bool defaultValue = false) => _preferences.GetBoolean(key, defaultValue);

        public void SetBool(string key, bool value) => _preferences.Edit().PutBoolean(key, value).Apply();

        public DateTime GetDateTime(string key)
        {
            var text = GetString(key);
            return text == null ? DateTime.MinValue : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public void SetDateTime(string key, DateTime value) => SetString(key, value.ToString("o", CultureInfo.InvariantCulture));
    }
}
