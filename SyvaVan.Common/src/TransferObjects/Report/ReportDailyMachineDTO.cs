/*
 * One machine cycle row of the daily machine report, with the machine, cycle, program, load and
 * unload details, and its contents in ContentList.
 */
using Agatha.Common;
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDailyMachineDTO : TransferObject
    {
        #region Properties

        public String MachineName { get; set; }
        public Int64 CycleNumber { get; set; }
        public Boolean IsExtraProcess { get; set; }
        public String ProgramTypeName { get; set; }
        public String LoadOperatorName { get; set; }
        /// <summary>
        /// Only LoadDate is nullable, so an unset UnloadDate reads DateTime.MinValue.
        /// </summary>
        public Nullable<DateTime> LoadDate { get; set; }
        public String UnloadOperatorName { get; set; }
        public DateTime UnloadDate { get; set; }
        public IList<ReportDailyMachineContentDTO> ContentList { get; set; }

        #endregion Properties
    }
}
