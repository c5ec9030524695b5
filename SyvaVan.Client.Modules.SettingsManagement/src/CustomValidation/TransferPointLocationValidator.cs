/*
 * Flags a transfer point whose Location is already held by another transfer point. The check reads
 * the whole TransferPointFullDTO from the parent validation context and asks the dispatcher
 * service for the transfer point at that location. It fails only when a different record with a
 * non-empty Id comes back.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ITransferPointLocationValidator))]
    public class TransferPointLocationValidator : PropertyValidator, ITransferPointLocationValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public TransferPointLocationValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // If the rule runs against any other root object, the cast yields null and the check
            // passes by default.
            var validationContext = context.ParentContext as ValidationContext<Common.TransferObjects.Admin.TransferPointFullDTO>;

            if (validationContext != null)
            {
                var tws = validationContext.InstanceToValidate;

                // A null object or an empty location skips the server lookup and counts as valid.
                if (tws != null && !String.IsNullOrEmpty(tws.Location))
                {
                    var response = _dispatcherService.DispatchRequest<GetTransferPointByLocationRequest, TransferPointResponse>
                        (new GetTransferPointByLocationRequest { Location = tws.Location });

                    return response.Entity == null || response.Entity.Id == tws.Id || response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }
    }
}
