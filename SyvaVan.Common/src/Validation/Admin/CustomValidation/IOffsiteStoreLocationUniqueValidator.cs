using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an offsite store location name already used at the same transfer
    /// point. The client supplies the implementation.
    /// </summary>
    public interface IOffsiteStoreLocationUniqueValidator : IPropertyValidator
    {
    }
}
