using System;
using System.Configuration;
using System.Linq;
using EDefterCom;

namespace ErpHost
{
    /// <summary>
    /// Opens the e-ledger window as the ERP does through COM: fills ConnectionParameters from
    /// App.config, each argument Name=Value overriding the entry of the same name, and calls
    /// OpenEDefterWindow, which returns when the window closes.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var values = args.Select(a => a.Split(new[] { '=' }, 2)).Where(a => a.Length == 2).ToDictionary(a => a[0], a => a[1]);
            var parameters = new ConnectionParameters();
            foreach (var property in typeof(ConnectionParameters).GetProperties())
            {
                if (!values.TryGetValue(property.Name, out var value)) value = ConfigurationManager.AppSettings[property.Name];
                if (value != null) property.SetValue(parameters, Convert.ChangeType(value, property.PropertyType));
            }
            new EDefter().OpenEDefterWindow(parameters);
        }
    }
}
