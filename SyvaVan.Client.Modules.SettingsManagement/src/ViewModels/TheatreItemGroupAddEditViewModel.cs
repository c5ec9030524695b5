/*
 * Backs the add/edit popup for a theatre stock group. Description and MinimumLevel are bound
 * straight onto the TheatreItemGroupDTO model, which is checked by a TheatreItemGroupValidator
 * built from an injected name validator. In add mode a new active group is created and the title
 * says "Add". In edit mode the title says "Edit" and the group is fetched by id first. The save
 * permission depends on the mode, and after saving, the entity returned by the server is handed to
 * the base class's onSaved callback.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ITheatreItemGroupAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreItemGroupAddEditViewModel : AddEditRecordViewModel<TheatreItemGroupDTO>, ITheatreItemGroupAddEditViewModel
    {
        [ImportingConstructor]
        public TheatreItemGroupAddEditViewModel(ITheatreItemGroupNameValidator theatreItemGroupNameValidator)
        {
            Validator = new TheatreItemGroupValidator(theatreItemGroupNameValidator);
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public int MinimumLevel
        {
            get { return Model.MinimumLevel; }
            set
            {
                if (Model.MinimumLevel != value)
                {
                    Model.MinimumLevel = value;
                    RaisePropertyChanged(() => MinimumLevel);
                }
            }
        }

        /// <summary>
        /// Read-only: the count comes from the loaded model and cannot be changed in this form.
        /// </summary>
        public int AssignedItems
        {
            get { return Model.AssignedItems; }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Theatre Stock Groups";
        }

        protected override void CreateDefaultModel()
        {
            // New groups start active.
            Model = new TheatreItemGroupDTO()
            {
                IsActive = true
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set at once, before the group has loaded.
            Title = "Edit Theatre Stock Groups";
            DataService.DispatchRequest<GetTheatreItemGroupRequest, TheatreItemGroupResponse>(new GetTheatreItemGroupRequest
            {
                EntityId = id
            }, response =>
            {
                Model = response.Entity;
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // IsEditing selects the Edit permission for existing groups and the Add permission for
            // new ones.
            return IsEditing ? PermissionEnum.HealthEdgeTheatreItemGroupManagement_Edit : PermissionEnum.HealthEdgeTheatreItemGroupManagement_Add;
        }

        protected override void DispatchSaveRequest(Action<TheatreItemGroupDTO> onSaved)
        {
            // onSaved receives the entity returned in the response, not the local Model.
            DataService.DispatchRequest<SaveTheatreItemGroupRequest, TheatreItemGroupResponse>(new SaveTheatreItemGroupRequest { Entity = Model }, response => { onSaved(response.Entity); });
        }
    }
}
