/*
 * Backs the add/edit screen for a contact, exposing its name and email as bindable properties that
 * read and write straight through to a ContactFullDTO held in Model, with ContactValidator as its
 * validator. Adding builds a fresh active model, while editing fetches the contact by id through
 * DataService and then invokes the supplied callback. Both paths leave MandatoryEmail set to true
 * on the model. Saving sends the whole model in a SaveContactRequest and hands the server's
 * returned entity to onSaved. The permission it reports depends on IsEditing.
 */
using FluentValidation;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Validation.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(ITriggeredEventContactAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TriggeredEventContactAddEditViewModel : AddEditRecordViewModel<ContactFullDTO>,
        ITriggeredEventContactAddEditViewModel
    {
        private readonly ISettingsManagementDataService _settingsManDataService;

        [ImportingConstructor]
        public TriggeredEventContactAddEditViewModel(ISettingsManagementDataService settingsManDataService)
        {
            _settingsManDataService = settingsManDataService;
            Validator = new ContactValidator();
        }


        public string ContactName
        {
            get => Model.ContactName;
            set
            {
                // The equality check means PropertyChanged is raised only on a real change.
                // Because the getter and setter go straight to Model, Model must already be set by
                // CreateDefaultModel or the editing response before the view binds.
                if (Model.ContactName != value)
                {
                    Model.ContactName = value;
                    RaisePropertyChanged(() => ContactName);
                }
            }
        }

        public string EmailAddress
        {
            get => Model.EmailAddress;
            set
            {
                if (Model.EmailAddress != value)
                {
                    Model.EmailAddress = value;
                    RaisePropertyChanged(() => EmailAddress);
                }
            }
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Contact";
        }

        protected override void CreateDefaultModel()
        {
            // New contacts start active and with MandatoryEmail set.
            Model = new ContactFullDTO { IsActive = true, MandatoryEmail = true };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Contact";

            DataService.DispatchRequest<GetContactRequest, ContactResponse>(
                new GetContactRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    // The loaded entity gets MandatoryEmail forced to true whatever was stored,
                    // matching the add path. This happens before callback() so the view sees the
                    // final model.
                    Model.MandatoryEmail = true;
                    callback();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Editing an existing contact needs CanEditContact, and adding a new one needs
            // CanSaveContact.
            return IsEditing ? PermissionEnum.CanEditContact : PermissionEnum.CanSaveContact;
        }

        protected override void DispatchSaveRequest(Action<ContactFullDTO> onSaved)
        {
            // onSaved receives the entity from the response, not the local Model, so any values
            // filled in by the server reach the caller.
            DataService.DispatchRequest<SaveContactRequest, ContactResponse>(
                new SaveContactRequest { Entity = Model },
                response => onSaved(response.Entity));
        }
    }
}
