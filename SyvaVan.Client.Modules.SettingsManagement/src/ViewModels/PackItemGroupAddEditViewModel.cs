/*
 * Holds the add and edit screen for one pack item group, built on the AddEditRecordViewModel base
 * that drives navigation, validation and saving. When adding, CreateDefaultModel supplies a new
 * active group. When editing, the group is fetched by id and the base is resumed through the
 * callback once Model is set. Saving sends the whole Model and hands the entity the server returns
 * to onSaved. The save permission depends on whether the screen is editing.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IPackItemGroupAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackItemGroupAddEditViewModel : AddEditRecordViewModel<PackItemGroupDTO>, IPackItemGroupAddEditViewModel
    {
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public PackItemGroupAddEditViewModel(ISettingsService settingsService, IPackItemGroupDescriptionValidator packItemGroupDescriptionValidator)
        {
            _settingsService = settingsService;

            // Validator is set in the constructor, so the group validator, wrapping the injected
            // description check, is in place before any navigation or save.
            Validator = new PackItemGroupValidator(packItemGroupDescriptionValidator);
        }

        public string Description
        {
            get => Model.Description;
            set
            {
                // Notification is raised only on a real change, so setting the same text again
                // does not re-trigger bindings.
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public string ReferenceNumber
        {
            // A reference number of 0 means the group has no number yet, so placeholder text is
            // shown; a group numbered 42 shows "42".
            get { return Model.ReferenceNumber == 0 ? "Allocated on save" : Model.ReferenceNumber.ToString(); }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Item Group";
        }


        protected override void CreateDefaultModel()
        {
            Model = new PackItemGroupDTO { IsActive = true };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Item Group";

            // The callback runs only inside the response handler, so the base continues only after
            // Model holds the fetched group.
            DataService.DispatchRequest<GetPackItemGroupRequest, PackItemGroupResponse>(new GetPackItemGroupRequest { EntityId = id }, response =>
                {
                    Model = response.Entity;
                    callback.Invoke();
                }
            );
        }

        protected override PermissionEnum GetSavePermission()
        {
            // New groups need ManagePackItemGroups and existing groups need EditPackItemGroups.
            return !IsEditing ? PermissionEnum.ManagePackItemGroups : PermissionEnum.EditPackItemGroups;
        }

        protected override void DispatchSaveRequest(Action<PackItemGroupDTO> onSaved)
        {
            // onSaved receives the entity returned by the server rather than the local Model, so
            // values set on the server reach OnSaved.
            DataService.DispatchRequest<SavePackItemGroupRequest, PackItemGroupResponse>(new SavePackItemGroupRequest { Entity = Model }, response => onSaved.Invoke(response.Entity)
            );
        }

        protected override void OnSaved(PackItemGroupDTO entity)
        {
            base.OnSaved(entity);
        }
    }
}
