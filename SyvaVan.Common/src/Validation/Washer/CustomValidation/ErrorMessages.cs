/*
 * Washer texts, worded as the autoclave ones; NoteTextFormat has no placeholder.
 */
namespace SyvaVan.Common.Validation.Washer.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";

        public const string NoteTextFormat = "The entered text is already used";
    }
}
