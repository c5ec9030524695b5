/*
 * Non-conformance scan result. It holds the pack header, the headers of its items, and the list of
 * new positions the pack is allowed to take.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;

    public sealed class ScanPackNonConformDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public PackHeaderDTO Pack { get; set; }

        public IList<PackItemHeaderDTO> PackItems { get; set; }

        public IList<NonConformNewPositionEnum> AllowedNewPositions { get; set; }

        #endregion
    }
}
