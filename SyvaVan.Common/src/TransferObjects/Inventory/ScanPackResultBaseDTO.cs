/*
 * A common base for scan results. It holds the status, the identified code, an optional lot,
 * information and warning text with an enumerated warning value and type, and a list of
 * notifications.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public abstract class ScanPackResultBaseDTO : TransferObject
    {
        public ScanPackResultBaseDTO()
        {
            // Every result starts with an empty list, so notifications can be added without a null
            // check.
            Notifications = new List<string>();
        }

        public ScanStatusEnum Status { get; set; }
        public string IdentifiedCode { get; set; }
        public int? ScannedLotNumber { get; set; }
        public string Information { get; set; }
        public string FullInformation { get; set; }
        public string Warning { get; set; }
        public int EnumeratedWarningValue { get; set; }
        public EnumeratedTypeEnum? WarningType { get; set; }
        public IList<string> Notifications { get; set; }
    }
}
