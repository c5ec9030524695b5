/*
 * Carries the data for printing a soft pack's labels: the pack's codes, lot and description, where
 * and by whom it was made, the current provider, how many of each label type to print, weight
 * details and the nested item lines.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class SoftPackLabelDTO : TransferObject
    {
        public Int32 Quantity { get; set; }
        public String TransferPointName { get; set; }
        public DateTime? CreationDate { get; set; }
        public String OperatorName { get; set; }
        public String OperatorPackerRef { get; set; }
        public String CurrentProvider { get; set; }
        public String CurrentProviderAddress { get; set; }
        public Guid PackId { get; set; }
        /// <summary>
        /// Each NoOf count is an independent Int32 and is zero when not set.
        /// </summary>
        public Int32 NoOfChecklists { get; set; }
        public Int32 NoOfMainLabels { get; set; }
        public Int32 NoOfSecodaryLabels { get; set; }
        public Int32 NoOfHeavyLabels { get; set; }
        public Int32 NoOfPriorityLabels { get; set; }
        public Int32 NoOfMissingItemsLabels { get; set; }
        public Int32 NoOfFreeFormatLabels { get; set; }
        public bool HasAlternativeChecklist { get; set; }

        //Duplicate from pack
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public Int32 LotNumber { get; set; }
        public String Description { get; set; }
        public String BarcodeValue { get; set; }
        /// <summary>
        /// BarcodeValue holds the text and Barcode the image bytes, and this class does not
        /// generate one from the other.
        /// </summary>
        public Byte[] Barcode { get; set; }
        /// <summary>
        /// Items is not created here, so it is null until assigned.
        /// </summary>
        public List<SoftPackItemLabelDTO> Items { get; set; }
        public Boolean Heavy { get; set; }
        public Decimal WeightInKg { get; set; }
    }
}
