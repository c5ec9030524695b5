using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Theatre.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a theatre report group name that another group already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface ITheatreReportGroupNameValidator : IPropertyValidator
    {
    }
}
