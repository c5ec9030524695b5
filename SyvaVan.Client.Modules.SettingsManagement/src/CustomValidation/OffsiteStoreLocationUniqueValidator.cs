/*
 * Fails an offsite store location when the server reports a matching existing location, using the
 * transfer-point message set in the base constructor. MEF exports the validator and supplies the
 * synchronous dispatcher through the importing constructor. IsValid ignores the single property
 * value and works on the whole DTO taken from the parent validation context. Any other root type
 * passes without a request.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Responses.Transfer;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IOffsiteStoreLocationUniqueValidator))]
    public class OffsiteStoreLocationUniqueValidator : PropertyValidator, IOffsiteStoreLocationUniqueValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public OffsiteStoreLocationUniqueValidator(
            ISyncDispatcherService dispatcherService) : base("There is already a store location with this name for this transfer point.")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The `as` cast yields null when the rule is attached to a validator for another DTO
            // type, and that case falls through to the pass at the end.
            var storeLocationContext = context.ParentContext as FluentValidation.ValidationContext<OffsiteStoreLocationDTO>;
            if (storeLocationContext != null)
            {
                var instance = storeLocationContext.InstanceToValidate;
                // The whole DTO goes to the server, not just one field. The dispatch blocks until
                // the response returns, so validation waits on the round trip.
                var resultResponse =
                    _dispatcherService.DispatchRequest<GetExistingOffsiteStoreLocationRequest,
                            OffsiteStoreLocationResponse>(new GetExistingOffsiteStoreLocationRequest()
                            {
                                StoreLocation = instance
                            });
                // Any non-null Entity fails the rule, and no Id comparison is made here. An empty
                // response (Entity null) passes.
                return resultResponse.Entity == null;
            }
            return true;
        }
    }
}
