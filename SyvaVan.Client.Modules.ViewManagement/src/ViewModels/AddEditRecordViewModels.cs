/*
 * Add and edit view models for storage cabinet notes and autoclave notes. Both work on
 * MachineNoteFullDTO and differ only in validator, permissions, titles and the note type stamped
 * on a new model. On navigation each one first works out whether the restrict-to-site option is
 * shown, then hands control to the base. The edit path fetches the note by id and replaces Model
 * before continuing, while the add path builds a default model. Saving sends the whole Model in a
 * SaveMachineNoteRequest and passes the entity returned by the service to onSaved.
 */
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Validation.Autoclave;
using SyvaVan.Common.Validation.StorageCabinet.CustomValidation;
using SyvaVan.Common.Validation.StorageCabinet;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    #region Add Storage Cabinet Note

    [Export(typeof(IStorageCabinetNoteAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class StorageCabinetNoteAddEditViewModel :
        AddEditRecordViewModel<MachineNoteFullDTO>,
        IStorageCabinetNoteAddEditViewModel
    {
        /// <summary>
        /// Recomputed on every navigation to the view.
        /// </summary>
        private bool _showRestrictSiteOption;

        [ImportingConstructor]
        public StorageCabinetNoteAddEditViewModel(IStorageCabinetNoteTextValidator storageCabinetNoteTextValidator)
        {
            // The note validator is built around the injected text validator.
            this.Validator = new StorageCabinetNoteValidator(storageCabinetNoteTextValidator);
        }

        /// <summary>
        /// Editing an existing note and adding a new one need different permissions, chosen by
        /// IsEditing.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return this.IsEditing ? PermissionEnum.SAVE_ADMIN_STORAGE_CABINET_NOTES : PermissionEnum.ADD_ADMIN_STORAGE_CABINET_NOTES;
        }

        /// <summary>
        /// onSaved receives the entity from the response rather than the local Model, so values set
        /// by the service come back to the caller.
        /// </summary>
        protected override void DispatchSaveRequest(Action<MachineNoteFullDTO> onSaved)
        {
            this.DataService.DispatchRequest(new SaveMachineNoteRequest { Entity = Model },
                (MachineNoteResponse response) => onSaved(response.Entity));
        }

        /// <summary>
        /// Reads and writes Model directly, so Model must be assigned before a binding reads this
        /// property.
        /// </summary>
        public string Description
        {
            get { return this.Model.Description; }
            set
            {
                if (this.Model.Description != value)
                {
                    this.Model.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public bool RestrictToSite
        {
            get { return this.Model.RestrictToSite; }
            set
            {
                if (this.Model.RestrictToSite != value)
                {
                    this.Model.RestrictToSite = value;
                    this.RaisePropertyChanged(() => this.RestrictToSite);
                }
            }
        }

        public bool ShowRestrictSiteOption
        {
            get { return _showRestrictSiteOption; }
            set
            {
                if (_showRestrictSiteOption != value)
                {
                    _showRestrictSiteOption = value;
                    base.RaisePropertyChanged(() => this.ShowRestrictSiteOption);
                }
            }
        }

        /// <summary>
        /// Set before calling the base, so the option is ready before the base handles navigation.
        /// It is shown only on a multi-site system that also has the restrict-admin-notes setting
        /// turned on.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this.ShowRestrictSiteOption = this.AuthorizationService.IsMultiSite &&
                this.SettingService.GetSystemSettingBoolean(SystemSettingEnum.MUTLI_SITE_RESTRICT_ADMIN_NOTES);

            base.OnNavigatedToView(navigationContext, callback);
        }

        #region AddEditRecordViewModel Members

        protected override void OnNavigateToViewForAdding()
        {
            // The base runs first and the title is set after it, so this title is the one that
            // stays.
            base.OnNavigateToViewForAdding();
            this.Title = "Add Storage Cabinet Note";
        }

        /// <summary>
        /// New notes start active with an empty, non-null description. MachineNoteType marks them
        /// as storage cabinet notes, which sets them apart from autoclave notes in the same DTO.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new MachineNoteFullDTO()
            {
                IsActive = true,
                Description = string.Empty,
                MachineNoteType = MachineNoteTypeEnum.StorageCabinet
            };
        }

        #endregion

        /// <summary>
        /// The title is set at once, but Model is only replaced when the response arrives, and
        /// callback is called only after that, so navigation carries on with the loaded note in
        /// place.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Storage Cabinet Note";

            this.DataService.DispatchRequest(new GetMachineNoteRequest { EntityId = id },
                (MachineNoteResponse response) =>
                {
                    Model = response.Entity;
                    callback();
                });
        }
    }

    #endregion

    #region Add Autoclave Note

    /// <summary>
    /// Autoclave counterpart of the storage cabinet note view model, with its own validator,
    /// permissions, titles and note type.
    /// </summary>
    [Export(typeof(IAutoclaveNoteAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    internal class AutoclaveNoteAddEditViewModel :
        AddEditRecordViewModel<MachineNoteFullDTO>,
        IAutoclaveNoteAddEditViewModel
    {
        private bool _showRestrictSiteOption;

        [ImportingConstructor]
        public AutoclaveNoteAddEditViewModel(IAutoclaveNoteTextValidator autoclaveNoteTextValidator)
        {
            this.Validator = new AutoclaveNoteValidator(autoclaveNoteTextValidator);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Picks the save permission for edits and the add permission for new autoclave notes.
            return this.IsEditing ?
                PermissionEnum.SAVE_ADMIN_AUTOCLAVE_NOTES : PermissionEnum.ADD_ADMIN_AUTOCLAVE_NOTES;
        }

        protected override void DispatchSaveRequest(Action<MachineNoteFullDTO> onSaved)
        {
            this.DataService.DispatchRequest(new SaveMachineNoteRequest { Entity = Model },
                (MachineNoteResponse response) => onSaved(response.Entity));
        }

        public string Description
        {
            get { return this.Model.Description; }
            set
            {
                if (this.Model.Description != value)
                {
                    this.Model.Description = value;
                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }

        public bool RestrictToSite
        {
            get { return this.Model.RestrictToSite; }
            set
            {
                if (this.Model.RestrictToSite != value)
                {
                    this.Model.RestrictToSite = value;
                    this.RaisePropertyChanged(() => this.RestrictToSite);
                }
            }
        }

        public bool ShowRestrictSiteOption
        {
            get { return _showRestrictSiteOption; }
            set
            {
                if (_showRestrictSiteOption != value)
                {
                    _showRestrictSiteOption = value;
                    base.RaisePropertyChanged(() => this.ShowRestrictSiteOption);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Same rule as for storage cabinet notes: multi-site and the restrict-admin-notes
            // setting must both be true.
            this.ShowRestrictSiteOption = this.AuthorizationService.IsMultiSite &&
                this.SettingService.GetSystemSettingBoolean(SystemSettingEnum.MUTLI_SITE_RESTRICT_ADMIN_NOTES);

            base.OnNavigatedToView(navigationContext, callback);
        }

        #region AddEditRecordViewModel Members

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            this.Title = "Add Autoclave Note";
        }

        /// <summary>
        /// Stamps new notes with the Autoclave type; the other defaults match the storage cabinet
        /// version.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new MachineNoteFullDTO()
            {
                IsActive = true,
                Description = string.Empty,
                MachineNoteType = MachineNoteTypeEnum.Autoclave
            };
        }

        #endregion

        /// <summary>
        /// Model is replaced only inside the response handler, before callback is called.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Autoclave Note";

            this.DataService.DispatchRequest(new GetMachineNoteRequest { EntityId = id },
                (MachineNoteResponse response) =>
                {
                    Model = response.Entity;
                    callback();
                });
        }
    }

    #endregion
}
