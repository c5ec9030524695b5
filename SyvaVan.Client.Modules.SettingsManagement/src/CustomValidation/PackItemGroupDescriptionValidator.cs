/*
 * Checks that a pack item group's description is not already taken by another group. It sends a
 * synchronous lookup by description through the dispatcher service and accepts the value when the
 * lookup finds nothing or finds the same group. It is exported through MEF under its validator
 * interface, so the dispatcher comes in by constructor injection.
 */
using FluentValidation;
using FluentValidation.Validators;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IPackItemGroupDescriptionValidator))]
    public class PackItemGroupDescriptionValidator : PropertyValidator, IPackItemGroupDescriptionValidator
    {
        /// <summary>
        /// Used for the blocking description lookup, so each validation waits for the round trip.
        /// </summary>
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public PackItemGroupDescriptionValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The instance comes from the parent context, not the property value, because the
            // check also needs the group's Id. Any other root type is not checked and counts as
            // valid.
            var validationContext = context.ParentContext as ValidationContext<Common.TransferObjects.Admin.PackItemGroupDTO>;
            if (validationContext != null)
            {
                var pig = validationContext.InstanceToValidate;
                // A null instance or an empty description skips the lookup and passes, so
                // emptiness must be enforced by other rules.
                if (pig != null && !String.IsNullOrEmpty(pig.Description))
                {
                    GetPackItemGroupByDescriptionRequest getPackItemGroupByDescriptionRequest = new GetPackItemGroupByDescriptionRequest()
                    {
                        Description = pig.Description
                    };
                    var pigResponse = _dispatcherService.DispatchRequest<GetPackItemGroupByDescriptionRequest, PackItemGroupResponse>(getPackItemGroupByDescriptionRequest);
                    // Editing group A with its own description returns A, and A's Id matches, so
                    // it passes. Another group B with that description fails with "{PropertyName}
                    // is already in use". A returned entity whose Id is Guid.Empty is also
                    // accepted.
                    return pigResponse.Entity == null || pigResponse.Entity.Id == pig.Id || pigResponse.Entity.Id == Guid.Empty;
                }
            }
            return true;
        }
    }
}
