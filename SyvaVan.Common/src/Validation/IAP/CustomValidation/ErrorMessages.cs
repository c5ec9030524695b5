/*
 * Single IAP duplicate-name message with an unfilled {PropertyName} placeholder.
 */
namespace SyvaVan.Common.Validation.IAP.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";
    }
}
