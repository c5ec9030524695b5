/*
 * Holds the data for an email about unknown item codes: the trolley, the codes, the operation
 * text, and the hospital and operator names.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class UnknownItemsEmailDTO
    {
        public string Trolley { get; set; }
        public List<string> ItemCodes { get; set; }
        public string OperationText { get; set; }
        public string HospitalName { get; set; }
        public string OperatorName { get; set; }
    }
}
