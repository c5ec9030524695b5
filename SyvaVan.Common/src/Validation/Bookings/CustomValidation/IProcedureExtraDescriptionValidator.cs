using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Bookings.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a procedure extra description that another extra already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IProcedureExtraDescriptionValidator : IPropertyValidator
    {
    }
}
