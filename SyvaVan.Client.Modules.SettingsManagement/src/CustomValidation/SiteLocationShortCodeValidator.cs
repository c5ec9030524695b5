/*
 * Guards site location short codes against reuse by another site. The code is looked up on the
 * server through the injected synchronous dispatcher. IsValid reads the full SiteLocationFullDTO
 * from the parent context and sends only its ShortCode. A returned site with a different,
 * non-empty Id fails the rule. Other root types, null instances and empty codes pass.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;
using SyvaVan.Common.Responses.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ISiteLocationShortCodeValidator))]
    public class SiteLocationShortCodeValidator : PropertyValidator, ISiteLocationShortCodeValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public SiteLocationShortCodeValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // A non-SiteLocationFullDTO root makes this null, so the rule passes for it.
            var siteLocationContext = context.ParentContext as FluentValidation.ValidationContext<SiteLocationFullDTO>;
            if (siteLocationContext != null)
            {
                var instance = siteLocationContext.InstanceToValidate;
                // Null or empty short codes skip the server request and pass.
                if(instance != null && !string.IsNullOrEmpty(instance.ShortCode))
                {
                    var resultResponse =
                            _dispatcherService.DispatchRequest<GetSiteLocationByShortCodeRequest,
                                    SiteLocationResponse>(new GetSiteLocationByShortCodeRequest()
                                    {
                                        ShortCode = instance.ShortCode,
                                    });

                    // Passes if no site has the code, if the owner is this same site by Id, or if
                    // the owner's Id is Guid.Empty. Example: site X keeping code "NTH" finds X and
                    // passes. Site Y choosing "NTH" finds X and fails.
                    return resultResponse.Entity == null || resultResponse.Entity.Id == instance.Id || resultResponse.Entity.Id == Guid.Empty;

                }
            }
            return true;
        }
    }
}
