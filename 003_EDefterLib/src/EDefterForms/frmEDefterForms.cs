/*
 * Supplies the running program's icon and a dialog that shows validation result text in a
 * scrolling multiline box.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace EDefterForms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class FormUtils
    {
        #region API

        [DllImport("shell32.dll", EntryPoint = "ExtractAssociatedIcon")]
        private static extern IntPtr ExtractAssociatedIcon(IntPtr hInst, StringBuilder lpIconPath, out ushort lpiIcon);

        #endregion
        public static Icon GetAssociatedIcon()
        {
            // Module zero of the current process is its main executable, so this is the icon
            // Windows associates with that file.
            return Icon.ExtractAssociatedIcon(System.Diagnostics.Process.GetCurrentProcess().Modules[0].FileName);
        }
    }


    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class NValidationDialog : Form
    {
        public NValidationDialog(string results)
        {
            Icon = FormUtils.GetAssociatedIcon();
            InitializeComponent();
            // The text box exists only after InitializeComponent, so the text is set after that
            // call.
            txtErrorDetail.Text = results;
        }
    }
}
