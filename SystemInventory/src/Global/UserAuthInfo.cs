using Microsoft.Win32;

namespace Global
{
    public static class UserAuthInfo
    {
        /// <summary>
        /// Reads Login and Password under HKCU\Software\{Manufacturer}\{product}; values that are
        /// not there leave the arguments as they are.
        /// </summary>
        public static void GetAuthInfoFromRegistry(string product, ref string login, ref string pass)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey($@"Software\{Config.BuildInfo.Manufacturer}\{product}"))
            {
                login = key?.GetValue("Login") as string ?? login;
                pass = key?.GetValue("Password") as string ?? pass;
            }
        }
    }
}
