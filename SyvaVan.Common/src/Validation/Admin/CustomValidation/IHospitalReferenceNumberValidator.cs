using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a hospital reference number that another hospital already has.
    /// The client supplies the implementation.
    /// </summary>
    public interface IHospitalReferenceNumberValidator : IPropertyValidator
    {
    }
}
