/*
 * Collects one set of settings and sends it as a single update for a list of selected transfer
 * points; an add path also exists. Nearly every bound property reads and writes a field of the
 * TransferPointsUpdateDTO held in Model, and this class adds change notification, clearing by
 * group and a few rules that link fields. OnNavigatedToView sets section visibility from licensing
 * and rights, InitViewData resets the SLA inputs and queues the lookup loads, and
 * OnNavigateToViewForEditing keeps the target ids. Processing sites are chosen in dialogs raised
 * on one shared interaction request, and each dialog replaces one of two model lists. On save,
 * DispatchSaveRequest first copies the values kept only on the view model into Model, then
 * attaches the ids, sends the request and invalidates cached site settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Admin;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Bulk editor for the settings of several transfer points at once. Fields left null are not
    /// meant to change, and KeepAlive false gives each navigation a fresh instance.
    /// </summary>
    [Export(typeof(IUpdateTransferPointsViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class UpdateTransferPointsViewModel : EditRecordListViewModel<TransferPointsUpdateDTO>, IUpdateTransferPointsViewModel
    {
        #region Fields

        /// <summary>
        /// Supplies the cost centre, budget holder, level, hospital and main label lookups that
        /// InitViewData queues through AddAsyncInitAction.
        /// </summary>
        private readonly ISettingsManagementDataService _settingsManDataService;
        /// <summary>
        /// One request object serves both processing site pickers. Each Raise passes a Confirmation
        /// whose Content is a List&lt;SelectedItemViewModel&gt;, and the view answers through the
        /// callback given to Raise.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// The string parameter is the key that ClearSelection switches on, so one command serves
        /// every clear button in the view.
        /// </summary>
        private readonly DelegateCommand<string> _clearCommand;
        private readonly DelegateCommand _selectProcessingSitesForAddCommand;
        private readonly DelegateCommand _selectProcessingSitesForRemoveCommand;

        /// <summary>
        /// Option lists for the selectors. Each stays null until its async lookup callback in
        /// InitViewData replaces it with a new collection.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _costCentreList;
        private ObservableCollection<LookupHeaderDTO> _budgetHolderList;
        private ObservableCollection<LookupHeaderDTO> _level1List;
        private ObservableCollection<LookupHeaderDTO> _level2List;
        private ObservableCollection<ForeignKeyItem> _hospitalList;
        /// <summary>
        /// Sorted label styles with a removal marker inserted at index 0; the marker exists only on
        /// this list, not on the server.
        /// </summary>
        private ObservableCollection<ReportHeaderDTO> _mainLabelStyles;

        /// <summary>
        /// Built once by CreateSLATriggerPointLists from licensing. SLAStartPoint and SLAEndPoint
        /// must hold instances from these lists, because SLATriggerPoint compares by reference.
        /// </summary>
        private ObservableCollection<SLATriggerPoint> _startSLATriggerPointList;
        private ObservableCollection<SLATriggerPoint> _endSLATriggerPointList;
        /// <summary>
        /// The currently selected option objects. Only their TriggerPoint enum values reach Model,
        /// so these fields exist only to give the combo boxes a selected item.
        /// </summary>
        private SLATriggerPoint _slaStartPoint;
        private SLATriggerPoint _slaEndPoint;

        /// <summary>
        /// Target record ids passed in by editing navigation. It stays null in add mode, and
        /// DispatchSaveRequest copies it into Model.IdLists at save.
        /// </summary>
        private IList<Guid> _idList;
        private IList<ForeignKeyItem> _processingSiteRemoveList;
        private IList<ForeignKeyItem> _processingSiteAddList;

        /// <summary>
        /// Source of the processing site locations that fill _processingSiteLocations through a
        /// callback in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Section visibility flags, set in OnNavigatedToView. _isTransferVisible is also read at
        /// save time to force the transfer options off.
        /// </summary>
        private bool _isSLAVisible;
        private bool _isProcessingSitesVisible;
        private bool _isTransferVisible;
        private bool _isHospitalVisible;
        /// <summary>
        /// Day and hour parts of the two SLA periods. Model never holds these directly;
        /// OnSaveSetSLAValues converts them to hours, and InitViewData resets them to null.
        /// </summary>
        private int? _SLAHours;
        private int? _SLADays;
        private int? _SLAPriorityHours;
        private int? _SLAPriorityDays;

        /// <summary>
        /// The full list of processing site locations, sorted by description. It is null until the
        /// lookup callback has run, and both pickers enumerate it.
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteLocations;

        #endregion  // Fields

        #region Constructors

        /// <summary>
        /// MEF builds the view model through this constructor and supplies both data services. The
        /// commands and the interaction request are created once here and then kept for the life of
        /// the instance.
        /// </summary>
        [ImportingConstructor]
        public UpdateTransferPointsViewModel(ISettingsManagementDataService settingsManDataService,
                                             ILookupsDataService LookupsDataService)
        {
            _settingsManDataService = settingsManDataService;
            // The two picker commands below take no parameter, unlike the clear command.
            _clearCommand = new DelegateCommand<string>(ClearSelection);
            _lookupsDataService = LookupsDataService;
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _selectProcessingSitesForAddCommand = new DelegateCommand(ShowProcessingSitesToAdd);
            _selectProcessingSitesForRemoveCommand = new DelegateCommand(ShowProcessingSitesToRemove);
            // The validator is created here and applied with the soft rule set in Validate.
            Validator = new TransferPointUpdateValidator();
        }

        #endregion  // Constructors

        #region Commands

        /// <summary>
        /// The view binds to this request to show the processing site selection dialog when either
        /// picker raises it.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }


        /// <summary>
        /// The view supplies a CommandParameter such as "CostCentre" or "GeneralCharge" that
        /// selects what to reset.
        /// </summary>
        public ICommand ClearSelectionCommand
        {
            get { return _clearCommand; }
        }

        /// <summary>
        /// Opens the picker that fills Model.ProcessingSiteLocations.
        /// </summary>
        public ICommand ShowProcessingSitesToAddCommand
        {
            get { return _selectProcessingSitesForAddCommand; }
        }

        /// <summary>
        /// Opens the picker that fills Model.ProcessingSiteLocationsToRemove.
        /// </summary>
        public ICommand ShowProcessingSitesToRemoveCommand
        {
            get { return _selectProcessingSitesForRemoveCommand; }
        }

        #endregion  // Commands



        #region Public Properties

        /// <summary>
        /// Like the other flags, it raises a change only when the value really differs, so setting
        /// the same value twice in OnNavigatedToView triggers no extra binding updates.
        /// </summary>
        public bool IsTransferVisible
        {
            get { return _isTransferVisible; }
            set
            {
                if (_isTransferVisible != value)
                {
                    _isTransferVisible = value;
                    RaisePropertyChanged(() => IsTransferVisible);
                }
            }

        }


        public bool IsSLAVisible
        {
            get { return _isSLAVisible; }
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
        /// Processing sites need admin rights rather than a licence. Setting this flag also
        /// refreshes IsLocationTabVisible, which combines it with the hospital flag.
        /// </summary>
        public bool IsProcessingSitesVisible
        {
            get { return _isProcessingSitesVisible; }
            set
            {
                if (_isProcessingSitesVisible != value)
                {
                    _isProcessingSitesVisible = value;
                    RaisePropertyChanged(() => IsProcessingSitesVisible);
                    RaisePropertyChanged(() => IsLocationTabVisible);
                }
            }

        }

        /// <summary>
        /// For example, if hospital becomes true while processing sites stays false,
        /// IsLocationTabVisible goes from false to true, and this setter is what tells the view.
        /// </summary>
        public bool IsHospitalVisible
        {
            get { return _isHospitalVisible; }
            set
            {
                if (_isHospitalVisible != value)
                {
                    _isHospitalVisible = value;
                    RaisePropertyChanged(() => IsHospitalVisible);
                    RaisePropertyChanged(() => IsLocationTabVisible);
                }
            }

        }

        /// <summary>
        /// Depends on both the processing site and hospital flags, so each of their setters also
        /// raises this property.
        /// </summary>
        public bool IsLocationTabVisible
        {
            get { return _isProcessingSitesVisible || _isHospitalVisible; }
        }

        #endregion // Public Properties

        #region Selection Lookup Properties

        /// <summary>
        /// Null means the cost centre is left unchanged by the bulk update.
        /// </summary>
        public Guid? CostCentreId
        {
            // The value lives on Model, not in a field here, so this getter throws if Model has
            // not been created by CreateDefaultModel. The != on Guid? compares values, and null
            // equals null.
            get { return Model.CostCentreId; }
            set
            {
                if (Model.CostCentreId != value)
                {
                    Model.CostCentreId = value;
                    RaisePropertyChanged(() => CostCentreId);
                }
            }
        }

        /// <summary>
        /// Same pattern as CostCentreId; the "BudgetHolder" key in ClearSelection sets it back to
        /// null.
        /// </summary>
        public Guid? BudgetHolderId
        {
            get { return Model.BudgetHolderId; }
            set
            {
                if (Model.BudgetHolderId != value)
                {
                    Model.BudgetHolderId = value;
                    RaisePropertyChanged(() => BudgetHolderId);
                }
            }
        }

        /// <summary>
        /// Level1Id and Level2Id are independent; clearing one never touches the other.
        /// </summary>
        public Guid? Level1Id
        {
            get { return Model.Level1Id; }
            set
            {
                if (Model.Level1Id != value)
                {
                    Model.Level1Id = value;
                    RaisePropertyChanged(() => Level1Id);
                }
            }
        }

        public Guid? Level2Id
        {
            get { return Model.Level2Id; }
            set
            {
                if (Model.Level2Id != value)
                {
                    Model.Level2Id = value;
                    RaisePropertyChanged(() => Level2Id);
                }
            }
        }

        #endregion // Selection Lookup Properties

        #region General Properties

        /// <summary>
        /// The tri-state boolean lets null mean that the value is not updated.
        /// </summary>
        public bool? TransferEnabled
        {
            // Equals(object, object) boxes both nullable values. Two nulls are equal and null is
            // not equal to false, so moving from false back to unset still counts as a change.
            get { return Model.TransferEnabled; }
            set
            {
                if (!Equals(Model.TransferEnabled, value))
                {
                    Model.TransferEnabled = value;
                    RaisePropertyChanged(() => TransferEnabled);
                }
            }
        }

        /// <summary>
        /// Left out of ClearSelection's "TransferModule" key, which clears only TransferEnabled; it
        /// has its own "TransferAllowTrolley" key.
        /// </summary>
        public bool? TransferAllowTrolley
        {
            get { return Model.TransferAllowTrolley; }
            set
            {
                if (!Equals(Model.TransferAllowTrolley, value))
                {
                    Model.TransferAllowTrolley = value;
                    RaisePropertyChanged(() => TransferAllowTrolley);
                }
            }
        }

        /// <summary>
        /// Tri-state like the other general flags; a null value is sent as unset in the update.
        /// </summary>
        public bool? EnableStoreLocation
        {
            get { return Model.EnableStoreLocation; }
            set
            {
                if (!Equals(Model.EnableStoreLocation, value))
                {
                    Model.EnableStoreLocation = value;
                    RaisePropertyChanged(() => EnableStoreLocation);
                }
            }
        }

        public bool? IsHidePriorityDespatch
        {
            get { return Model.IsHidePriorityDespatch; }
            set
            {
                if (!Equals(Model.IsHidePriorityDespatch, value))
                {
                    Model.IsHidePriorityDespatch = value;
                    RaisePropertyChanged(() => IsHidePriorityDespatch);
                }
            }
        }

        /// <summary>
        /// String != compares by value, so reassigning an equal colour string raises nothing and
        /// does not touch RemoveColourCode.
        /// </summary>
        public string ColourCodeBackground
        {
            get { return Model.ColourCodeBackground; }
            set
            {
                if (Model.ColourCodeBackground != value)
                {
                    Model.ColourCodeBackground = value;
                    RaisePropertyChanged(() => ColourCodeBackground);
                    // A chosen colour cancels any pending request to remove colour codes.
                    if (Model.ColourCodeBackground != null) RemoveColourCode = false;
                }
            }
        }

        /// <summary>
        /// Mirrors ColourCodeBackground: a non-null colour clears the removal flag, and a null
        /// colour leaves it as it is.
        /// </summary>
        public string ColourCodeForeground
        {
            get { return Model.ColourCodeForeground; }
            set
            {
                if (Model.ColourCodeForeground != value)
                {
                    Model.ColourCodeForeground = value;
                    RaisePropertyChanged(() => ColourCodeForeground);
                    if (Model.ColourCodeForeground != null) RemoveColourCode = false;
                }
            }
        }

        /// <summary>
        /// When this is turned on, both colour fields are cleared. Setting either colour to a
        /// non-null value turns it off again. The change check on each setter stops the two from
        /// calling each other for ever.
        /// </summary>
        public bool RemoveColourCode
        {
            get { return Model.RemoveColourCode; }
            set
            {
                if (Model.RemoveColourCode != value)
                {
                    Model.RemoveColourCode = value;
                    RaisePropertyChanged(() => RemoveColourCode);
                    // Trace: RemoveColourCode goes false to true, is stored and raised, then
                    // ColourCodeBackground is set to null. That setter stores null and, because
                    // the value is null, leaves the flag alone; the same then happens for the
                    // foreground. Result: flag true and both colours null.
                    if (RemoveColourCode)
                    {
                        ColourCodeBackground = null;
                        ColourCodeForeground = null;
                    }
                }
            }
        }
        #endregion // General Properties

        #region Transfer Pricing Properties

        /// <summary>
        /// The "GeneralCharge" clear key resets this together with the extra, permanent and
        /// temporary priority charges and both priority percentages, six fields in total.
        /// </summary>
        public float? DeliveryCharge
        {
            get { return Model.DeliveryCharge; }
            set
            {
                if (!Equals(Model.DeliveryCharge, value))
                {
                    Model.DeliveryCharge = value;
                    RaisePropertyChanged(() => DeliveryCharge);
                }
            }
        }

        public float? ExtraCharge
        {
            get { return Model.ExtraCharge; }
            set
            {
                if (!Equals(Model.ExtraCharge, value))
                {
                    Model.ExtraCharge = value;
                    RaisePropertyChanged(() => ExtraCharge);
                }
            }
        }

        /// <summary>
        /// Stores a charge amount; the matching percentage lives in PermPriorityChargePercent, and
        /// both are cleared together under "GeneralCharge".
        /// </summary>
        public float? PermPriorityCharge
        {
            get { return Model.PermPriorityCharge; }
            set
            {
                if (!Equals(Model.PermPriorityCharge, value))
                {
                    Model.PermPriorityCharge = value;
                    RaisePropertyChanged(() => PermPriorityCharge);
                }
            }
        }

        public float? TempPriorityCharge
        {
            get { return Model.TempPriorityCharge; }
            set
            {
                if (!Equals(Model.TempPriorityCharge, value))
                {
                    Model.TempPriorityCharge = value;
                    RaisePropertyChanged(() => TempPriorityCharge);
                }
            }
        }

        public float? PermPriorityChargePercent
        {
            get { return Model.PermPriorityChargePercent; }
            set
            {
                if (!Equals(Model.PermPriorityChargePercent, value))
                {
                    Model.PermPriorityChargePercent = value;
                    RaisePropertyChanged(() => PermPriorityChargePercent);
                }
            }
        }

        public float? TempPriorityChargePercent
        {
            get { return Model.TempPriorityChargePercent; }
            set
            {
                if (!Equals(Model.TempPriorityChargePercent, value))
                {
                    Model.TempPriorityChargePercent = value;
                    RaisePropertyChanged(() => TempPriorityChargePercent);
                }
            }
        }

        /// <summary>
        /// CostPerMin, SMVMod and CostMod form the "TrayChargeOption" clear group.
        /// </summary>
        public float? CostPerMin
        {
            get { return Model.CostPerMin; }
            set
            {
                if (!Equals(Model.CostPerMin, value))
                {
                    Model.CostPerMin = value;
                    RaisePropertyChanged(() => CostPerMin);
                }
            }
        }

        public float? SMVMod
        {
            get { return Model.SMVMod; }
            set
            {
                if (!Equals(Model.SMVMod, value))
                {
                    Model.SMVMod = value;
                    RaisePropertyChanged(() => SMVMod);
                }
            }
        }

        public float? CostMod
        {
            get { return Model.CostMod; }
            set
            {
                if (!Equals(Model.CostMod, value))
                {
                    Model.CostMod = value;
                    RaisePropertyChanged(() => CostMod);
                }
            }
        }

        /// <summary>
        /// The view-model name drops the Include prefix: StockSMV reads and writes
        /// Model.IncludeStockSMV. The four tray flags form the "TrayCharge" clear group.
        /// </summary>
        public bool? StockSMV
        {
            get { return Model.IncludeStockSMV; }
            set
            {
                if (!Equals(Model.IncludeStockSMV, value))
                {
                    Model.IncludeStockSMV = value;
                    RaisePropertyChanged(() => StockSMV);
                }
            }
        }

        public bool? TraySMV
        {
            get { return Model.IncludeTraySMV; }
            set
            {
                if (!Equals(Model.IncludeTraySMV, value))
                {
                    Model.IncludeTraySMV = value;
                    RaisePropertyChanged(() => TraySMV);
                }
            }
        }

        /// <summary>
        /// Maps to Model.IncludeStockCost, the third of the four flags reset under "TrayCharge".
        /// </summary>
        public bool? StockCost
        {
            get { return Model.IncludeStockCost; }
            set
            {
                if (!Equals(Model.IncludeStockCost, value))
                {
                    Model.IncludeStockCost = value;
                    RaisePropertyChanged(() => StockCost);
                }
            }
        }

        public bool? TrayCost
        {
            get { return Model.IncludeTrayCost; }
            set
            {
                if (!Equals(Model.IncludeTrayCost, value))
                {
                    Model.IncludeTrayCost = value;
                    RaisePropertyChanged(() => TrayCost);
                }
            }
        }

        /// <summary>
        /// Exposed as AddVAT but stored in Model.AddVat; it has its own clear key, "AddVAT".
        /// </summary>
        public bool? AddVAT
        {
            get { return Model.AddVat; }
            set
            {
                if (!Equals(Model.AddVat, value))
                {
                    Model.AddVat = value;
                    RaisePropertyChanged(() => AddVAT);
                }
            }
        }

        /// <summary>
        /// First of the six fields reset together under the "PackQuantityCharge" key.
        /// </summary>
        public bool? IncludeTrayQuantityCharge
        {
            get { return Model.IncludeTrayQuantityCharge; }
            set
            {
                if (!Equals(Model.IncludeTrayQuantityCharge, value))
                {
                    Model.IncludeTrayQuantityCharge = value;
                    RaisePropertyChanged(() => IncludeTrayQuantityCharge);
                }
            }
        }

        /// <summary>
        /// Each quantity charge comes with a higher charge, and PackQuantityHigherChargeTrigger is
        /// also in this group. All are nullable and pass to the model as entered.
        /// </summary>
        public float? InstrumentQuantityCharge
        {
            get { return Model.InstrumentQuantityCharge; }
            set
            {
                if (!Equals(Model.InstrumentQuantityCharge, value))
                {
                    Model.InstrumentQuantityCharge = value;
                    RaisePropertyChanged(() => InstrumentQuantityCharge);
                }
            }
        }

        public float? InstrumentQuantityHigherCharge
        {
            get { return Model.InstrumentQuantityHigherCharge; }
            set
            {
                if (!Equals(Model.InstrumentQuantityHigherCharge, value))
                {
                    Model.InstrumentQuantityHigherCharge = value;
                    RaisePropertyChanged(() => InstrumentQuantityHigherCharge);
                }
            }
        }

        public float? ComponentQuantityCharge
        {
            get { return Model.ComponentQuantityCharge; }
            set
            {
                if (!Equals(Model.ComponentQuantityCharge, value))
                {
                    Model.ComponentQuantityCharge = value;
                    RaisePropertyChanged(() => ComponentQuantityCharge);
                }
            }
        }

        public float? ComponentQuantityHigherCharge
        {
            get { return Model.ComponentQuantityHigherCharge; }
            set
            {
                if (!Equals(Model.ComponentQuantityHigherCharge, value))
                {
                    Model.ComponentQuantityHigherCharge = value;
                    RaisePropertyChanged(() => ComponentQuantityHigherCharge);
                }
            }
        }

        /// <summary>
        /// An int? rather than a float?, but it still uses Equals so that null compares correctly
        /// with a value.
        /// </summary>
        public int? PackQuantityHigherChargeTrigger
        {
            get { return Model.PackQuantityHigherChargeTrigger; }
            set
            {
                if (!Equals(Model.PackQuantityHigherChargeTrigger, value))
                {
                    Model.PackQuantityHigherChargeTrigger = value;
                    RaisePropertyChanged(() => PackQuantityHigherChargeTrigger);
                }
            }
        }

        #endregion // Transfer Pricing Properties

        #region Alt Main Label Properties

        /// <summary>
        /// Kept only on the view model and replaced as a whole by the lookup callback. Replacing
        /// the collection raises a change; later inserts are reported by the ObservableCollection
        /// itself.
        /// </summary>
        public ObservableCollection<ReportHeaderDTO> MainLabelStyles
        {
            get { return _mainLabelStyles; }
            set
            {
                if (_mainLabelStyles != value)
                {
                    _mainLabelStyles = value;
                    RaisePropertyChanged(() => MainLabelStyles);
                }
            }
        }

        /// <summary>
        /// Text for the alternative main label, chosen from MainLabelStyles; the "AltMainLabel" key
        /// resets it to null.
        /// </summary>
        public string AlternativeMainLabel
        {
            get { return Model.AlternativeMainLabel; }
            set
            {
                if (Model.AlternativeMainLabel != value)
                {
                    Model.AlternativeMainLabel = value;
                    RaisePropertyChanged(() => AlternativeMainLabel);
                }
            }
        }

        #endregion // Alt Main Label Properties

        #region Despatch Note Properties

        /// <summary>
        /// A tri-state flag with its own clear key, "PrintTrayFlyer".
        /// </summary>
        public bool? PrintTrayFlyer
        {
            get { return Model.PrintTrayFlyer; }
            set
            {
                if (!Equals(Model.PrintTrayFlyer, value))
                {
                    Model.PrintTrayFlyer = value;
                    RaisePropertyChanged(() => PrintTrayFlyer);
                }
            }
        }

        /// <summary>
        /// Each of the five document counts has its own clear key named after the property, so they
        /// are reset one at a time.
        /// </summary>
        public int? NoOfInvoices
        {
            get { return Model.NoOfInvoices; }
            set
            {
                if (!Equals(Model.NoOfInvoices, value))
                {
                    Model.NoOfInvoices = value;
                    RaisePropertyChanged(() => NoOfInvoices);
                }
            }
        }

        public int? NoOfDeliveryNotes
        {
            get { return Model.NoOfDeliveryNotes; }
            set
            {
                if (!Equals(Model.NoOfDeliveryNotes, value))
                {
                    Model.NoOfDeliveryNotes = value;
                    RaisePropertyChanged(() => NoOfDeliveryNotes);
                }
            }
        }

        public int? NoOfStatements
        {
            get { return Model.NoOfStatements; }
            set
            {
                if (!Equals(Model.NoOfStatements, value))
                {
                    Model.NoOfStatements = value;
                    RaisePropertyChanged(() => NoOfStatements);
                }
            }
        }

        public int? NoOfTransferNotes
        {
            get { return Model.NoOfTransferNotes; }
            set
            {
                if (!Equals(Model.NoOfTransferNotes, value))
                {
                    Model.NoOfTransferNotes = value;
                    RaisePropertyChanged(() => NoOfTransferNotes);
                }
            }
        }

        public int? NoOfTrolleyNotes
        {
            get { return Model.NoOfTrolleyNotes; }
            set
            {
                if (!Equals(Model.NoOfTrolleyNotes, value))
                {
                    Model.NoOfTrolleyNotes = value;
                    RaisePropertyChanged(() => NoOfTrolleyNotes);
                }
            }
        }

        #endregion // Despatch Note Properties


        #region Hospital Property

        /// <summary>
        /// Chosen from HospitalList. The section is shown only when booking or transfer is
        /// licensed, but the value is sent whatever the visibility.
        /// </summary>
        public Guid? HospitalId
        {
            get { return Model.HospitalId; }
            set
            {
                if (Model.HospitalId != value)
                {
                    Model.HospitalId = value;
                    RaisePropertyChanged(() => HospitalId);
                }
            }
        }
        #endregion // Hospital Property

        #region Processing Sites Properties

        /// <summary>
        /// Offers every location except those already marked for removal, so one site cannot be
        /// both added and removed. Sites already marked for adding start ticked.
        /// </summary>
        private void ShowProcessingSitesToAdd()
        {
            // A new candidate list is built on every opening, so earlier ticks survive only
            // through the model lists checked below.
            var processingSiteLocationCandidates = new List<SelectedItemViewModel>();

            // The Model null check inside the loop comes after this filter already reads
            // Model.ProcessingSiteLocationsToRemove.
            foreach (var processingSiteLocation in _processingSiteLocations.Where(psl => !Model.ProcessingSiteLocationsToRemove.Contains(psl)))
            {
                // Create and init new selected item view
                var selectedItem = new SelectedItemViewModel(processingSiteLocation);

                // Is the processing site location for this system?
                if (Model != null && Model.ProcessingSiteLocations != null)
                {
                    // A match here depends on how ForeignKeyItem defines equality, since the model
                    // list holds items rebuilt from the dialog result.
                    if (Model.ProcessingSiteLocations.Contains(processingSiteLocation))
                    {
                        // Yes, flag to display as selected!
                        selectedItem.IsSelected = true;
                    }
                }

                // Every remaining location is offered, ticked or not, so the user can untick as
                // well as tick.
                processingSiteLocationCandidates.Add(selectedItem);

            }

            // Show processing site selector
            ShowMultiSelectForAdd(processingSiteLocationCandidates, "Select Processing Site Locations To Add");
        }

        private void ShowMultiSelectForAdd(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the view ends the interaction. Only a confirmed result is
            // applied; a cancelled one is ignored.
            _selectedItemRequest.Raise(new Confirmation
                                        {
                                            Title = title,
                                            Content = content
                                        },
                                       confirmation =>
                                        {
                                            if (confirmation.Confirmed)
                                            {
                                                // The cast assumes Content still holds the same
                                                // List<SelectedItemViewModel> passed in above, whose
                                                // IsSelected flags now show the user's choice.
                                                UpdateProcessingSitesForAdd((List<SelectedItemViewModel>)confirmation.Content);
                                            }
                                        });
        }

        /// <summary>
        /// Replaces the add list completely with the ticked items. Cancelling leaves the list as it
        /// was, because this runs only when the user confirms.
        /// </summary>
        private void UpdateProcessingSitesForAdd(List<SelectedItemViewModel> response)
        {
            // The list is replaced, not added to, so a site unticked in the dialog drops out.
            // Example: add list {A, B}, dialog ends with only B ticked, new add list {B}.
            Model.ProcessingSiteLocations = new List<ForeignKeyItem>();

            // A null response leaves an empty add list and raises no change for
            // IsProcessingSitesForAddSelected.
            if (response != null)
            {
                foreach (var sl in response)
                {
                    if (sl.IsSelected)
                    {
                        // A new ForeignKeyItem is built from the dialog item's id and description
                        // instead of reusing the object from _processingSiteLocations.
                        Model.ProcessingSiteLocations.Add(new ForeignKeyItem(sl.Id, sl.Description, true));
                    }
                }
                // Lets anything bound to IsProcessingSitesForAddSelected refresh after the list is
                // replaced.
                RaisePropertyChanged(() => IsProcessingSitesForAddSelected);
            }

        }

        /// <summary>
        /// True when at least one site is marked for adding; a null list counts as none.
        /// </summary>
        public bool IsProcessingSitesForAddSelected
        {
            get
            {
                // Both site lists start as empty lists in CreateDefaultModel, so the null check
                // matters only if the model is replaced from elsewhere.
                if (Model.ProcessingSiteLocations == null) return false;
                return (Model.ProcessingSiteLocations.Count > 0);
            }
        }

        /// <summary>
        /// Mirror of the add picker: it leaves out sites already marked for adding.
        /// </summary>
        private void ShowProcessingSitesToRemove()
        {
            // Built fresh on every opening, like the add picker.
            var processingSiteLocationCandidates = new List<SelectedItemViewModel>();

            // Reads Model.ProcessingSiteLocations without a null check; CreateDefaultModel and
            // UpdateProcessingSitesForAdd both leave it as a list.
            foreach (var processingSiteLocation in _processingSiteLocations.Where(psl => !Model.ProcessingSiteLocations.Contains(psl)))
            {
                // Create and init new selected item view
                var selectedItem = new SelectedItemViewModel(processingSiteLocation);

                // Is the processing site location for this system?
                if (Model != null && Model.ProcessingSiteLocationsToRemove != null)
                {
                    // Pre-ticks sites that were chosen for removal earlier, so reopening the
                    // dialog shows the current remove list.
                    if (Model.ProcessingSiteLocationsToRemove.Contains(processingSiteLocation))
                    {
                        // Yes, flag to display as selected!
                        selectedItem.IsSelected = true;
                    }
                }

                processingSiteLocationCandidates.Add(selectedItem);

            }

            // Show processing site selector
            ShowMultiSelectForRemove(processingSiteLocationCandidates, "Select Processing Site Locations To Remove");
        }

        private void ShowMultiSelectForRemove(List<SelectedItemViewModel> content, string title)
        {
            // Uses the same interaction request as the add picker; only the title and the callback
            // target differ.
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            },
                                       confirmation =>
                                       {
                                           if (confirmation.Confirmed)
                                           {
                                               // As in the add case, the cast relies on Content
                                               // being the list built in
                                               // ShowProcessingSitesToRemove.
                                               UpdateProcessingSitesForRemove((List<SelectedItemViewModel>)confirmation.Content);
                                           }
                                       });
        }

        /// <summary>
        /// Replaces the remove list with the ticked items in the same way as the add case.
        /// </summary>
        private void UpdateProcessingSitesForRemove(List<SelectedItemViewModel> response)
        {
            // Replacement means the latest confirmed dialog alone decides the remove list.
            Model.ProcessingSiteLocationsToRemove = new List<ForeignKeyItem>();

            // A null response leaves the list empty and raises no change for the selected flag.
            if (response != null)
            {
                foreach (var sl in response)
                {
                    if (sl.IsSelected)
                    {
                        Model.ProcessingSiteLocationsToRemove.Add(new ForeignKeyItem(sl.Id, sl.Description, true));
                    }
                }
                // Lets bindings on IsProcessingSitesForRemoveSelected refresh after the list is
                // replaced.
                RaisePropertyChanged(() => IsProcessingSitesForRemoveSelected);
            }

        }

        public bool IsProcessingSitesForRemoveSelected
        {
            get
            {
                // True as soon as one site is marked for removal; an empty list gives false.
                if (Model.ProcessingSiteLocationsToRemove == null) return false;
                return (Model.ProcessingSiteLocationsToRemove.Count > 0);
            }
        }

        #endregion // Processing SItes Properties

        #region SLA Properties

        /// <summary>
        /// Tri-state switch for the SLA section, reset by the "SLAEnabled" key.
        /// </summary>
        public bool? IsSLAMultiUpdate
        {
            get { return Model.IsSLAMultiUpdate; }
            set
            {
                if (!Equals(Model.IsSLAMultiUpdate, value))
                {
                    Model.IsSLAMultiUpdate = value;
                    RaisePropertyChanged(() => IsSLAMultiUpdate);
                }
            }
        }

        /// <summary>
        /// Holds the selected option object for the view; only its enum value is copied to the
        /// model, and null clears it.
        /// </summary>
        public SLATriggerPoint SLAStartPoint
        {
            get { return _slaStartPoint; }
            set
            {
                // SLATriggerPoint has no Equals override, so this is a reference check: only
                // picking a different option instance counts as a change.
                if(_slaStartPoint != value)
                {
                    _slaStartPoint = value;
                    RaisePropertyChanged(() => SLAStartPoint);
                    // Model.SLAStartPoint holds just the enum, so null on the view model becomes
                    // null on the model.
                    if ( _slaStartPoint != null )
                        Model.SLAStartPoint = _slaStartPoint.TriggerPoint;
                    else
                        Model.SLAStartPoint = null;
                }
            }
        }

        public SLATriggerPoint SLAEndPoint
        {
            get { return _slaEndPoint; }
            set
            {
                if (_slaEndPoint != value)
                {
                    _slaEndPoint = value;
                    RaisePropertyChanged(() => SLAEndPoint);
                    // Same mapping as the start point: the object stays here and its TriggerPoint
                    // enum goes to Model.SLAEndPoint.
                    if (_slaEndPoint != null)
                        Model.SLAEndPoint = _slaEndPoint.TriggerPoint;
                    else
                        Model.SLAEndPoint = null;
                }
            }
        }

        /// <summary>
        /// Left null here, it is turned into 0 by OnSaveSetSLAValues before the request is sent.
        /// </summary>
        public int? SLATransitTime
        {
            get { return Model.SLATransitTime; }
            set
            {
                if (!Equals(Model.SLATransitTime, value))
                {
                    Model.SLATransitTime = value;
                    RaisePropertyChanged(() => SLATransitTime);
                }
            }
        }

        /// <summary>
        /// Reset together with SLABreachHours under the "SLAPriority" key.
        /// </summary>
        public bool? SLASetPriority
        {
            get { return Model.SLASetPriority; }
            set
            {
                if (!Equals(Model.SLASetPriority, value))
                {
                    Model.SLASetPriority = value;
                    RaisePropertyChanged(() => SLASetPriority);
                }
            }
        }

        /// <summary>
        /// The day and hour parts are kept apart from the model and combined into hours at save
        /// time.
        /// </summary>
        public int? SLADays
        {
            // Stored in _SLADays, not on Model; ConvertSLAPeriodToHours reads it at save.
            get { return _SLADays; }
            set
            {
                if (!Equals(_SLADays, value))
                {
                    _SLADays = value;
                    RaisePropertyChanged(() => SLADays);
                }
            }
        }

        /// <summary>
        /// Together with SLADays it forms Model.SLAPeriod. For example, 1 day and 6 hours are sent
        /// as 30.
        /// </summary>
        public int? SLAHours
        {
            get { return _SLAHours; }
            set
            {
                if (!Equals(_SLAHours, value))
                {
                    _SLAHours = value;
                    RaisePropertyChanged(() => SLAHours);
                }
            }
        }

        /// <summary>
        /// Combined with SLAPriorityHours into Model.SLAPriorityPeriod, using the same rule as the
        /// normal period.
        /// </summary>
        public int? SLAPriorityDays
        {
            get { return _SLAPriorityDays; }
            set
            {
                if (!Equals(_SLAPriorityDays, value))
                {
                    _SLAPriorityDays = value;
                    RaisePropertyChanged(() => SLAPriorityDays);
                }
            }
        }

        public int? SLAPriorityHours
        {
            get { return _SLAPriorityHours; }
            set
            {
                if (!Equals(_SLAPriorityHours, value))
                {
                    _SLAPriorityHours = value;
                    RaisePropertyChanged(() => SLAPriorityHours);
                }
            }
        }

        /// <summary>
        /// Exposed as hours but stored in the model's SLABreachTime.
        /// </summary>
        public int? SLABreachHours
        {
            // Unlike the period fields, the breach time goes straight to the model with no
            // conversion.
            get { return Model.SLABreachTime; }
            set
            {
                if (!Equals(Model.SLABreachTime, value))
                {
                    Model.SLABreachTime = value;
                    RaisePropertyChanged(() => SLABreachHours);
                }
            }
        }

        /// <summary>
        /// Tri-state flag with its own clear key of the same name.
        /// </summary>
        public bool? IsSLAOwnerSiteRecord
        {
            get { return Model.IsSLAOwnerSiteRecord; }
            set
            {
                if (!Equals(Model.IsSLAOwnerSiteRecord, value))
                {
                    Model.IsSLAOwnerSiteRecord = value;
                    RaisePropertyChanged(() => IsSLAOwnerSiteRecord);
                }
            }
        }

        /// <summary>
        /// Cleared by its own key, "SLASuppressPriorityLabel".
        /// </summary>
        public bool? SLASuppressPriorityLabel
        {
            get { return Model.SLASuppressPriorityLabel; }
            set
            {
                if (!Equals(Model.SLASuppressPriorityLabel, value))
                {
                    Model.SLASuppressPriorityLabel = value;
                    RaisePropertyChanged(() => SLASuppressPriorityLabel);
                }
            }
        }

        #endregion // SLA Properties

        #region Options Lists

        /// <summary>
        /// Set by the async lookup callbacks in InitViewData. Each assignment swaps the whole
        /// collection and raises one change.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> CostCentreList
        {
            get { return _costCentreList; }
            set
            {
                if (_costCentreList != value)
                {
                    _costCentreList = value;
                    RaisePropertyChanged(() => CostCentreList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> BudgetHolderList
        {
            get { return _budgetHolderList; }
            set
            {
                if (_budgetHolderList != value)
                {
                    _budgetHolderList = value;
                    RaisePropertyChanged(() => BudgetHolderList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> Level1List
        {
            get { return _level1List; }
            set
            {
                if (_level1List != value)
                {
                    _level1List = value;
                    RaisePropertyChanged(() => Level1List);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> Level2List
        {
            get { return _level2List; }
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
        /// Options for HospitalId, loaded from GetHospitals through the same async init path.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> HospitalList
        {
            get { return _hospitalList; }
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
        /// CreateSLATriggerPointLists fills the backing field directly; this setter is used only if
        /// the list is assigned from elsewhere.
        /// </summary>
        public ObservableCollection<SLATriggerPoint> StartSLATriggerPointList
        {
            get { return _startSLATriggerPointList; }
            set
            {
                if (_startSLATriggerPointList != value)
                {
                    _startSLATriggerPointList = value;
                    RaisePropertyChanged(() => StartSLATriggerPointList);
                }
            }
        }

        public ObservableCollection<SLATriggerPoint> EndSLATriggerPointList
        {
            get { return _endSLATriggerPointList; }
            set
            {
                if (_endSLATriggerPointList != value)
                {
                    _endSLATriggerPointList = value;
                    RaisePropertyChanged(() => EndSLATriggerPointList);
                }
            }
        }

        #endregion // Options Lists

        #region Methods

        /// <summary>
        /// Resets one field or group back to unset, keyed by the parameter string from the view. An
        /// unknown key does nothing. Some keys clear several related fields together.
        /// </summary>
        private void ClearSelection(string obj)
        {
            // A C# string switch matches exactly and is case sensitive, so "costcentre" would
            // match nothing and change nothing.
            switch (obj)
            {
                case "CostCentre":
                    // Each reset goes through the property setter, so change notification and any
                    // linked rules run as they would for user input.
                    CostCentreId = null;
                    break;
                case "BudgetHolder":
                    BudgetHolderId = null;
                    break;
                case "Level1":
                    Level1Id = null;
                    break;
                case "Level2":
                    Level2Id = null;
                    break;
                // The key name differs from the property: "TransferModule" resets TransferEnabled.
                case "TransferModule":
                    TransferEnabled = null;
                    break;
                case "TransferAllowTrolley":
                    TransferAllowTrolley = null;
                    break;
                case "EnableStoreLocation":
                    EnableStoreLocation = null;
                    break;
                case "IsHidePriorityDespatch":
                    IsHidePriorityDespatch = null;
                    break;
                // Clearing one colour only nulls that field; RemoveColourCode is left alone,
                // because the setters change the flag only for non-null colours.
                case "ColourCodeBackground":
                    ColourCodeBackground = null;
                    break;
                case "ColourCodeForeground":
                    ColourCodeForeground = null;
                    break;
                // Group key: one click resets all six general charge fields.
                case "GeneralCharge":
                    DeliveryCharge = null;
                    ExtraCharge = null;
                    PermPriorityCharge = null;
                    TempPriorityCharge = null;
                    PermPriorityChargePercent = null;
                    TempPriorityChargePercent = null;
                    break;
                case "TrayCharge":
                    StockSMV = null;
                    TraySMV = null;
                    StockCost = null;
                    TrayCost = null;
                    break;
                case "TrayChargeOption":
                    CostPerMin = null;
                    SMVMod = null;
                    CostMod = null;
                    break;
                case "PackQuantityCharge":
                    IncludeTrayQuantityCharge = null;
                    InstrumentQuantityCharge = null;
                    InstrumentQuantityHigherCharge = null;
                    ComponentQuantityCharge = null;
                    ComponentQuantityHigherCharge = null;
                    PackQuantityHigherChargeTrigger = null;
                    break;
                case "AddVAT":
                    AddVAT = null;
                    break;
                case "PrintTrayFlyer":
                    PrintTrayFlyer = null;
                    break;
                // The key is "AltMainLabel" while the property is AlternativeMainLabel.
                case "AltMainLabel":
                    AlternativeMainLabel = null;
                    break;
                case "NoOfInvoices":
                    NoOfInvoices = null;
                    break;
                case "NoOfDeliveryNotes":
                    NoOfDeliveryNotes = null;
                    break;
                case "NoOfStatements":
                    NoOfStatements = null;
                    break;
                case "NoOfTransferNotes":
                    NoOfTransferNotes = null;
                    break;
                case "NoOfTrolleyNotes":
                    NoOfTrolleyNotes = null;
                    break;
                // The key "SLAEnabled" maps to IsSLAMultiUpdate.
                case "SLAEnabled":
                    IsSLAMultiUpdate = null;
                    break;
                // Resets both parts, so ConvertSLAPeriodToHours returns null for the normal period
                // at save.
                case "SLAPeriod":
                    SLADays = null;
                    SLAHours = null;
                    break;
                case "SLAPriorityPeriod":
                    SLAPriorityDays = null;
                    SLAPriorityHours = null;
                    break;
                // The key "SLAPriority" resets two fields, the priority flag and the breach hours.
                case "SLAPriority":
                    SLASetPriority = null;
                    SLABreachHours = null;
                    break;
                case "SLASuppressPriorityLabel":
                    SLASuppressPriorityLabel = null;
                    break;
                case "IsSLAOwnerSiteRecord":
                    IsSLAOwnerSiteRecord = null;
                    break;
                // Going through the property also clears Model.SLAStartPoint.
                case "SLAStartPoint":
                    // Null goes through the setter, which also nulls Model.SLAStartPoint.
                    SLAStartPoint = null;
                    break;
                case "SLAEndPoint":
                    SLAEndPoint = null;
                    break;
                case "SLATransitTime":
                    SLATransitTime = null;
                    break;
                // No key resets the processing site lists; they change only through the pickers.
                case "Hospital":
                    HospitalId = null;
                    break;
            }
        }

        /// <summary>
        /// Builds the start and end choices for the SLA period. The options beyond the base ones
        /// are added only when the transfer or transport module is licensed. Each list is filled
        /// only while it is still null.
        /// </summary>
        private void CreateSLATriggerPointLists()
        {
            // Each list is built only while its field is still null, so an existing list keeps its
            // instances and any selection made from them.
            if (_startSLATriggerPointList == null)
            {
                _startSLATriggerPointList = new ObservableCollection<SLATriggerPoint>();
                // Return to SSD is always present. With neither licence the start list has one
                // option; with both it has three.
                _startSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.SSDReturn, Description = "Return to SSD" });
                if (AuthorizationService.IsTransferModuleLicenced) _startSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.TransferReturn, Description = "Returned From Transfer Point" });
                if (AuthorizationService.IsTransportModuleLicenced) _startSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.TransitPickUpAtTransfer, Description = "Mobile Route Pick Up At Transfer Point" });
                // The backing field is assigned directly, so the change is raised by hand for the
                // binding.
                RaisePropertyChanged(() => StartSLATriggerPointList);
            }

            // The end list has three base options, or up to five with both licences.
            if (_endSLATriggerPointList == null)
            {
                _endSLATriggerPointList = new ObservableCollection<SLATriggerPoint>();
                _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.Transit, Description = "Despatched from SSD" });
                _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.DespatchReceived, Description = "Received into Despatch" });
                _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.DespatchLoaded, Description = "Despatch Trolley Load" });
                if (AuthorizationService.IsTransferModuleLicenced) _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.TransferReceived, Description = "Received By Transfer Point" });
                if (AuthorizationService.IsTransportModuleLicenced) _endSLATriggerPointList.Add(new SLATriggerPoint { TriggerPoint = SLATriggerPointEnum.TransitDeliveredToTransfer, Description = "Mobile Route Delivered To Transfer Point" });
                RaisePropertyChanged(() => EndSLATriggerPointList);
            }
        }

        /// <summary>
        /// Resets the SLA period inputs and starts the lookup loads. The SLA day and hour fields
        /// are view-model state, not model state, so they must be cleared here or values from an
        /// earlier visit would be sent again.
        /// </summary>
        protected override void InitViewData()
        {
            // Initialisation
            _SLADays = null;
            // The backing fields are assigned directly, so no change notifications are raised for
            // them at this point.
            _SLAHours = null;
            _SLAPriorityDays = null;
            _SLAPriorityHours = null;

            // The processing site locations arrive through a callback. The add and remove pickers
            // read _processingSiteLocations, so they depend on this call having completed first.
            _lookupsDataService.GetAllProcessingSiteLocations(list =>
            {
                // Copies the result into a new list ordered by description. Until this callback
                // runs, _processingSiteLocations may still be null or hold the previous visit's
                // list.
                _processingSiteLocations = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                
            }, true);

            _processingSiteRemoveList = new List<ForeignKeyItem>();
            _processingSiteAddList = new List<ForeignKeyItem>();

            // Each AddAsyncInitAction call pairs a fetch method with a callback that wraps the
            // result in a new ObservableCollection and sets it through the property, which raises
            // the change.
            AddAsyncInitAction(_settingsManDataService.GetCostCentres, list => CostCentreList = new ObservableCollection<LookupHeaderDTO>(list));
            AddAsyncInitAction(_settingsManDataService.GetBudgetHolders, list => BudgetHolderList = new ObservableCollection<LookupHeaderDTO>(list));
            AddAsyncInitAction(_settingsManDataService.GetLevelOnes, list => Level1List = new ObservableCollection<LookupHeaderDTO>(list));
            AddAsyncInitAction(_settingsManDataService.GetLevelTwos, list => Level2List = new ObservableCollection<LookupHeaderDTO>(list));
            AddAsyncInitAction(_settingsManDataService.GetHospitals, list => HospitalList = new ObservableCollection<ForeignKeyItem>(list));
            // Label styles are sorted by full description, and a marker entry is then put first so
            // the user can ask for the existing alternative label to be removed.
            AddAsyncInitAction(_settingsManDataService.GetMainLabels, list =>
            {
                // Sorted by FullDescription before the marker is inserted, so the marker is not
                // moved by the sort.
                MainLabelStyles = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                // The marker gets a new id each time; it is told apart by its report name and
                // description, not by a stored id.
                var remove = new ReportHeaderDTO
                {
                    Id = Guid.NewGuid(),
                    IsActive = true,
                    Description = "*** REMOVE EXISTING ALTERNATIVE LABEL ***",
                    IsLongDescription = false,
                    BarcodeType = BarcodeTypeEnum.Code128,
                    ReportName = "REMOVE_EXISTING"
                };
                // Inserting at index 0 makes the marker the first option whatever the sorted order
                // is.
                MainLabelStyles.Insert(0, remove);
            });

            // The trigger point lists are built once and kept across re-initialisation, since
            // their content depends only on licensing.
            if (StartSLATriggerPointList == null || EndSLATriggerPointList == null)
            {
                // Guards on both lists, although CreateSLATriggerPointLists checks each list again
                // and builds only the missing one.
                CreateSLATriggerPointLists();
            }

            // Clears the colour-removal flag at start. Because the flag is false here, this does
            // not blank the colour fields.
            RemoveColourCode = false;

            // The base initialisation runs last, after the async actions above have been queued.
            base.InitViewData();
        }

        /// <summary>
        /// Sets which sections are visible from licensing and rights before the base navigation
        /// runs, so the bindings see the final visibility.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // SLA settings are shown when the compliance module is licenced
            IsSLAVisible = AuthorizationService.IsComplianceModuleLicenced;
            
            // Transfer functions
            IsTransferVisible = AuthorizationService.IsTransferModuleLicenced;
            
            // If we are a "super admin" then we can see the processing sites
            IsProcessingSitesVisible = AuthorizationService.HasCaldaLiaAdminRights;

            // If any of the booking or transfer functions then we can see the hospital
            IsHospitalVisible = AuthorizationService.IsBookingModuleLicenced || AuthorizationService.IsTransferModuleLicenced;

            // Called after all four flags are set, so anything the base navigation triggers sees
            // the final visibility.
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Editing keeps the chosen ids for the save and calls back at once. No existing values are
        /// loaded, so every field starts unset, which means leave unchanged.
        /// </summary>
        protected override void OnNavigateToViewForEditing(IList<Guid> idList, Action callback)
        {
            // The list is kept by reference and copied only at save time with ToList.
            _idList = idList;
            Title = "Update Transfer Points";
            IsEditing = true;
            // Nothing is loaded asynchronously for editing, so the callback is invoked at once.
            callback.Invoke();
        }

        protected override void OnNavigateToViewForAdding()
        {
            // The title is set after the base call, so it is the value left in place.
            base.OnNavigateToViewForAdding();
            Title = "Add Transfer Point";
        }


        /// <summary>
        /// Both site lists start empty, not null. The picker filters call Contains on them without
        /// a null check.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // A new DTO has all nullable settings unset. The view-model properties read and write
            // this object, so they work only after this call.
            Model = new TransferPointsUpdateDTO();
            Model.ProcessingSiteLocations = new List<ForeignKeyItem>();
            Model.ProcessingSiteLocationsToRemove = new List<ForeignKeyItem>();
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Editing several records needs the edit permission, and add mode needs the add
            // permission.
            return IsEditing ? PermissionEnum.TransferPointEdit : PermissionEnum.TransferPointAdd;
        }


        /// <summary>
        /// Moves the screen-only values into the model just before sending. This must run before
        /// the request is built, because the SLA day and hour fields live only on the view model
        /// and the model never sees them otherwise.
        /// </summary>
        private void OnSaveSetSLAValues()
        {
            // With no model there is nothing to fill in, so the method returns and
            // DispatchSaveRequest carries on.
            if (Model == null) return;
            // When the transfer module is not licensed the transfer options are hidden, so they
            // are forced to false rather than sent as unset.
            if (!_isTransferVisible)
            {
                // Writes Model directly, bypassing the setters, so no change notifications are
                // raised during the save.
                Model.TransferEnabled = false;
                Model.TransferAllowTrolley = false;
            }
            // A blank transit time is sent as zero, so this field is always given a value even
            // when the user left it untouched.
            if (!Model.SLATransitTime.HasValue) Model.SLATransitTime = 0;
            // Example: SLADays 2 and SLAHours null give SLAPeriod 48; both null gives null.
            Model.SLAPeriod = ConvertSLAPeriodToHours(_SLADays, _SLAHours);
            Model.SLAPriorityPeriod = ConvertSLAPeriodToHours(_SLAPriorityDays, _SLAPriorityHours);
        }
        /// <summary>
        /// Combines days and hours into total hours; either part may be missing. Example: 2 days
        /// and 5 hours gives 53, 3 days alone gives 72, 5 hours alone gives 5. Null only when both
        /// are null, which leaves the period unset in the update.
        /// </summary>
        private int? ConvertSLAPeriodToHours(int? days, int? hours )
        {
            // Nullable arithmetic would yield null if either part were null, so the cases are
            // split to let one part stand alone.
            if ( days != null && hours != null )
            {
                return ( days * 24 ) + hours;
            }
            if ( days != null ) return days * 24;
            if ( hours != null ) return hours;
            return null;
        }
        /// <summary>
        /// Sends one update for every record chosen for editing. The model is sent as the entity
        /// and carries the list of target ids.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TransferPointsUpdateDTO> onSaved)
        {
            // Must come first: it writes SLAPeriod, SLAPriorityPeriod, SLATransitTime and possibly
            // the transfer flags into Model, which is sent below.
            OnSaveSetSLAValues();
            // Copies the ids given on navigation. In add mode _idList is never set, so an empty
            // list is sent instead.
            Model.IdLists = _idList != null ? _idList.ToList() : new List<Guid>();
            // The request holds the Model object itself, and the response callback does not read
            // the response's contents.
            DataService.DispatchRequest<UpdateTransferPointRequest, TransferPointUpdateResponse>(new UpdateTransferPointRequest { Entity = Model },
                                                                                  response =>
                                                                                  {
                                                                                      // The cached site settings are invalidated after the
                                                                                      // save so that later reads pick up the changed
                                                                                      // values.
                                                                                      DataService.Invalidate("SiteSettingsClient");
                                                                                      // The saved callback gets a fresh empty DTO, not the
                                                                                      // server response.
                                                                                      onSaved(new TransferPointsUpdateDTO());
                                                                                  });
        }

        /// <summary>
        /// Only the soft rule set of the validator is applied here.
        /// </summary>
        protected override ValidationResult Validate()
        {
            // Enum ToString gives "Soft", which FluentValidation uses as the name of the rule set
            // to run.
            return Validator.Validate(Model, ruleSet: ValidationLevel.Soft.ToString());
        }
        #endregion  // Methods

        /// <summary>
        /// An option for the SLA start or end selectors, pairing a display text with its enum
        /// value.
        /// </summary>
        public  class SLATriggerPoint
        {
            /// <summary>
            /// Text shown in the SLA start and end selectors.
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// The value copied to Model.SLAStartPoint or Model.SLAEndPoint when this option is
            /// selected.
            /// </summary>
            public SLATriggerPointEnum TriggerPoint { get; set; }
        }

    }
}
