/*
 * Adds and edits storage cabinets through the shared add/edit record workflow. Name, UniqueCode
 * and NoOfActiveSessions are bound properties that write straight through to the Model DTO. A new
 * cabinet starts from a default model. An edited one is loaded by id before callback runs. The
 * save permission depends on whether the screen is editing, and saving tags the model before
 * sending it and hands the returned entity to onSaved.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.SettingsManagement.Services;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.StorageCabinet;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.StorageCabinet;
    using SyvaVan.Common.TransferObjects.StorageCabinet;
    using SyvaVan.Common.Validation.StorageCabinet;
    using SyvaVan.Common.Validation.StorageCabinet.CustomValidation;

    [Export(typeof(IStorageCabinetAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StorageCabinetAddEditViewModel : AddEditRecordViewModel<StorageCabinetFullDTO>, IStorageCabinetAddEditViewModel
    {
        #region Fields

        private readonly ISettingsManagementDataService _settingsManDataService;
        private readonly ILookupsDataService _lookupsDataService;

        #endregion

        #region Constructor(s)

        [ImportingConstructor]
        public StorageCabinetAddEditViewModel(ISettingsManagementDataService settingsManDataService, IStorageCabinetNameValidator storageCabinetNameValidator, ILookupsDataService lookupsDataService)
        {
            _settingsManDataService = settingsManDataService;
            _lookupsDataService = lookupsDataService;

            // The cabinet validator is built around the injected name validator, so name checks
            // use that component.
            this.Validator = new StorageCabinetValidator(storageCabinetNameValidator);
        }

        #endregion

        #region Properties

        public string Name
        {
            get
            {
                return this.Model.Name;
            }

            set
            {
                // Change notifications fire only on real changes; the default model starts with
                // empty strings, so the first comparison is against "" rather than null.
                if (this.Model.Name != value)
                {
                    this.Model.Name = value;
                    this.RaisePropertyChanged(() => this.Name);
                }
            }
        }

        public string UniqueCode
        {
            get
            {
                return this.Model.UniqueCode;
            }

            set
            {
                if (this.Model.UniqueCode != value)
                {
                    this.Model.UniqueCode = value;
                    this.RaisePropertyChanged(() => this.UniqueCode);
                }
            }
        }
        public int NoOfActiveSessions
        {
            get
            {
                return this.Model.NoOfActiveSessions;
            }

            set
            {
                // Same change guard, applied to the session count held on the Model.
                if(this.Model.NoOfActiveSessions != value)
                {
                    this.Model.NoOfActiveSessions = value;
                    this.RaisePropertyChanged(() => this.NoOfActiveSessions);
                }
            }
        }

        #endregion

        #region AddEditRecordViewModel<StorageCabinetFullDTO> Implementations

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            this.Title = "Add Storage Cabinet";
        }

        protected override void CreateDefaultModel()
        {
            // New cabinets are active, in service, with empty name and code, and belong to the
            // user's default site location.
            this.Model = new StorageCabinetFullDTO
            {
                IsActive = true,
                Name = String.Empty,
                OutOfService =false,
                UniqueCode = String.Empty,
                SiteLocationId = this.AuthorizationService.DefaultSiteLocationId
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Storage Cabinet";
            // The Model is replaced when the response arrives, and callback runs afterwards so
            // later steps see the loaded cabinet.
            this.DataService.DispatchRequest<GetStorageCabinetRequest, StorageCabinetResponse>(new GetStorageCabinetRequest { EntityId = id }, response =>
            {
                this.Model = response.Entity;
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Adding needs the create permission and editing needs the edit permission.
            if (!this.IsEditing)
            {
                return PermissionEnum.Access_SettingsMan_StorageCabinetsCreate;
            }
            else
            {
                return PermissionEnum.Access_SettingsMan_StorageCabinetsEdit;
            }
        }

        protected override void DispatchSaveRequest(Action<StorageCabinetFullDTO> onSaved)
        {
            // Marks the model with the "AddEdit" save process before it is sent, and the entity
            // returned by the server is what reaches onSaved.
            this.Model.SaveProcess = "AddEdit";
            this.DataService.DispatchRequest<SaveStorageCabinetRequest, StorageCabinetResponse>(new SaveStorageCabinetRequest { Entity = this.Model }, response =>
            {
                onSaved(response.Entity);
            });
        }

        #endregion
    }
}
