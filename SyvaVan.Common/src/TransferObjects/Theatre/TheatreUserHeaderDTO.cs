/*
 * Adds a deactivation reason to TheatreUserDTO.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreUserHeaderDTO : TheatreUserDTO
    {
        public string DeactivationReason { get; set; }
    }
}
