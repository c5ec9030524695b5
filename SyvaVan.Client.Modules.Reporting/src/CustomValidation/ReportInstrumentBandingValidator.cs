/*
 * A FluentValidation property validator, exported through MEF as
 * IReportInstrumentBandingValidator, rejects an instrument banding setting whose From value
 * already belongs to another banding at the user's default site. It takes the whole setting from
 * the parent validation context and sends a synchronous lookup by From and site. It then compares
 * the Id of the record found with the Id of the setting being validated. When the context is not
 * for an InstrumentBandingSettingFullDTO, or the instance is null, the check passes.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Requests;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.Report.CustomValidation;

namespace SyvaVan.Client.Modules.Reporting.CustomValidation
{
    [Export(typeof(IReportInstrumentBandingValidator))]
    public class ReportInstrumentBandingValidator : PropertyValidator, IReportInstrumentBandingValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;
        private readonly IAuthorizationService _authorisationService;

        [ImportingConstructor]
        public ReportInstrumentBandingValidator(ISyncDispatcherService dispatcherService, IAuthorizationService authorisationService)
            : base("{PropertyName} is already in use, please choose a different from value")
        {
            _dispatcherService = dispatcherService;
            _authorisationService = authorisationService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            //gain access to the instrument banding setting being validated
            var parentContext = context.ParentContext as ValidationContext<InstrumentBandingSettingFullDTO>;

            //double check we are able to validate
            if (parentContext != null)
            {
                InstrumentBandingSettingFullDTO instrumentBandingSetting = parentContext.InstanceToValidate;
                if (instrumentBandingSetting != null)
                { 
                    // The lookup blocks until the response arrives, and the site comes from the
                    // signed-in user's default site, so From must be unique only within that site.
                    var response = _dispatcherService.DispatchRequest<GetInstrumentBandingByFromRequest, ReportInstrumentBandingResponse>(new GetInstrumentBandingByFromRequest { From = instrumentBandingSetting.From, SiteLocationId = _authorisationService.DefaultSiteLocationId });
                    // The check passes when there is no match, when the match is this same setting
                    // (editing without changing From), or when the match has an empty Id. For
                    // example, saving setting A whose From is held by record A passes, but if it
                    // is held by record B it fails.
                    return response.Entity == null || response.Entity.Id == instrumentBandingSetting.Id || response.Entity.Id == Guid.Empty;
                }
            }

            // Anything that cannot be checked is treated as valid, so the rule never blocks a save
            // for lack of context.
            return true;
        }
    }
}
