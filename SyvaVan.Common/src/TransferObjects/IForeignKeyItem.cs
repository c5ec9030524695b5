/*
 * Transfer object with a Guid Id plus a settable text description.
 */
namespace SyvaVan.Common.TransferObjects
{
    public interface IForeignKeyItem : ITransferObject
    {
        string Description { get; set; }
    }
}
