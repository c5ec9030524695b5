/*
 * Backs the popup for adding or editing one theatre product type. Each bound property passes
 * straight through to Model, so Model must be set before bindings read it. In add mode
 * CreateDefaultModel builds a fresh active record and asks the server for the next keyboard
 * shortcut. In edit mode the record is fetched by id and the navigation callback runs only after
 * Model is replaced. Saving sends the whole Model and hands the server-returned entity to the base
 * class's onSaved.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{ 
    /// <summary>
    /// KeepAlive = false lets the region drop this instance once navigated away, so each open of
    /// the popup gets a new view model and starts with fresh state.
    /// </summary>
    [Export(typeof(ITheatreProductTypeAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreProductTypeAddEditViewModel : AddEditRecordViewModel<TheatreProductTypeFullDTO>,
        ITheatreProductTypeAddEditViewModel
    {
        [ImportingConstructor]
        public TheatreProductTypeAddEditViewModel(ITheatreProductTypeNameValidator productTypeNameValidator)
        {
            // The validator wraps the injected name validator, so product-type-name checks go
            // through that import rather than being built here.
            Validator = new TheatreProductTypeValidator(productTypeNameValidator);
        }

        public string ProductType
        {
            get { return Model.ProductType; }
            set
            {
                // The setter writes to Model only when the value differs, which keeps redundant
                // change notifications off the bindings; the other Model-backed properties below
                // follow the same rule.
                if (Model.ProductType != value)
                {
                    Model.ProductType = value;
                    RaisePropertyChanged(() => ProductType);
                }
            }
        }

        public char KeyboardShortcut
        {
            get { return Model.KeyboardShortcut; }
            set
            {
                if (Model.KeyboardShortcut != value)
                {
                    Model.KeyboardShortcut = value;
                    RaisePropertyChanged(() => KeyboardShortcut);
                }
            }
        }

        public bool IsEnableLotNumber
        {
            get { return Model.IsEnableLotNumber; }
            set
            {
                if (Model.IsEnableLotNumber != value)
                {
                    Model.IsEnableLotNumber = value;
                    RaisePropertyChanged(() => IsEnableLotNumber);
                }
            }
        }

        public bool IsEnableCost
        {
            get { return Model.IsEnableCost; }
            set
            {
                if (Model.IsEnableCost != value)
                {
                    Model.IsEnableCost = value;
                    RaisePropertyChanged(() => IsEnableCost);
                }
            }
        }

        public bool IsEnableQuantity
        {
            get { return Model.IsEnableQuantity; }
            set
            {
                if (Model.IsEnableQuantity != value)
                {
                    Model.IsEnableQuantity = value;
                    RaisePropertyChanged(() => IsEnableQuantity);
                }
            }
        }

        public bool IsEnableSupplier
        {
            get { return Model.IsEnableSupplier; }
            set
            {
                if (Model.IsEnableSupplier != value)
                {
                    Model.IsEnableSupplier = value;
                    RaisePropertyChanged(() => IsEnableSupplier);
                }
            }
        }

        

        /// <summary>
        /// Editing requires TheatreEdit and adding requires TheatreAdd; IsEditing decides which, so
        /// one dialog enforces both rights.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return IsEditing ? PermissionEnum.TheatreEdit : PermissionEnum.TheatreAdd;
        }

        /// <summary>
        /// The request carries the live Model object, and onSaved receives response.Entity, the
        /// record as returned by the server, not the local Model.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TheatreProductTypeFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveTheatreProductTypeRequest, TheatreProductTypeResponse>(   new SaveTheatreProductTypeRequest
                {
                    Entity = Model
                }, response => onSaved(response.Entity));
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
        }

        protected override void CreateDefaultModel()
        {
            // A new record starts active with an empty product type rather than null, so string
            // comparisons in ProductType's setter and in validation have a value to work with.
            Model = new TheatreProductTypeFullDTO
            {
                IsActive = true,
                ProductType = string.Empty
            };
 
            Title = "Add Theatre Product Type";

            //get next kbs
            var response = DataService.DispatchRequest<GetNextKeyboardShortcutRequest, NextKeyboardShortcutResponse>(new GetNextKeyboardShortcutRequest());
            Model.KeyboardShortcut = response.KeyboardShortcut;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Theatre Product Type";

            // Model is assigned before callback() runs, so whatever the base class does after the
            // callback sees the loaded record.
            DataService.DispatchRequest<GetTheatreProductTypeRequest, TheatreProductTypeResponse>(
                new GetTheatreProductTypeRequest { EntityId = id }, response =>
                {
                    Model = response.Entity;
                    callback();
                });
        }
    }
}
