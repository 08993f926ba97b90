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
        private static readonly ApplicationSettingManager _instance = new ApplicationSettingManager();

        private ApplicationSettingManager()
        {
            LoadSettings();
        }
        #endregion Constructor

        #region Methods
        public static void LoadSettings()
        {
            System.Collections.Specialized.NameValueCollection iconfig = ConfigurationSettings.AppSettings;
            string key;

            foreach (string keyWithStup in iconfig.AllKeys)
            {
                 key = keyWithStup;
                        settings.Add(key, iconfig.Get(key));
            }
            loadDate = DateTime.Now;
        }
        internal static string GetSettingByKeyName(string key)
        {
            string result;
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
            return ConfigurationManager.AppSettings[key];

        }
    }

}
