/*
 * A sealed subtype of TheatreUserDTO that adds no members.
 */
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Theatre
{
    public sealed class TheatreUserFullDTO : TheatreUserDTO
    {
    }
}
