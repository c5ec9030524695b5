/*
 * Adds a deactivation reason to TheatreProductTypeFullDTO.
 */
namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreProductTypeHeaderDTO : TheatreProductTypeFullDTO
    {
        public string DeactivationReason { get; set; }
    }
}
