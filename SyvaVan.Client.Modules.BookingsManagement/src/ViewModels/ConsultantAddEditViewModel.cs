/*
 * Backs the add and edit form for a consultant: a reference, first and last names, one
 * reference-format choice (GMC, HCPC or Other) and a set of specialities. On navigation, the loan
 * kit flag is read from the context first, because the default model, the format flags and the
 * speciality lookup all depend on it. When editing, the consultant is fetched by id and the format
 * flags are worked out from its reference. The speciality command turns the loaded lookup into
 * tickable rows and raises a dialog request, and a confirmed dialog rewrites the model's list.
 * Save sends the whole model with a permission chosen by add or edit mode, then clears cached site
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Exceptions;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Validation.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, and KeepAlive false lets Prism drop the view when
    /// it is navigated away from, so each visit starts with fresh fields.
    /// </summary>
    [Export(typeof(IConsultantAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConsultantAddEditViewModel : AddEditRecordViewModel<ConsultantFullDTO>, IConsultantAddEditViewModel
    {
        /// <summary>
        /// Used only to fetch the speciality lookup in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;
        private readonly DelegateCommand _selectSpecialityCommand;
        /// <summary>
        /// Null until the lookup callback runs, and stays null in loan kit views; ShowSpeciality
        /// checks for this.
        /// </summary>
        private IList<ForeignKeyItem> _specialityList;
        /// <summary>
        /// The view listens to this request, exposed as SelectedItemRequest, to open the
        /// multi-select dialog.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Two letters then five digits, for example "AB12345"; both patterns are 7 characters
        /// long.
        /// </summary>
        private const string HCPCFormat = @"^[a-zA-Z]{2}\d{5}$";
        /// <summary>
        /// Tested before HCPCFormat in CheckFormat, so a seven-digit value is classed as GMC.
        /// </summary>
        private const string GMCFormat = @"^\d{7}$";
        /// <summary>
        /// Held on the view model, not the DTO, so it is never sent with the save request.
        /// </summary>
        private bool _isLoanKitView;

        [ImportingConstructor]
        public ConsultantAddEditViewModel(ILookupsDataService lookupsDataService,
            IConsultantReferenceValidator consultantReferenceValidator)
        {
            _lookupsDataService = lookupsDataService;
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            // Built once per instance and handed to the base class as the validator for this
            // model.
            Validator = new ConsultantValidator(consultantReferenceValidator);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        /// <summary>
        /// Each wrapper reads and writes Model directly, so Model must exist before the view binds;
        /// the equality check skips notifications when nothing changed.
        /// </summary>
        public string Reference
        {
            get { return Model.Reference; }
            set
            {
                if (Model.Reference != value)
                {
                    Model.Reference = value;
                    RaisePropertyChanged(() => Reference);
                }
            }
        }

        public string FirstName
        {
            get { return Model.FirstName; }
            set
            {
                if (Model.FirstName != value)
                {
                    Model.FirstName = value;
                    RaisePropertyChanged(() => FirstName);
                }
            }
        }

        public string LastName
        {
            get { return Model.LastName; }
            set
            {
                if (Model.LastName != value)
                {
                    Model.LastName = value;
                    RaisePropertyChanged(() => LastName);
                }
            }
        }

        /// <summary>
        /// Changing a format flag also raises Reference, so the reference's validation and display
        /// are re-evaluated under the new format.
        /// </summary>
        public bool FormatGMC
        {
            get { return Model.FormatGMC; }
            set
            {
                if (Model.FormatGMC != value)
                {
                    Model.FormatGMC = value;
                    RaisePropertyChanged(() => FormatGMC);
                    RaisePropertyChanged(() => Reference);
                }
            }
        }

        public bool FormatHCPC
        {
            get { return Model.FormatHCPC; }
            set
            {
                if (Model.FormatHCPC != value)
                {
                    Model.FormatHCPC = value;
                    RaisePropertyChanged(() => FormatHCPC);
                    RaisePropertyChanged(() => Reference);
                }
            }
        }

        public bool FormatOther
        {
            get { return Model.FormatOther; }
            set
            {
                if (Model.FormatOther != value)
                {
                    Model.FormatOther = value;
                    RaisePropertyChanged(() => FormatOther);
                    RaisePropertyChanged(() => Reference);
                }
            }
        }

        /// <summary>
        /// Read by CreateDefaultModel, CheckFormat and InitViewData, so it must be set before any
        /// of them runs.
        /// </summary>
        public bool IsLoanKitView
        {
            get { return _isLoanKitView; }
            set
            {
                if (_isLoanKitView != value)
                {
                    _isLoanKitView = value;
                    RaisePropertyChanged(() => IsLoanKitView);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        private void ShowSpeciality()
        {
            List<SelectedItemViewModel> selectionList = new List<SelectedItemViewModel>();

            // Nothing is shown if the speciality list has not loaded yet, or for loan kit views, which never
            // load it. Contains relies on ForeignKeyItem equality to pre-tick the saved choices.
            if (_specialityList == null)
            {
                return;
            }

            foreach (var speciality in _specialityList)
            {
                // Each lookup item gets a fresh row view model, so ticking in the dialog never
                // changes _specialityList itself.
                var itemViewModel = new SelectedItemViewModel(speciality);
                // Model.SpecialityList may be null on a loaded record; the row is then shown
                // unticked.
                if ((Model != null) && (Model.SpecialityList != null) && Model.SpecialityList.Contains(speciality))
                {
                    itemViewModel.IsSelected = true;
                }

                selectionList.Add(itemViewModel);
            }

            ShowMultiSelect(selectionList, "Select Specialities");
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes, and only a confirmed close changes the
            // model.
            _selectedItemRequest.Raise(new Confirmation
                {
                    Title = title,
                    Content = content
                },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // Content is expected to come back as the same list that was passed in,
                        // with IsSelected updated on each row.
                        UpdateSpecialityList((List<SelectedItemViewModel>) confirmation.Content);
                    }
                });
        }

        private void UpdateSpecialityList(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // A confirmed dialog replaces the whole list, so unticking every item leaves it
                // empty and IsSpecialitySelected false.
                Model.SpecialityList = new List<ForeignKeyItem>();
                foreach (var selectedItemViewModel in response)
                {
                    if (selectedItemViewModel.IsSelected)
                    {
                        // Rebuilt from the row's Id and Description with the same true flag the
                        // lookup items use.
                        Model.SpecialityList.Add(new ForeignKeyItem(selectedItemViewModel.Id,
                            selectedItemViewModel.Description, true));
                    }
                }

                // Only the derived flag is raised; bindings to the list itself get no
                // notification.
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            // Example: a null list or an empty list gives false; one ticked speciality gives true.
            get { return ((Model.SpecialityList != null) && (Model.SpecialityList.Count > 0)); }
        }

        /// <summary>
        /// Derives exactly one format flag from the stored reference. Loan kits are always Other, a
        /// null or non-7-length reference is Other, and "1234567" is GMC.
        /// </summary>
        private void CheckFormat()
        {
            var formatOther = false;
            var formatHCPC = false;
            var formatGMC = false;
            if (IsLoanKitView)
            {
                formatOther = true;
            }
            else if (Model.Reference != null)
            {
                // Both patterns match exactly seven characters, so any other length goes straight
                // to Other. Example: "AB12345" fails GMCFormat, then matches HCPCFormat; "AB1234X"
                // matches neither and becomes Other.
                if (Model.Reference.Length == 7)
                {
                    if (Regex.IsMatch(Model.Reference, GMCFormat))
                    {
                        formatGMC = true;
                    }
                    else if (Regex.IsMatch(Model.Reference, HCPCFormat))
                    {
                        formatHCPC = true;
                    }
                    else
                    {
                        formatOther = true;
                    }
                }
                else
                {
                    formatOther = true;
                }
            }
            else
            {
                formatOther = true;
            }

            // Assigned through the properties so each change raises notifications for both the
            // flag and Reference.
            FormatGMC = formatGMC;
            FormatHCPC = formatHCPC;
            FormatOther = formatOther;
        }
        protected override void CreateDefaultModel()
        {
            // A new record starts as GMC, or as Other in loan kit views; FormatHCPC is not set
            // here.
            Model = new ConsultantFullDTO()
            {
                SpecialityList = new List<ForeignKeyItem>(),
                FormatGMC = IsLoanKitView ? false : true,
                FormatOther = IsLoanKitView ? true : false
            };
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Any value other than exactly "LoanKit", including a missing one, leaves the view in
            // normal mode.
            var fromFunctionAuth = GetValueFromContext("FromFunction");
            // Set before the base navigation call, which builds the model and loads the lookups
            // that both depend on this flag.
            IsLoanKitView = fromFunctionAuth == "LoanKit";

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // The base class runs first, then the title is set.
            base.OnNavigateToViewForAdding();
            Title = "Add Consultant";
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Consultant";
            // The request is asynchronous; Model is replaced only inside the response callback, so
            // bindings see the loaded record only once it arrives.
            DataService.DispatchRequest<GetConsultantRequest, ConsultantResponse>(new GetConsultantRequest
            {
                EntityId = id
            }, response =>
            {
                Model = response.Entity;
                // Edited records arrive without trusted flags, so they are recomputed from the
                // loaded reference before the callback.
                CheckFormat();
                // Called last, after the model and its flags are both in place.
                callback();
            });
        }

        protected override void InitViewData()
        {
            // The base set-up runs before the speciality fetch is queued.
            base.InitViewData();
            //Don't need the Speciality details for Loan kits
            if (IsLoanKitView == false)
            {
                // The list arrives through a callback, so the speciality command does nothing
                // until it returns.
                _lookupsDataService.GetBookingProcedureSpecialityList(list =>
                {
                    // Replaced as a whole on each load, not appended to, so a repeat call does not
                    // duplicate entries.
                    _specialityList = new List<ForeignKeyItem>();
                    // Sorted by Description so the dialog lists specialities alphabetically.
                    foreach (var item in list.OrderBy(x => x.Description))
                    {
                        _specialityList.Add(new ForeignKeyItem(item.Id, item.Description, true));
                    }
                }, false);
            }
        }
        protected override PermissionEnum GetSavePermission()
        {
            // Editing an existing record needs EditConsultant; a new record needs AddConsultant.
            return IsEditing ? PermissionEnum.EditConsultant : PermissionEnum.AddConsultant;
        }

        protected override void DispatchSaveRequest(Action<ConsultantFullDTO> onSaved)
        {
            // The whole Model is sent, including the format flags and the speciality list.
            DataService.DispatchRequest<SaveConsultantRequest, ConsultantResponse>(new SaveConsultantRequest
            {
                Entity = Model
            }, response =>
            {
                // Clears the cached site settings so other screens reload them after a consultant
                // changes.
                DataService.Invalidate("SiteSettingsClient");
                // onSaved receives the entity returned by the server, not the local Model.
                onSaved(response.Entity);
            });
        }
    }
}
