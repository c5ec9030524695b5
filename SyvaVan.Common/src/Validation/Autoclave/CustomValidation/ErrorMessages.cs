/*
 * Autoclave message texts; NoteTextFormat has no placeholder, so it reads the same for any field.
 */
namespace SyvaVan.Common.Validation.Autoclave.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";

        public const string NoteTextFormat = "The entered text is already used";
    }
}
