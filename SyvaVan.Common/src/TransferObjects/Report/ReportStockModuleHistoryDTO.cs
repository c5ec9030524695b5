/*
 * One stock history row: when and by whom an event was recorded, the product's codes and supplier
 * details, the event, quantity and batch, and the from, to and store locations.
 * HasAdditionalInformation flags rows that carry extra text.
 */
using System;
using SyvaVan.Common.Enums;
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportStockModuleHistoryDTO : TransferObject
    {
        public DateTime CreatedDate { get; set; }
        public string OperatorName { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public String ProductCode { get; set; }
        public string GS1Code { get; set; }
        public string SupplierDescription { get; set; }
        public string SupplierSKU { get; set; }
        public string EventDescription { get; set; }
        public int Quantity { get; set; }
        public string BatchRef { get; set; }
        public string FromAreaLocationName { get; set; }
        public string ToAreaLocationName { get; set; }
        public string StoreLocation { get; set; }
        public string AreaDisplayName { get; set; }
        public string AdditionalInformation { get; set; }

        public bool HasAdditionalInformation
        {
            get
            {
                // True for any non-empty text, even all spaces; false for null or an empty string.
                return string.IsNullOrEmpty(AdditionalInformation) == false;
            }
        }
    }
}
