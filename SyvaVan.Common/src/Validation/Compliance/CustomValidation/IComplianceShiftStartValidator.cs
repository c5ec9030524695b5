using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Compliance.CustomValidation
{
    /// <summary>
    /// Property rule that rejects a shift start day and time that another shift already has. The
    /// client supplies the implementation.
    /// </summary>
    public interface IComplianceShiftStartValidator : IPropertyValidator
    {
    }
}
