/*
 * Describes a trolley by Code, AltCode and description, with flags for priorities, loan sets and
 * heavy load, and the list of its contents.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class TrolleyDTO : TransferObject
    {
        public string Code { get; set; }
        public string AltCode { get; set; }
        public string Description { get; set; }
        public bool HasPriorities { get; set; }
        public bool HasLoanSets { get; set; }
        public bool IsHeavy { get; set; }
        public IList<ContentDTO> Contents { get; set; }
    }
}
