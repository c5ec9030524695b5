/*
 * One row of a production summary. It holds a description with a display order, a pack count with
 * an optional percentage, and a count for each pack kind.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;

    public sealed class ProductionSummaryDTO : TransferObject
    {
        #region Properties

        public int DisplayOrder { get; set; }

        public string Description { get; set; }

        public int NumberOfPacks { get; set; }

        /// <summary>
        /// Nullable, so a row can leave it unset. It is not computed here from NumberOfPacks.
        /// </summary>
        public decimal? Percentage { get; set; }

        public int TraySet { get; set; }

        public int SoftPack { get; set; }

        public int InstrumentPack { get; set; }

        public int WardPack { get; set; }

        public int Single { get; set; }

        public int Scope { get; set; }

        public int LimitedUseItem { get; set; }

        #endregion
    }
}
