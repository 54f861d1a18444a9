using System;
using UnityEngine;

namespace DockStation
{
    /// <summary>
    /// Параметры сборки. Значение ключа берётся из переменной окружения с его именем.
    /// </summary>
    public static class PreBuildConfig
    {
        public enum KEYS
        {
            LINK_ACCOUNT_PAGE,
            AD_ID_ADMOB_BANNER,
            AD_ID_ADMOB_INTERSTITIAL,
            AD_INTERSTITIAL_FREQUENCY,
            AD_BANNER_POSITION
        }

        public static string GetParameter(KEYS key, UnityEngine.Object sender, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(key.ToString());

            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        /// <summary>
        /// Шаг перед сборкой: параметры сборки применяются ко всем модулям сцены.
        /// </summary>
        public static void OnPreprocessBuild()
        {
            foreach (Module module in Resources.FindObjectsOfTypeAll<Module>())
            {
                if (!string.IsNullOrEmpty(module.gameObject.scene.name))
                    module.UpdateParameters();
            }
        }
    }
}
