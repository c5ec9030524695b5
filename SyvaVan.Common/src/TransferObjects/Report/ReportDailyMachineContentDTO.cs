/*
 * One content entry of a daily machine report row, held in ReportDailyMachineDTO.ContentList, with
 * its codes, lot, quantity, state text and TrackedEntityTypeEnum type.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDailyMachineContentDTO : TransferObject
    {
        #region Properties

        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String Description { get; set; }
        public String LotNumber { get; set; }
		public Int64 Quantity { get; set; }
        public String State { get; set; }
        public TrackedEntityTypeEnum Type { get; set; }

        #endregion Properties
    }
}
