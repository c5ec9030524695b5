using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Compliance.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a shift end day and time that another shift already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IComplianceShiftEndValidator : IPropertyValidator
    {
    }
}
