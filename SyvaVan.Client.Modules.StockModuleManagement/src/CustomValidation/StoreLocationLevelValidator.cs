/*
 * Rejects a store location whose combination of stock area location and three levels is already
 * taken by another store location. During FluentValidation it sends one synchronous lookup through
 * the dispatcher that MEF injects. It then compares the returned Id with the DTO's Id.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Client.Modules.StockModuleManagement.CustomValidation
{
    [Export(typeof(IStoreLocationLevelValidator))]
    public class StoreLocationLevelValidator : PropertyValidator, IStoreLocationLevelValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        #region Constructor

        [ImportingConstructor]
        public StoreLocationLevelValidator(ISyncDispatcherService dispatcherService)
            : base("Location already in use")
        {
            _dispatcherService = dispatcherService;
        }

        #endregion Constructor

        #region Protected members

        protected override bool IsValid(PropertyValidatorContext context)
        {
            if (context.ParentContext is FluentValidation.ValidationContext<StoreLocationFullDTO>)
            {
                StoreLocationFullDTO dtoToValidate = (context.ParentContext as FluentValidation.ValidationContext<StoreLocationFullDTO>).InstanceToValidate;

                // No field is checked for emptiness here. Every non-null StoreLocationFullDTO
                // causes a server call, whatever its level values are.
                if (dtoToValidate != null)
                {
                    // StockAreaLocationId is sent as SiteLocationId, together with all three
                    // levels. The server is asked about the whole position, not any single level.
                    var response = _dispatcherService.DispatchRequest<GetStoreLocationByLocationRequest, StoreLocationResponse>(new GetStoreLocationByLocationRequest()
                    {
              
                        SiteLocationId = dtoToValidate.StockAreaLocationId,
                        level1 = dtoToValidate.StoreLocationLevel1,
                        level2 = dtoToValidate.StoreLocationLevel2,
                        level3 = dtoToValidate.StoreLocationLevel3
                   });

                    // Example: if area A with levels 1/2/3 already belongs to Id Y, saving Id X
                    // with the same values fails with "Location already in use". Saving Id Y again
                    // passes.
                    return response.Entity == null || response.Entity.Id == dtoToValidate.Id || response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }

        #endregion Protected members
    }
}
