using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    //=========================================================================
    /// <summary>
    /// Description of ReportDespatchIssueViewDTO.
    /// </summary>
    //=========================================================================
    public sealed class ReportDespatchIssueViewDTO : ReportPackDetailDTO
    {
        /// <summary>Summary Group</summary>
        public string SummaryGroupName { get; set; }

        /// <summary>Transfer Point Name</summary>
        public string TransferPointName { get; set; }

        /// <summary>Cost Centre Name</summary>
        public string CostCentreName { get; set; }

        /// <summary>Budget Holder Name</summary>
        public string BudgetHolderName { get; set; }

        /// <summary>Level 1 Name</summary>
        public string Level1Name { get; set; }

        /// <summary>Level 2 Name</summary>
        public string Level2Name { get; set; }

        /// <summary>Invoice Type Name</summary>
        public string InvoiceType { get; set; }

        /// <summary>Pack Category</summary>
        public string PackCategory { get; set; }

        /// <summary>Invoice Number</summary>
        public string InvoiceNumber { get; set; }

        /// <summary>Total Value</summary>
        public float Total { get; set; }

        /// <summary>VAT Value</summary>
        public float VAT { get; set; }

        /// <summary>Total excluding Vat</summary>
        public float TotalExVAT { get; set; }

        /// <summary>Delivery Value</summary>
        public float Delivery { get; set; }

        /// <summary>Extra Value</summary>
        public float Extra { get; set; }

        /// <summary>Labour Value</summary>
        public float Labour { get; set; }

        /// <summary>Consumable Value</summary>
        public float Consumable { get; set; }

        /// <summary>Priority Charge Value</summary>
        public float PriorityCharge { get; set; }

        /// <summary>Total Pack Item count</summary>
        public int PackItemCount { get; set; }

        /// <summary>Total Instrument Qty</summary>
        public int InstrumentQty { get; set; }

        /// <summary>Total Component Qty</summary>
        public int ComponentQty { get; set; }

        /// <summary>Missing Items Count</summary>
        public int MissingItemCount { get; set; }

        /// <summary>Missing Instrument Qty</summary>
        public int InstrumentMissingQty { get; set; }

        /// <summary>Missing Component Qty</summary>
        public int ComponentMissingQty { get; set; }


        /// <summary>Pack Despatch Priority</summary>
        public PackPriorityEnum DespatchPriority { get; set; }


        /// <summary>Priority Name</summary>
        public string PriorityName
        {
            // Short label used on the despatch report for the pack priority.
            get
            {
                // Only Temporary and Permanent have labels.
                switch (this.DespatchPriority)
                {
                    case PackPriorityEnum.Temporary:
                        return "Temp";

                    case PackPriorityEnum.Permanent:
                        return "Perm";
                }

                // Any other DespatchPriority value, including one not yet defined in the enum,
                // shows as an empty string rather than throwing, so report columns stay blank for
                // it.
                return string.Empty;
            }
        }
    }
}
