using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Theatre.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a theatre user unique code that another user already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITheatreUserUniqueCodeValidator : IPropertyValidator
    {
    }
}
