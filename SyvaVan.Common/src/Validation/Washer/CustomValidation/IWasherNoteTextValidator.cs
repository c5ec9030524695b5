using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Washer.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a washer note text that is already used. The client supplies the
    /// implementation.
    /// </summary>
    public interface IWasherNoteTextValidator : IPropertyValidator
    {
    }
}
