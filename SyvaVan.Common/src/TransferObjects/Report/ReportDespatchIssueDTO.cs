using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the Despatch Report
    /// </summary>
    public sealed class ReportDespatchIssueDTO : ReportPackDetailDTO
    {
        /// <summary>
        /// Gets or sets the name by which the report should group the results
        /// </summary>
        public string SummaryGroupName { get; set; }

        /// <summary>
        /// Gets or sets the name of the TransferPoint
        /// </summary>
        public string TransferPointName { get; set; }

        /// <summary>
        /// Gets or sets the name of the CostCentre
        /// </summary>
        public string CostCentreName { get; set; }

        /// <summary>
        /// Gets or sets the name of the BudgetHolder
        /// </summary>
        public string BudgetHolderName { get; set; }

        /// <summary>
        /// Gets or sets the name of level1
        /// </summary>
        public string Level1Name { get; set; }

        /// <summary>
        /// Gets or sets the name of level2
        /// </summary>
        public string Level2Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the Pack's Invoice Type 
        /// </summary>
        public string InvoiceType { get; set; }

        /// <summary>
        /// Gets or sets the description of the Pack's Pack Category
        /// </summary>
        public string PackCategory { get; set; }

        /// <summary>
        /// Gets or sets the Invoice Number of the Invoice assigned to the Pack.
        /// </summary>
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Gets or sets the total charge for the despatch
        /// </summary>
        public float Total { get; set; }

        /// <summary>
        /// Gets or sets the total charge for the despatch excluding VAT
        /// </summary>
        public float TotalExVAT { get; set; }

        /// <summary>
        /// Gets or sets the delivery charge for the despatch
        /// </summary>
        public float Delivery { get; set; }

        /// <summary>
        /// Gets or sets the extra charge for the despatch
        /// </summary>
        public float Extra { get; set; }

        /// <summary>
        /// Gets or sets the labour charge for the despatch
        /// </summary>
        public float Labour { get; set; }

        /// <summary>
        /// Gets or sets the consumable charge for the despatch
        /// </summary>
        public float Consumable { get; set; }

        /// <summary>
        /// Gets or sets the priority charge for the despatch
        /// </summary>
        public float PriorityCharge { get; set; }

        /// <summary>
        /// Gets or sets the VAT value that applied to this despatch
        /// </summary>
        public float VAT { get; set; }

        /// <summary>
        /// Gets or sets the total number of items in a pack
        /// </summary>
        public long PackItemCount { get; set; }

        /// <summary>
        /// Gets or sets the quantity of instruments in the Pack
        /// </summary>
        public int InstrumentQty { get; set; }

        /// <summary>
        /// Gets or sets the quantity of components in the Pack
        /// </summary>
        public int ComponentQty { get; set; }

        /// <summary>
        /// Gets or sets the quantity of missing items in the Pack
        /// </summary>
        public int? MissingItemCount { get; set; }

        /// <summary>
        /// Gets or sets the quantity of instruments missing in the Pack
        /// </summary>
        public int? InstrumentMissingQty { get; set; }

        /// <summary>
        /// Gets or sets the quantity of components missing in the Pack
        /// </summary>
        public int? ComponentMissingQty { get; set; }

        /// <summary>
        /// Gets or sets the total SMV value of the pack
        /// </summary>
        public float? TraySMV { get; set; }

        /// <summary>
        /// Gets or sets the pack items cost-per-min
        /// </summary>
        public float? CostPerMin { get; set; }

        /// <summary>
        /// Gets or sets the cost modifier calculated for the pack
        /// </summary>
        public float? SMVMod { get; set; }
    }
}
