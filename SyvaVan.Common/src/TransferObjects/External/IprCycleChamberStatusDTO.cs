/*
 * Gives one chamber's number, whether it is the final chamber, and its profile name.
 */
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.External
{
    public class IprCycleChamberStatusDTO : TransferObject
    {
        public long ChamberNo { get; set; }
        public bool IsFinalChamber { get; set; }
        public string ProfileName { get; set; }
    }
}
