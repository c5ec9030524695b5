/*
 * A trolley on a transfer, with a code, description, optional weights and a weight message.
 * MaximumTotalWeight is derived from the weights.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferPrintTrolleyDTO : TransferObject
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal? TrolleyWeight { get; set; }
        public decimal? MaximumContentWeight { get; set; }
        /// <summary>
        /// Null weights count as zero. A trolley weight of 40 with no content limit gives 40, and
        /// 40 plus 120 gives 160.
        /// </summary>
        public decimal MaximumTotalWeight { get { return TrolleyWeight.GetValueOrDefault() + MaximumContentWeight.GetValueOrDefault(); } }
        public string TrolleyWeightMessage { get; set; }
    }
}
