using Microsoft.Win32;

namespace Talmevik.Common.Ultility
{
    /// <summary>
    /// Settings kept under HKEY_CURRENT_USER\Software\Talmevik\{section}.
    /// </summary>
    public static class RegistryHelper
    {
        private const string RootKey = @"Software\Talmevik\";

        public static void SaveSettingAsObject(string section, string key, object value)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RootKey + section))
            {
                rk.SetValue(key, value);
            }
        }

        /// <summary>
        /// Returns defaultValue when the section or the value does not exist.
        /// </summary>
        public static object GetSettingAsObject(string section, string key, object defaultValue)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RootKey + section))
            {
                return rk == null ? defaultValue : rk.GetValue(key, defaultValue);
            }
        }
    }
}
