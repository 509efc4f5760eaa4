// Stand-in for NNativeUtil, the window-message channel to the "Wings" web host (EphesusWeb) that the e-ledger window
// uses only when it runs inside that host (ConnectionParams.FromWings). The host can't be had here; this stand-in
// does what the host does with a webActionDownload: it hands the file to the desktop shell to open.
using System.Diagnostics;

namespace EDefterForms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class NNativeUtil
    {
        public enum WEBACTIONTYPE
        {
            webActionDownload
        }

        public static void SendWindowMessage(WEBACTIONTYPE action, string path, string arg1, string arg2, string arg3)
        {
            if (action == WEBACTIONTYPE.webActionDownload)
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
