/*
 * Adds a settable active flag to a transfer object, which carries an Id.
 */
namespace SyvaVan.Common.TransferObjects
{
    public interface IActivatableObject : ITransferObject
    {
        bool IsActive { get; set; }
    }
}
