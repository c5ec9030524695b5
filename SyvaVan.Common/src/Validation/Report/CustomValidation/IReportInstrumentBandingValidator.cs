using FluentValidation.Validators;

namespace SyvaVan.Common.Validation.Report.CustomValidation
{
    /// <summary>
    /// Property rule that rejects an instrument banding lower bound that another band already has.
    /// The client supplies the implementation.
    /// </summary>
    public interface IReportInstrumentBandingValidator : IPropertyValidator
    {
    }
}
