using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Compliance.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a shift whose days and times overlap another shift. The client
    /// supplies the implementation.
    /// </summary>
    public interface IComplianceShiftPeriodValidator : IPropertyValidator
    {
    }
}
