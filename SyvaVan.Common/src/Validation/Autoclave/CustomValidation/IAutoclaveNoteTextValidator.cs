using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Autoclave.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an autoclave note text that is already used. The client supplies
    /// the implementation.
    /// </summary>
    public interface IAutoclaveNoteTextValidator : IPropertyValidator
    {
    }
}
