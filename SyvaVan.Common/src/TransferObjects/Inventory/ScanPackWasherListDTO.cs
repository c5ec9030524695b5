/*
 * Groups washer scan results under a reference code, type and label. It has the same member names
 * and shape as ReturnPackResultListDTO.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System.Collections.Generic;

    public sealed class ScanPackWasherListDTO : TransferObject
    {
        #region Properties
        public string ReferenceCode { get; set; }
        public string Type { get; set; }
        public string ReferenceLabel { get; set; }
        public IList<ScanPackWasherDTO> PacksWithQuantity { get; set; }
        public IList<PackBasicInfoDTO> FailedPacks { get; set; }        
        #endregion
    }
}
