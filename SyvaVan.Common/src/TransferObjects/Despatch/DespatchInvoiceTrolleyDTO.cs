/*
 * Holds a trolley's weights and content counts for despatch invoicing and derives totals from
 * them. TotalWeight and MaximumTotalWeight add the trolley's own weight to the content weight or
 * the content limit, counting a missing value as zero. AnyMissingWeight compares two counts, and
 * Clone copies the stored values.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    public sealed class DespatchInvoiceTrolleyDTO : TransferObject, ICloneable
    {
        #region [+Basic Properties]
        public string Code { get; set; }

        public string Description { get; set; }

        public decimal? TrolleyWeight { get; set; }

        public decimal  ContentWeight { get; set; }

        public int ContentCount { get; set; }

        public int ContentCountWithWeight { get; set; }

        public Guid TransferPointId { get; set; }

        public decimal? MaximumContentWeight { get; set; }

        public string TrolleyWeightMessage { get; set; }

        /// <summary>
        /// Example: TrolleyWeight null and ContentWeight 12.5 give 12.5, while TrolleyWeight 8
        /// gives 20.5.
        /// </summary>
        public decimal TotalWeight 
        {
             get {
                return (this.TrolleyWeight.GetValueOrDefault() + ContentWeight);
            }
        }

        /// <summary>
        /// True when fewer contents carry a weight than there are contents. For example, 4 weighed
        /// out of 5 gives true, and 5 out of 5 gives false.
        /// </summary>
        public bool AnyMissingWeight 
        {
            get{
                return (ContentCountWithWeight < ContentCount);
            }
        }

        /// <summary>
        /// A null TrolleyWeight or MaximumContentWeight counts as zero, so with both unset this
        /// returns 0.
        /// </summary>
        public decimal MaximumTotalWeight 
        {
             get {
                return TrolleyWeight.GetValueOrDefault() + MaximumContentWeight.GetValueOrDefault();
            }
        }

        public Guid PrintGroupId { get; set; }
        #endregion

        #region [+Cloning]
        /// <summary>
        /// Copies the stored properties apart from MaximumContentWeight and TrolleyWeightMessage,
        /// which are null in the copy. The derived totals are recomputed from the copied values.
        /// </summary>
        public object Clone()
        {
            return new DespatchInvoiceTrolleyDTO
                       {
                           Id = this.Id,
                           Code = this.Code,
                           Description = this.Description,
                           TrolleyWeight = this.TrolleyWeight,
                           ContentWeight = this.ContentWeight,
                           ContentCount = this.ContentCount,
                           ContentCountWithWeight = this.ContentCountWithWeight,
                           TransferPointId = this.TransferPointId,
                           PrintGroupId = this.PrintGroupId
                       };
        }
        #endregion
    }
}
