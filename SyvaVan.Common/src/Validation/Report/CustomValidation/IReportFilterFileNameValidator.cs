using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Report.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a report filter file name that is already used. The client
    /// supplies the implementation.
    /// </summary>
    public interface IReportFilterFileNameValidator : IPropertyValidator
    {
    }
}
