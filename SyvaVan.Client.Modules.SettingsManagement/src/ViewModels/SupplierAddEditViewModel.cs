/*
 * Backs the popup form for adding or editing one supplier. All form fields read and write a single
 * SupplierFullDTO held in Model, including the fields of its nested Contact. When adding,
 * CreateDefaultModel builds an active supplier with an empty contact. When editing, the record is
 * fetched by id and replaces Model before the navigation callback runs. Saving sends the whole
 * Model in one request. Validation uses a SupplierValidator built once from the injected name
 * validator.
 */
using System;

using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Enums;
using FluentValidation;
using FluentValidation.Results;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false makes Prism remove the view from
    /// its region once navigated away, so each opening of the popup gets a new instance and a new
    /// Model.
    /// </summary>
    [Export(typeof(ISupplierAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SupplierAddEditViewModel : AddEditRecordViewModel<SupplierFullDTO>, ISupplierAddEditViewModel
    {
        #region Fields

        private readonly ISettingsManagementDataService _settingsManDataService;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public SupplierAddEditViewModel(ISettingsManagementDataService settingsManDataService,
            ISupplierNameValidator supplierNameValidator)
        {
            _settingsManDataService = settingsManDataService;
            // The validator is built here once and reused by every Validate call for the life of
            // this instance.
            Validator = new SupplierValidator(supplierNameValidator);
        }
        #endregion

        #region Commands

        #endregion

        #region Properties

        /// <summary>
        /// Each property passes straight through to Model, so edits made through bindings change
        /// the same DTO that DispatchSaveRequest sends; the inequality check means assigning an
        /// unchanged value raises no PropertyChanged.
        /// </summary>
        public string ShortCode
        {
            get { return Model.ShortCode; }
            set
            {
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
        public int LeadTime
        {
            get { return Model.LeadTime; }
            set
            {
                if (Model.LeadTime != value)
                {
                    Model.LeadTime = value;
                    RaisePropertyChanged(() => LeadTime);
                }
            }
        }
        /// <summary>
        /// The contact properties dereference Model.Contact, so Contact must be non-null;
        /// CreateDefaultModel supplies one when adding, and when editing it is whatever the fetched
        /// entity carries. The guard compares against the getter, which reads the same Contact
        /// field.
        /// </summary>
        public string ContactName
        {
            get { return Model.Contact.ContactName; }
            set
            {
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
        /// <summary>
        /// Despite the missing Contact prefix, Postcode is stored on Model.Contact like the other
        /// contact fields.
        /// </summary>
        public string Postcode
        {
            get { return Model.Contact.Postcode; }
            set
            {
                if (Postcode != value)
                {
                    Model.Contact.Postcode = value;
                    RaisePropertyChanged(() => Postcode);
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
        /// <summary>
        /// Unlike the contact fields, this flag lives directly on the supplier DTO.
        /// </summary>
        public bool VisibleInTheatre
        {
            get { return Model.VisibleInTheatre; }
            set
            {
                if (VisibleInTheatre != value)
                {
                    Model.VisibleInTheatre = value;
                    RaisePropertyChanged(() => VisibleInTheatre);
                }
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// The base handling runs first, and only then is the add title applied.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Supplier";
        }

        protected override void CreateDefaultModel()
        {
            // IsActive starts true so a new supplier is created active, and an empty
            // ContactFullDTO is attached so the contact properties have an object to read and
            // write.
            Model = new SupplierFullDTO { IsActive = true, Contact = new ContactFullDTO() };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Supplier";
            // The title changes at once, but Model is replaced only when the response arrives;
            // callback is invoked after that assignment, so whatever the caller does next sees the
            // fetched supplier rather than the previous Model.
            DataService.DispatchRequest<GetSupplierRequest, SupplierResponse>(new GetSupplierRequest { EntityId = id }, response =>
            {
                Model = response.Entity;
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Chooses the permission by mode: an edit needs SupplierEdit, an add needs
            // SupplierAdd.
            return IsEditing ? PermissionEnum.SupplierEdit : PermissionEnum.SupplierAdd;
        }

        protected override void DispatchSaveRequest(Action<SupplierFullDTO> onSaved)
        {
            // Sends the entire Model; onSaved receives the entity returned in the response, not
            // the local Model.
            DataService.DispatchRequest<SaveSupplierRequest, SupplierResponse>(new SaveSupplierRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        protected override ValidationResult Validate()
        {
            // Only the rule set named by ValidationLevel.NotNull (its enum name as a string) is
            // run, so rules defined outside that rule set are not applied by this call.
            return Validator.Validate(Model, ruleSet: ValidationLevel.NotNull.ToString());
        }
        #endregion
    }
}
