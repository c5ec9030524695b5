using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.StorageCabinet.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a storage cabinet name that another cabinet already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IStorageCabinetNameValidator : IPropertyValidator
    {
    }
}
