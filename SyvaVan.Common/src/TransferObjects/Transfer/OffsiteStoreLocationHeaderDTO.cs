/*
 * Adds the location's unique code and a pack count to OffsiteStoreLocationDTO.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class OffsiteStoreLocationHeaderDTO : OffsiteStoreLocationDTO
    {
        public int NumberOfPacks { get; set; }
        public string UniqueCode { get; set; }
    }
}
