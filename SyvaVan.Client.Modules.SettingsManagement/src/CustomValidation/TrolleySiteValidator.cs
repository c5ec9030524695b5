/*
 * Validates system setting updates before they are saved. When an update turns
 * AutoMoveTrolleyCurrentSite on, the server is asked through the injected synchronous dispatcher
 * to confirm the trolleys' sites, and its Boolean answer becomes the result. The check reads the
 * whole SystemSettingUpdateDTO from the parent context, not the property value. Updates of other
 * types, or ones without that entry, pass without a request.
 */
using System.ComponentModel.Composition;
using System.Linq;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ITrolleySiteValidator))]
    public class TrolleySiteValidator : PropertyValidator, ITrolleySiteValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;
        
        [ImportingConstructor]
        public TrolleySiteValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        /// <summary>
        /// Passes unless the update is a SystemSettingUpdateDTO that sets AutoMoveTrolleyCurrentSite
        /// to true and the server rejects the trolley sites.
        /// </summary>
        protected override bool IsValid(PropertyValidatorContext context)
        {          
            // Null when the rule runs against a different root type.
            var systemSettingsContext = context.ParentContext as FluentValidation.ValidationContext<SystemSettingUpdateDTO>;
            if (systemSettingsContext != null)
            {
                var systemSettingDTO = systemSettingsContext.InstanceToValidate;
                if (systemSettingDTO != null)
                {
                    // Only the first entry for this setting is considered, and any later duplicate
                    // is ignored.
                    var setting = systemSettingDTO.SystemSettings.FirstOrDefault(x => x.SystemSetting == SystemSettingEnum.AutoMoveTrolleyCurrentSite);
                    if (setting != null)
                    {
                        // Plain string equality with bool.TrueString ("True") is case-sensitive,
                        // so a value of "true" does not trigger the server check.
                        if (setting.Value == bool.TrueString)
                        {
                            // The request carries no data; the server's Response value is returned
                            // directly as the validation result.
                            var responseResult = _dispatcherService.DispatchRequest<AllTrolleysCurrentSiteOwnerSiteRequest, Common.Responses.BooleanResponse>(new AllTrolleysCurrentSiteOwnerSiteRequest());
                            return responseResult.Response;
                        }
                    }
                }
            }
            return true;
        }
    }
}
