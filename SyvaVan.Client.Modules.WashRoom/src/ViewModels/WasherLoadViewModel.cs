/*
 * Runs the washer-loading screen. After the washer is locked and its open load is fetched, the
 * operator adds packs or trolleys by scan, by lookup popup, from a washer cart or from the last
 * failed load, then pauses, finishes or cancels the load. Each scan reply passes through a chain
 * of checks (warning screen, maximum load, pack alerts, mandatory set check) before the item is
 * inserted at the top of Items and saved on its own, while whole-load actions set
 * Model.WasherProcessType and go through DispatchSaveRequest. State that must survive asynchronous
 * popups lives in fields such as scanPack, scanTrolley, _warningDTO, _hasWarningAcknowledged and
 * _allowSaveProcess, and each popup's event subscription is made before navigating and removed in
 * its handler. A repeating refresh timer reloads the model; it is stopped around scans and saves
 * and restarted from their callbacks, and deactivating the view unlocks carts and washer and ends
 * the session.
 */
namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using SyvaVan.Common;
	using SyvaVan.Common.Enums;
	using System.Windows.Input;

	using System.Text;
	using System.Windows.Media;
	using System.ComponentModel.Composition;
	using Microsoft.Practices.Prism;
	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.Events;
	using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
	using Microsoft.Practices.Prism.Modularity;
	using Microsoft.Practices.Prism.Regions;
	using Microsoft.Practices.Prism.ViewModel;
	using SyvaVan.Client.Infrastructure.Events;
	using SyvaVan.Client.Infrastructure.Extensions;
    using SyvaVan.Client.Infrastructure.Interactivity;
    using SyvaVan.Client.Infrastructure.Services;
	using SyvaVan.Client.Infrastructure.ValueConverters;
	using SyvaVan.Client.Infrastructure.ViewModels;
	using SyvaVan.Client.Modules.WashRoom.Events;
    using SyvaVan.Common.Requests;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Requests.Washer;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Washer;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Washer;
    using SyvaVan.Common.Validation;
    using SyvaVan.Common.Validation.Washer;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Common.TransferObjects.Despatch;
    using SyvaVan.Client.Modules.WashRoom.Views;
    using SyvaVan.Common.Requests.Despatch;
    using SyvaVan.Common.Responses.Despatch;

    [Export(typeof(IWasherLoadViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed partial class WasherLoadViewModel : AddEditRecordViewModel<WasherLoadDTO>, IWasherLoadViewModel
	{
		/// <summary>
		/// Used only by CheckForProgramType to fetch the washer program types. Most setting reads
		/// go through the base class's SettingService, but this injected service is handed to the
		/// colour converters and read for the competent-user rule when loading from a cart.
		/// </summary>
		private readonly ILookupsDataService _lookupDataService;
		private readonly ISettingsService _settingsService;

        /// <summary>
        /// Filled by MEF property import after the importing constructor has run, so it is only
        /// usable from GetPackAlerts onwards, never inside the constructor.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        private string _operator;
		private string _scannedCode;
		private bool _isScanFocused;
		/// <summary>
		/// Sent as IsLookupCode in the scan request so the server can tell a code picked in the
		/// lookup popup from one typed or scanned; it is cleared in the scan reply callback.
		/// </summary>
		private bool _isLookupCode;
		private LoadWashLastScanResult _lastScanResult;
		private bool _isScanningEnabled;
		/// <summary>
		/// Gates CanSave and DispatchSaveRequest. It stays false until SetViewMode runs, is cleared
		/// at the start of every process save so a second save cannot be sent before the reply, and
		/// OnSaved turns it back on only for the cart-loaded range of process types.
		/// </summary>
		private bool _allowSaveProcess;
		/// <summary>
		/// Washer id the screen was opened for. CheckModelBeforeSave compares Model.Id against it
		/// before whole-load saves, and the failed-load lookup uses it as the washer id.
		/// </summary>
		private Guid _originalId;
		private ItemViewModel _selectedItem;
		private readonly ObservableCollection<ItemViewModel> _items;
		/// <summary>
		/// Ids handed to the lookup popups as exclusions so already loaded items are not offered
		/// again. It is created only after the washer lock succeeds, just before the load is
		/// fetched and InitItems clears and refills it.
		/// </summary>
		private List<Guid> _alreadyAddedItemIds;
		/// <summary>
		/// Filled synchronously by DispatchGetFailedLoadRequest during InitViewData and read later
		/// by AddFailedLoad.
		/// </summary>
		private WasherFailedLoadDTO _failedLoadDetails;
		private String _washerCartName;
		/// <summary>
		/// Recomputed only by UpdateTotalQuantity; TotalQuantity has no setter, so that method
		/// raises the change notification itself.
		/// </summary>
		private long _totalQuantity;
		/// <summary>
		/// Minutes between automatic reloads; TimerStart multiplies it by 60000, so 10 gives a
		/// 600000 ms interval.
		/// </summary>
		private int _refreshPeriod = 10;
		private bool _isCycleVisible;
		private bool _isCycleReadOnly;
		private bool _isCycleUpdatable;
		private bool _isAddFromCartVisible;
		private bool _isAddFailedLoadVisible;
		/// <summary>
		/// Chosen in FinishLoading and read back by FinishLoadConfirmed once the user confirms.
		/// </summary>
		private WasherProcessTypeEnum _loadType = WasherProcessTypeEnum.FinishLoad; // Set as default
		private bool _isFreeFormatNote;
		private bool _isNoteFocused;
		/// <summary>
		/// Set before the lock request and cleared if the lock is refused, so OnViewDeactivated
		/// only releases carts, washer and session when this screen actually obtained the lock.
		/// </summary>
		private bool _isSuccesfulLock = false;
		/// <summary>
		/// Replaced by a new instance on each TimerStart; TimerStop pauses it while TimerEnd also
		/// drops the reference.
		/// </summary>
		private TimerInstance _refreshScreenTimer;
		/// <summary>
		/// Reset at the start of each scan reply and set when a warning popup is accepted; the
		/// value is sent with the following pack or trolley save.
		/// </summary>
		private bool _hasWarningAcknowledged;
		/// <summary>
		/// Warning text returned by the server and accepted by the operator; sent as Warning in the
		/// next pack or trolley save and cleared on each new scan reply.
		/// </summary>
		private WarningDTO _warningDTO;
		private ObservableCollection<ForeignKeyItem> _washerNotes;

		private DelegateCommand _editQuantityCommand;
		private DelegateCommand _removeItemCommand;
		private DelegateCommand _cancelLoadCommand;
		private DelegateCommand _finishLoadingCommand;
		private DelegateCommand _leaveLoadCommand;
		private DelegateCommand _locatePackCommand;
		private DelegateCommand _activeWashersCommand;
		private DelegateCommand _manageNotesCommand;
		private DelegateCommand _manageFailureNotesCommand;
		private DelegateCommand _loadFromCartCommand;
		private DelegateCommand _addFailedLoadCommand;
		private DelegateCommand _clearNoteSelectionCommand;
		private DelegateCommand _scanCommand;
		private DelegateCommand _setNoteTypeCommand;

        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        private bool _addingFromInvoice;
        private bool _addingFromTrolley;

        private readonly InteractionRequest<Confirmation> _scanTrolley;
        private readonly InteractionRequest<Confirmation> _selectTrolley;

        /// <summary>
        /// Parsed from the MachineType navigation parameter; it drives IsUltrasonic,
        /// IsTrolleyWasher and IsStandardWasher and so decides between the pack and trolley paths
        /// throughout the class.
        /// </summary>
        private LookupNameEnum _washerType;
        private bool _anyUltrasonicWashers;
        /// <summary>
        /// Taken from the ChamberNumber navigation parameter and sent only with the first load
        /// request; the timer reload in RefreshModel does not pass it.
        /// </summary>
        private Nullable<int> _chamberNumberOverride;
        /// <summary>
        /// Set when notes management is opened so that OnNavigatedBackToView reloads the note
        /// lookup exactly once when that popup returns.
        /// </summary>
        private bool _managedNotes;
        /// <summary>
        /// Holds the pending pack scan while a warning screen or the set-checking view is open, so
        /// WarningConfirmed and SetCheckCompleted can resume the same result.
        /// </summary>
        private ScanPackWasherDTO scanPack;
        /// <summary>
        /// Holds the pending trolley scan while the trolley warning screen is open, for
        /// TrolleyWarningConfirmed to resume.
        /// </summary>
        private ScanTrolleyWasherResultDTO scanTrolley;

        [ImportingConstructor]
        public WasherLoadViewModel(ILookupsDataService lookupDataService, ISettingsService settingsService)
		{
			_lookupDataService = lookupDataService;
			_settingsService = settingsService;

			_items = new ObservableCollection<ItemViewModel>();

			_activeWashersCommand = new DelegateCommand(ActiveWashers);
			_manageNotesCommand = new DelegateCommand(ManageNotes, CanManageNotes);
			_manageFailureNotesCommand = new DelegateCommand(ManageFailureNotes, CanManageFailureNotes);
			_loadFromCartCommand = new DelegateCommand(LoadFromCart, CanLoadFromCart);
			_addFailedLoadCommand = new DelegateCommand(AddFailedLoad, CanAddFailedLoad);
			_editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
			_removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
			_cancelLoadCommand = new DelegateCommand(CancelLoad, CanCancelLoad);
			_finishLoadingCommand = new DelegateCommand(FinishLoading, CanFinishLoading);
			_leaveLoadCommand = new DelegateCommand(LeaveLoad);
			_locatePackCommand = new DelegateCommand(LocateScanItems, CanLocateScanItems);
			// Created without a can-execute predicate; it runs from the view, from the ScannedCode
			// setter on auto-enter and from SetSelectedScannedCode after a lookup.
			_scanCommand = new DelegateCommand(DispatchGetPackRequest);
			_clearNoteSelectionCommand = new DelegateCommand(ClearNoteSelection);
			_setNoteTypeCommand = new DelegateCommand(SetNoteType);

			_scanTrolley = new InteractionRequest<Confirmation>();
			_selectTrolley = new InteractionRequest<Confirmation>();
			_editQuantityRequest = new InteractionRequest<Confirmation>();
			ScannedCodeValidated = new InteractionRequest<Notification>();
			_largeNotificationView = new InteractionRequest<Confirmation>();

			Validator = new WasherLoadValidator();

			ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
			ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
		}

		public ICommand LocatePack
		{
			get { return _locatePackCommand; }
		}

		public ICommand DoScan
		{
			get { return _scanCommand; }
		}

		public ICommand ActiveWashersCommand
		{
			get { return _activeWashersCommand; }
		}

		public ICommand ManageNotesCommand
		{
			get { return _manageNotesCommand; }
		}

		public ICommand ManageFailureNotesCommand
		{
			get { return _manageFailureNotesCommand; }
		}

		public ICommand ClearNoteSelectionCommand
		{
			get { return _clearNoteSelectionCommand; }
		}

		public ICommand SetNoteTypeCommand
		{
			get { return _setNoteTypeCommand; }
		}
		
		public ICommand EditQuantityCommand
		{
			get { return _editQuantityCommand; }
		}

		public ICommand RemoveItemCommand
		{
			get { return _removeItemCommand; }
		}

		public ICommand LeaveLoadCommand
		{
			get { return _leaveLoadCommand; }
		}

		public ICommand FinishLoadingCommand
		{
			get { return _finishLoadingCommand; }
		}

		public ICommand CancelLoadCommand
		{
			get { return _cancelLoadCommand; }
		}

		public ICommand AddFailedLoadCommand
		{
			get { return _addFailedLoadCommand; }
		}

		public ICommand LoadFromCartCommand
		{
			get { return _loadFromCartCommand; }
		}

		public bool AllowMultipleCartLoad
		{
			// When true, scanning is enabled only once at least one cart is on the washer (see
			// SetViewMode) and new scanned packs are tagged with the most recently loaded cart.
			get { return Model.AllowMultipleCartLoad; }
		}

		public bool IsScanningEnabled
		{
			get { return _isScanningEnabled; }
			set
			{
				if (_isScanningEnabled != value)
				{
					_isScanningEnabled = value;
					RaisePropertyChanged(() => IsScanningEnabled);
				}
			}
		}

		public bool IsScanFocused
		{
			get { return _isScanFocused; }
			set
			{
				if (_isScanFocused != value)
				{
					_isScanFocused = value;
					RaisePropertyChanged(() => IsScanFocused);
				}
			}
		}

		public bool IsNoteFocused
		{
			get { return _isNoteFocused; }
			set
			{
				if (_isNoteFocused != value)
				{
					_isNoteFocused = value;
					RaisePropertyChanged(() => IsNoteFocused);
				}
			}
		}

		public string Name
		{
			get { return Model.Name; }
		}

		public int MaxCycleNumber
		{
			get { return Constants.MaxCycleNumber; }
		}

		public string Operator
		{
			get { return _operator; }
			set
			{
				if (_operator != value)
				{
					_operator = value;
					RaisePropertyChanged(() => Operator);
				}
			}
		}

		public bool IsProgramTypeVisible
		{
			get { return Model.SelectProgramType; }
			set
			{
				if (Model.SelectProgramType != value)
				{
					Model.SelectProgramType = value;
					RaisePropertyChanged(() => IsProgramTypeVisible);
				}
			}
		}

		public string SelectedProgramType
		{
			get { return Model.SelectedProgramTypeName; }
			set
			{
				if (Model.SelectedProgramTypeName != value)
				{
					Model.SelectedProgramTypeName = value;
					RaisePropertyChanged(() => SelectedProgramType);
				}
			}
		}

		public int CycleNo
		{
			// Writing the cycle refreshes the process buttons because their can-execute checks
			// read CanSave, which depends on the model's state.
			get { return Model.CycleNo; }
			set
			{
				if (Model.CycleNo != value)
				{
					Model.CycleNo = value;
					RaisePropertyChanged(() => CycleNo);
					RefreshProcessButtons();
				}
			}
		}

		public int MinimumCycleNo
		{
			get { return Model.MinimumCycleNo; }
		}

		public bool IsCycleVisible
		{
			get { return _isCycleVisible; }
		}

		public bool IsCycleReadOnly
		{
			get { return _isCycleReadOnly; }
		}

		public bool IsCycleUpdatable
		{
			get { return _isCycleUpdatable; }
		}

		public string WasherCartName
		{
			get { return _washerCartName; }
			set
			{
				if (_washerCartName != value)
				{
					_washerCartName = value;
					RaisePropertyChanged(() => WasherCartName);
				}
			}
		}

		public long TotalQuantity
		{
			get { return _totalQuantity; }
		}

		public string ScannedCode
		{
			get { return _scannedCode; }
			set
			{
				if (_scannedCode != value)
				{
					// The raw input goes through the authorization service's scan modifier, which
					// returns the code to keep and whether to submit at once; with IsAutoEnter the
					// scan command runs from inside this setter, so no Enter press is needed.
					var result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
					RaisePropertyChanged(() => ScannedCode);

					if (result.IsAutoEnter)
					{
						DoScan.Execute(null);
					}
				}
			}
		}

		public LoadWashLastScanResult LastScanResult
		{
			get { return _lastScanResult; }
			set
			{
				if (_lastScanResult != value)
				{
					_lastScanResult = value;
					RaisePropertyChanged(() => LastScanResult);
				}
			}
		}

		public ItemViewModel SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if (_selectedItem != value)
				{
					_selectedItem = value;
					RaisePropertyChanged(() => SelectedItem);
					// Edit and remove availability depend on the selected item, so the commands
					// are re-queried on every selection change.
					RefreshProcessButtons();
				}
			}
		}

		public ObservableCollection<ItemViewModel> Items
		{
			get { return _items; }
		}

		public ObservableCollection<ForeignKeyItem> WasherNotes 
		{
			get { return _washerNotes; }
			set 
			{
				if (_washerNotes != value)
				{
					_washerNotes = value;
					RaisePropertyChanged(() => WasherNotes);
				}
			}
		}

		public Nullable<Guid> WasherNoteId 
		{
			get 
			{
				return Model.WasherNoteId;
			}
			set 
			{
				// A drop-down note and a free-text note are kept mutually exclusive on the model:
				// choosing a note id clears the text, while setting the id to null leaves any text
				// untouched. Focus then goes back to the scan box.
				if (Model.WasherNoteId != value)
				{
					Model.WasherNoteId = value;
					RaisePropertyChanged(() => WasherNoteId);

					if (Model.WasherNoteId != null)
					{
						Model.NoteText = null;
						RaisePropertyChanged(() => NoteText);
					}

					IsScanFocused = true;
				}
			}
		}

		public string NoteText
		{
			get
			{
				return Model.NoteText;
			}
			set
			{
				if (Model.NoteText != value)
				{
					Model.NoteText = value;
					RaisePropertyChanged(() => NoteText);

					// Mirror of the rule in WasherNoteId: entering text clears the chosen note id,
					// and clearing the text to null keeps the id.
					if (Model.NoteText != null)
					{
						Model.WasherNoteId = null;
						RaisePropertyChanged(() => WasherNoteId);
					}
				}
			}
		}

		public string NoteTypeLabel 
		{ 
			get 
			{
				// The label names the mode the toggle switches to, so in free-format mode the
				// button offers the drop-down notes and the other way round.
				return IsFreeFormatNote ? "Drop Down Notes" : "Free Format Note";
			} 
		}

		public bool IsFreeFormatNote
		{
			get { return _isFreeFormatNote; }
			set
			{
				if (_isFreeFormatNote != value)
				{
					_isFreeFormatNote = value;
					RaisePropertyChanged(() => IsFreeFormatNote);
					RaisePropertyChanged(() => NoteTypeLabel);
				}
			}
		}

        public bool IsUltrasonic
        {
            get { return _washerType == LookupNameEnum.UltrasonicWasher; }
        }

        public bool IsTrolleyWasher
        {
            get { return _washerType == LookupNameEnum.TrolleyWasher; }
        }

        public bool IsStandardWasher
        {
            get { return _washerType == LookupNameEnum.StandardWasher; }
        }

        public bool ShowCartColumn
        {
            // The cart column is shown only for standard washers that take several carts, because
            // only then can packs in one load carry different carts.
            get { return IsStandardWasher && Model.AllowMultipleCartLoad; }
        }

        public bool ShowUltrasonicStatusColumn
        {
            get { return _anyUltrasonicWashers; }
        }

        public bool IsAddFromCartVisible
		{
			// Each read calls HasCartGotItems, which sends a synchronous request for all washer
			// carts, so every change notification for this property or for all properties costs a
			// server round trip.
			get { return _isAddFromCartVisible && IsStandardWasher && HasCartGotItems(); }
		}

		public bool IsAddFailedLoadVisible
		{
			get { return _isAddFailedLoadVisible; }
			set
			{
				if (_isAddFailedLoadVisible != value)
				{
					_isAddFailedLoadVisible = value;
					RaisePropertyChanged(() => IsAddFailedLoadVisible);
				}
			}
		}

		public bool IsEditQuantityVisible
		{
			get 
			{ 
				// Trolleys have no quantity, so quantity editing is hidden on trolley washers;
				// CanEditQuantity repeats the same rule.
				return !IsTrolleyWasher;
			}
		}

		public bool IsCartGroupVisible
		{ 
			get
			{
				return IsStandardWasher;
			} 
		}

		private bool CanLocateScanItems()
		{
			// The lookup button follows IsScanningEnabled, which on multi-cart washers stays off
			// until a cart is loaded.
			return IsScanningEnabled;
		}

		private void LocateScanItems()
		{
            // Trolley washers look up trolleys; standard and ultrasonic washers look up packs.
            if (IsTrolleyWasher)
            {
                LocateTrolleyScanItems();
            }
            else
            {
                LocatePackScanItems();
            }
		}

        private void LocatePackScanItems()
        {
            // Builds the list of pack statuses the lookup popup may offer; the two settings below
            // extend the fixed base list for build-kit and endoscopy scanning.
            var statusEnums = new List<TrackedEntityStatusEnum>();

            statusEnums.Add(TrackedEntityStatusEnum.Issued);
            statusEnums.Add(TrackedEntityStatusEnum.Cleaned);
            statusEnums.Add(TrackedEntityStatusEnum.CleanDoubleWrapped);
            statusEnums.Add(TrackedEntityStatusEnum.CleanLoanItemCSSDWrap);
            statusEnums.Add(TrackedEntityStatusEnum.CleanLoanItemInHouseWrap);
            statusEnums.Add(TrackedEntityStatusEnum.CleanLoanItemTheatreWrap);
            statusEnums.Add(TrackedEntityStatusEnum.CleanSingleWrapped);
            statusEnums.Add(TrackedEntityStatusEnum.CleanTapeSealed);
            statusEnums.Add(TrackedEntityStatusEnum.CleanTwoPeelPouch);
            statusEnums.Add(TrackedEntityStatusEnum.RePackaged);
            statusEnums.Add(TrackedEntityStatusEnum.CleanWashSystemBasket);
            statusEnums.Add(TrackedEntityStatusEnum.CleanWashSystemBasketGowned);
            statusEnums.Add(TrackedEntityStatusEnum.CleanDrumPackGowned);
            statusEnums.Add(TrackedEntityStatusEnum.CleanDrumPackUngowned);
            statusEnums.Add(TrackedEntityStatusEnum.CleanTrayPackGowned);
            statusEnums.Add(TrackedEntityStatusEnum.FromCabinet);
            statusEnums.Add(TrackedEntityStatusEnum.Wet);
            statusEnums.Add(TrackedEntityStatusEnum.CleanSingleGowned);
            statusEnums.Add(TrackedEntityStatusEnum.CleanSingleUngowned);
            statusEnums.Add(TrackedEntityStatusEnum.CleanDoubleGowned);
            statusEnums.Add(TrackedEntityStatusEnum.CleanDoubleUngowned);
            statusEnums.Add(TrackedEntityStatusEnum.ReWorked);
            statusEnums.Add(TrackedEntityStatusEnum.WithPatient);
            statusEnums.Add(TrackedEntityStatusEnum.Decontaminated);
            statusEnums.Add(TrackedEntityStatusEnum.MicrobialQuarantine);
            statusEnums.Add(TrackedEntityStatusEnum.PrionQuarantine);
            statusEnums.Add(TrackedEntityStatusEnum.UsedInTheatre);
            statusEnums.Add(TrackedEntityStatusEnum.PreSterilised);
            statusEnums.Add(TrackedEntityStatusEnum.LoadFailed);
            statusEnums.Add(TrackedEntityStatusEnum.Damaged);
            statusEnums.Add(TrackedEntityStatusEnum.SoakTest);
            statusEnums.Add(TrackedEntityStatusEnum.NotRequired);
            statusEnums.Add(TrackedEntityStatusEnum.External);
            statusEnums.Add(TrackedEntityStatusEnum.Contaminated);
            statusEnums.Add(TrackedEntityStatusEnum.Hazardous);
            statusEnums.Add(TrackedEntityStatusEnum.AwaitingCleaning);
            statusEnums.Add(TrackedEntityStatusEnum.LostInHouse);
            statusEnums.Add(TrackedEntityStatusEnum.OffSite);

            // Build-kit statuses are only offered when the wash area is configured to accept
            // build-kit scans.
            if (SettingService.GetBooleanSetting(SettingEnum.WashAreaBuildKitScan))
            {
                statusEnums.Add(TrackedEntityStatusEnum.BuildKit);
                statusEnums.Add(TrackedEntityStatusEnum.BuildKitAwaitingCleaning);
                statusEnums.Add(TrackedEntityStatusEnum.SpecialProcess);
                statusEnums.Add(TrackedEntityStatusEnum.BeingBuilt);
                statusEnums.Add(TrackedEntityStatusEnum.Built);
                statusEnums.Add(TrackedEntityStatusEnum.Completely);
                statusEnums.Add(TrackedEntityStatusEnum.Incompletely);
                statusEnums.Add(TrackedEntityStatusEnum.StockRotation);
                statusEnums.Add(TrackedEntityStatusEnum.StockItem);
                statusEnums.Add(TrackedEntityStatusEnum.SPDPack);
                statusEnums.Add(TrackedEntityStatusEnum.NoThrough);
                statusEnums.Add(TrackedEntityStatusEnum.Disposed);
                statusEnums.Add(TrackedEntityStatusEnum.Disassembled);
                statusEnums.Add(TrackedEntityStatusEnum.Scrap);
                statusEnums.Add(TrackedEntityStatusEnum.Unknown);
                statusEnums.Add(TrackedEntityStatusEnum.Assembled);
                statusEnums.Add(TrackedEntityStatusEnum.AwaitingAssembly);
                statusEnums.Add(TrackedEntityStatusEnum.AwaitingBuild);
                statusEnums.Add(TrackedEntityStatusEnum.Inspected);
                statusEnums.Add(TrackedEntityStatusEnum.AwaitingInspection);
                statusEnums.Add(TrackedEntityStatusEnum.OnHold);
                statusEnums.Add(TrackedEntityStatusEnum.Returned);
                statusEnums.Add(TrackedEntityStatusEnum.Missing);
                statusEnums.Add(TrackedEntityStatusEnum.Loaned);
                statusEnums.Add(TrackedEntityStatusEnum.InTransit);
                statusEnums.Add(TrackedEntityStatusEnum.Quarantined);
                statusEnums.Add(TrackedEntityStatusEnum.AwaitingSterilisation);
                statusEnums.Add(TrackedEntityStatusEnum.Sterilised);
                statusEnums.Add(TrackedEntityStatusEnum.Packed);
                statusEnums.Add(TrackedEntityStatusEnum.Wrapped);
                statusEnums.Add(TrackedEntityStatusEnum.Recalled);
            }

            // Endoscopy statuses are only offered when endoscopy scanning is enabled for the wash
            // area.
            if (SettingService.GetBooleanSetting(SettingEnum.WashAreaEndoscopyScan))
            {
                statusEnums.Add(TrackedEntityStatusEnum.Unassembled);
                statusEnums.Add(TrackedEntityStatusEnum.UnassembledAwaitingCleaning);
                statusEnums.Add(TrackedEntityStatusEnum.EndoscopeScan);
                statusEnums.Add(TrackedEntityStatusEnum.Cabinet);
                statusEnums.Add(TrackedEntityStatusEnum.IssuedToEndoscopy);
                statusEnums.Add(TrackedEntityStatusEnum.DamagedToBeRepaired);
                statusEnums.Add(TrackedEntityStatusEnum.DamagedOffSite);
                statusEnums.Add(TrackedEntityStatusEnum.Repaired);
                statusEnums.Add(TrackedEntityStatusEnum.OffSiteRepair);
                statusEnums.Add(TrackedEntityStatusEnum.LeakTested);
                statusEnums.Add(TrackedEntityStatusEnum.LeakTestFailed);
                statusEnums.Add(TrackedEntityStatusEnum.EndoscopeCleaned);
                statusEnums.Add(TrackedEntityStatusEnum.EndoscopeDisinfected);
                statusEnums.Add(TrackedEntityStatusEnum.EndoscopeDried);
                statusEnums.Add(TrackedEntityStatusEnum.EndoscopeStored);
                statusEnums.Add(TrackedEntityStatusEnum.AwaitingLeakTest);
                statusEnums.Add(TrackedEntityStatusEnum.AwaitingRepair);
            }

            var filter = new ScanPackLookUpFilterDTO();
            filter.IsTrackable = null;
            filter.PackStatus = statusEnums.ToArray();
            filter.AddedPackIds = _alreadyAddedItemIds;

            // The subscription is made before the popup opens and removed by
            // SetSelectedScannedCode, so each lookup delivers at most one result to this screen.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);
        }

        private void LocateTrolleyScanItems()
        {
            EventAggregator.GetEvent<TrolleyScannedEvent>().Subscribe(SetSelectedScannedCode);

            var filter = new TrolleyFilterDTO();
            // Empty loadable trolleys stay selectable, inactive ones are hidden, and trolleys
            // already in the load are excluded by id.
            filter.IncludeEmptyLoadableTrolleys = true;
            filter.IdsToExclude = _alreadyAddedItemIds;
            filter.IncludeInactive = false;

            NavigateToView("PopupRegion",
                "ScanTrolleyLookUpView",
                null,
                filter);
        }

        /// <summary>
        /// Serves both lookup popups, so it drops both subscriptions whichever event fired. A null
        /// result means the popup closed without a choice and only returns focus to the scan box.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<TrolleyScannedEvent>().Unsubscribe(SetSelectedScannedCode);
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // The scan modifier is applied to the code here, and only the Execute call below
                // starts a scan. The flag is cleared when the scan reply arrives.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        private void DispatchGetPackRequest()
		{
            // Trolley washers take a separate request and reply path; the pack path below never
            // runs for them.
            if (IsTrolleyWasher)
            {
                DispatchGetTrolleyRequest();
                return;
            }

			// The refresh timer is paused so a reload cannot replace Model while the scan reply is
			// processed; HandleScanResults or the save callback restarts it. A blank code sends no
			// request.
			TimerStop();

			if (!string.IsNullOrWhiteSpace(ScannedCode))
			{
				var scanRequest = new ScanRequestDTO()
				{
					ScannedCode = ScannedCode,
					IsLookupCode = _isLookupCode,
					ScanProcessArea = ScanProcessAreaEnum.WasherScan
				};

				if (Items != null)
				{
					scanRequest.ExistingTrackablePackIds = Items.Where(x => x.Pack != null && x.Pack.IsTrackable).Select(x => x.Pack.PackId).ToList();
				}
                var request = new GetPackForWashAreaLoadRequest() { ScanRequest = scanRequest, EntityId = Model.Id, SelectedProgramTypeId = Model.SelectedProgramTypeId };
                DataService.DispatchRequest<GetPackForWashAreaLoadRequest, WashAreaScannedPackResponse>(request, (response) =>
                {
                    // The lookup flag belongs to this single scan, and the previous last-scan
                    // highlights are cleared before the reply is handled, so only the item touched
                    // by this scan ends up highlighted.
                    _isLookupCode = false;
                    ClearIsLastScanSetting();
                    OnItemScanned(response.ScanPackResult);
                });
			}
		}

		private void OnItemScanned(ScanPackWasherDTO result)
		{
			// Warning state from an earlier scan must not leak into this one, since it is sent
			// with the next pack save.
			_hasWarningAcknowledged = false;
			_warningDTO = null;

			// Success enters the load-limit, alert and set-check chain; Warning fetches the
			// warning text and shows the warning screen, which later re-enters the same chain;
			// Fail goes straight to failure feedback. Other statuses do nothing.
			switch (result.Status)
			{
				case ScanStatusEnum.Success:
					CheckMaximumAfterScan(result);
					break;
				case ScanStatusEnum.Warning:
					Warning(result);
					break;

				case ScanStatusEnum.Fail:
					FailScan(result);
					break;

				default:
					return;
			}
		}

		private void HandleScanResults(ScanPackWasherDTO result)
		{
			// Scan feedback (last result, sound, focus, timer restart) is skipped while adding
			// from an invoice or trolley, where the caller reports progress through
			// PackScannedEvent instead.
			if (!_addingFromInvoice && !_addingFromTrolley)
			{
				LastScanResult = new LoadWashLastScanResult
				{
					Status = result.Status,
					IdentifiedCode = result.IdentifiedCode,
					Information = result.Information
				};

				// Any status other than Fail, including a warning that was accepted, plays the
				// success sound.
				if (result.Status == ScanStatusEnum.Fail)
				{
					SoundPlayerService.PlaySound("Failure.wav");
				}
				else
				{
					SoundPlayerService.PlaySound("Success.wav");
				}

				EndScanProcess();
				TimerStart();
			}
		}

		private void EndScanProcess()
		{
			// Tells the view the scanned code has been handled, then returns focus to the scan box
			// for the next scan.
			ScannedCodeValidated.Raise(new Notification());
			IsScanFocused = true;
		}

		private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
		{
			// Adds a client-side failure reason to the server's record of the scan; when there is
			// no scan id or it is Guid.Empty nothing is sent. The reply is ignored.
			if (scanId != null && scanId != Guid.Empty)
			{
				DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, new UpdateScanResultRequest()
				{
					EntityId = scanId.Value,
					AdditionalInformation = additionalInformation
				}, response => { });
			}
		}

		private void FailScan(ScanPackWasherDTO result)
		{
			// The large notification, when enabled, is raised before the normal result handling
			// updates the last result and plays its sound.
			OnFailedScan(result);
			HandleScanResults(result);
		}

		private void OnFailedScan(ScanPackWasherDTO result)
		{
			// The large popup is shown only for interactive scans and only when the
			// ShowLargeScanFailedNotification setting is on.
			if (!_addingFromInvoice && !_addingFromTrolley && SettingService.GetBooleanSetting(SettingEnum.ShowLargeScanFailedNotification))
			{
				SoundPlayerService.PlaySound("Failure.wav");
				var data = new LargeNotificationData
				{
					Title = "SCAN FAILED",
					Content = result.Information
				};

				// The pack code is added as extra detail only when the failed scan identified a
				// pack with a code.
				if (result.Pack != null && result.Pack.UniqueCode != null)
				{
					data.AdditionalInfo = result.Pack.UniqueCode;
				}

				RaiseLargeNotificationView(data);
			}
		}

		private void RaiseLargeNotificationView(LargeNotificationData data)
		{
			// Closing the large notification also ends the scan process, giving focus back to the
			// scan box.
			_largeNotificationView.Raise(
				new Confirmation { Content = data },
				confirmation => { EndScanProcess(); });
		}

		private void CheckMaximumAfterScan(ScanPackWasherDTO result)
		{
			// A successful scan is re-checked against the machine limits with the pack's own
			// quantity. Example: MaxItems 20, listed quantities summing to 18 and a pack quantity
			// of 3 gives 21, which is over 20, so the scan is turned into a failure.
			if (!IsOverMaximumLoad(result.Pack.Quantity, result.Pack.QtyOfInstruments, false))
			{
				GetPackAlerts(result);
			}
			else
			{
				// The server accepted the scan, so the failure is applied locally and recorded
				// against the scan id with a client-side reason.
				result.Status = ScanStatusEnum.Fail;
				result.Information = "This will exceed the machine's maximum load";

				LastScanResult = new LoadWashLastScanResult
				{
					Status = result.Status,
					IdentifiedCode = result.IdentifiedCode,
					Information = result.Information
				};

                UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);

                HandleScanResults(result);
			}
		}

		/// <summary>
		/// Returns true when adding the given amount would pass either machine limit; a limit of
		/// zero or below is not checked. The instrument limit sums QtyOfInstruments times Quantity
		/// for listed items, and multiplePacksInValidation says whether qtyOfInstruments is already
		/// a total.
		/// </summary>
		private bool IsOverMaximumLoad(int packQuantity, long qtyOfInstruments, bool multiplePacksInValidation)
		{
			if (Model.MaxItems > 0)
			{
				// Example: MaxItems 20, listed quantities 5 and 12, packQuantity 4 gives 21, so
				// the item limit is exceeded.
				var qty = Items.Sum(x => x.Quantity) + packQuantity;
				if (qty > Model.MaxItems)
				{
					return true;
				}
			}

			if (Model.MaxStockItems > 0)
			{
				var qty = Items.Sum(x => x.QtyOfInstruments * x.Quantity);

				// A single scanned pack passes instruments per pack, so they are multiplied by its
				// quantity here. Example: MaxStockItems 100, listed 2 × 40 = 80, new pack 25
				// instruments × 1 gives 105, over the limit.
				if (!multiplePacksInValidation)
				{
					qtyOfInstruments = (qtyOfInstruments * packQuantity);
				} 

				if (qty + qtyOfInstruments > Model.MaxStockItems)
				{
					return true;
				}
			}

			return false;
		}

		private void GetPackAlerts(ScanPackWasherDTO result)
		{
			// The alert service is only consulted for packs flagged with an alert or flag; its
			// callback either continues to the set check or fails the scan with the reason it
			// returns.
			if (result.Pack.IsAlertOrFlagAssigned)
			{
				PackAlertService.GetPackAlerts(new PackAlertRequirement
				{
					PackDetailId = result.Pack.PackDetailId,
					ScannedArea = ScannedAreaEnum.Washer,
                    Callback = (bool canProceed, string info) =>
                    {
                        if(canProceed)
                        {
				            CheckForMandatorySetChecking(result);
                        }
                        else
                        {
						    result.Status = ScanStatusEnum.Fail;
						    result.Information = info;

                            UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);

                            // Publishing Guid.Empty signals listeners on PackScannedEvent that
                            // this scan did not add a pack.
                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                            HandleScanResults(result);
                        }
                    }
				});
			}
			else
			{
				CheckForMandatorySetChecking(result);
			}
		}

		private void CheckForMandatorySetChecking(ScanPackWasherDTO result)
		{
			// The mandatory set check applies only when the pack has one outstanding and the
			// SetCheckOnWashAreaLoad setting is on; otherwise the pack is added and the scan
			// reported at once.
			if (result.Pack.IsSetCheckOutstanding && SettingService.GetBooleanSetting(SettingEnum.SetCheckOnWashAreaLoad))
			{
				SetCheckPack(result);
			}
			else
			{
				AddPack(result);
				HandleScanResults(result);
			}
		}

		/// <summary>
		/// Asks whether to set-check now. On yes, the completion event is subscribed first, the
		/// full pack is fetched and the set-checking view opens with FromFunction set. On no, the
		/// scan fails with a client-side reason.
		/// </summary>
		private void SetCheckPack(ScanPackWasherDTO result)
		{
			SoundPlayerService.PlaySound("Failure.wav");

			var content = string.Concat(result.Pack.UniqueCode, ": ", result.Pack.Description, Environment.NewLine, Environment.NewLine,
				"This Item needs to be set checked before it can be loaded into a Washer", Environment.NewLine, Environment.NewLine,
				"Do you wish to do this now?");

			RaiseConfirmInteractionRequest(
				"Item Set Checking",
				content,
				(confirmed) =>
				{
					if (confirmed)
					{
						EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Subscribe(SetCheckCompleted);

						DataService.DispatchRequest<GetPackForSetCheckingRequest, PackResponse>(new GetPackForSetCheckingRequest
						{
							EntityId = result.Pack.Id
						},
						response =>
						{
							if (response.IsSuccess)
							{
								// The scan is kept only once the pack fetch succeeds, since
								// SetCheckCompleted resumes from this field.
								scanPack = result;

								var query = new UriQuery();
								query.Add("FromFunction", "Washer Load");

								NavigateToView("PopupRegion", "WashAreaSetCheckingView", query, response.Entity);
							}
							else
							{
								// If the pack cannot be fetched the subscription is dropped so a
								// later set check does not resume this scan.
								EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Unsubscribe(SetCheckCompleted);
							}
						});
					}
					else
					{
						result.Status = ScanStatusEnum.Fail;
						result.Information = "Mandatory Set Check outstanding";

                        UpdateScanResultDetails(result.Id, "Scan Failed in client: Set check declined: " + result.Information);

                        HandleScanResults(result);
                    }
				});
		}

		private void SetCheckCompleted(PackFullDTO result)
		{
			// A null result means the set-checking view closed without completing the check, so
			// the stored scan fails; otherwise the pack is added as if no check had been needed.
			EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Unsubscribe(SetCheckCompleted);

			if (result != null)
			{
				AddPack(scanPack);
				HandleScanResults(scanPack);
			}
			else
			{
				scanPack.Status = ScanStatusEnum.Fail;
				scanPack.Information = "Mandatory Set Check outstanding";

                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Set check not completed: " + scanPack.Information);

                HandleScanResults(scanPack);
            }
		}

		private void AddPack(ScanPackWasherDTO result)
		{
			var packTracking = new PackTrackingWasherDTO();
			// The new object is replaced at once, so packTracking is the scan result's own pack;
			// the quantity, lot number and load time set below are written into result.Pack.
			packTracking = result.Pack;

			// A reply quantity of zero is treated as one, so each successful scan adds at least
			// one unit.
			if (result.Quantity == 0)
			{
				result.Quantity = 1;
			}

			packTracking.Quantity = result.Quantity;

			if(result.Pack.IsTrackable)
			{
				// Only trackable packs take the scanned lot number; non-trackable packs keep the
				// lot they arrived with.
				if (result.ScannedLotNumber != null)
				{
					packTracking.LotNumber = result.ScannedLotNumber.Value;
				}
			}

			packTracking.DateTimeLoaded = DateTime.Now;

			var itemForUpdate = Items.FirstOrDefault(p => p.Pack != null && p.Pack.Id == packTracking.PackId);
			if (itemForUpdate == null)
			{
				if(!_addingFromTrolley)
				{
					// On a multi-cart washer a newly added pack is tagged with the cart loaded
					// most recently. Example: carts loaded at 09:00 and 09:30 tag the pack with
					// the 09:30 cart.
					if(Model.AllowMultipleCartLoad)
                    {
                        if (Model.WasherCarts != null && Model.WasherCarts.Any())
                        {
                            var cart = Model.WasherCarts.OrderByDescending(x => x.DateTimeLoaded).First();

                            packTracking.CartId = cart.Id;
                            packTracking.CartName = cart.Name;
                        }
                    }
				}
				
				// A new interactive scan is highlighted as the last scan; items added from an
				// invoice or trolley are not.
				var item = new ItemViewModel(packTracking, !_addingFromInvoice && !_addingFromTrolley);
				Items.Insert(0, item);

				SavePackForWasher(item, PackProcessTypeEnum.Add);
			}
			else
			{
				//Check for invoice packs need a check that the packs are the same one
				// as we may have 2 lots of the same invoice pack id because we have PO PP COntainers with more than 1 item in.
				itemForUpdate = Items.FirstOrDefault(p =>
				{
					// Items match on PackId and then on UserLoadedId: both null matches, an
					// existing null against a new value never matches, and otherwise the two must
					// be equal. Example: an existing item with no id does not absorb a scan
					// carrying one.
					if (p.Pack != null && p.Pack.PackId == packTracking.PackId)
					{
						var pInvoicePackId = p.Pack.UserLoadedId;
						var resultInvoicePackId = packTracking.UserLoadedId;

						if (pInvoicePackId == null && resultInvoicePackId != null)
						{
							return false;
						}

						if (pInvoicePackId == null && resultInvoicePackId == null)
						{
							return true;
						}

						return pInvoicePackId == resultInvoicePackId;
					}
					return false;
				});

				if (itemForUpdate == null)
				{
					if(!_addingFromTrolley)
					{
						if(Model.AllowMultipleCartLoad)
                        {
                            if (Model.WasherCarts != null && Model.WasherCarts.Any())
                            {
                                var cart = Model.WasherCarts.OrderByDescending(x => x.DateTimeLoaded).First();

                                packTracking.CartId = cart.Id;
                                packTracking.CartName = cart.Name;
                            }
                        }
					}

					var item = new ItemViewModel(packTracking, !_addingFromInvoice && !_addingFromTrolley);
					Items.Insert(0, item);

					SavePackForWasher(item, PackProcessTypeEnum.Add);
				}
				else
				{
					// A matching item absorbs the new quantity instead of adding a row. Example:
					// existing 2 plus scanned 1 gives 3, saved as a LoadUpdate.
					itemForUpdate.Quantity += packTracking.Quantity;
					itemForUpdate.IsLastScan = true;

					SavePackForWasher(itemForUpdate, PackProcessTypeEnum.LoadUpdate);
				}
			}

			// Clears the scan box for the next code; the value still passes through the
			// ScannedCode setter and its modifier.
			ScannedCode = string.Empty;
		}

		private void ClearIsLastScanSetting()
		{
			// Items is created in the constructor, so it is never null here and the loop runs over
			// whatever rows exist.
			if (Items == null)
			{
				return;
			}

			foreach (var item in Items)
			{
				item.IsLastScan = false;
			}
		}

        private void DispatchGetTrolleyRequest()
        {
			// The timer pauses for the trolley scan as it does for packs; a blank code sends
			// nothing.
			TimerStop();

            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var request = new GetTrolleyForWasherScanRequest()
                {
                    ScannedCode = ScannedCode,
                    SelectedProgramTypeId = Model.SelectedProgramTypeId
                };

                // Unlike the pack request, no lookup flag or existing ids are sent; duplicate
                // trolleys are caught on the client in CheckForDuplicateTrolley.
                DataService.DispatchRequest<GetTrolleyForWasherScanRequest, TrolleyForWasherScanResponse>(request, (response) =>
                {
                    ClearIsLastScanSetting();
                    OnTrolleyScanned(response.ScanTrolleyResult);
                });
            }
        }

        private void OnTrolleyScanned(ScanTrolleyWasherResultDTO result)
        {
            // Clears warning state from any earlier scan before the trolley reply is dispatched by
            // status.
            _hasWarningAcknowledged = false;
            _warningDTO = null;

            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    CheckForDuplicateTrolley(result);
                    break;
                case ScanStatusEnum.Warning:
                    TrolleyWarning(result);
                    break;
                case ScanStatusEnum.Fail:
                    HandleTrolleyScanResults(result);
                    break;
                default:
                    return;
            }
        }

        private void CheckForDuplicateTrolley(ScanTrolleyWasherResultDTO result)
		{
			// A trolley already listed fails with "Already added" and is not sent again.
			var packFound = Items.FirstOrDefault(p => p.Id == result.Trolley.Id);
			if (packFound != null)
			{
                result.Status = ScanStatusEnum.Fail;
                result.Information = "Already added";

				LastScanResult = new LoadWashLastScanResult
				{
					Status = result.Status,
					IdentifiedCode = ScannedCode,
					Information = result.Information
				};

                HandleTrolleyScanResults(result);
            }
			else
			{
                if (result.Status == ScanStatusEnum.Success)
                {
                    AddTrolley(result);
                }
				else
                {
                    HandleTrolleyScanResults(result);
                }
			}
		}

        private void AddTrolley(ScanTrolleyWasherResultDTO result)
        {
            // The reply's trolley is stamped with the local load time and used as the row's data,
            // so later edits through the row write into this object.
            var trolley = result.Trolley;

            trolley.DateTimeLoaded = DateTime.Now;

            var itemForUpdate = Items.FirstOrDefault(p => p.Trolley != null && p.Trolley.Id == trolley.Id);
            if (itemForUpdate == null)
            {
                // A new trolley is highlighted as the last scan and saved with the Add process
                // type.
                var item = new ItemViewModel(trolley, true);

                Items.Insert(0, item);
                SaveTrolleyForWasher(item, PackProcessTypeEnum.Add);
            }
            else
            {
                itemForUpdate = Items.FirstOrDefault(p =>
                {
                    // Same UserLoadedId matching rule as for packs: both null matches, existing
                    // null against a new value does not, otherwise they must be equal.
                    if (p.Trolley != null && p.Trolley.Id == trolley.Id)
                    {
                        var pInvoicePackId = p.Trolley.UserLoadedId;
                        var resultInvoicePackId = trolley.UserLoadedId;

                        if (pInvoicePackId == null && resultInvoicePackId != null)
                        {
                            return false;
                        }

                        if (pInvoicePackId == null && resultInvoicePackId == null)
                        {
                            return true;
                        }

                        return pInvoicePackId == resultInvoicePackId;
                    }

                    return false;
                });

                if (itemForUpdate == null)
                {
                    var item = new ItemViewModel(trolley, true);

                    Items.Insert(0, item);
                    SaveTrolleyForWasher(item, PackProcessTypeEnum.Add);
                }
                else
                {
                    // A trolley that is already listed is only re-highlighted; no save is sent.
                    itemForUpdate.IsLastScan = true;
                }
            }
            
            // The last result shows the text that was scanned rather than a server-identified
            // code.
            LastScanResult = new LoadWashLastScanResult
            {
                Status = result.Status,
                IdentifiedCode = ScannedCode,
                Information = result.Information
            };

            // Clears the scan box and re-queries the commands, since finish and cancel depend on
            // Items not being empty.
            ScannedCode = string.Empty;
            RefreshProcessButtons();
        }

        private void HandleTrolleyScanResults(ScanTrolleyWasherResultDTO result)
        {
            // Trolley feedback reports the scanned text; only a success plays a sound and restarts
            // the refresh timer.
            LastScanResult = new LoadWashLastScanResult
            {
                Status = result.Status,
                IdentifiedCode = ScannedCode,
                Information = result.Information
            };

            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;

            if (result.Status == ScanStatusEnum.Success)
            {
                SoundPlayerService.PlaySound("Success.wav");
                TimerStart();
            }
        }

        private bool CanEditQuantity()
		{
			// Only non-trackable packs have an editable quantity, and only while saving is allowed
			// and the washer is not a trolley washer.
			return SelectedItem != null 
				&& SelectedItem.Pack != null
				&& !SelectedItem.Pack.IsTrackable 
				&& CanSave()
                && !IsTrolleyWasher;
		}

		private void EditQuantity()
		{
			// The command's can-execute is re-checked here because the selection or save state may
			// have changed since the button was enabled.
			if (!CanEditQuantity())
			{
				throw new InvalidOperationException();
			}

			// The dialog starts at the current quantity and returns the new one in Content, read
			// back as an int.
			_editQuantityRequest.Raise(
				new Confirmation { Title = "Edit Quantity", Content = SelectedItem.Quantity },
				confirmation =>
				{
					if (confirmation.Confirmed)
					{
						// The limit check uses the change, not the new total. Example: current 4,
						// new 7 with 10 instruments gives +3 and 30 instruments; a decrease such
						// as 4 to 2 gives -2 and skips the check.
						var currentQty = (int)confirmation.Content - SelectedItem.Quantity;
						var instrumentQty = SelectedItem.QtyOfInstruments * currentQty;

						if (currentQty < 0 || !IsOverMaximumLoad(currentQty, instrumentQty, true))
						{
							SelectedItem.Quantity = (int)confirmation.Content;
							SavePackForWasher(SelectedItem, PackProcessTypeEnum.LoadUpdate);
						}
						else
						{
							RaiseNotificationRequest("Edit Quantity", "This will exceed the machine's maximum load.",
								() =>
								{
									IsScanFocused = true;
								});
						}
					}

					IsScanFocused = true;
				});
		}

		private bool CanRemoveItem()
		{
			// Items brought in from a failed wash cannot be removed one by one.
			return SelectedItem != null && !SelectedItem.IsFailedWash && CanSave();
		}

		private void RemoveItem()
		{
			if (!CanRemoveItem())
			{
				throw new InvalidOperationException();
			}

			// After confirmation the removal is saved first and the row is then dropped locally,
			// together with its id in the exclusion list, and the totals are recomputed.
			RaiseConfirmInteractionRequest("Remove Item", String.Format("Are you sure you wish to remove the item '{0}'?", SelectedItem.Description),
				(confirmed) =>
				{
					if (confirmed)
					{
                        if (IsTrolleyWasher)
                        {
                            SaveTrolleyForWasher(SelectedItem, PackProcessTypeEnum.Remove);

                            if(SelectedItem.Trolley != null)
                            {
                                _alreadyAddedItemIds.Remove(SelectedItem.Trolley.Id);
                                Items.Remove(SelectedItem);
                                UpdateTotalQuantity();
                            }
                        }
                        else
                        {
                            SavePackForWasher(SelectedItem, PackProcessTypeEnum.Remove);

                            if (SelectedItem.Pack != null)
                            {
                                var packCartId = SelectedItem.Pack.CartId;

                                _alreadyAddedItemIds.Remove(SelectedItem.Pack.PackId);
                                Items.Remove(SelectedItem);
                                UpdateTotalQuantity();

                                // When the removed pack was the last one from its cart, that cart
                                // is dropped from the model and the cart label is rebuilt; on a
                                // multi-cart washer with no carts left, scanning is turned off
                                // until another cart is loaded.
                                if (packCartId != null && Items.Count(x => x.Pack.CartId == packCartId) == 0)
                                {
                                    var cart = Model.WasherCarts.First(x => x.Id == packCartId);
                                    Model.WasherCarts.Remove(cart);

                                    InitWasherCartName();

                                    if (Model.AllowMultipleCartLoad)
                                    {
                                        if (Model.WasherCarts == null || Model.WasherCarts.Count == 0)
                                        {
                                            IsScanningEnabled = false;
                                        }
                                    }

                                    RefreshProcessButtons();
                                }
                            }
                        }
					}

					// Focus returns to the scan box whether the removal was confirmed or not.
					IsScanFocused = true;
				});

		}

		private void SavePackForWasher(ItemViewModel pack, PackProcessTypeEnum processType)
		{
			// When adding from an invoice no save is sent; the invoice pack id is published for
			// the caller to handle instead.
			if (_addingFromInvoice)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Publish(pack.Pack.InvoicePackId.Value);
                return;
            }

			// Each item is saved on its own, carrying the chamber, cycle, cart, fail reason and
			// the current warning state, so an accepted warning is recorded with the pack it was
			// shown for.
			DataService.DispatchRequest<SaveWasherPackRequest, WasherPackResponse>(
				new SaveWasherPackRequest
				{
                    Entity = new ProcessPackWasherDTO
                    {
                        Id = pack.Pack.Id,
                        PackId = pack.Pack.PackId,
                        IsTrackable = pack.Pack.IsTrackable,
                        LotNumber = pack.Pack.LotNumber,
                        Quantity = pack.Quantity,
                        ParentEntityId = Model.Id,
                        ProcessType = processType,
                        ChamberNumber = Model.ChamberNumber,
                        ReasonText = pack.FailReason,
                        CycleId = Model.ChamberCycleId,
                        HasAcknowledgedWarning = _hasWarningAcknowledged,
                        CartId = pack.Pack.CartId
                    },
					Warning = _warningDTO,
					ProcessType = processType
				},
				response =>
				{
					// The reply recomputes totals and colour and restarts the refresh timer; while
					// adding from a trolley the pack id is published to report progress.
					UpdateTotalQuantity();
					TimerStart();

					if (_addingFromTrolley)
					{
						EventAggregator.GetEvent<PackScannedEvent>().Publish(pack.Pack.Id);
					}
				});
		}

		private void UpdateTotalQuantity()
		{
			_totalQuantity = 0;

            // Trolley washers count listed trolleys; pack washers sum quantities, or instruments
            // times quantity when BaseWasherQtyOffInstruments is on.
            if (IsTrolleyWasher)
            {
                _totalQuantity = Items.Count(x => x.Trolley != null);
            }
            else
            {
                var qtyIsLoadQty = SettingService.GetBooleanSetting(SettingEnum.BaseWasherQtyOffInstruments);

                foreach (ItemViewModel item in Items)
                {
                    if (qtyIsLoadQty == true)
                    {
                        _totalQuantity += (item.Pack.QtyOfInstruments * item.Quantity);
                    }
                    else
                    {
                        _totalQuantity += item.Quantity;
                    }
                }

                if (Model != null)
                {
                    // The label colour is an application-wide resource. Example with a maximum of
                    // 50 and 80% amber: 0 or no limit is sea green, 40 is orange (0.8 ≥ 0.8), and
                    // 50 or more is red.
                    var percentageAmber = SettingService.GetNumberSetting(SettingEnum.WasherPercentageMaxAmber);

                    int maxQty = 0;

                    // The limit compared against matches the way the total was counted:
                    // instruments against MaxStockItems, units against MaxItems.
                    if (qtyIsLoadQty == true)
                    {
                        maxQty = Model.MaxStockItems;
                    }
                    else
                    {
                        maxQty = Model.MaxItems;
                    }

                    if (maxQty == 0 || _totalQuantity == 0)
                    {
                        Application.Current.Resources["WasherQtyLabelColour"] = Brushes.SeaGreen;
                    }
                    else if (_totalQuantity >= maxQty)
                    {
                        Application.Current.Resources["WasherQtyLabelColour"] = Brushes.Red;
                    }
                    else if (percentageAmber > 0 && ((double)_totalQuantity / (double)maxQty) >= (percentageAmber / 100d))
                    {
                        Application.Current.Resources["WasherQtyLabelColour"] = Brushes.Orange;
                    }
                    else
                    {
                        Application.Current.Resources["WasherQtyLabelColour"] = Brushes.SeaGreen;
                    }
                }
            }

			RaisePropertyChanged(() => TotalQuantity);

			// Finish and cancel depend on Items, so the commands are re-queried after each
			// recount.
			RefreshProcessButtons();
		}

		private void SaveTrolleyForWasher(ItemViewModel trolley, PackProcessTypeEnum processType)
		{
			// Trolley saves carry no quantity or cart; the warning state and process type go with
			// them as with packs.
			DataService.DispatchRequest<SaveWasherTrolleyRequest, WasherTrolleyResponse>(
				new SaveWasherTrolleyRequest
				{
					Entity = new ProcessTrolleyWasherDTO
					{
						Id = trolley.Trolley.Id,
						ParentEntityId = Model.Id,
						ProcessType = processType,
						ChamberNumber = Model.ChamberNumber,
						ReasonText = trolley.FailReason,
						CycleId = Model.ChamberCycleId,
						HasAcknowledgedWarning = _hasWarningAcknowledged
					},
					ProcessType = processType,
					Warning = _warningDTO
				},
				response =>
				{
					UpdateTotalQuantity();
					TimerStart();
				});
		}


		private void LeaveLoad()
		{
			// Leaving pauses the load, but an empty load is ended instead so no empty paused load
			// remains; the model is re-checked against the washer id before saving.
			CheckModelBeforeSave(() =>
			{
				Model.WasherProcessType = WasherProcessTypeEnum.PauseLoad; 
                if(Items == null || Items.Count == 0)
                {
                    Model.WasherProcessType = WasherProcessTypeEnum.EndLoad;
                }

				Save(true);
			});
		}

		private bool CanFinishLoading()
		{
			// Finishing needs at least one item and save permission in the current state.
			return Items != null && Items.Any() && CanSave();
		}

		private void FinishLoading()
		{
			if (!CanFinishLoading())
			{
				throw new InvalidOperationException();
			}

			// The decontamination wash area starts the cycle on finish, so the confirmation text
			// gains a warning that the washer unloads automatically.
			_loadType = WasherProcessTypeEnum.FinishLoad; 

			if (AuthorizationService.WashAreaMode == WashAreaModeEnum.Decontamination)
			{
				// Auto Finish Load
				_loadType = WasherProcessTypeEnum.FinishAndStart;
			}

			var content = "Once finished no more items can be added; are you sure you want to finish loading?";

			if (_loadType == WasherProcessTypeEnum.FinishAndStart)
			{
				content += Environment.NewLine + Environment.NewLine;
				content += "Note - the Washer will automatically unload once you finish loading";
			}

			// The timer stays paused while the confirmation is open; declining restarts it and
			// refocuses the scan box.
			TimerStop();
			RaiseConfirmInteractionRequest(
				"Finish Load",
				content,
					(confirmed) =>
					{
						if (confirmed)
						{
							FinishLoadConfirmed();
						}
						else
						{
							IsScanFocused = true;
                            TimerStart();
                        }
					});
		}

		private void FinishLoadConfirmed()
		{
			// The process type is set again inside the callback because CheckModelBeforeSave may
			// reload Model, which would replace the value set here. Trolley washers save directly
			// without that check.
			Model.WasherProcessType = _loadType;

            if (IsTrolleyWasher)
            {
                TrolleyWashFinishLoadingValidation(_loadType);
            }
            else
            {
                CheckModelBeforeSave(() =>
                {
                    Model.WasherProcessType = _loadType;

                    Save(true);
                });
            }
		}

        private void TrolleyWashFinishLoadingValidation(WasherProcessTypeEnum type)
        {
            Model.WasherProcessType = type;

            Save(true);
        }

        private bool CanCancelLoad()
		{
			// Cancelling also needs the CancelWasherLoad permission and at least one item to
			// remove.
			return Items != null && Items.Any() && AuthorizationService.HasPermission(PermissionEnum.CancelWasherLoad) && CanSave();
		}

		private void CancelLoad()
		{
			if (!CanCancelLoad())
			{
				throw new InvalidOperationException();
			}

			// The timer is paused during the confirmation and restarted only if the user declines.
			TimerStop();
			RaiseConfirmInteractionRequest(
				"Cancel Load",
				"Are you sure you wish to cancel the load? All items will be removed.",
				(confirmed) =>
				{
					if (confirmed)
					{
						CancelLoadSaveRequest();
					}
					else
					{
						IsScanFocused = true;
                        TimerStart();
                    }
				});
		}

		private void CancelLoadSaveRequest()
		{
			// The cancel save re-checks the model first, so it applies to the load of the washer
			// the screen was opened for.
			CheckModelBeforeSave(() =>
			{
				Model.WasherProcessType = WasherProcessTypeEnum.CancelLoad;

				Save(true);
			});
		}

		private void IsLastFailedLoadExists()
		{
            // The failed-load button is offered only when the last failed cycle for this washer
            // returned at least one pack.
            if(!IsTrolleyWasher)
            {
			    DispatchGetFailedLoadRequest();

			    IsAddFailedLoadVisible = _failedLoadDetails.Packs != null && _failedLoadDetails.Packs.Count > 0;
            }
            else
            {
                IsAddFailedLoadVisible = false;
            }
		}

		private void DispatchGetFailedLoadRequest()
		{
			// This overload waits for the reply and returns it, so the visibility check in
			// IsLastFailedLoadExists sees the result straight away.
			var response = DataService.DispatchRequest<GetWasherFailedLoadRequest, WasherFailedLoadResponse>(
				new GetWasherFailedLoadRequest
				{
					EntityId = Guid.Empty, // Mandatory to set to Empty.
					WasherId = _originalId
				});
			_failedLoadDetails = response.Entity;
		}

		public bool CanAddFailedLoad()
		{
			// Available whenever saving is allowed and scanning is enabled; AddFailedLoad reports
			// an empty failed load itself.
			return CanSave() && IsScanningEnabled;
		}

		private void AddFailedLoad()
		{
			if (_failedLoadDetails == null || _failedLoadDetails.Packs == null ||
				_failedLoadDetails.Packs.Count == 0)
			{
				RaiseNotificationRequest(
					"Add from Failed Cycle",
					"Previous failed cycle has no Items assigned to it. Please try again.",
					() =>
					{
						IsScanFocused = true;
					});
				return;
			}

			// Program-type validation runs first and shows its own notice on failure; then the
			// whole failed load is checked against the limits as one total.
			if (ValidatePacks(_failedLoadDetails.Packs))
			{
				var itemCount = _failedLoadDetails.Packs.Sum(x => x.Quantity);
				var instrumentCount = _failedLoadDetails.Packs.Sum(x => x.Quantity * x.QtyOfInstruments);

				if (!IsOverMaximumLoad(itemCount, instrumentCount, true))
				{
					if (_failedLoadDetails.Packs != null && _failedLoadDetails.Packs.Any())
					{
						ClearIsLastScanSetting();

						// Packs are taken newest first and each is inserted at the top. Example:
						// loaded at 1, 2 and 3 they end up in the order 1, 2, 3 above the existing
						// rows, and trackable ids join the exclusion list.
						foreach (var pack in _failedLoadDetails.Packs.OrderByDescending(x => x.DateTimeLoaded))
						{
							pack.UserLoadedName = AuthorizationService.OperatorFullName;
							_items.Insert(0, new ItemViewModel(pack, false));

							if (pack.IsTrackable)
							{
								_alreadyAddedItemIds.Add(pack.Id);
							}
						}

						UpdateTotalQuantity();
					}

					// The packs are not saved one by one; a single process save names the failed
					// load in IdList, and the button hides afterwards.
					Model.WasherProcessType = WasherProcessTypeEnum.AddFailedLoad;

					Model.IdList = new List<Guid>();
					Model.IdList.Add(_failedLoadDetails.Id);

					Save(false);
					IsAddFailedLoadVisible = false;

					IsScanFocused = true;
				}
				else
				{
					RaiseNotificationRequest("Add Failed Load", "This will exceed the machine's maximum load.",
						() =>
						{
							IsScanFocused = true;
						});
				}
			}
		}

		private bool HasCartGotItems()
		{
			// Sends a synchronous request for all washer carts and reports whether any is in
			// WasherCartLoaded status with no active sessions.
			var result = false;

			var allWashCarts = new ObservableCollection<WasherCartHeaderDTO>(
				DataService.DispatchRequest<GetAllWasherCartRequest, WasherCartListResponse>(
				new GetAllWasherCartRequest()).Entities.Where(
				wc => wc.Status == TrackedEntityStatusEnum.WasherCartLoaded 
				&& wc.NoOfActiveSessions == 0).ToList());
			if (allWashCarts != null && allWashCarts.Count > 0)
			{
				result = true;
			}

			return result;
		}
			

		public bool CanLoadFromCart()
		{
			// Cart loading is for standard washers only, and a washer that takes one cart accepts
			// it only while none is loaded yet.
			return CanSave()
				&& IsStandardWasher
				&& (Model.AllowMultipleCartLoad || (Model.WasherCarts == null || Model.WasherCarts.Count == 0));
		}

		private void LoadFromCart()
		{
			// The subscription is removed in OnWasherCartSelected, so each popup delivers one
			// selection.
			EventAggregator.GetEvent<WasherCartSelectedEvent>().Subscribe(OnWasherCartSelected);

			var query = new UriQuery();
			query.Add("WasherId", Model.Id.ToString());
			NavigateToView("PopupRegion", "SelectWasherCartView", query, null);
		}

		private void OnWasherCartSelected(WasherCartLoadDTO selectedCart)
		{
			EventAggregator.GetEvent<WasherCartSelectedEvent>().Unsubscribe(OnWasherCartSelected);

			// A null selection means the popup was cancelled; an empty cart is rejected with a
			// notice.
			if (selectedCart == null)
			{
				IsScanFocused = true;
				return;
			}

			if (selectedCart.Packs == null || selectedCart.Packs.Count == 0)
			{
				RaiseNotificationRequest("Add from Cart", "Selected Cart has no Items assigned to it. Please try again.",
					() =>
					{
						IsScanFocused = true;
					});

				return;
			}

			if (IsUltrasonic)
			{
				WasherCartUltraSonicValidation(selectedCart);
			}
			else
			{
				WasherCartSelectedValidation(selectedCart);
			}
		}

		private void WasherCartUltraSonicValidation(WasherCartLoadDTO selectedCart)
		{
			// One pack that may not go through an ultrasonic washer rejects the whole cart; the
			// timer is paused while the notice is shown.
			if(selectedCart.Packs.Any(x => x.PackUltrasonicWashMethod == LookupNameEnum.UltrasonicDisallow))
			{
				TimerStop();

				RaiseNotificationRequest(
					"Validation Results for Cart " + selectedCart.Name,
					"Cart has items that cannot go through ultrasonic washer.",
					() =>
					{
						IsScanFocused = true;

						TimerStart();
					});

				return;
			}

			WasherCartSelectedValidation(selectedCart);
		}

        private void WasherCartSelectedValidation(WasherCartLoadDTO selectedCart)
        {
            if (ValidatePacks(selectedCart.Packs))
            {
                // The cart is locked before the user sees the result; if its items end up not
                // being added, the notice's close handler unlocks it again.
                LockWasherCart(selectedCart.Id);

                ClearIsLastScanSetting();

                var failedItems = new List<PackTrackingWasherDTO>();
                var successfullItems = new List<PackTrackingWasherDTO>();

                string resultInfo = "";
                bool addCartItems = true;

				// With LoadOnlyForCompetentUsers on, packs needing a higher skill level than the
				// operator's are held back and listed; the others are still offered.
				if (_settingsService.GetBooleanSetting(SettingEnum.LoadOnlyForCompetentUsers))
				{
					foreach (var pack in selectedCart.Packs.OrderBy(x => x.DateTimeLoaded))
					{
						if (pack.PackSkillLevel > AuthorizationService.OperatorSkillLevel)
						{
							failedItems.Add(pack);
						}
						else
						{
							successfullItems.Add(pack);
						}
					}
				}
				else
				{
					foreach (var pack in selectedCart.Packs.OrderBy(x => x.DateTimeLoaded))
					{
						successfullItems.Add(pack);
					}
				}

                if (successfullItems.Count == 0)
                {
                    resultInfo += "There are no valid Items to add.";
                    addCartItems = false;
                }
                else
                {
                    // Totals for the accepted packs. Example: quantities 2, 1 and 4 with 5, 10 and
                    // 1 instruments give 7 items and 24 instruments.
                    var failItemCount = successfullItems.Sum(x => x.Quantity);
                    var failInstCount = successfullItems.Sum(x => x.Quantity * x.QtyOfInstruments);

                    if (!IsOverMaximumLoad(failItemCount, failInstCount, true))
                    {
						if (SettingService.GetBooleanSetting(SettingEnum.BaseWasherQtyOffInstruments))
						{
							resultInfo += failInstCount.ToString() + " Items will be added.";
						}
						else
						{
							resultInfo += failItemCount.ToString() + " Items will be added.";
						}
                    }
                    else
                    {
                        addCartItems = false;

                        // Exceeding a limit replaces the message and cancels the whole cart rather
                        // than adding part of it.
                        resultInfo = "Adding all the items will exceed the machines maximum load. This process has not been actioned.";
                    }
                }

                if (failedItems.Any())
                {
                    resultInfo += Environment.NewLine + Environment.NewLine ;
                    resultInfo += "Minimum skill level needed to process these pack: " + Environment.NewLine + Environment.NewLine;

                    foreach (var pack in failedItems)
                    {
						resultInfo += pack.UniqueCode + " - " + pack.Description + " Minimum Skill Level: " + pack.PackSkillLevel.ToString() + Environment.NewLine;
                    }
                }

                RaiseNotificationRequest(
                    "Validation Results for Cart " + selectedCart.Name,
                    resultInfo,
                    () =>
                    {
                        // Items are added only after the user closes the validation notice.
                        if (addCartItems)
                        {
                            AddCartsSuccessfullItems(successfullItems, selectedCart);
                        }
                        else
                        {
                            UnlockWasherCart(selectedCart.Id);
                        }
                    });

                IsScanFocused = true;
            }
        }

        private void AddCartsSuccessfullItems(IList<PackTrackingWasherDTO> successfullItems, WasherCartLoadDTO selectedCart)
        {
            // Packs are taken oldest first and each is inserted at the top, so the newest ends up
            // first. Example: loaded at 1, 2 and 3 they appear as 3, 2, 1.
            foreach(var pack in successfullItems.OrderBy(x => x.DateTimeLoaded))
            {
                pack.CartId = selectedCart.Id;
                pack.CartName = selectedCart.Name;

                _items.Insert(0, new ItemViewModel(pack, false));

                if (pack.IsTrackable)
                {
                    _alreadyAddedItemIds.Add(pack.Id);
                }
            }

            UpdateTotalQuantity();

            // The cart is recorded with the current time, so it becomes the newest cart that later
            // scanned packs are tagged with.
            var washerCart = new WasherCartTrackingDTO();
            washerCart.Id = selectedCart.Id;
            washerCart.Name = selectedCart.Name;
            washerCart.DateTimeLoaded = DateTime.Now;

            Model.WasherCartAdded = washerCart;
            if (Model.WasherCarts == null)
            {
                Model.WasherCarts = new List<WasherCartTrackingDTO>();
            }
            Model.WasherCarts.Add(washerCart);

            // The cart load is saved as a process; OnSaved keeps saving enabled for this range so
            // loading can continue.
            Model.WasherProcessType = WasherProcessTypeEnum.CartLoadedOnWasher;

            Save(false);

            InitWasherCartName();
            IsScanningEnabled = true;
            RefreshProcessButtons();
        }

        private bool ValidatePacks(List<PackTrackingWasherDTO> packs)
        {
            // Checks only when the machine has a program type selected: each pack must carry one
            // and it must match. The first ten failures are listed and the rest reported as a
            // count.
            var result = true;
 

            var resultSb = new StringBuilder("This process cannot be done. The following items failed validation:");
            resultSb.AppendLine();
            var validationFailCounter = 0;
            if (Model.SelectedProgramTypeId != null)
            {
                foreach (var pack in packs)
                {
                    if (pack.PackWasherProgramTypeId == null)
                    {
                        if (validationFailCounter < 10) resultSb.AppendFormat("{0}{1} - {2} - {3}", Environment.NewLine, pack.UniqueCode, pack.Description, "Program Type is missing for this Item");
                        result = false;
                        validationFailCounter++;
                    }
                    else if (pack.PackWasherProgramTypeId != Model.SelectedProgramTypeId)
                    {
                        if (validationFailCounter < 10) resultSb.AppendFormat("{0}{1} - {2} - Program Type of {3} is not compatible", Environment.NewLine, pack.UniqueCode, pack.Description, pack.PackWasherProgramType);
                        result = false;
                        validationFailCounter++;
                    }
                }
            }

            if (!result)
            {
                resultSb.AppendLine();
                if (validationFailCounter >= 10)
                {
                    string nots = "";
                    if ((validationFailCounter - 9) > 1) nots = "s";
                    resultSb.AppendFormat("Plus an additional {0} Item{1} not listed{2}", (validationFailCounter - 9), nots, Environment.NewLine);
                }

                RaiseNotificationRequest(
                  "Failed Validation",
                  resultSb.ToString(),
                  () =>
                  {
                      IsScanFocused = true;
                  }
              );
            }

            return result;
        }

		private void ActiveWashers()
		{
			NavigateToView("PopupRegion", "ActiveWashersView", null, null);
		}

		private void SetNoteType()
		{
			// Switching to free format moves focus to the note box so the text can be typed
			// straight away.
			IsFreeFormatNote = !IsFreeFormatNote;

			if (_isFreeFormatNote == true)
			{

				IsNoteFocused = true;
			}
		}

		/// <summary>
		/// Clears the note field of the mode that is not shown, so the process save carries only
		/// the visible kind of note.
		/// </summary>
		private void ClearSpecificNote()
		{
			//Safety Check
			if (Model == null) { return; }

			if (IsFreeFormatNote)
			{
				Model.WasherNoteId = null;
			}
			else
			{
				Model.NoteText = null;
			}
		}

		public bool CanManageNotes()
		{
			return AuthorizationService.HasPermission(PermissionEnum.WasherNotes);
		}

		private void ManageNotes()
		{
			// Marks that notes may have changed so the lookup is reloaded when the popup returns.
			_managedNotes = true;
			NavigateToView("PopupRegion", "WasherNoteManagementView", null, null);
		}

		private void ClearNoteSelection()
		{
			// The property setters raise change notifications; the model is then cleared directly
			// as well.
			WasherNoteId = null;
			Model.WasherNoteId = null;

			NoteText = null;
			Model.NoteText = null;
		}

		public bool CanManageFailureNotes()
		{
			return AuthorizationService.HasPermission(PermissionEnum.WasherFailureNotes);
		}

		private void ManageFailureNotes()
		{
			NavigateToView("PopupRegion", "WasherFailureNoteManagementView", null, null);
		}

		private void CheckForProgramType()
		{
			// The prompt is skipped when the program function is off, the machine does not need a
			// program type, or packs are already on the load.
			if (!AuthorizationService.HasMachineProgramFunction || !Model.SelectProgramType || Model.Packs.Any())
			{
				return;
			}

			_lookupDataService.GetAllWasherProgramTypes(result =>
			{
				var programTypes = new List<ForeignKeyItem>();

				Guid? defaultPt = null;

				// Types are listed by description; the type flagged as default is remembered, and
				// if several are flagged the last one in that order wins.
				foreach (var pt in result.OrderBy(x => x.Description))
				{
					var programType = pt.ToForeignKeyItem();
					programTypes.Add(programType);

					if (pt.IsDefault)
					{
						defaultPt = pt.Id;
					}
				}
				
				var context = "Select Program Type For Cycle";

				var data = new QuickListDTO
				{
					UserPrompt = "Select Program Type",
					SelectedValue = Model.SelectedProgramTypeId ?? (defaultPt ?? Guid.Empty),
					ValueList = programTypes
				};

				RaiseQuickListRequest(context, data, (confirmed, response) =>
				{
					if (confirmed)
					{
						Model.SelectedProgramTypeId = response.SelectedValue;

                        SelectedProgramType = programTypes.First(x => x.Id == Model.SelectedProgramTypeId).Description;
                    }
                    else if (Model.SelectedProgramTypeId == null)
					{
						NoProgramTypeSelected();
					}

					IsScanFocused = true;
				});
			}, false);
		}

		private void NoProgramTypeSelected()
		{
			var content = "This machine has no program type selected.";
			content += Environment.NewLine + Environment.NewLine;
			content += "You will not be able to add any Items to it.";

			RaiseNotificationRequest(
                        "Missing Program Type",
				content,
				() =>
				{
					GoBack();
				}
			);
		}
        
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
            _chamberNumberOverride = null;
            _anyUltrasonicWashers = false;

            var machineType = GetValueFromContext("MachineType");
            // Enum.Parse throws when the MachineType parameter is not a LookupNameEnum name.
            _washerType = (LookupNameEnum)System.Enum.Parse(typeof(LookupNameEnum), machineType);
            
            var anyUltra = GetValueFromContext("AnyUltrasonic");
            // Compared with the text of true ("True"), so only that exact string marks ultrasonic
            // washers as present.
            if (anyUltra == true.ToString())
            {
                _anyUltrasonicWashers = true;
            }
            RaisePropertyChanged(() => ShowUltrasonicStatusColumn);

            RaisePropertyChanged(() => IsStandardWasher);

            var chamberParm = GetValueFromContext("ChamberNumber");
            if(!string.IsNullOrWhiteSpace(chamberParm))
            {
                // int.Parse throws if a non-blank ChamberNumber parameter is not a whole number.
                _chamberNumberOverride = int.Parse(chamberParm);
            }

            _cancelLoadCommand.RaiseCanExecuteChanged();
			base.OnNavigatedToView(navigationContext, callback);
		}

		protected override void OnNavigateToViewForEditing(Guid id, Action callback)
		{
			// A default model is set before the lock request so bindings have an object to read
			// while the requests run.
			CreateDefaultModel();
			_originalId = id;

			Title = "Load Washer";

			Operator = AuthorizationService.OperatorFullName;
			ScannedCode = null;
			IsScanningEnabled = true;

			_isSuccesfulLock = true;

			DataService.DispatchRequest<LockWasherRequest, LockUnlockResponse>(new LockWasherRequest { WasherId = id }, result =>
			{
                // A refused lock completes navigation, goes back and explains why; the
                // refresh-timer control is stopped once the notice closes.
                if (!result.IsSuccess)
                {
                    _isSuccesfulLock = false;
                    callback.Invoke();
                    GoBack();
                    RaiseNotificationRequest("Washer Already Locked", result.FailureReason, ()=>
                    {
					    EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
                    });
                }
                else
                {
				    LastScanResult = null;
				    _items.Clear();
				    // The exclusion list is created here, before the load is fetched, because
				    // InitItems clears it on every rebuild.
				    _alreadyAddedItemIds = new List<Guid>();
				    _isAddFromCartVisible = SettingService.GetBooleanSetting(SettingEnum.WasherNoPackAddFromCart);

                    var request = new Common.Requests.Washer.GetWasherLoadRequest { EntityId = id, isUnloading = false, ChamberNumberOverride = _chamberNumberOverride };
				    DataService.DispatchRequest<Common.Requests.Washer.GetWasherLoadRequest, WasherLoadResponse>(request,
					    response =>
					    {
						    Model = response.Entity;
						    // The fetched load carries no pending process, so nothing is saved
						    // until an action sets one.
						    Model.WasherProcessType = WasherProcessTypeEnum.None;

						    SetViewMode(callback);

					    // The program-type prompt runs after the view mode is set, once the packs
					    // on the load are known.
					    CheckForProgramType();
					    TimerStart();
				        }
                );

                }
            });
		}

		public override void OnNavigatedBackToView(NavigationContext navigationContext)
		{
			// Popups navigate back here, so the scan box is refocused and the timer restarted
			// after each one.
			base.OnNavigatedBackToView(navigationContext);

			if (_managedNotes)
			{
				_managedNotes = false;
				InitWasherNoteLookUp();
			}

			IsScanFocused = true;
			TimerStart();
		}

		protected override void CreateDefaultModel()
		{
			Model = new WasherLoadDTO();
		}

		public override bool CanSave()
		{
			// Adds the screen's own gate to the base rules, so every command using CanSave is
			// blocked while a process save is in flight.
			return _allowSaveProcess && base.CanSave();
		}

		private void CheckModelBeforeSave(Action callback)
		{
			// When the loaded model's id differs from the washer id the screen opened for, the
			// load is fetched again by that id and the action runs after SetViewMode.
			if (_originalId != Model.Id)
			{
				RefreshModel(_originalId, callback);
			}
			else
			{
				callback();
			}
		}
		
		protected override void DispatchSaveRequest(Action<WasherLoadDTO> onSaved)
		{
			// Saves only when a process type is set and no other process save is in flight; the
			// gate is closed and the timer stopped before the request goes out.
			if (Model.WasherProcessType != WasherProcessTypeEnum.None)
			{
                if(_allowSaveProcess)
                {
				    _allowSaveProcess = false;
				    TimerStop();
				    RefreshProcessButtons();

				    // Packs are emptied so the items are not sent again with the load; they were
				    // saved one by one. The note not in use is cleared too.
				    Model.Packs = new List<PackTrackingWasherDTO>();
				    ClearSpecificNote();

				    DataService.DispatchRequest<SaveWasherLoadRequest, WasherLoadResponse>(
				    new SaveWasherLoadRequest
				    {
                        Entity = Model,
					    IsUltraSonicWasher = IsUltrasonic
				    }, response => onSaved(response.Entity));
                }
			}
		}

		protected override void OnSaved(WasherLoadDTO entity)
		{
			var process = Model.WasherProcessType;

			// Four consecutive process types starting at CartLoadedOnWasher keep the load open for
			// further work; any other process closes saving.
			if (process >= WasherProcessTypeEnum.CartLoadedOnWasher &&
				process <= WasherProcessTypeEnum.CartLoadedOnWasher + 3)
			{
				_allowSaveProcess = true;
				TimerStart();
				IsScanFocused = true;
			}
			else
			{
				_allowSaveProcess = false;
                
				// Prevent a displaying errors.
				entity = new WasherLoadDTO();
			}

			RefreshProcessButtons();

			// The process type is reset so the next save needs a new action.
			entity.WasherProcessType = WasherProcessTypeEnum.None;
			base.OnSaved(entity);
		}

		protected override PermissionEnum GetSavePermission()
		{
			return PermissionEnum.RealTimeWasher;
		}

		private void SetViewMode(Action callback)
		{
			// Tunnel washers hide the cycle fields; other washers show them, editable only when
			// the model allows cycle changes.
			if (Model.IsTunnel)
			{
				_isCycleVisible = false;
				_isCycleReadOnly = false;
				_isCycleUpdatable = false;
			}
			else
			{
				_isCycleVisible = true;
				_isCycleReadOnly = !Model.IsCycleChangeAllowed;
				_isCycleUpdatable = Model.IsCycleChangeAllowed;
			}

			RaisePropertyChanged(() => CycleNo);
			RaisePropertyChanged(() => IsCycleReadOnly);
			RaisePropertyChanged(() => MinimumCycleNo);
			RaisePropertyChanged(() => IsAddFailedLoadVisible);
			RaisePropertyChanged(() => IsAddFromCartVisible);
			RaisePropertyChanged(() => ShowCartColumn);
			RaisePropertyChanged(() => AllowMultipleCartLoad);

			// A multi-cart washer enables scanning only when a cart is loaded; other washers
			// always scan.
			if (Model.AllowMultipleCartLoad)
			{
				if (Model.WasherCarts != null && Model.WasherCarts.Any())
				{
					IsScanningEnabled = true;
				}
				else
				{
					IsScanningEnabled = false;
				}
			}
			else
			{
				IsScanningEnabled = true;
			}

			// The note mode follows the loaded data: existing free text opens the free-format
			// note.
			if (!String.IsNullOrEmpty(Model.NoteText))
			{
				IsFreeFormatNote = true;
				RaisePropertyChanged(() => NoteText);
			}
			else
			{ 
				IsFreeFormatNote = false;
			}

			// Items are rebuilt from the model before saving is re-enabled and the callback runs
			// last.
			InitItems();

			_allowSaveProcess = true;
			RefreshProcessButtons();
			IsScanFocused = true;

			callback();
		}

		private void RefreshProcessButtons()
		{
			// Re-queries every command's can-execute state so the buttons follow items, selection
			// and save gate.
			_cancelLoadCommand.RaiseCanExecuteChanged();
			_finishLoadingCommand.RaiseCanExecuteChanged();
			_addFailedLoadCommand.RaiseCanExecuteChanged();
			_loadFromCartCommand.RaiseCanExecuteChanged();
			_leaveLoadCommand.RaiseCanExecuteChanged();
			_editQuantityCommand.RaiseCanExecuteChanged();
			_removeItemCommand.RaiseCanExecuteChanged();
			_locatePackCommand.RaiseCanExecuteChanged();
		}

		private void InitWasherCartName()
		{
			if (Model.WasherCarts != null && Model.WasherCarts.Any())
			{
				// Cart names are joined in name order. Example: carts B2 and A1 give "A1, B2". The
				// field is written directly and one notification raised at the end.
				_washerCartName = string.Empty;

				foreach (var cart in Model.WasherCarts.OrderBy(x => x.Name))
				{
					if (_washerCartName != string.Empty)
					{
						_washerCartName += ", ";
					}
					_washerCartName += cart.Name;
				}

				RaisePropertyChanged(() => WasherCartName);  
			}
			else
			{
				WasherCartName = "No Cart Loaded";
			}
		}

		private void TimerStart()
		{
			// Any running timer is stopped before a new one is created, so only one refresh is
			// pending.
			if (_refreshScreenTimer != null)
			{
				_refreshScreenTimer.Stop();
			}

			_refreshScreenTimer = TimerService.Create(_refreshPeriod * 60000, TimerRefresh);
			_refreshScreenTimer.Start();
		}

		private void TimerRefresh()
		{
			// The timer is paused during the reload and restarted once the model has been rebuilt.
			TimerStop();
			TimerRefreshScreen(() =>
			{
				TimerStart();
			});
		}

		private void TimerEnd()
		{
			// Unlike TimerStop, this drops the reference, so a later TimerStop does nothing until
			// TimerStart runs again.
			if (_refreshScreenTimer != null)
			{
				_refreshScreenTimer.Stop();
				_refreshScreenTimer = null;
			}
		}

		private void TimerStop()
		{
			if (_refreshScreenTimer != null)
			{
				_refreshScreenTimer.Stop();
			}
		}

		private void TimerRefreshScreen(Action callback)
		{
			// The reload resets the process type so a refresh cannot trigger a save.
			RefreshModel(Model.Id, () =>
				{
					Model.WasherProcessType = WasherProcessTypeEnum.None;

					callback();
				});
		}

		private void RefreshModel(Guid id, Action callback)
		{
			// The reload sends isRefresh and no chamber override; SetViewMode then rebuilds items
			// and re-enables saving.
			DataService.DispatchRequest<Common.Requests.Washer.GetWasherLoadRequest, WasherLoadResponse>(
				true, new Common.Requests.Washer.GetWasherLoadRequest { EntityId = id, isUnloading = false, isRefresh = true },
				response =>
				{
					Model = response.Entity;

					SetViewMode(callback);
				});
		}

		private void InitItems()
		{
			// Rows are rebuilt newest first by load time. All trolley ids go into the exclusion
			// list, but only trackable pack ids.
			_items.Clear();
			_alreadyAddedItemIds.Clear();

            if (IsTrolleyWasher)
            {
                foreach (var trolley in Model.Trolleys.OrderByDescending(x => x.DateTimeLoaded))
                {
                    _items.Add(new ItemViewModel(trolley, false));
                    _alreadyAddedItemIds.Add(trolley.Id);
                }

                UpdateTotalQuantity();
            }
            else
            {
                foreach (var pack in Model.Packs.OrderByDescending(x => x.DateTimeLoaded))
                {
                    _items.Add(new ItemViewModel(pack, false));

                    if (pack.IsTrackable)
                    {
                        _alreadyAddedItemIds.Add(pack.Id);
                    }
                }

                UpdateTotalQuantity();

                InitWasherCartName();
            }
		}

		protected override void InitViewData()
		{
			// The failed-load check runs only for non-trolley washers; trolley washers hide that
			// button.
			base.InitViewData();

			InitWasherNoteLookUp();

            if (!IsTrolleyWasher)
            {
                IsLastFailedLoadExists();
            }
            else
            {
                IsAddFailedLoadVisible = false;
            }
		}

		protected override void OnViewActivated()
		{
			base.OnViewActivated();

			// Publishes a start request on RefreshTimerControlEvent when the view becomes active.
			EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
		}

		protected override void OnViewDeactivated()
		{
			// The timer is ended and the app-wide colour reset; carts, washer and session are
			// released only if this screen held the lock.
			TimerEnd();

			Application.Current.Resources["WasherQtyLabelColour"] = Brushes.SeaGreen;

			if (_isSuccesfulLock)
			{
				if (Model.WasherCarts != null && Model.WasherCarts.Any())
				{
					foreach (var cart in Model.WasherCarts)
					{
						UnlockWasherCart(cart.Id);
					}
				}

				UnlockWasher();
				EndSession();
			}

			base.OnViewDeactivated();

			EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
		}

		protected override void OnViewGotFocus()
		{
			base.OnViewGotFocus();

			IsErrorReportingDisabled = false;
			// An empty property name tells WPF bindings that all properties changed, so every
			// binding on the view re-reads.
			RaisePropertyChanged(string.Empty);
		}

		protected override void OnViewLostFocus()
		{
			TimerStop();

			// Error reporting is turned off and all bindings re-read while the view is out of
			// focus; the timer is paused.
			IsErrorReportingDisabled = true;
			RaisePropertyChanged(string.Empty);

			base.OnViewLostFocus();
		}

		private void UnlockWasher()
		{
			DataService.DispatchRequest<UnlockWasherRequest, LockUnlockResponse>(
                new UnlockWasherRequest { WasherId = Model.Id });
		}

		private void LockWasherCart(Guid washerCartId)
		{
			// Guid.Empty is skipped, so a cart without an id is never locked.
			if (washerCartId != Guid.Empty)
			{
				DataService.DispatchRequest<LockWasherCartRequest, LockUnlockResponse>(
				    new LockWasherCartRequest { WasherCartId = washerCartId, IsLoadedIntoWasher = true});
			}
		}

		private void UnlockWasherCart(Guid cartId)
		{
			// After unlocking, the cart label and command states are refreshed.
			DataService.DispatchRequest<UnlockWasherCartRequest, LockUnlockResponse>(
				new UnlockWasherCartRequest { WasherCartId = cartId});

			InitWasherCartName();
			RefreshProcessButtons();
		}

		private void EndSession()
		{
			DataService.DispatchRequest<EndSessionRequest, EmptyResponse>(new EndSessionRequest());
		}

		public IInteractionRequest EditQuantityRequest
		{
			get { return _editQuantityRequest; }
		}

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }

        public IInteractionRequest ScanTrolley
        {
            get { return _scanTrolley; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        private void Warning(ScanPackWasherDTO result)
        {
            // Builds the warning request from the scan's warning value and notifications for the
            // pack type.
            var request = new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Pack,
                    Notifications = result.Notifications
                }
            };

            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(request, response =>
            {
                // The scan is stored before the screen opens because WarningConfirmed resumes from
                // this field.
                scanPack = result;
                RaiseWarningScreen(response.Entity, scanPack);
            });
        }

        private void RaiseWarningScreen(WarningDTO dto, ScanPackWasherDTO result)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            // Shows the scanned lot when the scan carried one, otherwise the pack's own lot
            // number.
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();

            SoundPlayerService.PlaySound("Failure.wav");

            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            var query = new UriQuery();
            query.Add("AnyUltrasonic", result.HasUltrasonicWarning.ToString());

            // The warning is handed to the popup through the region context before navigating;
            // AnyUltrasonic goes in the query.
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", new Uri("WarningView" + query.ToString(), UriKind.Relative));
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            // Stores the accepted warning (or null) so the next pack save carries it.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            _warningDTO = dto;

            // A null result means the warning was cancelled, so the scan fails and is recorded
            // with a client-side reason.
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");

                _hasWarningAcknowledged = false;
                scanPack.Status = ScanStatusEnum.Fail;

                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                HandleScanResults(scanPack);
                return;
            }

            _hasWarningAcknowledged = true;
            scanPack.Status = ScanStatusEnum.Success;
            scanPack.Information = "OK";

            // An accepted warning still goes through the load-limit check, alerts and set checks
            // before the pack is added.
            CheckMaximumAfterScan(scanPack);
        }

        private void TrolleyWarning(ScanTrolleyWasherResultDTO result)
        {
            var filter = new EnumeratedValuesFilterDTO
            {
                EnumeratedValue = (long)result.EnumeratedWarningValue
            };

            // Falls back to the pack warning type when the reply does not give one, and names the
            // trolley as the entity.
            filter.Type = result.EnumeratedWarningType ?? EnumeratedTypeEnum.Pack;
            filter.Notifications = result.Notifications;
            filter.EntityType = TrackedEntityTypeEnum.Trolley;
            filter.EntityId = result.Trolley.Id;

            var request = new GetWarningsRequest { EntityFilter = filter };

            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(request, response =>
            {
                scanTrolley = result;
                RaiseTrolleyWarningScreen(response.Entity, result);
            });
        }

        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyWasherResultDTO result)
        {
            // The warning is stored before the popup, so a confirmation can add the operator and
            // module to it.
            _warningDTO = dto;

            var trolleyWarning = new TrolleyWarningDTO
            {
                TrolleyId = result.Trolley.Id,
                UniqueCode = result.Trolley.UniqueCode,
                Description = result.Trolley.DisplayName,
                EnumeratedValue = dto.EnumeratedValue,
                WarningDescription = dto.WarningDescription,
                WarningEnumerationType = dto.WarningEnumerationType
            };

            // Notifications are passed on only when there is no enumerated warning value.
            if (trolleyWarning.EnumeratedValue == 0)
            {
                trolleyWarning.Notifications = dto.Notifications;
            }

            SoundPlayerService.PlaySound("Failure.wav");

            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrolleyWarningConfirmed);

            RegionManager.Regions["PopupRegion"].Context = trolleyWarning;
            RegionManager.RequestNavigate("PopupRegion", "TrolleyWarningView");
        }

        private void TrolleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Unsubscribe(TrolleyWarningConfirmed);

            if (dto != null)
            {
                _hasWarningAcknowledged = true;
                scanTrolley.Status = ScanStatusEnum.Success;
                scanTrolley.Information = "OK";

                // The confirming operator and module are copied onto the stored warning sent with
                // the trolley save, before the duplicate check re-runs.
                _warningDTO.Module = dto.Module;
                _warningDTO.OperatorId = dto.OperatorId;

                CheckForDuplicateTrolley(scanTrolley);
                return;
            }

            // Cancelling clears the warning and fails the scan.
            _warningDTO = null;
            _hasWarningAcknowledged = false;
            scanTrolley.Status = ScanStatusEnum.Fail;

            HandleTrolleyScanResults(scanTrolley);
        }

        private void OnWasherNotesLoaded(IList<ForeignKeyItem> list)
        {
            // Notes are sorted by description; when editing, the load's current note is added if
            // it is missing from the list.
            WasherNotes = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));

            if (IsEditing)
            {
                _washerNotes.AddMachineNoteIfNotInList(Model.WasherNoteId, () =>
                {
                    RaisePropertyChanged(() => WasherNotes);
                });
            }
        }

        public sealed class LoadWashLastScanResult
		{
			public ScanStatusEnum Status { get; set; }
			public string IdentifiedCode { get; set; }
			public string Information { get; set; }
		}

		/// <summary>
		/// Wraps a returned pack for display. Setters write through to the DTO and raise
		/// notifications, the scan time is fixed when the object is created, and equality follows
		/// the wrapped DTO.
		/// </summary>
		public sealed class PackViewModel : NotificationObject
		{
			private readonly ReturnPackHeaderDTO _returnPack;
			private readonly string _sentToTransferPoint;
			private readonly string _returnedFromTransferPoint;
			private DateTime _dateTimeScanned;
			private bool _isLastScan;

			public PackViewModel(ReturnPackHeaderDTO returnPack, string returnedFromTransferPoint, bool isLastScan)
			{
				_returnPack = returnPack;
				_dateTimeScanned = DateTime.Now;
				_returnedFromTransferPoint = returnedFromTransferPoint;

				 // Trackable packs show the location they were sent to; non-trackable packs show a
				 // fixed label.
				 if (returnPack.IsTrackable)
				 {
                     _sentToTransferPoint = returnPack.SentToLocationName;
				 }
				 else
				 {
					 _sentToTransferPoint = "Non Trackable Pack";
				 }

				IsLastScan = isLastScan;
			}

			public ReturnPackHeaderDTO ReturnPack
			{
				get { return _returnPack; }
			}

			public string PackItemType
			{
				get { return _returnPack.PackItemType; }
				set
				{
					if (_returnPack.PackItemType != value)
					{
						_returnPack.PackItemType = value;
						RaisePropertyChanged(() => PackItemType);
					}
				}
			}

			public string UserCode
			{
				get { return _returnPack.UserCode; }
				set
				{
					if (_returnPack.UserCode != value)
					{
						_returnPack.UserCode = value;
						RaisePropertyChanged(() => UserCode);
					}
				}
			}

			public string UniqueCode
			{
				get { return _returnPack.UniqueCode; }
				set
				{
					if (_returnPack.UniqueCode != value)
					{
						_returnPack.UniqueCode = value;
						RaisePropertyChanged(() => UniqueCode);
					}
				}
			}

			public string Description
			{
				get { return _returnPack.Description; }
				set
				{
					if (_returnPack.Description != value)
					{
						_returnPack.Description = value;
						RaisePropertyChanged(() => Description);
					}
				}
			}

			public string GIAI
			{
				get { return _returnPack.GIAI; }
				set
				{
					if (_returnPack.GIAI != value)
					{
						_returnPack.GIAI = value;
						RaisePropertyChanged(() => GIAI);
					}
				}
			}

			public int Quantity
			{
				get { return _returnPack.Quantity; }
				set
				{
					if (_returnPack.Quantity != value)
					{
						_returnPack.Quantity = value;
						RaisePropertyChanged(() => Quantity);
					}
				}
			}

			public DateTime? DateTimeLoaded
			{
				// Returns the time this wrapper was created, not a time from the DTO.
				get { return _dateTimeScanned; }
			}

			public string SentToTransferPoint
			{
				get { return _sentToTransferPoint; }
			}

			public string ReturnedFromTransferPoint
			{
				get { return _returnedFromTransferPoint; }
			}

			public string PatientID
			{
				get { return _returnPack.PatientRef; }
				set
				{
					if (_returnPack.PatientRef != value)
					{
						_returnPack.PatientRef = value;
                        RaisePropertyChanged(() => PatientID);
					}
				}
			}

			public PatientRefStatusEnum PatientStatus
			{
				get { return _returnPack.PatientRefStatus; }
				set
				{
					if (_returnPack.PatientRefStatus != value)
					{
						_returnPack.PatientRefStatus = value;
						RaisePropertyChanged(() => PatientStatus);
						RaisePropertyChanged(() => PatientStatusName);
					}
				}
			}

			public string PatientStatusName
			{
				get
				{ return GetPatientStatusName(_returnPack.PatientRefStatus); }
			}

			public Guid PackId
			{
				get { return _returnPack.Id; }
				set
				{
					if (_returnPack.Id != value)
					{
						_returnPack.Id = value;
						RaisePropertyChanged(() => PackId);
					}
				}
			}

			public bool IsLastScan 
			{
				get { return _isLastScan; }
				set
				{
					if (_isLastScan != value)
					{
						_isLastScan = value;
						RaisePropertyChanged(() => IsLastScan);
					}
				}
			}

			private string GetPatientStatusName(PatientRefStatusEnum patientStatus)
			{
				// Maps each patient reference status to display text; unknown values read "Not
				// Known".
				switch (patientStatus)
				{
					case PatientRefStatusEnum.NotRecorded:
						return "Not Recorded";
					case PatientRefStatusEnum.NotRequired:
						return "Not Required";
					case PatientRefStatusEnum.NvalneNixableItem:
						return "Non Trackable Item";
					case PatientRefStatusEnum.Recorded:
						return "Recorded";
					case PatientRefStatusEnum.PatientIDNotAvailable:
						return "Patient ID Not Available";
					case PatientRefStatusEnum.RecordedInTheatre:
						return "Recorded In Theatre";
					default:
						return "Not Known";
				}
			}

			public override bool Equals(object obj)
			{
				var other = obj as PackViewModel;
				// Two wrappers are equal when their DTOs are equal, matching GetHashCode.
				return other != null && _returnPack.Equals(other._returnPack);
			}

			public override int GetHashCode()
			{
				return _returnPack.GetHashCode();
			}
		}

		/// <summary>
		/// Row for one load item. It wraps either a pack or a trolley depending on the constructor,
		/// getters fall back to trolley data or fixed defaults, and pack-only setters do nothing
		/// for trolleys.
		/// </summary>
		public sealed class ItemViewModel : NotificationObject
		{
			private readonly PackTrackingWasherDTO _pack;
            private readonly TrolleyTrackingWasherDTO _trolley;
            private bool _isLastScan;

			public ItemViewModel(PackTrackingWasherDTO pack, bool isLastScan)
			{
				_pack = pack;
				IsLastScan = isLastScan;
			}

            public ItemViewModel(TrolleyTrackingWasherDTO trolley, bool isLastScan)
            {
                _trolley = trolley;
                IsLastScan = isLastScan;
            }

			public PackTrackingWasherDTO Pack
			{
				get { return _pack; }
			}

            public TrolleyTrackingWasherDTO Trolley
            {
                get { return _trolley; }
            }

			public string PackItemType
			{
				get
                {
                    if (_pack == null)
                    {
                        // Trolley rows show the fixed type "TROLLEY".
                        return "TROLLEY";
                    }

                    return _pack.PackItemType;
                }
				set
				{
					if (_pack != null && _pack.PackItemType != value)
					{
						_pack.PackItemType = value;
						RaisePropertyChanged(() => PackItemType);
					}
				}
			}

			public string UserCode
			{
				get
                {
                    if (_pack == null)
                    {
                        return null;
                    }

                    return _pack.UserCode;
                }
				set
				{
					if (_pack != null && _pack.UserCode != value)
					{
						_pack.UserCode = value;
						RaisePropertyChanged(() => UserCode);
					}
				}
			}

			public string UniqueCode
			{
				get
                {
                    if (_pack == null)
                    {
                        return _trolley.UniqueCode;
                    }

                    return _pack.UniqueCode;
                }
				set
				{
					if ((_pack != null && _pack.UniqueCode != value) || (_trolley != null && _trolley.UniqueCode != value))
					{
                        if (_pack != null)
                        {
						    _pack.UniqueCode = value;
                        }
                        else
                        {
                            _trolley.UniqueCode = value;
                        }

						RaisePropertyChanged(() => UniqueCode);
					}
				}
			}

			public string Description
			{
				get
                {
                    if (_pack == null)
                    {
                        return _trolley.Description;
                    }

                    return _pack.Description;
                }
				set
				{
					if ((_pack != null && _pack.Description != value) || (_trolley != null && _trolley.Description != value))
					{
                        if (_pack != null)
                        {
						    _pack.Description = value;
                        }
                        else
                        {
                            _trolley.Description = value;
                        }

						RaisePropertyChanged(() => Description);
					}
				}
			}

			public string GIAI
			{
				get
                {
                    if (_pack == null)
                    {
                        return null;
                    }

                    return _pack.GIAI;
                }
				set
				{
					if (_pack != null && _pack.GIAI != value)
					{
						_pack.GIAI = value;
						RaisePropertyChanged(() => GIAI);
					}
				}
			}

			public int Quantity
			{
				get
                {
                    if (_pack == null)
                    {
                        // Trolleys report zero quantity and zero instruments, so item sums and
                        // limit checks ignore them.
                        return 0;
                    }

                    return _pack.Quantity;
                }
				set
				{
					if (_pack != null && _pack.Quantity != value)
					{
						_pack.Quantity = value;
						RaisePropertyChanged(() => Quantity);
					}
				}
			}

			public long QtyOfInstruments
			{
				get
                {
                    if (_pack == null)
                    {
                        return 0;
                    }

                    return _pack.QtyOfInstruments;
                }
			}

			public DateTime? DateTimeLoaded
			{
				get
                {
                    if (_pack == null)
                    {
                        return _trolley.DateTimeLoaded;
                    }

                    return _pack.DateTimeLoaded;
                }
				set
				{
					// The pack is updated when present; otherwise the trolley is updated, and one
					// notification is raised either way.
					if (_pack != null && _pack.DateTimeLoaded != value)
                    {
						_pack.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);

                        return;
                    }
                        
                    if (_trolley != null && _trolley.DateTimeLoaded != value)
                    {
                        _trolley.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }


				}
			}

			public Guid Id 
			{
				get 
                { 
                    if (_pack == null)
                    {
                        return _trolley.Id;
                    }

                    return _pack.Id; 
                }
				set
				{
					if (_pack != null && _pack.Id != value || (_trolley != null && _trolley.Id != value))
					{
                        if (_pack != null )
						{
						    _pack.Id = value;
                        }
                        else
                        {
							_trolley.Id = value;
                        }

						RaisePropertyChanged(() => Id);
					}
				}
			}

			public bool IsLastScan
			{
				get { return _isLastScan; }
				set
				{
					if (_isLastScan != value)
					{
						_isLastScan = value;
						RaisePropertyChanged(() => IsLastScan);
					}
				}
			}
			public string UserLoadedName
			{
				get
				{
                    if (_pack == null)
                    {
                        return _trolley.UserLoadedName;
                    }

                    return _pack.UserLoadedName;
                }
				set
				{
				    if (_pack != null && _pack.UserLoadedName != value)
                    {
				        _pack.UserLoadedName = value;
				        RaisePropertyChanged(() => UserLoadedName);
                        return;
                    }
                        
                    if (_trolley != null && _trolley.UserLoadedName != value)
                    {
                        _trolley.UserLoadedName = value;
					    RaisePropertyChanged(() => UserLoadedName);
                    }
				}
			}
			public int LotNumber
			{
                get
                {
                    if (_pack == null)
                    {
                        return 0;
                    }

                    return _pack.LotNumber;
                }
				set
				{
					if (_pack != null && _pack.LotNumber != value)
					{
						_pack.LotNumber = value;
						RaisePropertyChanged(() => LotNumber);
					}
				}
			}

			public bool IsFailedWash
			{
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.IsFailedWash;
                    }

                    return _pack.IsFailedWash;
                }
				set
				{
				    if (_pack != null && _pack.IsFailedWash != value)
                    {
					    _pack.IsFailedWash = value;
					    RaisePropertyChanged(() => IsFailedWash);

                        return;
                    }

                    if (_trolley != null && _trolley.IsFailedWash != value)
                    {
                        _trolley.IsFailedWash = value;
					    RaisePropertyChanged(() => IsFailedWash);
                    }
				}
			}

			public string FailReason
			{
                get
                {
                    if (_pack == null)
                    {
                        return _trolley.FailReason;
                    }

                    return _pack.FailReason;
                }
				set
				{
				    if (_pack != null && _pack.FailReason != value)
                    {
					    _pack.FailReason = value;
					    RaisePropertyChanged(() => FailReason);

                        return;
                    }

                    if (_trolley != null && _trolley.FailReason != value)
                    {
                        _trolley.FailReason = value;
					    RaisePropertyChanged(() => FailReason);
                    }
				}
			}

			public string CartName
			{
				get
                {
                    return _pack.CartName;
                }
				set
				{
					if (_pack.CartName != value)
					{
						_pack.CartName = value;
						RaisePropertyChanged(() => CartName);
					}
				}
			}

			public UltraSonicWashStatusEnum UltraSonicWashStatus
			{
				get
                {
                    if (_pack == null)
                    {
                        return UltraSonicWashStatusEnum.None;
                    }

                    return _pack.UltraSonicWashStatus;
                }
                
				set
				{
					if (_pack != null && _pack.UltraSonicWashStatus != value)
					{
						_pack.UltraSonicWashStatus = value;
						RaisePropertyChanged(() => UltraSonicWashStatus);
					}
				}
			}

			public string UltraSonicWashStatusDescription
			{
				get
				{
					// None reads "Not Required" and NotTracked reads "Item Not Tracked"; other
					// values show their enum name.
					switch (UltraSonicWashStatus)
					{
						case UltraSonicWashStatusEnum.None:
							return "Not Required";
						case UltraSonicWashStatusEnum.NotTracked:
							return "Item Not Tracked";
						default:
							return UltraSonicWashStatus.ToString();
					}
				}
			}

			public override bool Equals(object obj)
			{
                // Equality follows the wrapped DTO: a trolley row compares trolleys and a pack row
                // compares packs.
                if (obj is ItemViewModel other)
                {
                    if (_pack == null)
                    {
                        return _trolley.Equals(other._trolley);
                    }

                    return _pack.Equals(other._pack);
                }

                return false;
            }

            public override int GetHashCode()
            {
                if (_pack == null)
                {
                    return _trolley.GetHashCode();
                }

                return _pack.GetHashCode();
            }
        }
	}
}
