using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Admin.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a note text that is already used. The client supplies the
    /// implementation.
    /// </summary>
    public interface INoteTextValidator : IPropertyValidator
    {
    }
}
