/*
 * Report texts, each with a {PropertyName} placeholder. BandFromFormat matches the Bookings
 * constant of the same name word for word.
 */
namespace SyvaVan.Common.Validation.Report.CustomValidation
{
    public static class ErrorMessages
    {
        public const string FileNameFormat = "{PropertyName} is already in use, please choose a different file name";

        public const string BandFromFormat = "{PropertyName} is already in use, please choose a different from value";
    }
}
