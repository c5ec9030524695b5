/*
 * Backs the screen that edits one consultant preference: its preferred packs, each with its own
 * alternative packs, its loan kit requirements, and its procedure extras, which are parent
 * clusters with child extras. Navigation either builds an empty model (adding) or loads one by id
 * (editing), then copies the model's lists into observable collections that the view binds to.
 * Edits change those collections and set a dirty flag, which gates saving and the cancel
 * confirmation. Packs are picked in a shared popup search view and return through an aggregated
 * event, routed by the remembered add type. Before saving, alternatives that repeat a preferred
 * pack are dropped, unselected extras are filtered out, and the collections are written back onto
 * the model.
 */
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Validation.Bookings;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Client.Modules.BookingsManagement.Models;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Validation;
using SyvaVan.Client.Modules.BookingsManagement.Services;
using SyvaVan.Client.Modules.BookingsManagement.Views;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Validation.Bookings.CustomValidation;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Exported under its interface for composition; KeepAlive false tells the region not to keep
    /// this view alive once it is navigated away from.
    /// </summary>
    [Export(typeof(IConsultantPreferencesManagePacksViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConsultantPreferencesManagePacksViewModel : AddEditRecordViewModel<ConsultantPreferenceFullDTO>, IConsultantPreferencesManagePacksViewModel
    {
        /// <summary>
        /// Used only to read the system setting that chooses the loan kit description length.
        /// </summary>
        readonly ISettingsService _settingsService;
        /// <summary>
        /// Loads the full list of procedure extras for a procedure, which the edit path then merges
        /// with the model's saved extras.
        /// </summary>
        readonly IBookingsManagementDataService _bookingsManagementDataService;

        /// <summary>
        /// Held as DelegateCommand rather than ICommand so RaiseCanExecuteChanged can be called
        /// whenever the tab or a selection changes; the public ICommand properties below only
        /// expose these fields.
        /// </summary>
        readonly DelegateCommand _addPreferredCommand;
        readonly DelegateCommand _removePreferredCommand;
        readonly DelegateCommand _addAlternativeCommand;
        readonly DelegateCommand _removeAlternativeCommand;
        readonly DelegateCommand _addLoanKitRequirementCommand;
        readonly DelegateCommand _removeLoanKitRequirementCommand;
        readonly DelegateCommand _resyncBookingEngineCommand;
        readonly DelegateCommand _duplicateCommand;
        readonly DelegateCommand _cancelCommand;

        /// <summary>
        /// Both preferred and alternative adds open the same search popup, and the picked packs
        /// come back through one event, so OnPacksSelected uses this value to decide which list
        /// receives them.
        /// </summary>
        ConsultantPreferenceRequestTypeEnum _addType;

        /// <summary>
        /// Tab 0 is the pack tab, where the pack commands work; any other index enables the loan
        /// kit commands instead.
        /// </summary>
        int _selectedTabIndex;
        bool _showProcedureExtraDetails;

        ObservableCollection<ConsultantPreferencePreferredPackDTO> _preferredPacks;
        ObservableCollection<ConsultantPreferenceLoanKitRequirementDTO> _loanKitRequirements;
        ConsultantPreferencePreferredPackDTO _selectedPreferredPack;
        ConsultantPreferencePackDTO _selectedAlternativePack;
        ConsultantPreferenceLoanKitRequirementDTO _selectedLoanKitRequirement;
        /// <summary>
        /// These commands take the clicked row as their parameter and toggle its selected or
        /// default flag; they do not change which row is the grid selection.
        /// </summary>
        public ICommand ProcedureExtraParentSelectedCommand { get; private set; }
        public ICommand ProcedureExtraParentDefaultCommand { get; private set; }
        public ICommand ProcedureExtraChildSelectedCommand { get; private set; }
        public ICommand ProcedureExtraChildDefaultCommand { get; private set; }

        /// <summary>
        /// Replaced by "Preferred Items" on every navigation, then rewritten by
        /// SetProcedureExtraPacks with the name of the chosen extra.
        /// </summary>
        string _procedureExtraPreferredItemHeader = null;
        /// <summary>
        /// Both extra collections start non-null, so the Clear calls and CanSave's Any check work
        /// before the data service callback has filled them.
        /// </summary>
        ObservableCollection<ConsultantPreferenceProcedureExtraDTO> _procedureExtraParents = new ObservableCollection<ConsultantPreferenceProcedureExtraDTO>();
        ObservableCollection<ConsultantPreferenceProcedureExtraDTO> _procedureExtraChildren = new ObservableCollection<ConsultantPreferenceProcedureExtraDTO>();

        ConsultantPreferenceProcedureExtraDTO _selectedProcedureExtraParent = null;
        ConsultantPreferenceProcedureExtraDTO _selectedProcedureExtraChild = null;
        /// <summary>
        /// The parent or child extra whose preferred items are shown at the bottom of the view;
        /// selecting either kind of extra replaces it.
        /// </summary>
        ConsultantPreferenceProcedureExtraDTO _selectedProcedureExtra = null;
        ProcedureExtraPreferredPackDTO _selectedExtraPreferredPack = null;

        /// <summary>
        /// Set by every edit and reset only in OnNavigatedToView. CanSave requires it, and Cancel
        /// asks for confirmation while it is set. Toggling a flag and then toggling it back still
        /// leaves it set.
        /// </summary>
        bool _isDirty;

        /// <summary>
        /// The view shows this request through AddLoanKitRequirementPopup and returns the same
        /// Confirmation, with its Content filled in, to the callback in AddLoanKitRequirement.
        /// </summary>
        readonly InteractionRequest<Confirmation> _addLoanKitRequirement = new InteractionRequest<Confirmation>();

        /// <summary>
        /// Pairs each command with its execute and can-execute methods, and builds the validator
        /// from the two injected validators. Data arrives later, through navigation.
        /// </summary>
        [ImportingConstructor]
        public ConsultantPreferencesManagePacksViewModel(ISettingsService settingsService, IBookingsManagementDataService bookingsManagementDataService, IConsultantPreferenceHospitalValidator consultantPreferenceHospitalValidator, IConsultantPreferenceVariantValidator consultantPreferenceVariantValidator)
            : base()
        {

            _settingsService = settingsService;
            _bookingsManagementDataService = bookingsManagementDataService;

            // Adding a preferred pack needs only edit rights on the pack tab; the remove and
            // alternative commands add selection conditions on top of that.
            _addPreferredCommand = new DelegateCommand(AddPreferred, CanEditPreferences);
            _removePreferredCommand = new DelegateCommand(RemovePreferred, CanRemovePreferredItem);
            _addAlternativeCommand = new DelegateCommand(AddAlternative, CanAddAlternative);
            _removeAlternativeCommand = new DelegateCommand(RemoveAlternative, CanRemoveAlternativeItem);
            _addLoanKitRequirementCommand = new DelegateCommand(AddLoanKitRequirement, CanAddLoanKitRequirement);
            _removeLoanKitRequirementCommand = new DelegateCommand(RemoveLoanKitRequirement, CanRemoveLoanKitRequirement);
            _resyncBookingEngineCommand = new DelegateCommand(ResyncBookingEngine, CanResyncBookingEngine);
            _duplicateCommand = new DelegateCommand(Duplicate, CanDuplicate);
            // Cancel has no can-execute check, so it stays enabled whatever the tab, permission or
            // dirty state.
            _cancelCommand = new DelegateCommand(Cancel);
            ProcedureExtraParentSelectedCommand = new DelegateCommand<ConsultantPreferenceProcedureExtraDTO>(ProcedureExtraParentSelected);
            ProcedureExtraParentDefaultCommand = new DelegateCommand<ConsultantPreferenceProcedureExtraDTO>(ProcedureExtraParentDefault);
            ProcedureExtraChildSelectedCommand = new DelegateCommand<ConsultantPreferenceProcedureExtraDTO>(ProcedureExtraChildSelected);
            ProcedureExtraChildDefaultCommand = new DelegateCommand<ConsultantPreferenceProcedureExtraDTO>(ProcedureExtraChildDefault);

            Validator = new ConsultantPreferenceValidator(consultantPreferenceVariantValidator, consultantPreferenceHospitalValidator);
        }

        /// <summary>
        /// Reflects the licence only; the loan kit commands check the tab and the permission, not
        /// this flag.
        /// </summary>
        public bool IsLoanKitModuleEnabled { get { return AuthorizationService.IsLoanKitModuleLicenced; } }

        /// <summary>
        /// Derived from the tab index and never stored; the SelectedTabIndex setter raises its
        /// change notification.
        /// </summary>
        public bool ShowPackProcessingDetails
        {
            get { return SelectedTabIndex == 0; }
        }

        public bool ShowProcedureExtraDetails
        {
            get { return _showProcedureExtraDetails; }
            set
            {
                if (_showProcedureExtraDetails != value)
                {
                    _showProcedureExtraDetails = value;
                    RaisePropertyChanged(() => ShowProcedureExtraDetails);
                }
            }
        }

        /// <summary>
        /// These header values read straight from Model, so Model and its Consultant and Procedure
        /// must be non-null; when adding, CreateDefaultModel supplies empty ones.
        /// </summary>
        public string Reference { get { return Model.Consultant.Reference; } }
        public string FirstName { get { return Model.Consultant.FirstName; } }
        public string LastName { get { return Model.Consultant.LastName; } }
        public string Specialities { get { return Model.Consultant.Specialities; } }
        public string Hospital { get { return Model.HospitalWithCode; } }
        public string ProcedureCode { get { return Model.Procedure.Code; } }
        public string ProcedureDescription { get { return Model.Procedure.Description; } }
        /// <summary>
        /// Every pack and loan kit can-execute depends on ShowPackProcessingDetails, so a tab
        /// change refreshes six commands. For example, moving from tab 0 to tab 1 disables
        /// AddPreferred and, given the permission, enables AddLoanKitRequirement.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(() => SelectedTabIndex);
                    RaisePropertyChanged(() => ShowPackProcessingDetails);

                    _addPreferredCommand.RaiseCanExecuteChanged();
                    _removePreferredCommand.RaiseCanExecuteChanged();
                    _addAlternativeCommand.RaiseCanExecuteChanged();
                    _removeAlternativeCommand.RaiseCanExecuteChanged();
                    _addLoanKitRequirementCommand.RaiseCanExecuteChanged();
                    _removeLoanKitRequirementCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// A change runs OnPreferredPackSelected. Setting null and then the same instance passes
        /// the inequality check both times, and the alternative-pack code uses this to force the
        /// view to reread the pack's alternatives.
        /// </summary>
        public ConsultantPreferencePreferredPackDTO SelectedPreferredPack
        {
            get { return _selectedPreferredPack; }
            set
            {
                if (_selectedPreferredPack != value)
                {
                    _selectedPreferredPack = value;
                    RaisePropertyChanged(() => SelectedPreferredPack);
                    OnPreferredPackSelected();
                }
            }
        }

        public ConsultantPreferencePackDTO SelectedAlternativePack
        {
            get { return _selectedAlternativePack; }
            set
            {
                if (_selectedAlternativePack != value)
                {
                    _selectedAlternativePack = value;
                    RaisePropertyChanged(() => SelectedAlternativePack);
                    OnAlternativePackSelected();
                }
            }
        }

        /// <summary>
        /// Any change, including to null, runs OnLoanKitSelected, which clears both pack
        /// selections.
        /// </summary>
        public ConsultantPreferenceLoanKitRequirementDTO SelectedLoanKitRequirement
        {
            get { return _selectedLoanKitRequirement; }
            set
            {
                if (_selectedLoanKitRequirement != value)
                {
                    _selectedLoanKitRequirement = value;
                    RaisePropertyChanged(() => SelectedLoanKitRequirement);
                    OnLoanKitSelected();
                }
            }
        }

        /// <summary>
        /// The setter never assigns the field itself. ProcedureExtraParentSelectedUpdate clears the
        /// child state, and it stores the value and builds the child list only when the value is
        /// non-null.
        /// </summary>
        public ConsultantPreferenceProcedureExtraDTO SelectedProcedureExtraParent
        {
            get { return _selectedProcedureExtraParent; }
            set
            {
                if (_selectedProcedureExtraParent != value)
                {
                    ProcedureExtraParentSelectedUpdate(value);
                }
            }
        }

        /// <summary>
        /// Selecting a child clears the parent selection field but keeps the children list, so at
        /// most one of parent and child is the current extra.
        /// </summary>
        public ConsultantPreferenceProcedureExtraDTO SelectedProcedureExtraChild
        {
            get { return _selectedProcedureExtraChild; }
            set
            {
                if (_selectedProcedureExtraChild != value)
                {
                    ProcedureExtraChildSelectedUpdate(value);
                }
            }
        }

        public ConsultantPreferenceProcedureExtraDTO SelectedProcedureExtra
        {
            get { return _selectedProcedureExtra; }
            set
            {
                if (_selectedProcedureExtra != value)
                {
                    _selectedProcedureExtra = value;
                    RaisePropertyChanged(() => SelectedProcedureExtra);
                }
            }
        }

        public ProcedureExtraPreferredPackDTO SelectedExtraPreferredPack
        {
            get { return _selectedExtraPreferredPack; }
            set
            {
                if (_selectedExtraPreferredPack != value)
                {
                    _selectedExtraPreferredPack = value;
                    RaisePropertyChanged(() => SelectedExtraPreferredPack);
                }
            }
        }

        public string ProcedureExtraPreferredItemHeader
        {
            get { return _procedureExtraPreferredItemHeader; }
            set
            {
                if (_procedureExtraPreferredItemHeader != value)
                {
                    _procedureExtraPreferredItemHeader = value;
                    RaisePropertyChanged(() => ProcedureExtraPreferredItemHeader);
                }
            }
        }

        /// <summary>
        /// Replaced wholesale on navigation and on every load, so anything that caches this
        /// collection must read it again after a load.
        /// </summary>
        public ObservableCollection<ConsultantPreferencePreferredPackDTO> PreferredPacks
        {
            get { return _preferredPacks; }
            set
            {
                if (_preferredPacks != value)
                {
                    _preferredPacks = value;
                    RaisePropertyChanged(() => PreferredPacks);
                }
            }
        }

        public ObservableCollection<ConsultantPreferenceLoanKitRequirementDTO> LoanKitRequirements
        {
            get { return _loanKitRequirements; }
            set
            {
                if (_loanKitRequirements != value)
                {
                    _loanKitRequirements = value;
                    RaisePropertyChanged(() => LoanKitRequirements);
                }
            }
        }

        public ObservableCollection<ConsultantPreferenceProcedureExtraDTO> ProcedureExtraParents
        {
            get { return _procedureExtraParents; }
            set
            {
                if (_procedureExtraParents != value)
                {
                    _procedureExtraParents = value;
                    RaisePropertyChanged(() => ProcedureExtraParents);
                }
            }
        }

        public ObservableCollection<ConsultantPreferenceProcedureExtraDTO> ProcedureExtraChildren
        {
            get { return _procedureExtraChildren; }
            set
            {
                if (_procedureExtraChildren != value)
                {
                    _procedureExtraChildren = value;
                    RaisePropertyChanged(() => ProcedureExtraChildren);
                }
            }
        }

        /// <summary>
        /// Requires the pack tab and MANAGE_CLINICAL_PREFERENCES. Most pack commands build on this
        /// check.
        /// </summary>
        private bool CanEditPreferences()
        {
            return 
                ShowPackProcessingDetails
                && AuthorizationService.HasPermission(PermissionEnum.MANAGE_CLINICAL_PREFERENCES);
        }

        #region Add Preferred

        public ICommand AddPreferredCommand { get { return _addPreferredCommand; } }
        /// <summary>
        /// Each existing preferred pack id is passed to the search view as a repeated "id"
        /// parameter. With two packs, the query carries AddType=PreferredPack followed by two id
        /// entries.
        /// </summary>
        private void AddPreferred()
        {
            if (!CanEditPreferences())
            {
                // Re-checks the condition because the method can be reached while the command's
                // can-execute state is stale.
                throw new System.InvalidOperationException();
            }

            _addType = ConsultantPreferenceRequestTypeEnum.PreferredPack;
            var uriQuery = new UriQuery();
            uriQuery.Add("AddType", ConsultantPreferenceRequestTypeEnum.PreferredPack.ToString());

            // Pick up all existing pack ids
            foreach (var pp in PreferredPacks)
            {
                uriQuery.Add("id", pp.Pack.Id.ToString());
            }

            // The popup returns its picks through PackConsultantPreferenceSearchEvent, which is
            // only subscribed while this view is active.
            this.NavigateToView(RegionNames.PopupRegion, typeof(ConsultantPreferencesSearchPackView).Name, uriQuery);
        }
        /// <summary>
        /// Packs are matched by Id, so picks already in the list are skipped. Each new pack is
        /// wrapped with its IsStandby copied and an empty alternatives list, and the last one added
        /// becomes selected. Picking A and B when A is already present adds and selects only B; if
        /// nothing is new, the dirty flag is left alone.
        /// </summary>
        private void OnAddPreferredPacks(IList<ConsultantPreferencePackDTO> packs)
        {
            foreach (ConsultantPreferencePackDTO pack in packs)
            {
                // Only set pack if it's not already in list
                if (!PreferredPacks.Any(x => x.Pack.Id == pack.Id))
                {
                    var cp = new ConsultantPreferencePreferredPackDTO
                    {
                        Pack = pack,
                        IsStandby = pack.IsStandby,
                        AlternativePacks = new List<ConsultantPreferencePackDTO>()
                    };

                    PreferredPacks.Add(cp);
                    // Selecting the new pack also clears any alternative and loan kit selection
                    // through OnPreferredPackSelected.
                    SelectedPreferredPack = cp;
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();
                }
            }
        }

        #endregion

        #region Remove Preferred

        public ICommand RemovePreferredCommand { get { return _removePreferredCommand; } }
        /// <summary>
        /// Disabled while an alternative is selected, so only Remove Alternative applies when a
        /// user has drilled into an alternative.
        /// </summary>
        private bool CanRemovePreferredItem()
        {
            return 
                CanEditPreferences()
                && SelectedPreferredPack != null
                && SelectedAlternativePack == null;
        }
        /// <summary>
        /// The guard checks edit rights only. The confirmation callback removes whatever
        /// SelectedPreferredPack is at the moment the user confirms.
        /// </summary>
        private void RemovePreferred()
        {
            if (!CanEditPreferences()) throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Preferred Item", "Are you sure you want to remove this item?", "Yes", "Cancel", confirm =>
            {
                if (confirm)
                {
                    PreferredPacks.Remove(SelectedPreferredPack);
                    SelectedPreferredPack = null;
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();
                }
            });
        }

        #endregion

        #region Add Alternative

        public ICommand AddAlternativeCommand { get { return _addAlternativeCommand; } }
        /// <summary>
        /// An alternative always hangs off a preferred pack, so one must be selected.
        /// </summary>
        private bool CanAddAlternative()
        {
            return CanEditPreferences() && SelectedPreferredPack != null;
        }
        /// <summary>
        /// Only the ids of the selected pack's own alternatives are sent, not the other preferred
        /// packs, so a pack that is already preferred can come back as an alternative.
        /// CheckAlternativePacksBeforeSave removes that case before saving.
        /// </summary>
        private void AddAlternative()
        {
            if (!CanAddAlternative()) throw new InvalidOperationException();

            _addType = ConsultantPreferenceRequestTypeEnum.AlternativePack;
            var uriQuery = new UriQuery();
            uriQuery.Add("AddType", ConsultantPreferenceRequestTypeEnum.AlternativePack.ToString());

            // Pick up all existing pack ids
            foreach (var pp in SelectedPreferredPack.AlternativePacks)
            {
                uriQuery.Add("id", pp.Id.ToString());
            }

            this.NavigateToView(RegionNames.PopupRegion, typeof(ConsultantPreferencesSearchPackView).Name, uriQuery);
        }
        /// <summary>
        /// Adds into the AlternativePacks list of whichever preferred pack is selected when the
        /// popup returns, matching packs by Id to skip duplicates.
        /// </summary>
        private void OnAddAlternativePacks(IList<ConsultantPreferencePackDTO> packs)
        {
            foreach (ConsultantPreferencePackDTO pack in packs)
            {
                // Only set pack if it's not already in the preferred pack
                if (!SelectedPreferredPack.AlternativePacks.Any(x => x.Id == pack.Id))
                {
                    SelectedPreferredPack.AlternativePacks.Add(pack);
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();
                }
            }

            // Need to update the selected so that the alternative item appears straight away
            var current = SelectedPreferredPack;
            // The null step clears SelectedAlternativePack. Restoring the same pack raises the
            // change again and clears any loan kit selection.
            SelectedPreferredPack = null;
            SelectedPreferredPack = current;
        }

        #endregion

        #region Remove Alternative

        public ICommand RemoveAlternativeCommand { get { return _removeAlternativeCommand; } }
        /// <summary>
        /// Relies on edit rights plus an alternative selection; a preferred pack is selected
        /// whenever an alternative is, since choosing a different preferred pack clears the
        /// alternative.
        /// </summary>
        private bool CanRemoveAlternativeItem()
        {
            return 
                CanEditPreferences()
                && SelectedAlternativePack != null;
        }
        private void RemoveAlternative()
        {
            if (!CanRemoveAlternativeItem()) throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Alternative Item", "Are you sure you want to remove this item?", "Yes", "Cancel", confirm =>
            {
                if (confirm)
                {
                    // Setting the alternative to null here does not clear the loan kit selection,
                    // because OnAlternativePackSelected only does that for a non-null value.
                    SelectedPreferredPack.AlternativePacks.Remove(SelectedAlternativePack);
                    SelectedAlternativePack = null;
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();

                    // Need to update the selected so that the alternative item is removed straight away
                    var current = SelectedPreferredPack;
                    SelectedPreferredPack = null;
                    SelectedPreferredPack = current;
                }
            });
        }

        #endregion

        #region Loan Kit Requirements

        public ICommand AddLoanKitRequirementCommand { get { return _addLoanKitRequirementCommand; } }
        public ICommand RemoveLoanKitRequirementCommand { get { return _removeLoanKitRequirementCommand; } }

        public IInteractionRequest AddLoanKitRequirementPopup { get { return _addLoanKitRequirement; } }

        /// <summary>
        /// This is the inverse tab condition of CanEditPreferences: loan kits are edited on any tab
        /// other than 0.
        /// </summary>
        public bool CanAddLoanKitRequirement()
        {
            return 
                !ShowPackProcessingDetails
                && AuthorizationService.HasPermission(PermissionEnum.MANAGE_CLINICAL_PREFERENCES);
        }
        private void AddLoanKitRequirement()
        {
            if (!CanAddLoanKitRequirement()) throw new InvalidOperationException();

            // Descriptions may be up to 100 characters when the enhanced-description setting is
            // on, and 50 otherwise. The limit is passed to the popup through its data object.
            int maxDescriptionLength = _settingsService.GetSystemSettingBoolean(SystemSettingEnum.MANAGE_ENHANCED_INSTRUMENT_DESC) ? 100 : 50;
            var addLoanKitRequirementData = new AddLoanKitRequirementData { MaxDescriptionLength = maxDescriptionLength };

            // The callback casts Content back to AddLoanKitRequirementData, so the popup must
            // return that same type. A cancelled popup changes nothing.
            _addLoanKitRequirement.Raise(new Confirmation { Title = "Add loan kit requirement", Content = addLoanKitRequirementData }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    var requirementData = (AddLoanKitRequirementData)confirmation.Content;
                    // Linked through the current model's Id. There is no duplicate check, so the
                    // same description can be added twice.
                    var loanKitRequirement = new ConsultantPreferenceLoanKitRequirementDTO { ConsultantPreferenceId = Model.Id, Description = requirementData.Description };
                    LoanKitRequirements.Add(loanKitRequirement);
                    // Selecting the new requirement clears both pack selections through
                    // OnLoanKitSelected.
                    SelectedLoanKitRequirement = loanKitRequirement;
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();
                }
            });
        }
        /// <summary>
        /// Same tab and permission rule as adding, plus a requirement must be selected.
        /// </summary>
        public bool CanRemoveLoanKitRequirement()
        {
            return 
                !ShowPackProcessingDetails
                && AuthorizationService.HasPermission(PermissionEnum.MANAGE_CLINICAL_PREFERENCES)
                && SelectedLoanKitRequirement != null;
        }
        private void RemoveLoanKitRequirement()
        {
            if (!CanRemoveLoanKitRequirement()) throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove loan kit requirement", "Are you sure you want to remove the loan kit requirement?", "Yes", "Cancel", confirm =>
            {
                if (confirm)
                {
                    LoanKitRequirements.Remove(SelectedLoanKitRequirement);
                    SelectedLoanKitRequirement = null;
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();
                }
            });
        }

        #endregion

        #region Resync booking engine

        public ICommand ResyncBookingEngineCommand { get { return _resyncBookingEngineCommand; } }

        /// <summary>
        /// The change notification is raised after navigation, in OnNavigatedToView.
        /// </summary>
        public bool IsResyncBookingEngineVisible { get { return AuthorizationService.HasPermission(PermissionEnum.RESYNC_BOOKINGS_ENGINE); } }

        /// <summary>
        /// Needs a loaded model, because the request carries Model.Id.
        /// </summary>
        bool CanResyncBookingEngine()
        {
            return 
                Model != null
                && AuthorizationService.HasPermission(PermissionEnum.RESYNC_BOOKINGS_ENGINE);
        }

        void ResyncBookingEngine()
        {
            if (!CanResyncBookingEngine()) throw new InvalidOperationException();

            // The success notification is shown from the response callback without inspecting the
            // empty response.
            DataService.DispatchRequest<ResyncBookingConsultantPreferenceRequest, EmptyResponse>
            (
                new ResyncBookingConsultantPreferenceRequest { ConsultantPreferenceId = Model.Id },
                response => RaiseNotificationRequest("Resync Consultant Preference", "The consultant preference has sent an update message to the bookings engine")
            );
        }

        #endregion

        #region Duplicate

        public ICommand DuplicateCommand { get { return _duplicateCommand; } }

        bool CanDuplicate()
        {
            return AuthorizationService.HasPermission(PermissionEnum.DUPLICATE_CP);
        }
        /// <summary>
        /// Subscribes before opening the popup so the duplicate view's result event reaches
        /// DuplicateCompleted. The current Model goes to the popup as navigation data, along with
        /// flags telling it that data is in context and which function opened it.
        /// </summary>
        void Duplicate()
        {
            if (!CanDuplicate()) throw new InvalidOperationException();

            EventAggregator.GetEvent<CompositePresentationEvent<ConsultantPreferenceDuplicateDTO>>().Subscribe(DuplicateCompleted);

            var uriQuery = new UriQuery();
            uriQuery.Add("DataInContext", true.ToString());
            uriQuery.Add("FromFunction", "CPManagePacks");
            this.NavigateToView(RegionNames.PopupRegion, typeof(ConsultantPreferencesDuplicateView).Name, uriQuery, Model);
        }

        /// <summary>
        /// Stops listening after the first result, since each Duplicate call subscribes again.
        /// </summary>
        void DuplicateCompleted(ConsultantPreferenceDuplicateDTO dto)
        {
            // Unsubscribe so no duplicate calls - may not be required as should be unsubscribed on view destory
            EventAggregator.GetEvent<CompositePresentationEvent<ConsultantPreferenceDuplicateDTO>>().Unsubscribe(DuplicateCompleted);

            // A null result leaves the screen unchanged. Otherwise the duplicated preference is
            // loaded by its Id, replacing the model and all its lists in this view.
            if (dto != null)
            {
                GetConsultantPreference(dto.Id);
            }
        }

        #endregion

        #region Cancel

        public ICommand CancelCommand { get { return _cancelCommand; } }

        /// <summary>
        /// Asks for confirmation only when there are unsaved edits; otherwise it goes straight
        /// back.
        /// </summary>
        void Cancel()
        {
            if (_isDirty)
            {
                RaiseConfirmInteractionRequest("Cancel", "Are you sure?  You will not apply these changes?", (c) =>
                {
                    if (c)
                    {
                        GoBack();
                    }
                });
            }
            else
            {
                GoBack();
            }
        }

        #endregion

        #region PacksSelected
        /// <summary>
        /// Null results are ignored, and so is any add type other than the two handled cases.
        /// _addType must already have been set by AddPreferred or AddAlternative.
        /// </summary>
        void OnPacksSelected(IList<ConsultantPreferencePackDTO> packs)
        {
            if (packs == null) return;

            switch (_addType)
            {
                case ConsultantPreferenceRequestTypeEnum.PreferredPack:
                    OnAddPreferredPacks(packs);
                    break;

                case ConsultantPreferenceRequestTypeEnum.AlternativePack:
                    OnAddAlternativePacks(packs);
                    break;
            }
        }
        #endregion

        #region Procedure Extras
        /// <summary>
        /// Clears the selections and lists first, so extras from a previous model are not shown
        /// while the asynchronous load is pending. The loaded list is ordered by description, and
        /// the details panel shows only when the list is non-empty. Model.Procedure must be
        /// non-null; CreateDefaultModel provides it.
        /// </summary>
        private void InitProcedureExtrasOnAdd()
        {
            SelectedProcedureExtraParent = null;
            SelectedProcedureExtraChild = null;
            ProcedureExtraParents?.Clear();
            ProcedureExtraChildren?.Clear();

            _bookingsManagementDataService.GetAllProcedureExtrasForConsultantPreference(list =>
            {
                ProcedureExtraParents = new ObservableCollection<ConsultantPreferenceProcedureExtraDTO>(list.OrderBy(x => x.ProcedureExtra.Description));
                ShowProcedureExtraDetails = list.Any();
            }, this.Model.Procedure.Id);
        }

        /// <summary>
        /// Merges the full extras list with Model.ProcedureExtras by ProcedureExtra.Id, so Model
        /// must already be set. Example: parents P1 and P2, with P1 saved alongside child C1 out of
        /// C1 and C2. The result is P1 selected, C1 selected, C2 unselected and P2 unselected.
        /// Children of unmatched parents keep their loaded flags.
        /// </summary>
        private void InitProcedureExtrasOnEdit()
        {
            SelectedProcedureExtraParent = null;
            SelectedProcedureExtraChild = null;
            ProcedureExtraParents?.Clear();
            ProcedureExtraChildren?.Clear();

            _bookingsManagementDataService.GetAllProcedureExtrasForConsultantPreference(list =>
            {
                // update all elements and its children whether if it is set
                foreach (ConsultantPreferenceProcedureExtraDTO parent in list)
                {
                    var currentParent = Model.ProcedureExtras.FirstOrDefault(x => x.ProcedureExtra.Id == parent.ProcedureExtra.Id);
                    if (currentParent != null)
                    {
                        // The saved row Id is copied so the grid refresh can find this row again
                        // by Id, and so the save sends back the existing row.
                        parent.Id = currentParent.Id;
                        parent.IsSelected = true;
                        parent.IsDefault = currentParent.IsDefault;

                        if (parent.ChildrenProcedureExtras.Any())
                        {
                            foreach (ConsultantPreferenceProcedureExtraDTO child in parent.ChildrenProcedureExtras)
                            {
                                var currentChild = currentParent.ChildrenProcedureExtras.FirstOrDefault(x => x.ProcedureExtra.Id == child.ProcedureExtra.Id);
                                if (currentChild != null)
                                {
                                    child.Id = currentChild.Id;
                                    child.IsSelected = true;
                                    child.IsDefault = currentChild.IsDefault;
                                }
                                else
                                {
                                    // clear previous selection (if any)
                                    child.IsSelected = false;
                                }
                            }
                        }
                    }
                    else
                    { 
                        // clear previous selection (if any)
                        parent.IsSelected = false;
                    }
                }
                // A new collection is assigned, rather than items added to the old one, so the
                // grid rebinds once with the merged flags.
                ProcedureExtraParents = new ObservableCollection<ConsultantPreferenceProcedureExtraDTO>(list.OrderBy(x => x.ProcedureExtra.Description));
                ShowProcedureExtraDetails = list.Any();
            }, this.Model.Procedure.Id);
        }

        /// <summary>
        /// The row's selection is toggled. Unselecting it also clears its default and every child's
        /// flags, then rebuilds the grid so the cleared values appear; selecting a row does not
        /// rebuild the grid. The dirty flag is set either way.
        /// </summary>
        private void ProcedureExtraParentSelected(ConsultantPreferenceProcedureExtraDTO selection)
        {
            if (selection != null)
            {
                selection.IsSelected = !selection.IsSelected;
                _isDirty = true;
                if (!selection.IsSelected)
                {
                    selection.IsDefault = false;

                    if (selection.ChildrenProcedureExtras.Any())
                    {
                        foreach (ConsultantPreferenceProcedureExtraDTO child in selection.ChildrenProcedureExtras)
                        {
                            child.IsSelected = false;
                            child.IsDefault = false;
                        }
                    }
                    RefreshProcedureExtraParentGridDisplay();
                }
                this.SaveCommandCanExecuteChanged();
            }
        }

        /// <summary>
        /// A row can be made default only while it is selected. For an unselected row the flag is
        /// left unchanged and the grid is rebuilt so the row shows its actual value again.
        /// </summary>
        private void ProcedureExtraParentDefault(ConsultantPreferenceProcedureExtraDTO selection)
        {
            if (selection != null)
            {
                if (selection.IsSelected)
                {
                    // not IsSelected no Default selection
                    selection.IsDefault = !selection.IsDefault;
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();
                }
                else
                {
                    if (!selection.IsDefault)
                    {
                        RefreshProcedureExtraParentGridDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Same toggle as for parents. Unselecting a child clears only its own default and rebuilds
        /// the child grid.
        /// </summary>
        private void ProcedureExtraChildSelected(ConsultantPreferenceProcedureExtraDTO selection)
        {
            if (selection != null)
            {
                selection.IsSelected = !selection.IsSelected;
                _isDirty = true;
                if (!selection.IsSelected)
                {
                    selection.IsDefault = false;
                    RefreshProcedureExtraChildGridDisplay();
                }
                this.SaveCommandCanExecuteChanged();
            }
        }

        /// <summary>
        /// Mirrors the parent default rule for a child row: only a selected child can change its
        /// default.
        /// </summary>
        private void ProcedureExtraChildDefault(ConsultantPreferenceProcedureExtraDTO selection)
        {
            if (selection != null)
            {
                if (selection.IsSelected)
                {
                    // not IsSelected no Default selection
                    selection.IsDefault = !selection.IsDefault;
                    _isDirty = true;
                    this.SaveCommandCanExecuteChanged();
                }
                else
                {
                    if (!selection.IsDefault)
                    {
                        RefreshProcedureExtraChildGridDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Changes the displayed parent DTOs in place: each parent's children shrink to the
        /// selected ones, then Model gets only the selected parents. Example: P1 selected with C1
        /// selected and C2 not, and P2 unselected, gives Model.ProcedureExtras = [P1 with children
        /// [C1]].
        /// </summary>
        private void UpdateModelWithProcedureExtrasBeforeSave()
        {
            foreach (var item in ProcedureExtraParents)
            {
                item.ChildrenProcedureExtras = item.ChildrenProcedureExtras.Where(x => x.IsSelected).ToList();
            }
            Model.ProcedureExtras = ProcedureExtraParents.Where(x => x.IsSelected).ToList();
        }

        /// <summary>
        /// Writes the child field directly and raises its change, so the child setter's update
        /// logic does not run. The children collection is emptied before any new parent is applied.
        /// </summary>
        private void ProcedureExtraParentSelectedUpdate(ConsultantPreferenceProcedureExtraDTO selectedParent)
        {
            SelectedExtraPreferredPack = null;
            SelectedProcedureExtra = null;
            _selectedProcedureExtraChild = null;
            RaisePropertyChanged(() => SelectedProcedureExtraChild);
            ProcedureExtraChildren?.Clear();

            if (selectedParent != null)
            {
                _selectedProcedureExtraParent = selectedParent;
                RaisePropertyChanged(() => SelectedProcedureExtraParent);
                // The children collection holds the same DTO instances as the parent's list, so
                // toggling a child row changes the parent's ChildrenProcedureExtras items, which
                // the save reads.
                ProcedureExtraChildren = new ObservableCollection<ConsultantPreferenceProcedureExtraDTO>(selectedParent.ChildrenProcedureExtras);

                SetProcedureExtraPacks(selectedParent, true);
            }
        }

        /// <summary>
        /// Clears the bottom pack and the current extra first; a null child stops after that,
        /// leaving the parent and child fields untouched.
        /// </summary>
        private void ProcedureExtraChildSelectedUpdate(ConsultantPreferenceProcedureExtraDTO selectedChild)
        {
            SelectedExtraPreferredPack = null;
            SelectedProcedureExtra = null;

            if (selectedChild != null)
            {
                _selectedProcedureExtraParent = null;
                RaisePropertyChanged(() => SelectedProcedureExtraParent);
                _selectedProcedureExtraChild = selectedChild;
                RaisePropertyChanged(() => SelectedProcedureExtraChild);

                SetProcedureExtraPacks(selectedChild, false);
            }
        }

        /// <summary>
        /// The header names the kind of extra. A parent described "Knee" gives "Preferred Items for
        /// cluster Knee", and a child gives "Preferred Items for cluster extra Knee".
        /// </summary>
        private void SetProcedureExtraPacks(ConsultantPreferenceProcedureExtraDTO selectedExtra, bool isParent)
        {
            if (selectedExtra != null)
            {
                // need cleared down to ensure button will become enabled on the re-select, even if a differnt pack was selcted originally
                SelectedExtraPreferredPack = null;

                // bind selected item at the bottom of the view
                ProcedureExtraPreferredItemHeader = $"Preferred Items for cluster{(isParent ? "" : " extra")} {selectedExtra.ProcedureExtra.Description}";
                SelectedProcedureExtra = selectedExtra;
            }
        }

        /// <summary>
        /// Snapshots the rows, remembers the selected parent's Id, empties the grid, rebinds a new
        /// collection of the same rows and reselects by Id. When the Id is Guid.Empty, nothing is
        /// reselected and the child grid stays empty.
        /// </summary>
        private void RefreshProcedureExtraParentGridDisplay()
        {
            if (ProcedureExtraParents != null)
            {
                List<ConsultantPreferenceProcedureExtraDTO> list = new List<ConsultantPreferenceProcedureExtraDTO>(ProcedureExtraParents);
                Guid currentSelectedParentId = SelectedProcedureExtraParent != null ? SelectedProcedureExtraParent.Id : Guid.Empty;

                // Emptying the old collection before replacing it makes the grid drop its existing
                // rows, so the rebound rows show the changed flags.
                ProcedureExtraParents.Clear(); // clears underlying DataGrid Rows
                ProcedureExtraChildren?.Clear();
                ProcedureExtraParents = new ObservableCollection<ConsultantPreferenceProcedureExtraDTO>(list);
                if (currentSelectedParentId != Guid.Empty)
                {
                    _selectedProcedureExtraParent = ProcedureExtraParents.FirstOrDefault(x => x.Id == currentSelectedParentId);
                    // Calls the update method directly because the field already holds the row, so
                    // the property setter's inequality check would skip it.
                    ProcedureExtraParentSelectedUpdate(_selectedProcedureExtraParent);
                }
            }
        }

        /// <summary>
        /// Same rebuild as the parent grid, with the selected child looked up again by Id.
        /// </summary>
        private void RefreshProcedureExtraChildGridDisplay()
        {
            if (ProcedureExtraChildren != null)
            {
                List<ConsultantPreferenceProcedureExtraDTO> list = new List<ConsultantPreferenceProcedureExtraDTO>(ProcedureExtraChildren);
                Guid currentSelectedChildId = SelectedProcedureExtraChild != null ? SelectedProcedureExtraChild.Id : Guid.Empty;

                ProcedureExtraChildren.Clear(); // clears underlying DataGrid Rows
                ProcedureExtraChildren = new ObservableCollection<ConsultantPreferenceProcedureExtraDTO>(list);
                if (currentSelectedChildId != Guid.Empty)
                {
                    _selectedProcedureExtraChild = ProcedureExtraChildren.FirstOrDefault(x => x.Id == currentSelectedChildId);
                    // Called directly for the same reason as the parent refresh: the field was
                    // just assigned, so the setter would see no change.
                    ProcedureExtraChildSelectedUpdate(_selectedProcedureExtraChild);
                }
            }
        }
        #endregion
        #region Change handlers
        /// <summary>
        /// The alternative selection always belongs to the previous pack, so it is cleared. The
        /// loan kit is cleared only for a non-null pack, so OnLoanKitSelected setting the pack to
        /// null does not undo the loan kit just chosen.
        /// </summary>
        void OnPreferredPackSelected()
        {
            SelectedAlternativePack = null;
            if (SelectedPreferredPack != null) SelectedLoanKitRequirement = null;

            _removePreferredCommand.RaiseCanExecuteChanged();
            _addAlternativeCommand.RaiseCanExecuteChanged();
            _removeLoanKitRequirementCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null alternative, as set while clearing, leaves the loan kit selection in place.
        /// </summary>
        void OnAlternativePackSelected()
        {            
            if (SelectedAlternativePack != null) SelectedLoanKitRequirement = null;

            _removeAlternativeCommand.RaiseCanExecuteChanged();
            _removePreferredCommand.RaiseCanExecuteChanged();
            _removeLoanKitRequirementCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Both pack setters run their handlers with null, which do not clear the loan kit
        /// selection, so there is no loop back here.
        /// </summary>
        void OnLoanKitSelected()
        {
            SelectedPreferredPack = null;
            SelectedAlternativePack = null;      

            _removeLoanKitRequirementCommand.RaiseCanExecuteChanged();
            _removePreferredCommand.RaiseCanExecuteChanged();
            _removeAlternativeCommand.RaiseCanExecuteChanged();
        }
        #endregion

        /// <summary>
        /// Goes backwards so RemoveAt does not shift entries not yet visited. Example: preferred A
        /// and B, with A's alternatives [B, C]; B is removed and A keeps [C].
        /// </summary>
        void CheckAlternativePacksBeforeSave()
        {
            foreach (var pp in this.PreferredPacks)
            {
                if (pp.AlternativePacks.Count > 0)
                {
                    for (int x = pp.AlternativePacks.Count - 1; x >= 0; x--)
                    {
                        if (PreferredPacks.Any(p => p.Pack.Id == pp.AlternativePacks[x].Id))
                        {
                            // Found an alternative in the preferred list so remove it
                            pp.AlternativePacks.RemoveAt(x);
                        }
                    }
                }
            }
        }

        #region INavigationAware Members
        /// <summary>
        /// Resets the tab, dirty flag, selection, header and lists before calling the base, so the
        /// model and lists set afterwards by the add or edit path are not overwritten by this
        /// reset.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            SelectedTabIndex = 0;
            _isDirty = false;

            SelectedPreferredPack = null;
            ProcedureExtraPreferredItemHeader = "Preferred Items";

            PreferredPacks = new ObservableCollection<ConsultantPreferencePreferredPackDTO>();
            LoanKitRequirements = new ObservableCollection<ConsultantPreferenceLoanKitRequirementDTO>();

            base.OnNavigatedToView(navigationContext, callback);

            // Raised after the base call, once navigation has been handled, so the view rereads
            // visibility and command states.
            RaisePropertyChanged(() => IsResyncBookingEngineVisible);

            _addLoanKitRequirementCommand.RaiseCanExecuteChanged();
            _addPreferredCommand.RaiseCanExecuteChanged();
            _addAlternativeCommand.RaiseCanExecuteChanged();
            _resyncBookingEngineCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// InitProcedureExtrasOnAdd reads Model.Procedure, which CreateDefaultModel fills with an
        /// empty header.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            Title = "Manage Consultant Preference";
            base.OnNavigateToViewForAdding();

            _duplicateCommand.RaiseCanExecuteChanged();
            InitProcedureExtrasOnAdd();
        }

        /// <summary>
        /// Model is assigned first because InitProcedureExtrasOnEdit and the list copies read it.
        /// The observable collections copy the model's lists, so edits reach Model only when
        /// DispatchSaveRequest writes them back. The callback signals that loading has finished.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Manage Consultant Preference";
            DataService.DispatchRequest<GetConsultantPreferenceRequest, ConsultantPreferenceResponse>
            (
                new GetConsultantPreferenceRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    InitProcedureExtrasOnEdit(); // set up existing procedure extras - When the Model is available
                    PreferredPacks = new ObservableCollection<ConsultantPreferencePreferredPackDTO>(Model.PreferredPacks);
                    LoanKitRequirements = new ObservableCollection<ConsultantPreferenceLoanKitRequirementDTO>(Model.LoanKitRequirements);

                    _duplicateCommand.RaiseCanExecuteChanged();

                    callback();
                }
            );
        }

        /// <summary>
        /// Nested objects are created empty so the header getters and the procedure extra load do
        /// not dereference null when adding.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new ConsultantPreferenceFullDTO
            {
                PreferredPacks = new List<ConsultantPreferencePreferredPackDTO>(),
                LoanKitRequirements = new List<ConsultantPreferenceLoanKitRequirementDTO>(),
                Procedure = new ProcedureHeaderDTO(),
                Consultant = new ConsultantHeaderDTO(),
                Hospital = new ForeignKeyItem()
            };
        }

        /// <summary>
        /// Saving needs MANAGE_CLINICAL_PREFERENCES whether the view is adding or editing.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return IsEditing ? PermissionEnum.MANAGE_CLINICAL_PREFERENCES : PermissionEnum.MANAGE_CLINICAL_PREFERENCES;
        }

        /// <summary>
        /// Requires an edit, plus at least one preferred pack or one selected extra parent, plus
        /// the base checks. For example, a change to loan kits alone with no packs and no selected
        /// extras cannot be saved.
        /// </summary>
        public override bool CanSave()
        {
            return _isDirty
                && (PreferredPacks.Any() || ProcedureExtraParents.Any(x => x.IsSelected))
                && base.CanSave();
        }

        /// <summary>
        /// The order matters: alternatives are pruned and extras filtered before the lists are
        /// copied onto Model and sent. onSaved runs only for a successful response that carries an
        /// entity; otherwise the screen stays as it is.
        /// </summary>
        protected override void DispatchSaveRequest(Action<ConsultantPreferenceFullDTO> onSaved)
        {
            // Check alternative packs do not exist in preferred packs and remote if so - this seems to happen when an alternative is added before a preferred pack
            CheckAlternativePacksBeforeSave();
            UpdateModelWithProcedureExtrasBeforeSave();

            Model.PreferredPacks = PreferredPacks.ToList();
            Model.LoanKitRequirements = LoanKitRequirements.ToList();

            DataService.DispatchRequest<SaveConsultantPreferenceRequest, ConsultantPreferenceResponse>
            (
                new SaveConsultantPreferenceRequest { Entity = Model },
                response => { if (response.IsSuccess && response.Entity != null) onSaved(response.Entity); }
            );
        }

        /// <summary>
        /// Pack search results are handled only while this view is active; the handler is removed
        /// again on deactivation.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<PackConsultantPreferenceSearchEvent>().Subscribe(OnPacksSelected);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<PackConsultantPreferenceSearchEvent>().Unsubscribe(OnPacksSelected);

            base.OnViewDeactivated();
        }

        /// <summary>
        /// Runs the same load as the edit path, without a completion callback. The duplicate result
        /// uses it to switch this screen to the new preference.
        /// </summary>
        void GetConsultantPreference(Guid consultantPreferenceId)
        {
            DataService.DispatchRequest<GetConsultantPreferenceRequest, ConsultantPreferenceResponse>
            (
                new GetConsultantPreferenceRequest { EntityId = consultantPreferenceId },
                response =>
                {
                    Model = response.Entity;
                    InitProcedureExtrasOnEdit(); // set up existing procedure extras - when Model is available
                    PreferredPacks = new ObservableCollection<ConsultantPreferencePreferredPackDTO>(Model.PreferredPacks);
                    LoanKitRequirements = new ObservableCollection<ConsultantPreferenceLoanKitRequirementDTO>(Model.LoanKitRequirements);

                    _duplicateCommand.RaiseCanExecuteChanged();
                }
            );            
        }
        #endregion
    }
}
