using Microsoft.Win32;

namespace EDefterLib.utils
{
    /// <summary>
    /// Keeps the folder the ledger files are saved to in the current user's registry
    /// (HKCU\Software\Dorlevel\EDefter, value EDefterPath).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class NRegUtil
    {
        private const string KeyPath = @"Software\Dorlevel\EDefter";

        /// <summary>An empty string when no folder has been chosen yet.</summary>
        public static string GetSavePath()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyPath))
                return key?.GetValue(Constants.EDefterPathRegistryKey) as string ?? string.Empty;
        }

        public static void SetSavePath(string path)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
                key.SetValue(Constants.EDefterPathRegistryKey, path ?? string.Empty);
        }
    }
}
