/*
 * Holds the result of a returns scan. It carries a reference code, type and label, the packs that
 * were accepted with their quantities, and the packs that failed. Each failed pack is described by
 * PackBasicInfoDTO.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Declares no base class, so it has none of the TransferObject members.
    /// </summary>
    public sealed class PackBasicInfoDTO
    {
        #region Properties

        public string UniqueCode { get; set; }
        public int Lot { get; set; }

        public string Description { get; set; }
        public string Comment { get; set; }

        public int Quantity { get; set; }        

        public string UserCode { get; set; }
        public string GIAI { get; set; }

        public string PackItemType { get; set; }

        /// <summary>
        /// Non-nullable, so it is Guid.Empty when no destination is set. It is written as
        /// System.Guid because this file has no using System.
        /// </summary>
        public System.Guid SendToTransferPointId { get; set; }
        public string SendToTransferPoint { get; set; }

        public PackPriorityEnum CurrentPackPriority { get; set; }
        
        #endregion
    }

    public sealed class ReturnPackResultListDTO : TransferObject
    {
        #region Properties      
        public string ReferenceCode { get; set; }
        public string Type { get; set; }
        public string ReferenceLabel { get; set; }
        public IList<ReturnPackResultDTO> PacksWithQuantity { get; set; }
        /// <summary>
        /// Either list can be null, since nothing here initialises them.
        /// </summary>
        public IList<PackBasicInfoDTO> FailedPacks { get; set; }
        #endregion
    }
}
