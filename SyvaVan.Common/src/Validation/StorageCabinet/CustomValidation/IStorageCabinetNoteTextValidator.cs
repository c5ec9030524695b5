using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.StorageCabinet.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a storage cabinet note text that is already used. The client
    /// supplies the implementation.
    /// </summary>
    public interface IStorageCabinetNoteTextValidator : IPropertyValidator
    {
    }
}
