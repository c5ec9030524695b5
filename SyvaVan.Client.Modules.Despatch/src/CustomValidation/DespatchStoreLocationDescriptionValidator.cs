/*
 * Checks with FluentValidation that a despatch store location does not clash with an existing one.
 * It sends the whole location to the dispatcher service synchronously and fails with the
 * constructor's message when a different record comes back. It is exported through MEF, so the
 * container supplies the dispatcher service.
 */
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using System;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;

namespace SyvaVan.Client.Modules.Despatch.CustomValidation
{
    [Export(typeof(IDespatchStoreLocationDescriptionValidator))]
    public class DespatchStoreLocationDescriptionValidator : PropertyValidator, IDespatchStoreLocationDescriptionValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public DespatchStoreLocationDescriptionValidator(ISyncDispatcherService dispatcherService)
            : base("There is already a store location with this name.")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validationContext = context.ParentContext as ValidationContext<DespatchStoreLocationDTO>;

            // Any other parent context type skips the lookup and the rule passes.
            if (validationContext != null)
            {
                var storeLocation = validationContext.InstanceToValidate;
                var response = _dispatcherService.DispatchRequest<GetExistingDespatchStoreLocationRequest, DespatchStoreLocationResponse>(new GetExistingDespatchStoreLocationRequest { StoreLocation = storeLocation });
                // Example: editing a location with Id A, a returned match with Id A or Guid.Empty
                // passes, while one with Id B fails.
                return response.Entity == null || response.Entity.Id == storeLocation.Id || response.Entity.Id == Guid.Empty;
            }

            return true;
        }
    }
}
