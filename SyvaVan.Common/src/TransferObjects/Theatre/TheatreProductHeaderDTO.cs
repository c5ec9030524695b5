/*
 * Adds the product type's name as text to TheatreProductDTO.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreProductHeaderDTO : TheatreProductDTO
    {
        public string TheatreProductTypeName { get; set; } 
    }
}
