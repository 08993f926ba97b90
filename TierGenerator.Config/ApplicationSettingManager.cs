/*
 * Exposes the application's appSettings entries in two ways: ApplicationSettingManager copies them
 * once into a static dictionary when the type initializes, while ApplicationSettingHandler reads
 * the live configuration on every call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace TierGenerator.Config
{
    class ApplicationSettingManager
    {
        #region Fields
        private static DateTime loadDate;

        private static IDictionary<string, string> settings = new Dictionary<string, string>();  
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Declared after settings, so the dictionary already exists when this initializer runs the
        /// constructor and LoadSettings fills it.
        /// </summary>
        private static readonly ApplicationSettingManager _instance = new ApplicationSettingManager();

        private ApplicationSettingManager()
        {
            LoadSettings();
        }
        #endregion Constructor

        #region Methods
        public static void LoadSettings()
        {
            System.Collections.Specialized.NameValueCollection appSettings = ConfigurationSettings.AppSettings;

            foreach (string key in appSettings.AllKeys)
            {
                // Add throws on a key already present, so a second call to LoadSettings fails on
                // the first repeated key.
                settings.Add(key, appSettings.Get(key));
            }
            loadDate = DateTime.Now;
        }
        internal static string GetSettingByKeyName(string key)
        {
            string result;
            // A missing key yields an empty string rather than null.
            if (!settings.TryGetValue(key, out result))
                result = String.Empty;
            return result;
        }
        #endregion Methods
    }

    public class ApplicationSettingHandler
    {
        private ApplicationSettingHandler()
        {

        }
        /// <summary>
        /// 取得該Setting內的值
        /// </summary>
        /// <param name="key">key 值</param>
        /// <returns>value</returns>
        public static string GetApplicationSetting(string key)
        {
            // Unlike the cached manager, a missing key here yields null.
            return ConfigurationManager.AppSettings[key];

        }
    }

}
