/*
 * Backs the popup form for editing one module licence. Its properties read and write the loaded
 * ModuleLicenceDTO directly, and a change to one field also raises notifications for every
 * displayed value computed from it. In edit mode the licence is fetched by id before the view is
 * shown. Saving sends the whole model back and then navigates back. A count of int.MaxValue means
 * operators are unrestricted, with no separate flag.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ISiteLocationModuleAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SiteLocationModuleAddEditViewModel : AddEditRecordViewModel<ModuleLicenceDTO>, ISiteLocationModuleAddEditViewModel
    {
        [ImportingConstructor]
        public SiteLocationModuleAddEditViewModel()
        { }

        /// <summary>
        /// Mirrors Model.IsActive. IsMaxCurrentOperatorsEnabled is raised as well because it is
        /// computed from IsActive.
        /// </summary>
        public bool IsLicenced
        {
            get { return Model.IsActive; }
            set
            {
                if (Model.IsActive != value)
                {
                    Model.IsActive = value;
                    RaisePropertyChanged(() => IsLicenced);
                    RaisePropertyChanged(() => IsMaxCurrentOperatorsEnabled);
                }
            }
        }

        /// <summary>
        /// int.MaxValue in MaxConcurrentOperators marks "no limit". Turning this off while
        /// unrestricted resets the limit to 1. Turning it on replaces any count with int.MaxValue.
        /// Assigning the state it already has changes nothing and raises no events.
        /// </summary>
        public bool IsNbOperatorsNotRestricted
        {
            get { return Model.MaxConcurrentOperators == int.MaxValue; }
            set
            {
                if (!value && Model.MaxConcurrentOperators == int.MaxValue)
                {
                    Model.MaxConcurrentOperators = 1;
                    RaisePropertyChanged(() => IsNbOperatorsNotRestricted);
                    RaisePropertyChanged(() => MaxConcurrentOperators);
                    RaisePropertyChanged(() => IsMaxCurrentOperatorsEnabled);
                }
                else if (value && Model.MaxConcurrentOperators != int.MaxValue)
                {
                    Model.MaxConcurrentOperators = int.MaxValue;
                    RaisePropertyChanged(() => IsNbOperatorsNotRestricted);
                    RaisePropertyChanged(() => MaxConcurrentOperators);
                    RaisePropertyChanged(() => IsMaxCurrentOperatorsEnabled);
                }
            }
        }

        public int MaxConcurrentOperators
        {
            get { return Model.MaxConcurrentOperators; }
            set
            {
                if (Model.MaxConcurrentOperators != value)
                {
                    Model.MaxConcurrentOperators = value;
                    RaisePropertyChanged(() => MaxConcurrentOperators);
                }
            }
        }

        /// <summary>
        /// True only when the module is licensed and the limit is finite. For example, IsActive
        /// true with a limit of 5 gives true, but with a limit of int.MaxValue gives false.
        /// </summary>
        public bool IsMaxCurrentOperatorsEnabled => Model.IsActive && !IsNbOperatorsNotRestricted;

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Model is replaced only when the response arrives, and callback runs after that, so
            // the view gets the loaded licence.
            DataService.DispatchRequest<GetModuleLicenceRequest, GetModuleLicenceResponse>(new GetModuleLicenceRequest { EntityId = id }, response =>
            {
                Model = response.Entity;
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.HealthEdgeSiteLocationModules_Edit;
        }

        protected override void DispatchSaveRequest(Action<ModuleLicenceDTO> onSaved)
        {
            // The response content is not read; once it returns, the view navigates back.
            DataService.DispatchRequest<SaveModuleLicenceRequest, SaveModuleLicenceResponse>(new SaveModuleLicenceRequest { Entity = Model },
                response =>
                {
                    GoBack();
                });
        }

        protected override void CreateDefaultModel()
        {
            Model = new ModuleLicenceDTO();
        }
    }
}
