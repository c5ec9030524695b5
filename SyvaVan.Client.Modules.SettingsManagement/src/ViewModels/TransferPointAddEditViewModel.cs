/*
 * Backs the add and edit screen for a transfer point: it wraps a TransferPointFullDTO held in
 * Model and exposes its fields as change-notifying properties, fills lookup lists through async
 * init actions, and writes derived values back into Model before a save request is sent. SLA
 * periods are edited as separate day and hour values that are split from the hour totals in Model
 * when a record loads and recombined on save, while the selected trigger point objects are
 * mirrored into Model's enum fields. Instrument charging bands are shown through a display
 * collection rebuilt from Model's list; the add, edit, remove and clone dialogs change Model's
 * list, recompute each band's upper bound and description, then rebuild the display. On save, only
 * bands that carry an Action are sent and new ones have their Id cleared. GLN generation zero-pads
 * the location to twelve characters after the site prefix and asks the server for the check digit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Interactivity;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under ITransferPointAddEditViewModel; KeepAlive set to false tells
    /// Prism's region behaviour to remove the view from its region when the user navigates away, so
    /// the state in these fields is not kept for a later visit through that region.
    /// </summary>
    [Export(typeof(ITransferPointAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TransferPointAddEditViewModel : AddEditRecordViewModel<TransferPointFullDTO>, ITransferPointAddEditViewModel
    {
        #region private fields

        /// <summary>
        /// Used to fetch the cost centre, budget holder, level, hospital, main label and pack item
        /// type lists in InitViewData.
        /// </summary>
        private readonly ISettingsManagementDataService _settingsManDataService;
        /// <summary>
        /// Supplies the default site location that CreateDefaultModel adds as the first processing
        /// site of a new record.
        /// </summary>
        private readonly IAuthorizationService _authorizationService;
        /// <summary>
        /// Used here only to fetch every processing site location when the view is navigated to.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Reads the system settings that decide band visibility and the description length limit.
        /// </summary>
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Raised by ShowMultiSelect with a list of SelectedItemViewModel rows; the view reaches it
        /// through SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// The GLN command carries CanGenerateGLN as its predicate and is re-queried from the
        /// GLNLocation setter.
        /// </summary>
        private DelegateCommand _selectProcessingSitesCommand;
        private DelegateCommand _generateGLNCommand;
        /// <summary>
        /// Takes a string key naming which pair of fields to blank; see ClearSelection.
        /// </summary>
        private DelegateCommand<string> _clearCommand;

        /// <summary>
        /// These lookup lists are replaced wholesale by the init actions in InitViewData rather
        /// than being filled in place.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _costCentreList;
        private ObservableCollection<LookupHeaderDTO> _budgetHolderList;
        private ObservableCollection<LookupHeaderDTO> _level1List;
        private ObservableCollection<LookupHeaderDTO> _level2List;
        private ObservableCollection<ForeignKeyItem> _hospitalList;
        /// <summary>
        /// Main label report headers, kept sorted by FullDescription when loaded.
        /// </summary>
        private ObservableCollection<ReportHeaderDTO> _mainLabelStyles;

        /// <summary>
        /// Built once, when still null, by CreateSLATriggerPointLists; which entries appear depends
        /// on the transfer and transport licences.
        /// </summary>
        private ObservableCollection<SLATriggerPoint> _startSLATriggerPointList;
        private ObservableCollection<SLATriggerPoint> _endSLATriggerPointList;

        /// <summary>
        /// The selected trigger point objects; Model stores only the enum value, and the
        /// SLAStartPoint and SLAEndPoint setters copy it across whenever the selection changes.
        /// </summary>
        private SLATriggerPoint _slaStartPoint;
        private SLATriggerPoint _slaEndPoint;

        /// <summary>
        /// These flags are written directly from licence checks in OnNavigatedToView, bypassing the
        /// property setters and their change notifications.
        /// </summary>
        private bool _isSLAVisible;
        private bool _isTransferVisible;
        /// <summary>
        /// Hospital selection is shown when either the booking or the transfer module is licensed.
        /// </summary>
        private bool _isHospitalVisible;
        
        private int _selectedTabIndex;

        /// <summary>
        /// The SLA period split into days and hours lives only here until OnSaveSetSLAValues folds
        /// it back into Model; for example a stored SLAPeriod of 50 hours is shown as 2 days and 2
        /// hours.
        /// </summary>
        private int? _SLAHours;
        private int? _SLADays;
        private int? _SLAPriorityHours;
        private int? _SLAPriorityDays;

        /// <summary>
        /// Read from the TRAN_POINT_DESC_LEN system setting on navigation; switches
        /// MaxDescriptionLength between 100 and 50.
        /// </summary>
        private bool _isLongDescription;

        /// <summary>
        /// Sorted display copy of Model's bands; the same instance is cleared and refilled by
        /// SetInstrumentChargingBands, so it is created once in the constructor.
        /// </summary>
        private ObservableCollection<TransferPointInstrumentChargeDTO> _transferPointInstrumentCharges;
        /// <summary>
        /// Plain pack item types and instrument pack item types; both lists are used to resolve
        /// band names and to build the clone source and destination choices.
        /// </summary>
        private List<LookupHeaderDTO> _packItemTypes;
        private List<LookupHeaderDTO> _instrumentPackItemTypes;
        private TransferPointInstrumentChargeDTO _selectedInstrumentCharge;
        /// <summary>
        /// Id of the pack item type whose name is LookupNameEnum.PackItemInstrumentation; new bands
        /// default to it, instrument-type bands carry it as their pack type, and it is kept out of
        /// the clone lists.
        /// </summary>
        private Guid _packItemTypeInstrumentation;
        private DelegateCommand _addInstrumentChargeCommand;
        private DelegateCommand _editInstrumentChargeCommand;
        private DelegateCommand _removeInstrumentChargeCommand;
        private DelegateCommand _cloneInstrumentChargeCommand;
        /// <summary>
        /// Dialog requests for adding or editing one band and for copying the bands of one type to
        /// another; the view binds to them through the matching public properties.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _instrumentChargeInteraction;
        private readonly InteractionRequest<Confirmation> _cloneInstrumentChargeInteraction;

        /// <summary>
        /// Processing site locations sorted by description; stays null until the lookup callback
        /// started in OnNavigatedToView has run, and ShowProcessingSites iterates it.
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteLocations;

        #endregion

        #region Constructors

        /// <summary>
        /// MEF supplies the services; the three validators are combined into one
        /// TransferPointValidator stored in the base Validator, which Validate later runs with the
        /// Basic rule set. Commands with a predicate are re-evaluated only where this class calls
        /// RaiseCanExecuteChanged: the GLN command from GLNLocation, edit and remove from
        /// SelectedInstrumentCharge, and clone from SetInstrumentChargingBands.
        /// </summary>
        [ImportingConstructor]
        public TransferPointAddEditViewModel(ISettingsManagementDataService settingsManDataService,
            ITransferPointLocationValidator transferPointLocationValidator,
            IAuthorizationService authorizationService,
            ILookupsDataService lookupsDataService,
            ISettingsService settingsService,
            ITransferPointDescriptionLengthValidator transferPointDescriptionLengthValidator,
            ITransferPointGLNValidator transferPointGLNValidator)
        {
            _settingsManDataService = settingsManDataService;
            _authorizationService = authorizationService;
            _settingsService = settingsService;

            Validator = new TransferPointValidator(transferPointLocationValidator, transferPointDescriptionLengthValidator, transferPointGLNValidator);

            _selectProcessingSitesCommand = new DelegateCommand(ShowProcessingSites);

            _generateGLNCommand = new DelegateCommand(GenerateGLN, CanGenerateGLN);
            _clearCommand = new DelegateCommand<string>(ClearSelection);

            // The add command's predicate returns true in every case, so that button is enabled
            // whenever the command is bound.
            _addInstrumentChargeCommand = new DelegateCommand(AddInstrumentCharge, CanAddInstrumentCharge);
            _editInstrumentChargeCommand = new DelegateCommand(EditInstrumentCharge, CanEditInstrumentCharge);
            _removeInstrumentChargeCommand = new DelegateCommand(RemoveInstrumentCharge, CanRemoveInstrumentCharge);
            _cloneInstrumentChargeCommand = new DelegateCommand(CloneInstrumentCharge, CanCloneInstrumentCharge);

            // Assigned through the property so bindings see it; SetInstrumentChargingBands calls
            // Clear on this instance, so it must exist before an edit loads a record.
            TransferPointInstrumentCharges = new ObservableCollection<TransferPointInstrumentChargeDTO>();

            // All three interaction requests are created here once and reused for every dialog the
            // view raises.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _instrumentChargeInteraction = new InteractionRequest<Confirmation>();
            _cloneInstrumentChargeInteraction = new InteractionRequest<Confirmation>();

            _lookupsDataService = lookupsDataService;
        }

        #endregion

        #region Commands

        public ICommand SelectProcessingSitesCommand
        {
            get
            {
                return _selectProcessingSitesCommand;
            }
        }

        public ICommand GenerateGLNCommand
        {
            get
            {
                return _generateGLNCommand;
            }
        }

        /// <summary>
        /// The command parameter selects what to clear: "ColourCode" blanks both colours,
        /// "AltMainLabel" blanks the alternative label, and any other value changes nothing.
        /// </summary>
        public ICommand ClearSelectionCommand
        {
            get
            {
                return _clearCommand;
            }
        }

        public ICommand AddInstrumentChargeCommand
        {
            get
            {
                return _addInstrumentChargeCommand;
            }
        }

        public ICommand EditInstrumentChargeCommand
        {
            get
            {
                return _editInstrumentChargeCommand;
            }
        }

        public ICommand RemoveInstrumentChargeCommand
        {
            get
            {
                return _removeInstrumentChargeCommand;
            }
        }

        /// <summary>
        /// Enabled only while Model holds at least one band, as checked by
        /// CanCloneInstrumentCharge.
        /// </summary>
        public ICommand CloneInstrumentChargeCommand
        {
            get
            {
                return _cloneInstrumentChargeCommand;
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Builds one row per known processing site and pre-ticks the rows already present in
        /// Model.ProcessingSiteLocations, so the dialog opens showing the current choice;
        /// _processingSiteLocations must have been loaded first.
        /// </summary>
        private void ShowProcessingSites()
        {
            var list = new List<SelectedItemViewModel>();

            foreach (var item in _processingSiteLocations)
            {
                var vm = new SelectedItemViewModel(item);

                // List.Contains compares with ForeignKeyItem's Equals, so whether a site is
                // pre-ticked depends on how that type defines equality.
                if (Model != null && Model.ProcessingSiteLocations != null &&
                    Model.ProcessingSiteLocations.Contains(item))
                {
                    vm.IsSelected = true;
                }

                list.Add(vm);
            }

            ShowMultiSelect(list, "Select Processing Site Locations");
        }

        /// <summary>
        /// A cancelled dialog leaves Model untouched; only a confirmed result is written back,
        /// using the same list of rows that was passed in as content.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    UpdateSelectedProcessingSites(confirmation.Content as List<SelectedItemViewModel>);
                }
            });
        }

        /// <summary>
        /// Replaces Model.ProcessingSiteLocations with a fresh list holding just the ticked rows,
        /// so unticked sites are dropped; with a null response the list ends up empty and no change
        /// notification is raised.
        /// </summary>
        private void UpdateSelectedProcessingSites(List<SelectedItemViewModel> response)
        {
            Model.ProcessingSiteLocations = new List<ForeignKeyItem>();
            if (response != null)
            {
                foreach (var item in response)
                {
                    if (item.IsSelected)
                    {
                        // Each new item is built from the row's Id and Description rather than
                        // reusing the original ForeignKeyItem instance.
                        Model.ProcessingSiteLocations.Add(new ForeignKeyItem(item.Id, item.Description,true));
                    }
                }

                // Lets bindings that depend on having at least one processing site re-read the
                // flag.
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// True when Model has one or more processing sites; reads Model without a null check, so
        /// Model must be set before this is bound.
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            get
            {
                return Model.ProcessingSiteLocations != null &&
                    Model.ProcessingSiteLocations.Count > 0;
            }
        }

        /// <summary>
        /// Checks Model.GLNPrefix rather than the GLNPrefix property, because that property returns
        /// a message text in place of an empty prefix.
        /// </summary>
        public bool GLNGenerateEnabled
        {
            get
            {
                if (Model != null && !string.IsNullOrWhiteSpace(Model.GLNPrefix))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Generation needs a prefix, a location, and a combined length of at most twelve
        /// characters; for example a 7-character prefix with a 3-character location gives 10 and
        /// passes, while a 6-character location gives 13 and fails.
        /// </summary>
        public bool CanGenerateGLN()
        {
            if (!GLNGenerateEnabled)
                return false;

            if (string.IsNullOrWhiteSpace(Model.GLNLocation))
                return false;

            if ((Model.GLNPrefix).Length + (Model.GLNLocation).Length > 12)
                return false;

            return true;
        }

        /// <summary>
        /// The location is left-padded with zeros to fill the twelve characters after the prefix: a
        /// 7-character prefix gives a pad width of 5, so location "123" becomes "00123"; the server
        /// then returns the value with its check digit added.
        /// </summary>
        public void GenerateGLN()
        {
            // Guards against a call made while the command's CanExecute is stale, for example
            // before RaiseCanExecuteChanged has run.
            if (!CanGenerateGLN())
                throw new InvalidOperationException();

            int i = 12 - Model.GLNPrefix.Length;
            string stringGLN = Model.GLNPrefix + Model.GLNLocation.PadLeft(i, '0');

            var requestObj = new CheckDigitDTO
            {
                ValueWithoutCheckDigit = stringGLN
            };

            // The request is asynchronous; GlobalLocationNumber is changed only inside the
            // callback, after the server replies.
            DataService.DispatchRequest<GetTransferPointGLNRequest, TransferPointGLNResponse>(
                new GetTransferPointGLNRequest { GLN = requestObj }, response =>
                {
                    if (response.IsSuccess)
                    {
                        // An existing, different GLN is replaced only after the user confirms;
                        // when the field is empty or already holds the same value it is set
                        // directly, and setting an equal value raises no change.
                        if (!string.IsNullOrEmpty(GlobalLocationNumber) &&
                            GlobalLocationNumber != response.GLN.ValueIncludingCheckDigit)
                        {
                            var content = $"Do you want to replace existing GLN of {GlobalLocationNumber}{Environment.NewLine}{Environment.NewLine}With new calculated GLN of {response.GLN.ValueIncludingCheckDigit}?";

                            RaiseConfirmInteractionRequest("Replace GLN", content, confirmed =>
                            {
                                if (confirmed)
                                    GlobalLocationNumber = response.GLN.ValueIncludingCheckDigit;
                            });
                        }
                        else
                            GlobalLocationNumber = response.GLN.ValueIncludingCheckDigit;
                    }
                    else
                    {
                        // On failure the server's reason is shown, followed by any extra
                        // information the response carries about the GLN.
                        var content = response.FailureReason;

                        if (response.GLN != null && !string.IsNullOrEmpty(response.GLN.Information))
                            content += Environment.NewLine + Environment.NewLine + response.GLN.Information;

                        RaiseNotificationRequest("GLN Calculation Failure", content);
                    }
                });
        }

        /// <summary>
        /// Runs first in DispatchSaveRequest so Model holds the final SLA and transfer values
        /// before it is sent; with no Model it does nothing.
        /// </summary>
        private void OnSaveSetSLAValues()
        {
            if (Model == null)
                return;

            // Transfer flags are forced off when the transfer module is not licensed, so values
            // that cannot be edited on screen are not saved as true.
            if (!_isTransferVisible)
            {
                Model.TransferEnabled = false;
                Model.TransferAllowTrolley = false;
            }

            // With SLA on, the split day and hour fields are folded back into hour totals and the
            // selected trigger points are copied again into Model; with SLA off every SLA field is
            // nulled.
            if (Model.IsSLA)
            {
                if (!Model.SLATransitTime.HasValue)
                {
                    // A missing transit time is saved as zero rather than null while SLA is on.
                    Model.SLATransitTime = 0;
                }

                // For example 2 days and 3 hours are stored as 2 * 24 + 3 = 51 hours.
                Model.SLAPeriod = ConvertSLAPeriodToHours(_SLADays, _SLAHours);
                Model.SLAPriorityPeriod = ConvertSLAPeriodToHours(_SLAPriorityDays, _SLAPriorityHours);

                // Re-syncs Model from the selected objects, covering the case where the fields
                // were written directly without going through the setters.
                if (_slaStartPoint != null)
                    Model.SLAStartPoint = _slaStartPoint.TriggerPoint;
                else
                    Model.SLAStartPoint = null;

                if (_slaEndPoint != null)
                    Model.SLAEndPoint = _slaEndPoint.TriggerPoint;
                else
                    Model.SLAEndPoint = null;
            }
            else
            {
                Model.SLAStartPoint = null;
                Model.SLAEndPoint = null;
                Model.SLATransitTime = null;
                Model.SLAPeriod = null;
                Model.SLAPriorityPeriod = null;
                Model.SLABreachTime = null;
                Model.SLASetPriority = null;
                Model.IsSLAOwnerSiteRecord = null;
                Model.SLASuppressPriorityLabel = null;
            }
        }

        /// <summary>
        /// Combines days and hours into a total of hours: both set gives days * 24 + hours, only
        /// days gives days * 24, only hours gives hours, and neither gives null; for example (1,
        /// null) gives 24 and (null, 5) gives 5.
        /// </summary>
        private int? ConvertSLAPeriodToHours(int? days, int? hours)
        {
            if (days != null && hours != null)
            {
                var d = days * 24;
                var h = hours;

                return d + h;
            }
            else if (days != null)
            {
                return days * 24;
            }
            else if (hours != null)
            {
                return hours;
            }

            return null;
        }

        /// <summary>
        /// Called after an edit loads its entity: maps Model's stored enum values back onto the
        /// trigger point objects in the lists, splits hour totals into days and hours, and replaces
        /// null SLA fields with zero or false so the controls have values to show.
        /// </summary>
        private void OnEditSetSLATriggerPoints()
        {
            if (Model == null)
                return;

            // The lists may not yet exist when the load callback runs, so they are built here if
            // either is still null.
            if (StartSLATriggerPointList == null || EndSLATriggerPointList == null)
                CreateSLATriggerPointLists();

            if (Model.IsSLA)
            {
                // The list instance is looked up rather than a new object created, so bindings
                // against the list find the same item; a stored value missing from the
                // licence-gated list yields null, and with no selection the save then stores null
                // for that point.
                if (Model.SLAStartPoint != null)
                    SLAStartPoint = StartSLATriggerPointList.FirstOrDefault(x => x.TriggerPoint == (SLATriggerPointEnum)Model.SLAStartPoint);
                else
                    SLAStartPoint = null;

                if (Model.SLAEndPoint != null)
                    SLAEndPoint = EndSLATriggerPointList.FirstOrDefault(x => x.TriggerPoint == (SLATriggerPointEnum)Model.SLAEndPoint);
                else
                    SLAEndPoint = null;

                if (Model.SLATransitTime == null)
                    Model.SLATransitTime = 0;

                // Integer division and remainder split the total: an SLAPeriod of 50 gives 50 / 24
                // = 2 days and 50 % 24 = 2 hours; a null period shows as 0 and 0.
                if (Model.SLAPeriod != null)
                {
                    // These fields are written without change notifications; the full refresh
                    // raised after the edit callback updates the bound controls.
                    _SLADays = Model.SLAPeriod.Value / 24;
                    _SLAHours = Model.SLAPeriod.Value % 24;
                }
                else
                {
                    _SLADays = 0;
                    _SLAHours = 0;
                }

                if (Model.SLAPriorityPeriod != null)
                {
                    _SLAPriorityDays = Model.SLAPriorityPeriod.Value / 24;
                    _SLAPriorityHours = Model.SLAPriorityPeriod.Value % 24;
                }
                else
                {
                    _SLAPriorityDays = 0;
                    _SLAPriorityHours = 0;
                }

                // Null SLA values are normalised to zero or false while SLA is on, so each bound
                // control has a concrete value to show.
                if (Model.SLABreachTime == null)
                    Model.SLABreachTime = 0;

                if (Model.SLASetPriority == null)
                    Model.SLASetPriority = false;

                if (Model.IsSLAOwnerSiteRecord == null)
                    Model.IsSLAOwnerSiteRecord = false;

                if (Model.SLASuppressPriorityLabel == null)
                    Model.SLASuppressPriorityLabel = false;
            }
            else
            {
                // With SLA off the selections are cleared; when a selection was held, the setters
                // also null the matching Model fields.
                SLAStartPoint = null;
                SLAEndPoint = null;
            }
        }

        #endregion

        #region Command handler methods
        /// <summary>
        /// Also decides whether OnSaveSetSLAValues clears the transfer flags, and forms part of
        /// IsSLATransitTimeEnabled.
        /// </summary>
        public bool IsTransferVisible
        {
            get
            {
                return _isTransferVisible;
            }
            set
            {
                if (_isTransferVisible != value)
                {
                    _isTransferVisible = value;
                    RaisePropertyChanged(() => IsTransferVisible);
                }
            }
        }

        /// <summary>
        /// Reset to the first tab each time the view is navigated to.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(() => SelectedTabIndex);
                }
            }
        }

        public bool IsSLAVisible
        {
            get
            {
                return _isSLAVisible;
            }

            set
            {
                if (_isSLAVisible != value)
                {
                    _isSLAVisible = value;
                    RaisePropertyChanged(() => IsSLAVisible);
                }
            }
        }

        /// <summary>
        /// Transit time can be edited only when transfer is visible and the SLA ends at
        /// ReceivedByTransferPoint; the SLAEndPoint setter raises this property when the end point
        /// changes.
        /// </summary>
        public bool IsSLATransitTimeEnabled
        {
            get
            {
                return IsTransferVisible && 
                        _slaEndPoint != null && 
                        _slaEndPoint.TriggerPoint == SLATriggerPointEnum.ReceivedByTransferPoint;
            }
        }

        public bool IsHospitalVisible
        {
            get
            {
                return _isHospitalVisible;
            }

            set
            {
                if (_isHospitalVisible != value)
                {
                    _isHospitalVisible = value;
                    RaisePropertyChanged(() => IsHospitalVisible);
                }
            }
        }

        /// <summary>
        /// Evaluated from the INST_CHARGE_BY_RANGE system setting on every read, not cached.
        /// </summary>
        public bool IsInstrumentChargingBandsVisible
        {
            get
            {
                return _settingsService.GetSystemSettingBoolean(SystemSettingEnum.INST_CHARGE_BY_RANGE); 
            }
        }

        /// <summary>
        /// 100 characters when the long description setting is on, otherwise 50.
        /// </summary>
        public int MaxDescriptionLength
        {
            get
            {
                return _isLongDescription ? 100 : 50;
            }
        }

        /// <summary>
        /// The sample text shown in the chosen colours mirrors the location, so it is re-raised on
        /// every set, even one that leaves the value unchanged.
        /// </summary>
        public string Location
        {
            get
            {
                return Model.Location;
            }
            set
            {
                if (Model.Location != value)
                {
                    Model.Location = value;
                    RaisePropertyChanged(() => Location);
                }

                RaisePropertyChanged(() => ColourCodeSampleText);
            }
        }

        /// <summary>
        /// This and the other Model-backed properties below read and write Model directly, so Model
        /// must be non-null before the view binds to them; each setter raises a change only when
        /// the value differs.
        /// </summary>
        public Guid CostCentreId
        {
            get
            {
                return Model.CostCentreId;
            }

            set
            {
                if (Model.CostCentreId != value)
                {
                    Model.CostCentreId = value;
                    RaisePropertyChanged(() => CostCentreId);
                }
            }
        }

        public Guid BudgetHolderId
        {
            get
            {
                return Model.BudgetHolderId;
            }

            set
            {
                if (Model.BudgetHolderId != value)
                {
                    Model.BudgetHolderId = value;
                    RaisePropertyChanged(() => BudgetHolderId);
                }
            }
        }

        public Guid Level1Id
        {
            get
            {
                return Model.Level1Id;
            }

            set
            {
                if (Model.Level1Id != value)
                {
                    Model.Level1Id = value;
                    RaisePropertyChanged(() => Level1Id);
                }
            }
        }

        public Guid Level2Id
        {
            get
            {
                return Model.Level2Id;
            }

            set
            {
                if (Model.Level2Id != value)
                {
                    Model.Level2Id = value;
                    RaisePropertyChanged(() => Level2Id);
                }
            }
        }

        public bool TransferEnabled
        {
            get
            {
                return Model.TransferEnabled;
            }

            set
            {
                if (Model.TransferEnabled != value)
                {
                    Model.TransferEnabled = value;
                    RaisePropertyChanged(() => TransferEnabled);
                }
            }
        }

        public bool TransferAllowTrolley
        {
            get
            {
                return Model.TransferAllowTrolley;
            }

            set
            {
                if (Model.TransferAllowTrolley != value)
                {
                    Model.TransferAllowTrolley = value;
                    RaisePropertyChanged(() => TransferAllowTrolley);
                }
            }
        }

        public bool EnableStoreLocation
        {
            get
            {
                return Model.EnableStoreLocation;
            }

            set
            {
                if (Model.EnableStoreLocation != value)
                {
                    Model.EnableStoreLocation = value;
                    RaisePropertyChanged(() => EnableStoreLocation);
                }
            }
        }

        public bool IsHidePriorityDespatch
        {
            get
            {
                return Model.IsHidePriorityDespatch;
            }

            set
            {
                if (Model.IsHidePriorityDespatch != value)
                {
                    Model.IsHidePriorityDespatch = value;
                    RaisePropertyChanged(() => IsHidePriorityDespatch);
                }
            }
        }

        /// <summary>
        /// A changed, non-empty prefix starts an asynchronous check that warns when other transfer
        /// points use the same prefix.
        /// </summary>
        public string UserCodePrefix
        {
            get
            {
                return Model.UserCodePrefix;
            }

            set
            {
                if (Model.UserCodePrefix != value)
                {
                    Model.UserCodePrefix = value;
                    RaisePropertyChanged(() => UserCodePrefix);
                    // Runs after Model holds the new value, since the check reads UserCodePrefix
                    // back.
                    UserCodePrefixCheck();
                }
            }
        }

        public string ColourCodeForeground
        {
            get
            {
                return Model.ColourCodeForeground;
            }

            set
            {
                if (Model.ColourCodeForeground != value)
                {
                    Model.ColourCodeForeground = value;
                    RaisePropertyChanged(() => ColourCodeForeground);
                }
            }
        }

        public string ColourCodeBackground
        {
            get
            {
                return Model.ColourCodeBackground;
            }

            set
            {
                if (Model.ColourCodeBackground != value)
                {
                    Model.ColourCodeBackground = value;
                    RaisePropertyChanged(() => ColourCodeBackground);
                }
            }
        }

        /// <summary>
        /// Falls back to a fixed placeholder when the location is null, empty or whitespace.
        /// </summary>
        public string ColourCodeSampleText
        {
            get
            {
                return string.IsNullOrWhiteSpace(Location) ? "SAMPLE TEXT" : Location;
            }
        }

        public float? DeliveryCharge
        {
            get
            {
                return Model.DeliveryCharge;
            }

            set
            {
                if (Model.DeliveryCharge != value)
                {
                    Model.DeliveryCharge = value;
                    RaisePropertyChanged(() => DeliveryCharge);
                }
            }
        }

        public float? ExtraCharge
        {
            get
            {
                return Model.ExtraCharge;
            }

            set
            {
                if (Model.ExtraCharge != value)
                {
                    Model.ExtraCharge = value;
                    RaisePropertyChanged(() => ExtraCharge);
                }
            }
        }

        public float? PermPriorityCharge
        {
            get
            {
                return Model.PermPriorityCharge;
            }

            set
            {
                if (Model.PermPriorityCharge != value)
                {
                    Model.PermPriorityCharge = value;
                    RaisePropertyChanged(() => PermPriorityCharge);
                }
            }
        }

        public float? TempPriorityCharge
        {
            get
            {
                return Model.TempPriorityCharge;
            }

            set
            {
                if (Model.TempPriorityCharge != value)
                {
                    Model.TempPriorityCharge = value;
                    RaisePropertyChanged(() => TempPriorityCharge);
                }
            }
        }

        public float? PermPriorityChargePercent
        {
            get
            {
                return Model.PermPriorityChargePercent;
            }

            set
            {
                if (Model.PermPriorityChargePercent != value)
                {
                    Model.PermPriorityChargePercent = value;
                    RaisePropertyChanged(() => PermPriorityChargePercent);
                }
            }
        }

        public float? TempPriorityChargePercent
        {
            get
            {
                return Model.TempPriorityChargePercent;
            }

            set
            {
                if (Model.TempPriorityChargePercent != value)
                {
                    Model.TempPriorityChargePercent = value;
                    RaisePropertyChanged(() => TempPriorityChargePercent);
                }
            }
        }

        public float? CostPerMin
        {
            get
            {
                return Model.CostPerMin;
            }

            set
            {
                if (Model.CostPerMin != value)
                {
                    Model.CostPerMin = value;
                    RaisePropertyChanged(() => CostPerMin);
                }
            }
        }

        public float? SMVMod
        {
            get
            {
                return Model.SMVMod;
            }

            set
            {
                if (Model.SMVMod != value)
                {
                    Model.SMVMod = value;
                    RaisePropertyChanged(() => SMVMod);
                }
            }
        }

        public float? CostMod
        {
            get
            {
                return Model.CostMod;
            }

            set
            {
                if (Model.CostMod != value)
                {
                    Model.CostMod = value;
                    RaisePropertyChanged(() => CostMod);
                }
            }
        }

        /// <summary>
        /// StockSMV, TraySMV, StockCost and TrayCost map onto Model's Include-prefixed fields
        /// rather than fields of the same name.
        /// </summary>
        public bool StockSMV
        {
            get
            {
                return Model.IncludeStockSMV;
            }

            set
            {
                if (Model.IncludeStockSMV != value)
                {
                    Model.IncludeStockSMV = value;
                    RaisePropertyChanged(() => StockSMV);
                }
            }
        }

        public bool TraySMV
        {
            get
            {
                return Model.IncludeTraySMV;
            }

            set
            {
                if (Model.IncludeTraySMV != value)
                {
                    Model.IncludeTraySMV = value;
                    RaisePropertyChanged(() => TraySMV);
                }
            }
        }

        public bool StockCost
        {
            get
            {
                return Model.IncludeStockCost;
            }

            set
            {
                if (Model.IncludeStockCost != value)
                {
                    Model.IncludeStockCost = value;
                    RaisePropertyChanged(() => StockCost);
                }
            }
        }

        public bool TrayCost
        {
            get
            {
                return Model.IncludeTrayCost;
            }

            set
            {
                if (Model.IncludeTrayCost != value)
                {
                    Model.IncludeTrayCost = value;
                    RaisePropertyChanged(() => TrayCost);
                }
            }
        }

        public bool AddVAT
        {
            get
            {
                return Model.AddVat;
            }

            set
            {
                if (Model.AddVat != value)
                {
                    Model.AddVat = value;
                    RaisePropertyChanged(() => AddVAT);
                }
            }
        }

        /// <summary>
        /// Nullable, unlike the other inclusion flags; CreateDefaultModel starts it as false.
        /// </summary>
        public bool? IncludeTrayQuantityCharge
        {
            get
            {
                return Model.IncludeTrayQuantityCharge;
            }

            set
            {
                if (Model.IncludeTrayQuantityCharge != value)
                {
                    Model.IncludeTrayQuantityCharge = value;
                    RaisePropertyChanged(() => IncludeTrayQuantityCharge);
                }
            }
        }

        public float? InstrumentQuantityCharge
        {
            get
            {
                return Model.InstrumentQuantityCharge;
            }

            set
            {
                if (Model.InstrumentQuantityCharge != value)
                {
                    Model.InstrumentQuantityCharge = value;
                    RaisePropertyChanged(() => InstrumentQuantityCharge);
                }
            }
        }

        public float? InstrumentQuantityHigherCharge
        {
            get
            {
                return Model.InstrumentQuantityHigherCharge;
            }

            set
            {
                if (Model.InstrumentQuantityHigherCharge != value)
                {
                    Model.InstrumentQuantityHigherCharge = value;
                    RaisePropertyChanged(() => InstrumentQuantityHigherCharge);
                }
            }
        }

        public float? ComponentQuantityCharge
        {
            get
            {
                return Model.ComponentQuantityCharge;
            }

            set
            {
                if (Model.ComponentQuantityCharge != value)
                {
                    Model.ComponentQuantityCharge = value;
                    RaisePropertyChanged(() => ComponentQuantityCharge);
                }
            }
        }

        public float? ComponentQuantityHigherCharge
        {
            get
            {
                return Model.ComponentQuantityHigherCharge;
            }

            set
            {
                if (Model.ComponentQuantityHigherCharge != value)
                {
                    Model.ComponentQuantityHigherCharge = value;
                    RaisePropertyChanged(() => ComponentQuantityHigherCharge);
                }
            }
        }

        public int? PackQuantityHigherChargeTrigger
        {
            get
            {
                return Model.PackQuantityHigherChargeTrigger;
            }

            set
            {
                if (Model.PackQuantityHigherChargeTrigger != value)
                {
                    Model.PackQuantityHigherChargeTrigger = value;
                    RaisePropertyChanged(() => PackQuantityHigherChargeTrigger);
                }
            }
        }

        public bool ChargeByPackTypeEnabled
        {
            get
            {
                return Model.ChargeByPackTypeEnabled;
            }

            set
            {
                if (Model.ChargeByPackTypeEnabled!= value)
                {
                    Model.ChargeByPackTypeEnabled = value;
                    RaisePropertyChanged(() => ChargeByPackTypeEnabled);
                }
            }
        }

        /// <summary>
        /// The setter raises a change only when a different instance is assigned;
        /// SetInstrumentChargingBands changes the contents in place and raises the change itself.
        /// </summary>
        public ObservableCollection<TransferPointInstrumentChargeDTO> TransferPointInstrumentCharges
        {
            get
            {
                return _transferPointInstrumentCharges;
            }
            set
            {
                if (_transferPointInstrumentCharges != value)
                {
                    _transferPointInstrumentCharges = value;
                    RaisePropertyChanged(() => TransferPointInstrumentCharges);
                }
            }
        }

        public ObservableCollection<ReportHeaderDTO> MainLabelStyles
        {
            get
            {
                return _mainLabelStyles;
            }
            set
            {
                if (_mainLabelStyles != value)
                {
                    _mainLabelStyles = value;
                    RaisePropertyChanged(() => MainLabelStyles);
                }
            }
        }

        public string AlternativeMainLabel
        {
            get
            {
                return Model.AlternativeMainLabel;
            }

            set
            {
                if (Model.AlternativeMainLabel != value)
                {
                    Model.AlternativeMainLabel = value;
                    RaisePropertyChanged(() => AlternativeMainLabel);
                }
            }
        }

        public int? NoOfInvoices
        {
            get
            {
                return Model.NoOfInvoices;
            }

            set
            {
                if (Model.NoOfInvoices != value)
                {
                    Model.NoOfInvoices = value;
                    RaisePropertyChanged(() => NoOfInvoices);
                }
            }
        }

        public int? NoOfStatements
        {
            get
            {
                return Model.NoOfStatements;
            }

            set
            {
                if (Model.NoOfStatements != value)
                {
                    Model.NoOfStatements = value;
                    RaisePropertyChanged(() => NoOfStatements);
                }
            }
        }

        public int? NoOfDeliveryNotes
        {
            get
            {
                return Model.NoOfDeliveryNotes;
            }

            set
            {
                if (Model.NoOfDeliveryNotes != value)
                {
                    Model.NoOfDeliveryNotes = value;
                    RaisePropertyChanged(() => NoOfDeliveryNotes);
                }
            }
        }

        public int? NoOfTransferNotes
        {
            get
            {
                return Model.NoOfTransferNotes;
            }

            set
            {
                if (Model.NoOfTransferNotes != value)
                {
                    Model.NoOfTransferNotes = value;
                    RaisePropertyChanged(() => NoOfTransferNotes);
                }
            }
        }

        public bool PrintTrayFlyer
        {
            get
            {
                return Model.PrintTrayFlyer;
            }

            set
            {
                if (Model.PrintTrayFlyer != value)
                {
                    Model.PrintTrayFlyer = value;
                    RaisePropertyChanged(() => PrintTrayFlyer);
                }
            }
        }

        public int? NoOfTrolleyNotes
        {
            get
            {
                return Model.NoOfTrolleyNotes;
            }

            set
            {
                if (Model.NoOfTrolleyNotes != value)
                {
                    Model.NoOfTrolleyNotes = value;
                    RaisePropertyChanged(()=>NoOfTrolleyNotes);
                }
            }
        }

        /// <summary>
        /// A fixed label for the processing site picker; it does not reflect the current selection.
        /// </summary>
        public string ProcessingSiteName
        {
            get
            {
                return "Select Procesing Sites";
            }
        }

        /// <summary>
        /// Set by GenerateGLN after the server replies, or typed directly by the user.
        /// </summary>
        public string GlobalLocationNumber
        {
            get
            {
                return Model.GlobalLocationNumber;
            }

            set
            {
                if (Model.GlobalLocationNumber != value)
                {
                    Model.GlobalLocationNumber = value;
                    RaisePropertyChanged(() => GlobalLocationNumber);
                }
            }
        }

        public Guid HospitalId
        {
            get
            {
                return Model.HospitalId;
            }

            set
            {
                if (Model.HospitalId != value)
                {
                    Model.HospitalId = value;
                    RaisePropertyChanged(() => HospitalId);
                }
            }
        }

        /// <summary>
        /// When no prefix is configured the getter returns an explanatory message for display; the
        /// GLN logic reads Model.GLNPrefix directly, so this text never enters a generated value.
        /// </summary>
        public string GLNPrefix
        {
            get
            {
                if (Model != null && !string.IsNullOrEmpty(Model.GLNPrefix))
                    return Model.GLNPrefix;
                else
                    return "No prefix set for site - cannot auto generate GLN";
            }

            set
            {
                if (Model.GLNPrefix != value)
                {
                    Model.GLNPrefix = value;
                    RaisePropertyChanged(() => GLNPrefix);
                    // Generation availability depends on the prefix, so its flag is re-raised
                    // here.
                    RaisePropertyChanged(() => GLNGenerateEnabled);
                }
            }
        }

        public string GLNLocation
        {
            get
            {
                return Model.GLNLocation;
            }

            set
            {
                if (Model.GLNLocation != value)
                {
                    Model.GLNLocation = value;
                    RaisePropertyChanged(() => GLNLocation);
                    // The location affects CanGenerateGLN through both its presence and its
                    // length, so the command is re-queried on each change.
                    _generateGLNCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Turning SLA on fills in default start and end points when none is selected; turning it
        /// off clears both selections, and OnSaveSetSLAValues nulls the remaining SLA fields on
        /// save.
        /// </summary>
        public bool IsSLA
        {
            get
            {
                return Model.IsSLA;
            }

            set
            {
                if (Model.IsSLA != value)
                {
                    Model.IsSLA = value;
                    RaisePropertyChanged(() => IsSLA);

                    // Model.IsSLA is already updated at this point, which
                    // SetDefaultSLATriggerPoints relies on when it reads IsSLA.
                    if (Model.IsSLA)
                        SetDefaultSLATriggerPoints();
                    else
                    {
                        SLAStartPoint = null;
                        SLAEndPoint = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA start point
        /// </summary>
        public SLATriggerPoint SLAStartPoint
        {
            get
            {
                return _slaStartPoint;
            }

            set
            {
                // Objects are compared by reference, since SLATriggerPoint does not override
                // equality; assigning a different instance with the same enum value still counts
                // as a change.
                if (_slaStartPoint != value)
                {
                    _slaStartPoint = value;
                    RaisePropertyChanged(() => SLAStartPoint);

                    // Keeps Model's enum in step with the selected object, so Model is correct
                    // even before save.
                    if (_slaStartPoint != null)
                        Model.SLAStartPoint = _slaStartPoint.TriggerPoint;
                    else
                        Model.SLAStartPoint = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA end point
        /// </summary>
        public SLATriggerPoint SLAEndPoint
        {
            get
            {
                return _slaEndPoint;
            }

            set
            {
                if (_slaEndPoint != value)
                {
                    _slaEndPoint = value;
                    RaisePropertyChanged(() => SLAEndPoint);
                    // The end point decides whether transit time is editable, so
                    // IsSLATransitTimeEnabled is re-raised after Model is updated.
                    if (_slaEndPoint != null)
                        Model.SLAEndPoint = _slaEndPoint.TriggerPoint;
                    else
                        Model.SLAEndPoint = null;
                    RaisePropertyChanged(() => IsSLATransitTimeEnabled);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA transit time
        /// </summary>
        /// <remarks>This is the elapsed time</remarks>
        public int? SLATransitTime
        {
            get
            {
                return Model.SLATransitTime;
            }

            set
            {
                if (Model.SLATransitTime != value)
                {
                    Model.SLATransitTime = value;
                    RaisePropertyChanged(() => SLATransitTime);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the priority flag should be set automatically when the SLA duration is exceeded
        /// </summary>
        public bool? SLASetPriority
        {
            get
            {
                return Model.SLASetPriority;
            }

            set
            {
                if (Model.SLASetPriority != value)
                {
                    Model.SLASetPriority = value;
                    RaisePropertyChanged(() => SLASetPriority);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA transit days
        /// </summary>
        public int? SLADays
        {
            // Day and hour values held only in this view model; OnSaveSetSLAValues converts them
            // into Model's hour totals, and nothing is written to Model while editing.
            get
            {
                return _SLADays;
            }

            set
            {
                if (_SLADays != value)
                {
                    _SLADays = value;
                    RaisePropertyChanged(() => SLADays);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA transit hours
        /// </summary>
        public int? SLAHours
        {
            get
            {
                return _SLAHours;
            }

            set
            {
                if (_SLAHours != value)
                {
                    _SLAHours = value;
                    RaisePropertyChanged(() => SLAHours);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA priority transit days
        /// </summary>
        public int? SLAPriorityDays
        {
            get
            {
                return _SLAPriorityDays;
            }

            set
            {
                if (_SLAPriorityDays != value)
                {
                    _SLAPriorityDays = value;
                    RaisePropertyChanged(() => SLAPriorityDays);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA priority transit hours
        /// </summary>
        public int? SLAPriorityHours
        {
            get
            {
                return _SLAPriorityHours;
            }

            set
            {
                if (_SLAPriorityHours != value)
                {
                    _SLAPriorityHours = value;
                    RaisePropertyChanged(() => SLAPriorityHours);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SLA breach hours
        /// </summary>
        public int? SLABreachHours
        {
            // Maps onto Model.SLABreachTime; the property name differs from the field it wraps.
            get
            {
                return Model.SLABreachTime;
            }

            set
            {
                if (Model.SLABreachTime != value)
                {
                    Model.SLABreachTime = value;
                    RaisePropertyChanged(() => SLABreachHours);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the SLA is owned by the site record
        /// </summary>
        /// <remarks>If true then the site level trigger points will overwrite the transfer level ones</remarks>
        public bool? IsSLAOwnerSiteRecord
        {
            get
            {
                return Model.IsSLAOwnerSiteRecord;
            }

            set
            {
                if (Model.IsSLAOwnerSiteRecord != value)
                {
                    Model.IsSLAOwnerSiteRecord = value;
                    RaisePropertyChanged(() => IsSLAOwnerSiteRecord);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Priority Label will be suppressed
        /// </summary>
        /// <remarks>Only applies if SLASetPriority is true</remarks>
        public bool? SLASuppressPriorityLabel
        {
            get
            {
                return Model.SLASuppressPriorityLabel;
            }

            set
            {
                if (Model.SLASuppressPriorityLabel != value)
                {
                    Model.SLASuppressPriorityLabel = value;
                    RaisePropertyChanged(() => SLASuppressPriorityLabel);
                }
            }
        }

        /// <summary>
        /// Gets the list of cost centres used for a drop down combo box
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> CostCentreList
        {
            get
            {
                return _costCentreList;
            }

            set
            {
                if (_costCentreList != value)
                {
                    _costCentreList = value;
                    RaisePropertyChanged(() => CostCentreList);
                }
            }
        }

        /// <summary>
        /// Gets the list of budget holders used for a drop down combo box
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> BudgetHolderList
        {
            get
            {
                return _budgetHolderList;
            }

            set
            {
                if (_budgetHolderList != value)
                {
                    _budgetHolderList = value;
                    RaisePropertyChanged(() => BudgetHolderList);
                }
            }
        }

        /// <summary>
        /// Gets the list of level ones used for a drop down combo box
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> Level1List
        {
            get
            {
                return _level1List;
            }

            set
            {
                if (_level1List != value)
                {
                    _level1List = value;
                    RaisePropertyChanged(() => Level1List);
                }
            }
        }

        /// <summary>
        /// Gets the list of level twos used for a drop down combo box
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> Level2List
        {
            get
            {
                return _level2List;
            }

            set
            {
                if (_level2List != value)
                {
                    _level2List = value;
                    RaisePropertyChanged(() => Level2List);
                }
            }
        }

        /// <summary>
        /// Gets the list of hospitals used for a drop down combo box
        /// </summary>
        public ObservableCollection<ForeignKeyItem> HospitalList
        {
            get
            {
                return _hospitalList;
            }

            set
            {
                if (_hospitalList != value)
                {
                    _hospitalList = value;
                    RaisePropertyChanged(() => HospitalList);
                }
            }
        }

        /// <summary>
        /// Gets the list of SLA triggler points used for the start point drop down combo box
        /// </summary>
        public ObservableCollection<SLATriggerPoint> StartSLATriggerPointList
        {
            get
            {
                return _startSLATriggerPointList;
            }

            set
            {
                if (_startSLATriggerPointList != value)
                {
                    _startSLATriggerPointList = value;
                    RaisePropertyChanged(() => StartSLATriggerPointList);
                }
            }
        }

        /// <summary>
        /// Gets the list of SLA triggler points used for the end point drop down combo box
        /// </summary>
        public ObservableCollection<SLATriggerPoint> EndSLATriggerPointList
        {
            get
            {
                return _endSLATriggerPointList;
            }

            set
            {
                if (_endSLATriggerPointList != value)
                {
                    _endSLATriggerPointList = value;
                    RaisePropertyChanged(() => EndSLATriggerPointList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        /// <summary>
        /// Builds each list only while it is still null, so later calls keep the existing instances
        /// and any selections pointing into them; the unconditional entries come first, and the
        /// licence checks add more after them.
        /// </summary>
        private void CreateSLATriggerPointLists()
        {
            if (_startSLATriggerPointList == null)
            {
                _startSLATriggerPointList = new ObservableCollection<SLATriggerPoint>();
                // Return to SSD is always added, which lets SetDefaultSLATriggerPoints pick it as
                // the default start.
                _startSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.ReturnedToSSD, Description = "Return to SSD" });

                if (AuthorizationService.IsTransferModuleLicenced)
                {
                    _startSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.ReturnedFromTransferPoint, Description = "Returned From Transfer Point" });
                }

                if (AuthorizationService.IsTransportModuleLicenced)
                {
                    _startSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.MobileRoutePickUpFromTransferPoint, Description = "Mobile Route Pick Up At Transfer Point" });
                }

                RaisePropertyChanged(() => StartSLATriggerPointList);
            }

            if (_endSLATriggerPointList == null)
            {
                _endSLATriggerPointList = new ObservableCollection<SLATriggerPoint>();
                // Despatched from SSD is always added, and SetDefaultSLATriggerPoints uses it as
                // the default end.
                _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.DespatchedFromSSD, Description = "Despatched from SSD" });
                _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.ReceivedIntoDespatch, Description = "Received into Despatch" });
                _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.DespatchTrolleyLoad, Description = "Despatch Trolley Load" });

                if (AuthorizationService.IsTransferModuleLicenced)
                {
                    // ReceivedByTransferPoint appears only with the transfer licence, and it is
                    // the one end point that enables transit time.
                    _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.ReceivedByTransferPoint, Description = "Received By Transfer Point" });
                }

                if (AuthorizationService.IsTransportModuleLicenced)
                {
                    _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.MobileRouteDeliveredToTransferPoint, Description = "Mobile Route Delivered To Transfer Point" });
                }

                RaisePropertyChanged(() => EndSLATriggerPointList);
            }
        }

        /// <summary>
        /// First cannot fail here once CreateSLATriggerPointLists has run, because both default
        /// entries are added without any licence check; an existing selection is kept.
        /// </summary>
        private void SetDefaultSLATriggerPoints()
        {
            if (IsSLA)
            {
                if (SLAStartPoint == null)
                {
                    SLAStartPoint = StartSLATriggerPointList.First(x => x.TriggerPoint == SLATriggerPointEnum.ReturnedToSSD);
                }

                if (SLAEndPoint == null)
                {
                    SLAEndPoint = EndSLATriggerPointList.First(x => x.TriggerPoint == SLATriggerPointEnum.DespatchedFromSSD);
                }
            }

            // Raised even when nothing was assigned, so bound combo boxes re-read the current
            // selections.
            RaisePropertyChanged(() => SLAStartPoint);
            RaisePropertyChanged(() => SLAEndPoint);
        }
        
        /// <summary>
        /// Registers one asynchronous load per lookup and builds the trigger point lists
        /// synchronously. For each id-bearing lookup, editing passes the loaded list and the stored
        /// id to AddDtoIfNotInList, while adding selects the first entry flagged IsDefault, if
        /// there is one.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetCostCentres, list =>
            {
                CostCentreList = new ObservableCollection<LookupHeaderDTO>(list);

                // The callback re-raises the id property, so the bound combo box re-reads its
                // selection against the new list.
                if (IsEditing)
                    CostCentreList.AddDtoIfNotInList(Model.CostCentreId, () => RaisePropertyChanged(() => CostCentreId));
                else
                {
                    // With several entries flagged IsDefault the first one wins; with none, the id
                    // keeps its current value.
                    var first = list.FirstOrDefault(lu => lu.IsDefault);

                    if (first != null)
                        CostCentreId = first.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetBudgetHolders, list =>
            {
                BudgetHolderList = new ObservableCollection<LookupHeaderDTO>(list);

                if (IsEditing)
                    BudgetHolderList.AddDtoIfNotInList(Model.BudgetHolderId, () => RaisePropertyChanged(() => BudgetHolderId));
                else
                {
                    var first = list.FirstOrDefault(lu => lu.IsDefault);

                    if (first != null)
                        BudgetHolderId = first.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetLevelOnes, list =>
            {
                Level1List = new ObservableCollection<LookupHeaderDTO>(list);

                if (IsEditing)
                    Level1List.AddDtoIfNotInList(Model.Level1Id, () => RaisePropertyChanged(() => Level1Id));
                else
                {
                    var first = list.FirstOrDefault(lu => lu.IsDefault);

                    if (first != null)
                        Level1Id = first.Id;
                }
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetLevelTwos, list =>
            {
                Level2List = new ObservableCollection<LookupHeaderDTO>(list);

                if (IsEditing)
                    Level2List.AddDtoIfNotInList(Model.Level2Id, () => RaisePropertyChanged(()=>Level2Id));
                else
                {
                    var first = list.FirstOrDefault(lu => lu.IsDefault);

                    if (first != null)
                        Level2Id = first.Id;
                }
            });

            AddAsyncInitAction<IList<ForeignKeyItem>>(_settingsManDataService.GetHospitals, list =>
            {
                HospitalList = new ObservableCollection<ForeignKeyItem>(list);
            });

            AddAsyncInitAction<IList<ReportHeaderDTO>>(_settingsManDataService.GetMainLabels, list =>
            {
                // Main labels are ordered by FullDescription before display.
                MainLabelStyles = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
            });

            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetPackItemTypes, list =>
            {
                _packItemTypes = new List<LookupHeaderDTO>(list);
                // First requires an entry named PackItemInstrumentation in the loaded list and
                // throws if there is none; that id becomes the default pack type for new bands.
                _packItemTypeInstrumentation = _packItemTypes.First(x => x.Name == LookupNameEnum.PackItemInstrumentation).Id;
            });
            AddAsyncInitAction<IList<LookupHeaderDTO>>(_settingsManDataService.GetPackInstrumentItemTypes, list =>
            {
                _instrumentPackItemTypes = new List<LookupHeaderDTO>(list);
            });

            // Built synchronously so SetDefaultSLATriggerPoints and OnEditSetSLATriggerPoints find
            // populated lists.
            CreateSLATriggerPointLists();

            // Written straight into Model, bypassing the GLNPrefix setter and its change
            // notifications.
            Model.GLNPrefix = SettingService.GetStringSetting(SettingEnum.GlobalLocationNumberPrefix);
        }

        /// <summary>
        /// Resets the split SLA values and the trigger point selections directly in the fields,
        /// then raises a change with an empty property name, which WPF bindings treat as every
        /// property having changed.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Transfer Point";

            // A new record starts with zero days and hours for both SLA periods, matching the zero
            // periods set in CreateDefaultModel.
            _SLADays = 0;
            _SLAHours = 0;
            _SLAPriorityDays = 0;
            _SLAPriorityHours = 0;

            _slaStartPoint = null;
            _slaEndPoint = null;

            this.RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// All charges start at zero and all flags at false, and the band list starts empty but
        /// non-null, so Add and Clone can append to it at once.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new TransferPointFullDTO
            {
                IsActive = true,
                DeliveryCharge = 0,
                ExtraCharge = 0,
                PermPriorityCharge = 0,
                TempPriorityCharge = 0,
                PermPriorityChargePercent = 0,
                TempPriorityChargePercent = 0,
                SMVMod = 0,
                CostMod = 0,
                CostPerMin = 0,
                IncludeTrayQuantityCharge = false,
                InstrumentQuantityCharge = 0,
                InstrumentQuantityHigherCharge = 0,
                ComponentQuantityCharge = 0,
                ComponentQuantityHigherCharge = 0,
                PackQuantityHigherChargeTrigger = 0,
                TransferEnabled = false,
                IsSLA = false,
                SLATransitTime = 0,
                SLABreachTime = 0,
                SLAPeriod = 0,
                SLAPriorityPeriod = 0,
                SLASetPriority = false,
                IsSLAOwnerSiteRecord = false,
                IsHidePriorityDespatch = false,
                SLASuppressPriorityLabel = false,
                TransferPointInstrumentCharges = new List<TransferPointInstrumentChargeDTO>()
            };

            // Add the default processing site location
            var item = new ForeignKeyItem
            {
                Id = _authorizationService.DefaultSiteLocationId,
                Description = _authorizationService.DefaultSiteLocation,
                IsActive = true
            };

            // A new record starts with the user's default site location as its only processing
            // site.
            Model.ProcessingSiteLocations = new List<ForeignKeyItem>();
            Model.ProcessingSiteLocations.Add(item);
        }

        /// <summary>
        /// Fetches the record asynchronously; inside the callback the order matters: Model is
        /// replaced first, then the SLA selections and band display are derived from it, then the
        /// caller's callback runs, and a full property refresh comes last.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Transfer Point";
            DataService.DispatchRequest<GetTransferPointRequest, TransferPointResponse>(new GetTransferPointRequest { EntityId = id }, response =>
            {
                Model = response.Entity;

                // Make sure slaStartPoint and slaEndPoint are set - this will be useful on navigation when RaisePropertyChanged is called
                OnEditSetSLATriggerPoints();
                // Rebuilds the band display from the loaded entity; this also re-queries the clone
                // command.
                SetInstrumentChargingBands();

                callback.Invoke();
                
                // An empty property name refreshes every binding, including the SLA values that
                // OnEditSetSLATriggerPoints wrote without notifications.
                RaisePropertyChanged(string.Empty);
            });
        }

        /// <summary>
        /// Sets the licence flags and the description length mode in the fields, starts the
        /// asynchronous processing site load, and resets the tab before handing over to the base
        /// navigation logic.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _isSLAVisible = AuthorizationService.IsComplianceModuleLicenced;
            _isTransferVisible = AuthorizationService.IsTransferModuleLicenced;

            // The processing site list arrives through a callback and is sorted by description;
            // until then _processingSiteLocations stays null.
            _lookupsDataService.GetAllProcessingSiteLocations(list =>
            {
                _processingSiteLocations = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);

            _isHospitalVisible = AuthorizationService.IsBookingModuleLicenced || AuthorizationService.IsTransferModuleLicenced;

            // If we need to set the length by selected site instead we can do the settings call here instead, but leave here for now
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.TRAN_POINT_DESC_LEN);

            // Goes through the property, so a change notification is raised when the tab was not
            // already the first.
            SelectedTabIndex = 0;

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Editing needs the edit permission and adding needs the add permission.
        /// </summary>
        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            return IsEditing ? PermissionEnum.TransferPointEdit : PermissionEnum.TransferPointAdd;
        }

        /// <summary>
        /// Model is brought up to date for SLA values and charging bands before the request is
        /// built; the request also carries the user's default site location.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TransferPointFullDTO> onSaved)
        {
            OnSaveSetSLAValues();
            OnSaveSetChargingBands();

            DataService.DispatchRequest<SaveTransferPointRequest, TransferPointResponse>(new SaveTransferPointRequest
            {
                Entity = Model,
                LocationId = AuthorizationService.DefaultSiteLocationId
            }, response =>
            {
                // The cached entry under the "SiteSettingsClient" key is invalidated once the save
                // reply arrives, before the saved entity is handed to onSaved.
                DataService.Invalidate("SiteSettingsClient");

                onSaved.Invoke(response.Entity);
            });
        }

        /// <summary>
        /// Runs only the Basic rule set of the combined TransferPointValidator against Model.
        /// </summary>
        protected override ValidationResult Validate()
        {
            return Validator.Validate(Model, ruleSet: ValidationLevel.Basic.ToString());
        }
        #endregion

        #region Instrument charging band methods

        /// <summary>
        /// Edit and remove depend on having a selection, so both commands are re-queried when it
        /// changes.
        /// </summary>
        public TransferPointInstrumentChargeDTO SelectedInstrumentCharge
        {
            get
            {
                return _selectedInstrumentCharge;
            }
            set
            {
                if (_selectedInstrumentCharge != value)
                {
                    _selectedInstrumentCharge = value;
                    _editInstrumentChargeCommand.RaiseCanExecuteChanged();
                    _removeInstrumentChargeCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(()=>SelectedInstrumentCharge);
                }
            }
        }
        /// <summary>
        /// Rebuilds the display from Model, ordered by ItemTypeName and then From, and copies
        /// active and inactive bands alike; for example Tray from 11, Basin from 1 and Tray from 1
        /// come out as Basin 1, Tray 1, Tray 11. With no Model or band list the display is left
        /// empty.
        /// </summary>
        private void SetInstrumentChargingBands()
        {
            _transferPointInstrumentCharges.Clear();
            if (Model == null || Model.TransferPointInstrumentCharges == null)
                return;

            foreach(var i in Model.TransferPointInstrumentCharges.OrderBy(x=>x.ItemTypeName).ThenBy(x=>x.From))
            {
                _transferPointInstrumentCharges.Add(i);
            }

            RaisePropertyChanged(()=>TransferPointInstrumentCharges);
            // Clone availability depends on Model having bands, so the command is re-queried after
            // each rebuild.
            _cloneInstrumentChargeCommand.RaiseCanExecuteChanged();
        }
        public bool CanAddInstrumentCharge()
        {
            return true;
        }

        /// <summary>
        /// A new band defaults to the instrumentation pack type; the dialog's result is applied in
        /// InstrumentChargeSelected.
        /// </summary>
        private void AddInstrumentCharge()
        {
            if (!CanAddInstrumentCharge())
                throw new InvalidOperationException();
            var ic = new AddEditTransferPointInstrumentChargeParams();
            ic.Header = "Add new charging band";
            ic.IsAdd = true;
            ic.PackItemTypeId = _packItemTypeInstrumentation;
            RaiseInstrumentCharge(ic);
        }

        public bool CanEditInstrumentCharge()
        {
            return SelectedInstrumentCharge != null;
        }

        /// <summary>
        /// Copies the selected band into the dialog parameters; the result is later written back to
        /// SelectedInstrumentCharge, so the selection must still point at the same band when the
        /// dialog closes.
        /// </summary>
        private void EditInstrumentCharge()
        {
            if (!CanEditInstrumentCharge())
                throw new InvalidOperationException();
            var ic = new AddEditTransferPointInstrumentChargeParams();
            ic.Header = "Edit existing charging band";
            ic.PackItemTypeId = SelectedInstrumentCharge.PackItemTypeId;
            ic.InstrumentPackItemTypeId = SelectedInstrumentCharge.InstrumentPackItemTypeId;
            ic.QuantityFrom = SelectedInstrumentCharge.From;
            ic.BaseCharge = SelectedInstrumentCharge.BaseCharge;
            ic.InstrumentCharge = SelectedInstrumentCharge.InstrumentCharge;
            ic.ComponentChange = SelectedInstrumentCharge.ComponentCharge;
            ic.SelectedRecordId = SelectedInstrumentCharge.Id;
            RaiseInstrumentCharge(ic);
        }

        /// <summary>
        /// Supplies the lookup lists and the current display collection to the dialog, then applies
        /// a confirmed result through InstrumentChargeSelected; a cancelled dialog changes nothing.
        /// </summary>
        private void RaiseInstrumentCharge(AddEditTransferPointInstrumentChargeParams ic)
        {
            ic.PackItemTypes = _packItemTypes;
            ic.InstrumentPackItemTypes = _instrumentPackItemTypes;
            ic.PackItemInstumentationTypeId = _packItemTypeInstrumentation;
            ic.ExistingActiveRecords = TransferPointInstrumentCharges;

            _instrumentChargeInteraction.Raise(new Confirmation
            {
                Title = ic.IsAdd ? "Add New Instrument Charge" : "Edit Existing Instrument Charge",
                Content = ic
            }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    var content = confirmation.Content as AddEditTransferPointInstrumentChargeParams;
                    InstrumentChargeSelected(content);
                }
            });
        }

        /// <summary>
        /// For an add, builds a band with a temporary client Guid and the Add action, names it and
        /// appends it to Model, then recomputes the upper bounds of its type. For an edit, it
        /// updates the selected band's charges and recomputes bounds only when From changed.
        /// </summary>
        private void InstrumentChargeSelected(AddEditTransferPointInstrumentChargeParams content)
        {
            if (content.IsAdd)
            {
                //add instrument charging band
                var tpic = new TransferPointInstrumentChargeDTO
                {
                    Id = Guid.NewGuid(),
                    IsActive = true,
                    PackItemTypeId = content.PackItemTypeId,
                    InstrumentPackItemTypeId = content.InstrumentPackItemTypeId,
                    From = (int)content.QuantityFrom,
                    BaseCharge = content.BaseCharge,
                    InstrumentCharge = content.InstrumentCharge,
                    ComponentCharge = content.ComponentChange,
                    ActionStatus = "Pending New",
                    Action = ActionTypeEnum.Add
                };

                // A band with an instrument type takes its name from the instrument list,
                // otherwise from the plain pack list; First throws if the id is not in the list.
                if (tpic.InstrumentPackItemTypeId != null)
                {
                    tpic.ItemTypeName = _instrumentPackItemTypes.First(x => x.Id == tpic.InstrumentPackItemTypeId).Description;
                }
                else
                {
                    tpic.ItemTypeName = _packItemTypes.First(x => x.Id == tpic.PackItemTypeId).Description;
                }

                Model.TransferPointInstrumentCharges.Add(tpic);
                // Recomputing bounds also rebuilds the display, so the new band appears in sorted
                // order.
                ResetExistingBands(tpic);
            }
            else
            {
                //edit instrument charging band
                SelectedInstrumentCharge.BaseCharge = content.BaseCharge;
                SelectedInstrumentCharge.InstrumentCharge = content.InstrumentCharge;
                SelectedInstrumentCharge.ComponentCharge = content.ComponentChange;
                // A band added in this session keeps its Add action, so it is still saved as new
                // rather than as an edit.
                if (SelectedInstrumentCharge.Action != ActionTypeEnum.Add)
                {
                    SelectedInstrumentCharge.ActionStatus = "Pending Edit";
                    SelectedInstrumentCharge.Action = ActionTypeEnum.Edit;
                }
                // A changed From moves the band's lower bound, so the bands of that type need new
                // upper bounds; otherwise a display rebuild is enough.
                if (SelectedInstrumentCharge.From != content.QuantityFrom)
                {
                    SelectedInstrumentCharge.From = (int)content.QuantityFrom;
                    ResetExistingBands(SelectedInstrumentCharge);
                }
                else
                {
                    SetInstrumentChargingBands();
                }
            }
        }
        public bool CanRemoveInstrumentCharge()
        {
            return SelectedInstrumentCharge != null;
        }

        /// <summary>
        /// The band is changed only after the user confirms; the callback acts on whatever
        /// SelectedInstrumentCharge holds at that moment.
        /// </summary>
        private void RemoveInstrumentCharge()
        {
            if (!CanRemoveInstrumentCharge())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove Instrument Charge", "Are you sure you want to remove this charging band?", (c) =>
            {
                if (c)
                {
                    // An Add action is the marker for a band that was never saved, so that band is
                    // dropped from the model outright. Any other band is kept but marked inactive
                    // with a Remove action, so the save request still carries it.
                    if (SelectedInstrumentCharge.Action == ActionTypeEnum.Add)
                    {
                        //is new record of this session so remove
                        Model.TransferPointInstrumentCharges.Remove(SelectedInstrumentCharge);
                        // The removed band is passed only to identify its type; for example with
                        // bands from 1, 11 and 21, removing 11 leaves 1 covering 1 to 20 and 21
                        // covering 21 upwards.
                        ResetExistingBands(SelectedInstrumentCharge);
                    }
                    else
                    {
                        //set to inactive and remove from UI
                        SelectedInstrumentCharge.IsActive = false;
                        SelectedInstrumentCharge.ActionStatus = "Pending Remove";
                        SelectedInstrumentCharge.Action = ActionTypeEnum.Remove;
                        // ResetExistingBands skips inactive bands, so the neighbouring lower band
                        // widens to cover the removed band's range.
                        ResetExistingBands(SelectedInstrumentCharge);
                    }
                }
            });
        }

        /// <summary>
        /// Reads Model without a null check, so Model must exist whenever the command is queried.
        /// </summary>
        public bool CanCloneInstrumentCharge()
        {
            return (Model.TransferPointInstrumentCharges != null && Model.TransferPointInstrumentCharges.Any());
        }

        /// <summary>
        /// Source choices are the types that already have bands, and destination choices are the
        /// types that have none; plain pack types, minus the instrumentation type, come first by
        /// description, followed by instrument types by description.
        /// </summary>
        private void CloneInstrumentCharge()
        {
            if (!CanCloneInstrumentCharge())
                throw new InvalidOperationException();

            var content = new CloneTransferPointInstrumentChargeParams();
            content.Header = "Copy existing charging band";
            // These sets are taken from the display collection, so inactive bands still count as
            // an existing type.
            var existingPackOnlyTypes = TransferPointInstrumentCharges.Where(x=>!x.InstrumentPackItemTypeId.HasValue).Select(x => x.PackItemTypeId).Distinct();
            var existingInstTypes = TransferPointInstrumentCharges.Where(x => x.InstrumentPackItemTypeId.HasValue).Select(x => x.InstrumentPackItemTypeId).Distinct();
            var packOnlySourceTypes = _packItemTypes.Where(x => existingPackOnlyTypes.Contains(x.Id));
            var instrumentSourceTypes = _instrumentPackItemTypes.Where(x => existingInstTypes.Contains(x.Id));

            content.SourceTypes = new List<LookupHeaderDTO>();
            content.SourceTypes.AddRange(packOnlySourceTypes.Where(x=>x.Id!=_packItemTypeInstrumentation).OrderBy(x=>x.Description));
            content.SourceTypes.AddRange(instrumentSourceTypes.OrderBy(x => x.Description));
            content.DestinationTypes = new List<LookupHeaderDTO>();
            content.DestinationTypes.AddRange(_packItemTypes.Where(x=> !existingPackOnlyTypes.Contains(x.Id) && x.Id!=_packItemTypeInstrumentation).OrderBy(x=>x.Description));
            content.DestinationTypes.AddRange(_instrumentPackItemTypes.Where(x=> !existingInstTypes.Contains(x.Id)).OrderBy(x=>x.Description));

            _cloneInstrumentChargeInteraction.Raise(new Confirmation
            {
                Title = "Copy Existing Instrument Type Charging Bands",
                Content = content
            }, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    var c = confirmation.Content as CloneTransferPointInstrumentChargeParams;
                    CloneInstrumentChargeSelected(c);
                }
            });
        }
        public IInteractionRequest InstrumentChargeInteraction
        {
            get
            {
                return _instrumentChargeInteraction;
            }
        }

        public IInteractionRequest CloneInstrumentChargeInteraction
        {
            get
            {
                return _cloneInstrumentChargeInteraction;
            }
        }
        /// <summary>
        /// Copies every active band of the chosen source type onto the destination type. A
        /// destination found in the plain pack list becomes the pack type with no instrument type;
        /// one found in the instrument list keeps the instrumentation pack type and sets the
        /// instrument type.
        /// </summary>
        private void CloneInstrumentChargeSelected(CloneTransferPointInstrumentChargeParams content)
        {
            var destPackItemType = _packItemTypes.FirstOrDefault(x => x.Id == content.SelectedDestinationTypeId);
            var destInstrType = _instrumentPackItemTypes.FirstOrDefault(x=>x.Id==content.SelectedDestinationTypeId);

            // Matches on either id, because a source choice can be a plain pack type or an
            // instrument type.
            var source = TransferPointInstrumentCharges.Where(x => x.IsActive && (
            (x.PackItemTypeId==content.SelectedSourceTypeId)||
            (x.InstrumentPackItemTypeId== content.SelectedSourceTypeId)));

            Guid packTypeId = _packItemTypeInstrumentation;
            if (destPackItemType != null)
            {
                packTypeId = destPackItemType.Id;
            }
            Guid? instrTypeId =null;
            if (destInstrType != null)
            {
                instrTypeId = destInstrType.Id;
            }
            // Each copy keeps the source band's From, To and description, so the destination type
            // gets the same band layout without a bounds recomputation.
            foreach(var tp in source)
            {
                //add instrument charging band
                var tpic = new TransferPointInstrumentChargeDTO
                {
                    Id = Guid.NewGuid(),
                    IsActive = true,
                    PackItemTypeId = packTypeId,
                    InstrumentPackItemTypeId = instrTypeId,
                    From = (int)tp.From,
                    To=tp.To,
                    BaseCharge = tp.BaseCharge,
                    InstrumentCharge = tp.InstrumentCharge,
                    ComponentCharge = tp.ComponentCharge,
                    ActionStatus = "Pending New",
                    Action = ActionTypeEnum.Add,
                    BandDescription = tp.BandDescription
                };

                // Names are looked up by the same rule as for a single added band.
                if (tpic.InstrumentPackItemTypeId != null)
                {
                    tpic.ItemTypeName = _instrumentPackItemTypes.First(x => x.Id == tpic.InstrumentPackItemTypeId).Description;
                }
                else
                {
                    tpic.ItemTypeName = _packItemTypes.First(x => x.Id == tpic.PackItemTypeId).Description;
                }

                Model.TransferPointInstrumentCharges.Add(tpic);
            }

            SetInstrumentChargingBands();
        }
        /// <summary>
        /// Takes the active bands that share the given band's pack type and instrument type (both
        /// null, or both equal), walks them from the highest From down, leaves the top band
        /// open-ended and closes each lower band one below the next band's From. Example: bands
        /// from 1, 10 and 25 get To values 9, 24 and null.
        /// </summary>
        private void ResetExistingBands(TransferPointInstrumentChargeDTO tpic)
        {
            var list = Model.TransferPointInstrumentCharges.Where(x => x.IsActive && x.PackItemTypeId == tpic.PackItemTypeId && 
                ((x.InstrumentPackItemTypeId == null && tpic.InstrumentPackItemTypeId == null) ||
                (x.InstrumentPackItemTypeId != null && tpic.InstrumentPackItemTypeId != null && x.InstrumentPackItemTypeId == tpic.InstrumentPackItemTypeId)
                )).
                OrderByDescending(x => x.From).ToList();

            int? previousFrom = null;
            foreach (var item in list)
            {
                // Only a band whose upper bound actually moves is touched, and only one with no
                // pending action is marked as an automatic edit; Add, Edit and Remove marks stay
                // as they are.
                if (item.To != previousFrom)
                {
                    item.To = previousFrom;
                    if (item.Action == null)
                    {
                        item.ActionStatus = "Qty Auto Changed";
                        item.Action = ActionTypeEnum.Edit;
                    }
                }
                // The next band down must end one below this band's start.
                previousFrom = item.From - 1;
                SetBandDescription(item);
            }
            // Rebuilds the display so changed bounds and descriptions appear.
            SetInstrumentChargingBands();
        }

        /// <summary>
        /// From alone when To equals From, "From or more" when To is null or zero, otherwise "From
        /// to To"; for example 5 and 5 give "5", 5 and null give "5 or more", and 10 and 24 give
        /// "10 to 24".
        /// </summary>
        private void SetBandDescription(TransferPointInstrumentChargeDTO tpic)
        {
            var description = new System.Text.StringBuilder(tpic.From.ToString());
            if (tpic.To.HasValue)
            {
                if (tpic.To.Value != tpic.From)
                {
                    if (tpic.To.Value == 0)
                    {
                        description.Append(" or more");
                    }
                    else
                    {
                        description.AppendFormat(" to {0}", tpic.To.Value);
                    }
                }
            }
            else
            {
                description.Append(" or more");
            }

            tpic.BandDescription = description.ToString();
        }

        /// <summary>
        /// Model's band list is replaced by the displayed bands that carry an action, so unchanged
        /// bands are left out of the save request.
        /// </summary>
        private void OnSaveSetChargingBands()
        {
            if (Model == null)
                return;

            Model.TransferPointInstrumentCharges = TransferPointInstrumentCharges.Where(x => x.Action != null).ToList();
            // New bands drop the client Guid they were given on creation and are sent with an
            // empty Id.
            foreach (var tpic in Model.TransferPointInstrumentCharges.Where(x => x.Action == ActionTypeEnum.Add))
            {
                tpic.Id = Guid.Empty;
            }
        }
       
        /// <summary>
        /// Counts the other transfer points that share the prefix, excluding this record by Id, and
        /// lists at most five of them; for example with 8 matches, five names are shown followed by
        /// "Plus another 3 transfer points."
        /// </summary>
        private void UserCodePrefixCheck()
        {
            if (string.IsNullOrEmpty(UserCodePrefix))
                return;

            DataService.DispatchRequest<GetTransferPointsByUserCodePrefixRequest, TransferPointListResponse>(
                new GetTransferPointsByUserCodePrefixRequest { UserCodePrefix = UserCodePrefix }, response =>
                {
                    if (response.Entities.Any(x => x.Id != Model.Id))
                    {
                        var count = response.Entities.Count(x => x.Id != Model.Id);
                        var content = new System.Text.StringBuilder();
                        // Placeholder 0 is the newline and 1 is the prefix, so the heading is
                        // followed by a blank line.
                        content.AppendFormat("The following transfer points also use the same user code prefix of {1}:{0}{0}", Environment.NewLine, UserCodePrefix);

                        foreach (var transferPoint in response.Entities.Where(x => x.Id != Model.Id).Take(5))
                        {
                            content.AppendLine(transferPoint.Description);
                            // Each listed name is subtracted, so what remains is the number of
                            // matches not shown.
                            count--;
                        }

                        if (count > 0)
                        {
                            content.AppendFormat("{0}Plus another {1} transfer points.", Environment.NewLine, count);
                        }

                        var title = string.Format("User Code Prefix {0}", UserCodePrefix);

                        RaiseNotificationRequest(title, content.ToString());
                    }
                });
        }

        /// <summary>
        /// Setting both colours to null goes through the setters, so bindings update for each
        /// cleared field.
        /// </summary>
        private void ClearSelection(string obj)
        {
            switch (obj)
            {
                case "ColourCode":
                    ColourCodeForeground = null;
                    ColourCodeBackground = null;
                    break;
                case "AltMainLabel":
                    AlternativeMainLabel = null;
                    break;
            }
        }

        /// <summary>
        /// Pairs a trigger point enum value with its display text; it uses reference equality,
        /// which is why selections are taken from the trigger point lists rather than built anew.
        /// </summary>
        public class SLATriggerPoint
        {
            public string Description { get; set; }
            public SLATriggerPointEnum TriggerPoint { get; set; }
        }
    }
}
        #endregion
