/*
 * Backs the add/edit form for a repair/service location. Each string property reads and writes
 * straight through to the RepairServiceLocationFullDTO held in Model; all but ShortCode and Name
 * go through its nested Contact object. When adding, CreateDefaultModel supplies an active record
 * with an empty contact. When editing, OnNavigateToViewForEditing fetches the record by id,
 * replaces Model, and only then runs the callback. Saving sends the whole Model in one request and
 * passes the returned entity to onSaved, and Validate checks Model with the validator built in the
 * constructor.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using System;
using FluentValidation;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false lets Prism remove this instance from its region once it is navigated away
    /// from, so a closed form's Model is not kept in the region.
    /// </summary>
    [Export(typeof(IRepairServiceLocationAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class RepairServiceLocationAddEditViewModel : AddEditRecordViewModel<RepairServiceLocationFullDTO>, IRepairServiceLocationAddEditViewModel
    {
        private readonly ISettingsManagementDataService _settingsManDataService;
        /// <summary>
        /// MEF supplies both arguments.
        /// </summary>
        [ImportingConstructor]
        public RepairServiceLocationAddEditViewModel(ISettingsManagementDataService settingsManDataService, IRepairServiceLocationNameValidator repairNameValidator)
        {
            _settingsManDataService = settingsManDataService;
            // Validate relies on Validator being set here; the injected name validator is handed
            // to the location validator rather than kept on this class.
            Validator = new RepairServiceLocationValidator(repairNameValidator);
        }
        public string ShortCode
        {
            get { return Model.ShortCode; }
            set
            {
                // Setting the same text again raises no PropertyChanged, because C# compares
                // strings by value; for example, assigning "ABC" when ShortCode is already "ABC"
                // does nothing.
                if (Model.ShortCode != value)
                {
                    Model.ShortCode = value;
                    RaisePropertyChanged(() => ShortCode);
                }
            }
        }
        public string Name
        {
            get { return Model.Name; }
            set
            {
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }
        /// <summary>
        /// The Contact-backed properties dereference Model.Contact, so it must not be null.
        /// CreateDefaultModel ensures this when adding; when editing, it holds only if the fetched
        /// entity carries a contact.
        /// </summary>
        public string ContactName
        {
            get { return Model.Contact.ContactName; }
            set
            {
                // Comparing through the getter is the same as comparing Model.Contact.ContactName
                // directly.
                if (ContactName != value)
                {
                    Model.Contact.ContactName = value;
                    RaisePropertyChanged(() => ContactName);
                }
            }
        }
        public string ContactWebsite
        {
            get { return Model.Contact.Website; }
            set
            {
                if (ContactWebsite != value)
                {
                    Model.Contact.Website = value;
                    RaisePropertyChanged(() => ContactWebsite);
                }
            }
        }
        public string ContactAddress
        {
            get { return Model.Contact.Address; }
            set
            {
                if (ContactAddress != value)
                {
                    Model.Contact.Address = value;
                    RaisePropertyChanged(() => ContactAddress);
                }
            }
        }
        public string ContactTown
        {
            get { return Model.Contact.Town; }
            set
            {
                if (ContactTown != value)
                {
                    Model.Contact.Town = value;
                    RaisePropertyChanged(() => ContactTown);
                }
            }
        }
        public string ContactTelephone
        {
            get { return Model.Contact.Telephone; }
            set
            {
                if (ContactTelephone != value)
                {
                    Model.Contact.Telephone = value;
                    RaisePropertyChanged(() => ContactTelephone);
                }
            }
        }
        public string ContactCounty
        {
            get { return Model.Contact.County; }
            set
            {
                if (ContactCounty != value)
                {
                    Model.Contact.County = value;
                    RaisePropertyChanged(() => ContactCounty);
                }
            }
        }
        public string ContactFax
        {
            get { return Model.Contact.Fax; }
            set
            {
                if (ContactFax != value)
                {
                    Model.Contact.Fax = value;
                    RaisePropertyChanged(() => ContactFax);
                }
            }
        }
        public string ContactPostcode
        {
            get { return Model.Contact.Postcode; }
            set
            {
                if (ContactPostcode != value)
                {
                    Model.Contact.Postcode = value;
                    RaisePropertyChanged(() => ContactPostcode);
                }
            }
        }
        public string ContactMobile
        {
            get { return Model.Contact.Mobile; }
            set
            {
                if (ContactMobile != value)
                {
                    Model.Contact.Mobile = value;
                    RaisePropertyChanged(() => ContactMobile);
                }
            }
        }
        public string ContactEmailAddress
        {
            get { return Model.Contact.EmailAddress; }
            set
            {
                if (ContactEmailAddress != value)
                {
                    Model.Contact.EmailAddress = value;
                    RaisePropertyChanged(() => ContactEmailAddress);
                }
            }
        }
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // Title is assigned after the base call, so it replaces any title that the base step
            // sets.
            Title = "Add Repair/Service Location";
        }
        protected override void CreateDefaultModel()
        {
            // IsActive starts true, and Contact is created so that the Contact-backed properties
            // can be read and bound immediately.
            Model = new RepairServiceLocationFullDTO
            {
                IsActive = true,
                Contact = new ContactFullDTO()
            };
        }
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set before the request is sent, while Model is replaced only when the
            // response arrives.
            Title = "Edit Repair/Service Location";
            DataService.DispatchRequest<GetRepairServiceLocationRequest, RepairServiceLocationResponse>(new GetRepairServiceLocationRequest
            {
                EntityId= id
            } , response => 
            {
                // The cast throws InvalidCastException if the response holds any other entity
                // type. The callback runs only after Model is assigned, so anything it triggers
                // sees the loaded record.
                Model = (RepairServiceLocationFullDTO)response.Entity;
				callback();
            });
        }
        protected override PermissionEnum GetSavePermission()
        {
            // For example, when IsEditing is true, the save needs RepairServiceLocationEdit; for a
            // new record it needs RepairServiceLocationAdd.
            return IsEditing ? PermissionEnum.RepairServiceLocationEdit : PermissionEnum.RepairServiceLocationAdd;
        }
        protected override void DispatchSaveRequest(Action<RepairServiceLocationFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveRepairServiceLocationRequest, RepairServiceLocationResponse>(new SaveRepairServiceLocationRequest
            {
                Entity = Model
            }, response => 
            {
               // The entity from the response, not Model itself, is what onSaved receives.
               onSaved(response.Entity);
            });
        }
        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // The third argument is the enum member's name as text ("Default") and is passed as
            // the rule set name. The null second argument leaves the selector unset.
            return Validator.Validate(Model, null, ValidationLevel.Default.ToString());
        }
    }
}
