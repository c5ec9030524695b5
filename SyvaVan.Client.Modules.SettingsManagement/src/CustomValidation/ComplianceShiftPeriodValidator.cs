/*
 * Registers a FluentValidation property validator with MEF under IComplianceShiftPeriodValidator.
 * It takes the synchronous dispatcher in its importing constructor. Its check passes every
 * property, so a rule built on it never reports the "{PropertyName} is already in use" message.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Validation.Compliance.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IComplianceShiftPeriodValidator))]
    public class ComplianceShiftPeriodValidator : PropertyValidator, IComplianceShiftPeriodValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public ComplianceShiftPeriodValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Returns true whatever the property, parent instance or root type, and makes no server
        /// call.
        /// </summary>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            return true;
        }
    }
}
