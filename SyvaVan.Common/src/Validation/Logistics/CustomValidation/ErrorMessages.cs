/*
 * Single registration duplicate message with an unfilled {PropertyName} placeholder.
 */
namespace SyvaVan.Common.Validation.Logistics.CustomValidation
{
    public static class ErrorMessages
    {
        public const string RegistrationFormat = "{PropertyName} is already in use";
    }
}
