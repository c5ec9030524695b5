/*
 * Checks that a site location's Description is not already used by a different site location. It
 * sends the description to the server through the injected synchronous dispatcher. Only a
 * SiteLocationFullDTO root with a non-empty Description triggers the lookup, and anything else
 * passes. The returned entity's Id decides whether the match is the same record or a clash.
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
    [Export(typeof(ISiteLocationDescriptionValidator))]
    public class SiteLocationDescriptionValidator : PropertyValidator, ISiteLocationDescriptionValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public SiteLocationDescriptionValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The cast yields null for other DTO types, and those skip straight to the final pass.
            var siteLocationContext = context.ParentContext as FluentValidation.ValidationContext<SiteLocationFullDTO>;
            if (siteLocationContext != null)
            {
                var instance = siteLocationContext.InstanceToValidate;
                // An empty or null Description is not checked here and makes no request.
                if (instance != null && !string.IsNullOrEmpty(instance.Description))
                {
                    var resultResponse =
                            _dispatcherService.DispatchRequest<GetSiteLocationByDescriptionRequest,
                                    SiteLocationResponse>(new GetSiteLocationByDescriptionRequest()
                                    {
                                        Description = instance.Description,
                                    });

                    // Passes when nothing is found, when the found site is this instance (same
                    // Id), or when the found Id is Guid.Empty. Example: editing site S with
                    // description "Main" returns S and passes. A different site T entering "Main"
                    // gets S back and fails.
                    return resultResponse.Entity == null || resultResponse.Entity.Id == instance.Id || resultResponse.Entity.Id == Guid.Empty;

                }
            }
            return true;
        }
    }
}
