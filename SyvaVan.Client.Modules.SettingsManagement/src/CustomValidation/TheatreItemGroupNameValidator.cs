/*
 * Prevents two theatre item groups from sharing a Description. It queries the server through the
 * injected synchronous dispatcher with a name-lookup request. The check runs only when the parent
 * context validates a TheatreItemGroupDTO with a non-empty Description. A match owned by a
 * different record fails with "{PropertyName} is already in use". Any other input passes.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ITheatreItemGroupNameValidator))]
    public class TheatreItemGroupNameValidator : PropertyValidator, ITheatreItemGroupNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public TheatreItemGroupNameValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Null when the validated root is not a TheatreItemGroupDTO, leading to the pass at
            // the end.
            var theatreItemGroupContext = context.ParentContext as FluentValidation.ValidationContext<TheatreItemGroupDTO>;
            if (theatreItemGroupContext != null)
            {
                // The local named transferPoint holds the TheatreItemGroupDTO instance being
                // validated.
                var transferPoint = theatreItemGroupContext.InstanceToValidate;
                // A null group or an empty Description passes with no request sent.
                if (transferPoint != null && !string.IsNullOrEmpty(transferPoint.Description))
                {
                    var resultResponse =
                            _dispatcherService.DispatchRequest<GetTheatreItemGroupByNameRequest,
                                    TheatreItemGroupResponse>(new GetTheatreItemGroupByNameRequest()
                                    {
                                        Description = transferPoint.Description,
                                    });

                    // A returned group passes when its Id matches this group or is Guid.Empty, as
                    // does no result. Example: group G saved again with "Ortho" returns G and
                    // passes. A group H given "Ortho" returns G and fails.
                    return resultResponse.Entity == null || resultResponse.Entity.Id == transferPoint.Id || resultResponse.Entity.Id == Guid.Empty;
                }
            }
            return true;
        }
    }
}
