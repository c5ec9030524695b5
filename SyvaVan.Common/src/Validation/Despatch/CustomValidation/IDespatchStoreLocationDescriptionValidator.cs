using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Despatch.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a despatch store location description that another location
    /// already has. The client supplies the implementation.
    /// </summary>
    public interface IDespatchStoreLocationDescriptionValidator : IPropertyValidator
    {
    }
}
