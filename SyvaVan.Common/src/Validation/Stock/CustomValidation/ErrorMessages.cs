/*
 * Stock texts; NameFormat keeps {PropertyName}, while LevelFormat is fixed text.
 */
namespace SyvaVan.Common.Validation.Stock.CustomValidation
{
    public static class ErrorMessages
    {
        public const string NameFormat = "{PropertyName} is already in use";

        public const string LevelFormat = "Location already in use";
    }
}
