using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Enums;

namespace EDefterForms
{
    public partial class EDefterForm
    {
        /// <summary>
        /// Runs on the worker thread of CreateBackgroundWorker, so it touches no control. The
        /// grouping is the same call createLedgerByOrderNoToolStripMenuItem_Click makes.
        /// </summary>
        private List<GroupedData> GetGroupData(NEdefter filter)
        {
            var bformMas = Service.GetBFormMas();
            return Service.GetGroupedData(filter.AyKodu, filter.YilKodu, bformMas.FISCALYEARSTART);
        }

        /// <summary>
        /// Runs on the UI thread. When the grouping gives more parts than the highest existing
        /// part, the user may continue from the next part number, as in the order-number path.
        /// </summary>
        private void ProcessGroupedData(List<GroupedData> groupedData, int year)
        {
            if (groupedData == null || groupedData.Count == 0) return;
            var existingDefters = Service.CheckForExistingDefters(new NEdefter
            {
                YilKodu = year,
                AyKodu = SelectedMonth,
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            });
            if (existingDefters == null || !existingDefters.Any()) return;
            var defterGroups = Service.GroupDefterData(groupedData, PartDates);
            var maxPartNumber = existingDefters.Max(t => t.Part);
            if (defterGroups.Count <= maxPartNumber) return;
            var result = MessageBox.Show(string.Format(Properties.Resources.PartialPartWarning, defterGroups.Count, maxPartNumber), Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            if (result == DialogResult.OK)
            {
                PartialPartCount = maxPartNumber + 1;
                PartialDefterGroups = defterGroups;
            }
        }
    }
}
