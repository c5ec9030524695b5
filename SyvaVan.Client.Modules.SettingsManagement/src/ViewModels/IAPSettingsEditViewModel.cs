/*
 * Edits one site's IAP settings group in a Prism region and sends the edited values back to the
 * server. Each navigation clears Setting and reads the long-description system setting. The add or
 * edit path then fetches a SiteSettingsUpdateDTO through DataService and wraps it in the nested
 * SettingsViewModel, which spreads the DTO's settings list over one bindable property per
 * reference code. The label list is fetched on its own and filtered by the long-description flag.
 * On save, UpdateBaseModel copies the edited fields back into the same DTO and flags what differs,
 * and DispatchSaveRequest sends the DTO only when something is flagged. Two permission-gated
 * commands open one packing-machine popup, with the machine type passed in the navigation query.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.SettingsManagement.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported under its interface for MEF. With KeepAlive false the region drops the instance
    /// when the view is navigated away from.
    /// </summary>
    [Export(typeof(IIAPSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class IAPSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>,
        IIAPSettingsEditViewModel
    {
        /// <summary>
        /// Source of the label headers fetched in InitViewData. It is assigned once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly ISettingsManagementDataService _settingsManDataService;
        /// <summary>
        /// Read on each navigation for the ReportLongDescription system setting, which decides
        /// which labels are listed.
        /// </summary>
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Backs LabelStyles. Each label load replaces it with a new collection instead of clearing
        /// and refilling it, so bindings see a property change rather than a series of collection
        /// changes.
        /// </summary>
        private ObservableCollection<Common.TransferObjects.Report.ReportHeaderDTO> _supplementaryLabels;
        /// <summary>
        /// Backs Setting. It is null from the start of each navigation until the settings response
        /// arrives, and during that window Save does nothing.
        /// </summary>
        private SettingsViewModel _setting;
        /// <summary>
        /// Set in OnNavigatedToView and read only inside the label-load callback. The filter
        /// therefore uses whatever value the field holds when that callback runs.
        /// </summary>
        private bool _isLongDescription;

        #region Commands

        /// <summary>
        /// Kept as the concrete DelegateCommand so that RaiseCanExecuteChanged can be called after
        /// navigation. The public property exposes only ICommand, which has no such method.
        /// </summary>
        private DelegateCommand _manageVacuumPackingMachineCommand;
        /// <summary>
        /// Same as the vacuum command field, for the typhoon machine type. Both commands share one
        /// permission test.
        /// </summary>
        private DelegateCommand _manageTyphoonPackingMachineCommand;

        #endregion

        /// <summary>
        /// Both services are supplied by MEF through this constructor.
        /// </summary>
        [ImportingConstructor]
        public IAPSettingsEditViewModel(ISettingsManagementDataService settingsManDataService,
            ISettingsService settingsService)
        {
            // Both services are stored before the commands are built, but neither command uses
            // them. The commands consult only AuthorizationService.
            _settingsManDataService = settingsManDataService;
            _settingsService = settingsService;

            // Both commands are enabled only for users with the settings module permission.
            _manageVacuumPackingMachineCommand = new DelegateCommand(MangeVacuumPackingMachine, CanMangeVacuumPackingMachine);
            _manageTyphoonPackingMachineCommand = new DelegateCommand(MangeTyphoonPackingMachine, CanMangeTyphoonPackingMachine);
        }

        #region Commands

        /// <summary>
        /// Bound by the view. Its enabled state comes from CanMangeVacuumPackingMachine and is
        /// refreshed when OnNavigatedToView raises CanExecuteChanged.
        /// </summary>
        public ICommand ManageVacuumPackingMachineCommand { get { return _manageVacuumPackingMachineCommand; } }

        /// <summary>
        /// Bound by the view to open the same management popup for the typhoon machine type.
        /// </summary>
        public ICommand ManageTyphoonPackingMachineCommand { get { return _manageTyphoonPackingMachineCommand; } }

        /// <summary>
        /// The availability of set checking, implants and external decontamination follows the
        /// licensed functions in AuthorizationService, not the site settings.
        /// </summary>
        public bool IsEnableSetChecking
        {
            get { return AuthorizationService.HasSetCheckingFunction; }
        }

        /// <summary>
        /// Follows the implant function, which is the same test as IsImplantSetEnabled, so the two
        /// always agree. This class raises no change notice for either property, so a binding sees
        /// the value that was read when it evaluated.
        /// </summary>
        public bool ShowExternalDecontamination
        {
            get { return AuthorizationService.HasImplantFunction; }
        }

        /// <summary>
        /// Returns the same value as ShowExternalDecontamination, so the view can bind its controls
        /// to either name.
        /// </summary>
        public bool IsImplantSetEnabled
        {
            get { return AuthorizationService.HasImplantFunction; }
        }

        /// <summary>
        /// CanExecute for the vacuum command. It takes no parameter because the DelegateCommand is
        /// non-generic, and it depends only on the current user's settings module permission.
        /// </summary>
        private bool CanMangeVacuumPackingMachine()
        {
            // This is a different permission from the SettingsModuleSave value that
            // GetSavePermission returns. Opening the machine popup and saving these settings are
            // therefore checked separately.
            return AuthorizationService.HasPermission(PermissionEnum.SETTINGS_MODULE);
        }

        /// <summary>
        /// Execute handler for the vacuum command. It guards against a direct call and then
        /// navigates the popup region.
        /// </summary>
        private void MangeVacuumPackingMachine()
        {
            // The same permission check as CanExecute is repeated here. A call that bypasses
            // CanExecute then throws instead of opening the popup.
            if (!CanMangeVacuumPackingMachine()) throw new InvalidOperationException();

            // The machine type is passed as the enum name in the navigation query, and the popup
            // view reads it from there.
            NavigateToView("PopupRegion", "PackingMachineManagementView", new UriQuery
            {
                { "MachineType", PackingMachineTypeEnum.VacuumPackMachine.ToString() }
            });
        }

        /// <summary>
        /// Same test as CanMangeVacuumPackingMachine. Each command gets its own CanExecute method,
        /// although both give the same answer.
        /// </summary>
        private bool CanMangeTyphoonPackingMachine()
        {
            // Settings module permission, as for the vacuum command.
            return AuthorizationService.HasPermission(PermissionEnum.SETTINGS_MODULE);
        }

        /// <summary>
        /// Execute handler for the typhoon command. It differs from the vacuum handler only in the
        /// MachineType value it passes.
        /// </summary>
        private void MangeTyphoonPackingMachine()
        {
            // Repeats the permission check so that a direct call without the settings permission
            // throws.
            if (!CanMangeTyphoonPackingMachine()) throw new InvalidOperationException();

            // Opens the same management popup as vacuum packing, but with the typhoon machine
            // type.
            NavigateToView("PopupRegion", "PackingMachineManagementView", new UriQuery
            {
                { "MachineType", PackingMachineTypeEnum.TyphoonPackMachine.ToString() }
            });
        }

        #endregion

        #region View Model Properties

        /// <summary>
        /// Wrapper the view binds to for every individual setting. Replacing it swaps the whole set
        /// of bound values at once.
        /// </summary>
        public SettingsViewModel Setting
        {
            get { return _setting; }
            set
            {
                // This is a reference comparison. The Equals override on SettingsViewModel does
                // not change the != operator, so a new wrapper around a model with the same Id
                // still counts as a change and the view is always notified on reload.
                if (_setting != value)
                {
                    _setting = value;
                    // The property name is taken from the lambda, so renaming Setting keeps the
                    // notification in step with it.
                    RaisePropertyChanged(() => Setting);
                }
            }
        }

        /// <summary>
        /// Label headers listed by the view, already filtered and sorted in InitViewData. It is
        /// null until the first label load completes.
        /// </summary>
        public ObservableCollection<Common.TransferObjects.Report.ReportHeaderDTO> LabelStyles
        {
            get { return _supplementaryLabels; }
            set
            {
                // Reference comparison. Each load assigns a new collection, so the change is
                // raised even when the same labels come back.
                if (_supplementaryLabels != value)
                {
                    _supplementaryLabels = value;
                    RaisePropertyChanged(() => LabelStyles);
                }
            }
        }

        #endregion

        /// <summary>
        /// Add any service calls required to initialise data required by the view here
        /// </summary>
        protected override void InitViewData()
        {
            // The base setup runs first, and then the label fetch is added as an async init
            // action.
            base.InitViewData();

            // The fetch is GetMainLabels, and the lambda receives its result list. The lambda
            // reads _isLongDescription when it runs, not when it is registered.
            AddAsyncInitAction<IList<Common.TransferObjects.Report.ReportHeaderDTO>>(
                _settingsManDataService.GetMainLabels,
                (list) =>
                {
                    // With long descriptions on, every label is offered. Otherwise labels flagged
                    // as long-description are left out. Either way the list is sorted by
                    // FullDescription.
                    if (_isLongDescription)
                    {
                        // Example: labels B (long) and A come back as A then B. LINQ OrderBy is a
                        // stable sort, so two labels with the same FullDescription keep the order
                        // in which the service returned them.
                        LabelStyles = new ObservableCollection<Common.TransferObjects.Report.ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                    }
                    else
                    {
                        // Example: A (long), B and C become B then C. If every label is long, or
                        // the list is empty, the result is an empty collection, not null.
                        LabelStyles = new ObservableCollection<Common.TransferObjects.Report.ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));
                    }
                });
        }

        /// <summary>
        /// Create new instance of <see cref="Model"/> and set it here.
        /// This helper method is for cosmetic purposes only and has been introduced to keep the constructor clean
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // Create new instance of Model
            Model = new SiteSettingsUpdateDTO();
        }

        /// <summary>
        /// Runs on each navigation to the screen. It resets the edit record, refreshes the
        /// long-description flag and re-evaluates command permissions.
        /// </summary>
        public override void OnNavigatedToView(
            NavigationContext navigationContext,
            Action callback)
        {
            // Clear current edit record, forcing a reset...
            Setting = null;
            // The long-description flag is read before the base call runs. This puts it in place
            // before the label list is filtered.
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.ReportLongDescription);
            
            // The base navigation runs after Setting has been cleared and the flag has been read.
            base.OnNavigatedToView(navigationContext, callback);

            // The machine-management commands are re-queried after navigation so their enabled
            // state follows the current permissions.
            _manageTyphoonPackingMachineCommand.RaiseCanExecuteChanged();
            // The order of the two refreshes does not matter, since both query the same
            // permission.
            _manageVacuumPackingMachineCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Override the following method and use this to fetch data required to initialise the view 
        /// for adding a new record
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // The base add step runs before the title is set and before the fetch.
            base.OnNavigateToViewForAdding();

            // The same title is used in add and edit modes.
            Title = "IAP Module Settings";

            // In add mode the settings are fetched for the user's default site location. In edit
            // mode the id passed in is used instead.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest
                {
                    EntityId = AuthorizationService.DefaultSiteLocationId,
                    GroupType = SettingGroupEnum.IapSettings,
                },
                response =>
                {
                    // Model and Setting are replaced together so the wrapper always reads from the
                    // model that will be saved.
                    Model = response.Entity;
                    // Building the wrapper runs its constructor, which throws if a handled boolean
                    // setting has a null value. Model would already have been replaced when that
                    // happens.
                    Setting = new SettingsViewModel(Model);
                });
        }

        /// <summary>
        /// Override the following method and use this to fetch data required to initialise the view 
        /// for editing existing record
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set before the request, so it shows while the settings load.
            Title = "IAP Module Settings";

            // The id from navigation selects the site whose IAP settings are loaded.
            DataService.DispatchRequest<GetSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                new GetSiteSettingsUpdateRequest
                {
                    EntityId = id,
                    GroupType = SettingGroupEnum.IapSettings,
                },
                response =>
                {
                    // The response entity replaces whatever model CreateDefaultModel or an earlier
                    // load left in place.
                    Model = response.Entity;
                    // If the wrapper constructor throws on a null boolean, the callback below is
                    // never reached.
                    Setting = new SettingsViewModel(Model);
                    // The navigation callback is called only after the settings have arrived and
                    // Setting has been built.
                    callback();
                });
        }

        /// <summary>
        /// Override to determine the save permission required for this view model
        /// </summary>
        /// <returns></returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Saving requires the settings-module save permission, which is separate from the
            // permission used to open the machine popups.
            return PermissionEnum.SettingsModuleSave;
        }

        /// <summary>
        /// UpdateBaseModel must run before base.Save. It copies the edited values into the DTO
        /// settings and sets their IsChanged flags, and DispatchSaveRequest relies on those flags
        /// to decide whether there is anything to send.
        /// </summary>
        public override void Save()
        {
            //Update Base Setting
            if (Setting == null) return;
            // UpdateBaseModel works on Setting.Model, which is the same DTO instance as Model
            // after either load path.
            Setting.UpdateBaseModel();

            // Runs only when Setting exists, by which point the DTO already holds the edited
            // values.
            base.Save();
        }

        /// <summary>
        /// onSaved is called only from the response callback. A save with no changes, or one whose
        /// response never arrives, never reaches it.
        /// </summary>
        protected override void DispatchSaveRequest(Action<SiteSettingsUpdateDTO> onSaved)
        {
            // A save request goes out only when at least one setting was marked changed by
            // UpdateBaseModel. Otherwise the user is told nothing changed and onSaved is never
            // called.
            if (Setting.Model.Settings.Any(x => x.IsChanged))
            {
                // Setting.Model is sent whole, including settings whose IsChanged is false. Which
                // of them the server applies is not decided here.
                DataService.DispatchRequest<SaveSiteSettingsUpdateRequest, SiteSettingsUpdateResponse>(
                    new SaveSiteSettingsUpdateRequest { Entity = Setting.Model }, response =>
                    {
                        //Notify anyone who is interested that these settings have changed
                        DataService.Invalidate("SiteSettingsClient");
                        // The entity returned by the server, not the local copy, is handed back as
                        // the saved record.
                        onSaved(response.Entity);
                    });
            }
            else
                RaiseNotificationRequest("Save Settings", "No settings have been changed");
        }

        /// <summary>
        /// Flattens a site's list of settings into one bindable property per setting. The
        /// constructor reads the values out of the DTO, and UpdateBaseModel writes the edited
        /// values back into the same DTO instance that is later saved.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {

            /// <summary>
            /// The DTO passed to the constructor, kept by reference. UpdateBaseModel writes into
            /// its settings, and Model, Equals and GetHashCode read it.
            /// </summary>
            private SiteSettingsUpdateDTO _model;
            /// <summary>
            /// Each bool field below holds one setting's edited value. It starts false and stays
            /// false when the loaded list has no setting with its reference code.
            /// </summary>
            private bool _showPacksInAreaGrid;

            private bool _allowLocateRecord;
            private bool _allowMissingItems;
            private bool _allowLockSetsOrItems;
            private bool _allowUnlockSetsOrItems;
            private bool _allowTemporaryPriorities;
            private bool _allowPermanentPriorities;
            private bool _allowRemovePriorities;
            private bool _allowNonConformance;
            private bool _showImageAndDocumentAssist;
            private bool _showTheatreGroupSummary;

            private bool _allowSendMessage;
            private bool _allowCommentEditing;

            private bool _showProductionStatistics;
            private bool _processSupplementaries;
            private bool _processWorkOrders;
            private bool _showRecordBatchIssue;

            private bool _allowAdHocSetChecking;

            /// <summary>
            /// Backs AllowRejectToWash and is written back under the IAPAllowRejectToWash code. The
            /// field, property and code names differ here.
            /// </summary>
            private bool _iAPAllowRejectToWash;
            /// <summary>
            /// Backs IAPCheckTheatreStockGroup.
            /// </summary>
            private bool _checkTheatreStockGroup;
            /// <summary>
            /// Backs AllowSoftPacks, which is loaded and saved under the IAPAllowSoftPacks code.
            /// </summary>
            private bool _allowSoftPacks;

            /// <summary>
            /// Backs IAPAllowInspection, which is loaded and saved under the IAPAllowInspection
            /// code.
            /// </summary>
            private bool _allowInspection;
            /// <summary>
            /// Backs IAPAllowPackExtraProcess.
            /// </summary>
            private bool _allowPackExtraProcess;
            /// <summary>
            /// Backs IAPAllowExternalDecon.
            /// </summary>
            private bool _allowExternalDecon;
            private bool _allowMultiLabelPrint;
            /// <summary>
            /// Backs ReprintClassicScreen. Its setter and the picture setter keep this field and
            /// _reprintPictureScreen from both being true.
            /// </summary>
            private bool _reprintClassicScreen;
            private bool _reprintPictureScreen;
            private bool _printAdhocCheckList;
            private bool _printAdhocLabels;
            private bool _allowTagLabelPrint;

            //Vacuum Pack
            private bool _allowVacuumPacking;
            /// <summary>
            /// These backing fields are what UpdateBaseModel writes back. A new setting needs a
            /// field, a property, a constructor case and an UpdateBaseModel case, or its edits are
            /// never saved.
            /// </summary>
            private bool _scanOpensVacuumPacking;
            /// <summary>
            /// Backs VacuumPackingRecordMachine. No cross-field rule applies to it.
            /// </summary>
            private bool _vacuumPackingRecordMachine;
            private bool _enableWetPacking;
            /// <summary>
            /// Days part of the wet-packing duration. It is filled only when the stored duration is
            /// positive.
            /// </summary>
            private int? _wetPackingDays;
            /// <summary>
            /// Hours part. On load it is always 0 to 23, but the user may enter more.
            /// </summary>
            private int? _wetPackingHours;
            /// <summary>
            /// Holds the stored wet-packing hours exactly as loaded, including null, zero or
            /// negative values, which the day and hour fields cannot represent.
            /// </summary>
            private int? _wetPackingOriginalValue;

            //Tyhpoon Pack
            private bool _allowTyphoonPacking;
            /// <summary>
            /// Backs ScanOpensTyphoonPacking. Its setter and the vacuum one keep the two from both
            /// being true.
            /// </summary>
            private bool _scanOpensTyphoonPacking;
            private bool _typhoonPackingRecordMachine;
            /// <summary>
            /// Nullable, so a missing stored number loads as null and, if left empty, saves no new
            /// value.
            /// </summary>
            private long? _typhoonPackingDays;

            private bool _acceptFromDirtyArea;

            private bool _allowSessionUser;
            private bool _allowSetChecking;

            private bool _touchScreenChecklist;
            private bool _setCheckingMultiImage;
            private bool _checklistShowHeader;
            private bool _checklistEnableByWorkstation;

            //PackTimer
            private bool _allowPackTimer;
            /// <summary>
            /// The pack timer flags are independent. No setter here ties them to AllowPackTimer or
            /// to each other.
            /// </summary>
            private bool _packTimerAutomatic;
            private bool _packTimerManual;
            private bool _packTimerTraySet;
            private bool _packTimerSoftPack;
            private bool _packTimerInstrumentPack;
            private bool _packTimerWardPack;
            private bool _packTimerSingle;
            private bool _packTimerScope;
            private bool _packTimerLimitedUseItem;
            private bool _packTimerImplantSet;

            //Lot Number
            private bool _incrementLotNumber;
            /// <summary>
            /// The three lot-number flags are independent here, and nothing stops more than one of
            /// them being true.
            /// </summary>
            private bool _useSameLotNumber;
            private bool _askForLotNumberChoice;

            /// <summary>
            /// Label count held as a long. It stays 0 when no MultiLabelMaximumLabels setting is
            /// loaded.
            /// </summary>
            private long _maximumLabels;
            private bool _multiLabelIncludeChecklist;

            private bool _washerInformationUnavailable;
            /// <summary>
            /// Text value of the default label setting. It may be null, and null is written back as
            /// null.
            /// </summary>
            private string _defaultLabel;

            private bool _disableBatchingOfNvalneNixables;

            /// <summary>
            /// Checklist reprint flag. Its setter clears _iAPReprintChecklistDisableForSingleItems
            /// when it turns false.
            /// </summary>
            private bool _iAPReprintChecklist;
            private bool _iAPReprintTrayFlyerSheet;
            private bool _iAPReprintMainLabel;
            private bool _iAPReprintSecondaryLabel;
            private bool _iAPReprintHeavyLabel;
            private bool _iAPReprintPriorityLabel;
            private bool _iAPReprintFreeFormatLabel;
            private bool _iAPReprintMissingLabel;
            private bool _iAPReprintItemActionLabel;
            /// <summary>
            /// Cleared by the IAPReprintChecklist setter when checklist reprint is turned off, and
            /// otherwise set only through its own property.
            /// </summary>
            private bool _iAPReprintChecklistDisableForSingleItems;
            private bool _recordPrinting;
            /// <summary>
            /// Backs AllowBackgroundPrinting under the IAPAllowBackgroundPrinting code.
            /// </summary>
            private bool _allowBackgroundPrinting;

            /// <summary>
            /// The model passed in is kept by reference, not copied, so UpdateBaseModel edits the
            /// same settings objects the caller holds.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // Stored first, because the loop below and every later call read their settings
                // from this DTO.
                _model = model;

                #region INITIALIZE SETTING PROPERTIES
                // Each setting in the model is matched to a property by its reference code. Codes
                // with no case are ignored, and a code that appears twice ends up with the later
                // value. Boolean cases read BooleanValue.Value, which throws if that setting's
                // boolean is null.
                foreach (var setting in model.Settings)
                {
                    // The properties are assigned through their setters, which raise
                    // PropertyChanged. Nothing is bound yet at this point, so the only side
                    // effects are the cross-field rules in the reprint and scan-opens setters.
                    var value = setting.SettingDefinition.ReferenceCode;
                    // The reference code picks the property. Where setters have side effects, the
                    // order of settings in the list decides the outcome, as the affected cases
                    // show.
                    switch (value)
                    {
                        case SettingEnum.AllowLocateRecord:
                            // Each boolean case goes through the property setter. For the plain
                            // flags, loading therefore only stores the value, and the setter's
                            // guard skips the notice when the value is false.
                            AllowLocateRecord = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowLockSetsOrItems:
                            AllowLockSetsOrItems = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowUnlockSetsOrItems:
                            AllowUnlockSetsOrItems = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowTemporaryPriorities:
                            AllowTemporaryPriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowPermanentPriorities:
                            AllowPermanentPriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowRemovePriorities:
                            AllowRemovePriorities = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowMissingItems:
                            AllowMissingItems = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowNonConformance:
                            AllowNonConformance = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowSendMessage:
                            AllowSendMessage = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowCommentEditing:
                            AllowCommentEditing = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowSetChecking:
                            // AllowSetChecking is loaded and saved whatever IsEnableSetChecking
                            // reports. The licence check affects only the outer view model.
                            AllowSetChecking = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPAllowPackExtraProcess:
                            IAPAllowPackExtraProcess = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPAllowExternalDecon:
                            // Loaded whatever ShowExternalDecontamination reports on the outer
                            // view model.
                            IAPAllowExternalDecon = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ProcessSupplementaries:
                            ProcessSupplementaries = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ProcessWorkOrders:
                            ProcessWorkOrders = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ShowImageAndDocumentAssist:
                            ShowImageAndDocumentAssist = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ShowProductionStatistics:
                            ShowProductionStatistics = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ShowTheatreGroupSummary:
                            ShowTheatreGroupSummary = setting.BooleanValue.Value;
                            break;
                        
                        case SettingEnum.ShowRecordBatchIssue:
                            ShowRecordBatchIssue = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PrintAdhocCheckList:
                            PrintAdhocCheckList = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PrintAdhocLabels:
                            PrintAdhocLabels = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AcceptFromDirtyArea:
                            AcceptFromDirtyArea = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.TouchScreenChecklist:
                            TouchScreenChecklist = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.SetCheckingMultiImage:
                            SetCheckingMultiImage = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ChecklistShowHeader:
                            ChecklistShowHeader = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ChecklistEnableByWorkstation:
                            ChecklistEnableByWorkstation = setting.BooleanValue.Value;
                            break;
                        
                        case SettingEnum.IAPAllowSoftPacks:
                            // The code and property names differ here: IAPAllowSoftPacks maps to
                            // AllowSoftPacks.
                            AllowSoftPacks = setting.BooleanValue.Value;
                            break;
                        
                        case SettingEnum.AllowSessionUser:
                            AllowSessionUser = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.IAPAllowBackgroundPrinting:
                            // IAPAllowBackgroundPrinting maps to AllowBackgroundPrinting.
                            AllowBackgroundPrinting = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.AllowVacuumPacking:
                            AllowVacuumPacking = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.ScanOpensVacuumPacking:
                            // Example: both scan-opens settings are stored true and vacuum comes
                            // first. Vacuum loads true, then typhoon loads true and its setter
                            // clears vacuum. On save, vacuum is written false and flagged as
                            // changed.
                            ScanOpensVacuumPacking = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.VacuumPackingRecordMachine:
                            VacuumPackingRecordMachine = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.EnableWetPacking:
                            EnableWetPacking = setting.BooleanValue.Value;
                            break;

                        // The wet-packing duration is stored as one number of hours but edited as
                        // days plus hours. The raw value is kept in _wetPackingOriginalValue so
                        // that UpdateBaseModel can tell whether the user changed it.
                        case SettingEnum.WetPackingDuration:
                            // The cast to int drops any fractional part of the stored number.
                            _wetPackingOriginalValue = setting.NumberValue != null ? (int)setting.NumberValue : (int?)null;
                            // Days and hours are filled only for a positive duration. For null,
                            // zero or a negative value both fields stay null, and on save they
                            // combine back to null.
                            if (setting.NumberValue != null && setting.NumberValue > 0)
                            {
                                // Example: 53 hours gives 53 / 24 = 2 days and 53 % 24 = 5 hours.
                                WetPackingDays = (int)setting.NumberValue / 24;
                                // Example: 24 gives 1 day and 0 hours, which saves back as 24 and
                                // so is not flagged. A stored 53.7 loads as 2 days and 5 hours
                                // with original 53. Saving unchanged gives 53, which equals the
                                // original, so the fraction stays in the stored setting.
                                WetPackingHours = (int)setting.NumberValue % 24;
                            }
                            // Example: a stored 0 loads as empty fields with original 0. If the
                            // fields are left empty, saving gives null, which differs from 0, so
                            // the setting is written null and flagged.
                            break;

                        case SettingEnum.AllowTyphoonPacking:
                            AllowTyphoonPacking = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.ScanOpensTyphoonPacking:
                            // When vacuum scan-opens was already loaded true, loading true here
                            // clears it.
                            ScanOpensTyphoonPacking = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.TyphoonPackingRecordMachine:
                            TyphoonPackingRecordMachine = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.TyphoonPackingDays:
                            // A missing number stays null here. This differs from wet packing,
                            // which is split into days and hours.
                            TyphoonPackingDays = setting.NumberValue != null ? (long)setting.NumberValue : (long?)null;
                            // Example: a stored 2.5 loads as 2. On save, CheckNullableNumeric
                            // compares 2 with 2.5, so 2 is written and flagged even if the user
                            // changed nothing.
                            break;

                        //Pack Timer
                        case SettingEnum.AllowPackTimer:
                            // The pack timer cases only store values and have no cross-field
                            // rules.
                            AllowPackTimer = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerAutomatic:
                            PackTimerAutomatic = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerManual:
                            PackTimerManual = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerTraySet:
                            PackTimerTraySet = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerSoftPack:
                            PackTimerSoftPack = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerInstrumentPack:
                            PackTimerInstrumentPack = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerWardPack:
                            PackTimerWardPack = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerSingle:
                            PackTimerSingle = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerScope:
                            PackTimerScope = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerLimitedUseItem:
                            PackTimerLimitedUseItem = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.PackTimerImplantSet:
                            PackTimerImplantSet = setting.BooleanValue.Value;
                            break;

                        //MultiLabel
                        case SettingEnum.AllowMultiLabelPrint:
                            AllowMultiLabelPrint = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AllowTagLabelPrint:
                            AllowTagLabelPrint = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.MultiLabelMaximumLabels:
                            // This requires the number to be present, because .Value throws on
                            // null. The cast to long truncates any fraction.
                            MaximumLabels = (long)setting.NumberValue.Value;
                            // If no MultiLabelMaximumLabels setting exists, MaximumLabels stays 0
                            // and no setting receives it on save.
                            break;
                        case SettingEnum.MultiLabelIncludeChecklist:
                            MultiLabelIncludeChecklist = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.WasherInformationUnavailable:
                            WasherInformationUnavailable = setting.BooleanValue.Value;
                            break;

                        //Lot Number
                        case SettingEnum.IncrementLotNumber:
                            IncrementLotNumber = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.UseSameLotNumber:
                            UseSameLotNumber = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.AskForLotNumberChoice:
                            AskForLotNumberChoice = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.IAPDefaultLabel:
                            // Text settings are copied as they are, null included.
                            DefaultLabel = setting.TextValue;
                            break;
                        case SettingEnum.IAPAllowInspection:
                            // IAPAllowInspection maps to the _allowInspection field.
                            IAPAllowInspection = setting.BooleanValue.Value;
                            break;
                        
                        case SettingEnum.AllowAdHocSetChecking:
                            AllowAdHocSetChecking = setting.BooleanValue.Value;
                            break;

                        case SettingEnum.DisableBatchingOfNvalneNixables:
                            DisableBatchingOfNvalneNixables = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintChecklist:
                            // Loading true stores the value. Loading false onto the default false
                            // is a no-op, so this case never clears the disable flag during
                            // loading.
                            IAPReprintChecklist = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintTrayFlyerSheet:
                            IAPReprintTrayFlyerSheet = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintMainLabel:
                            IAPReprintMainLabel = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintSecondaryLabel:
                            IAPReprintSecondaryLabel = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintHeavyLabel:
                            IAPReprintHeavyLabel = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintFreeFormatLabel:
                            IAPReprintFreeFormatLabel = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintMissingLabel:
                            IAPReprintMissingLabel = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintItemActionLabel:
                            IAPReprintItemActionLabel = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintPriorityLabel:
                            IAPReprintPriorityLabel = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ReprintClassicScreen:
                            // Example: classic and picture are both stored true, with classic
                            // first. Classic loads true, then the picture setter clears it, and on
                            // save classic is written false and flagged.
                            ReprintClassicScreen = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.ReprintPictureScreen:
                            // If picture comes first in the list, the roles swap: classic loads
                            // last, wins, and clears picture.
                            ReprintPictureScreen = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPReprintChecklistDisableForSingleItems:
                            // Loaded as stored even when checklist reprint is false, because the
                            // checklist setter clears this flag only when its own value changes.
                            IAPReprintChecklistDisableForSingleItems = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPAllowRejectToWash:
                            // IAPAllowRejectToWash maps to AllowRejectToWash.
                            AllowRejectToWash = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPCheckTheatreStockGroup:
                            IAPCheckTheatreStockGroup = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPRecordPrinting:
                            // IAPRecordPrinting maps to RecordPrinting.
                            RecordPrinting = setting.BooleanValue.Value;
                            break;
                        case SettingEnum.IAPShowPacksInAreaGrid:
                            // IAPShowPacksInAreaGrid maps to ShowPacksInAreaGrid. A code with no
                            // case falls out of the switch with no effect.
                            ShowPacksInAreaGrid = setting.BooleanValue.Value;
                            break;
                    }
                }
                #endregion
            }

            /// <summary>
            /// Update un-mapped properties like checks and lot number
            /// </summary>
            public void UpdateBaseModel()
            {
                // Copies each edited field into its matching setting through the Check helpers.
                // Each helper writes the value and sets IsChanged only when the value differs, so
                // untouched settings keep IsChanged as loaded. Reference codes with no case here
                // are left untouched.
                foreach (var setting in _model.Settings)
                {
                    // Same reference-code lookup as the constructor, so a code handled in one
                    // switch needs a matching case in the other.
                    var value = setting.SettingDefinition.ReferenceCode;
                    // Backing fields are read directly, so no setter side effects run during the
                    // write-back.
                    switch (value)
                    {
                        case SettingEnum.AllowLocateRecord:
                            // CheckBool compares the field with the setting's current
                            // BooleanValue. Example: loaded true, user unticks it, the field is
                            // false and differs, so the setting is written false and flagged.
                            CheckBool(setting, _allowLocateRecord);
                            break;
                        case SettingEnum.AllowLockSetsOrItems:
                            CheckBool(setting, _allowLockSetsOrItems);
                            break;
                        case SettingEnum.AllowUnlockSetsOrItems:
                            CheckBool(setting, _allowUnlockSetsOrItems);
                            break;
                        case SettingEnum.AllowTemporaryPriorities:
                            CheckBool(setting, _allowTemporaryPriorities);
                            break;
                        case SettingEnum.AllowPermanentPriorities:
                            CheckBool(setting, _allowPermanentPriorities);
                            break;
                        case SettingEnum.AllowRemovePriorities:
                            CheckBool(setting, _allowRemovePriorities);
                            break;
                        case SettingEnum.AllowMissingItems:
                            CheckBool(setting, _allowMissingItems);
                            break;
                        case SettingEnum.AllowNonConformance:
                            CheckBool(setting, _allowNonConformance);
                            break;
                        case SettingEnum.AllowSendMessage:
                            CheckBool(setting, _allowSendMessage);
                            break;
                        case SettingEnum.AllowCommentEditing:
                            CheckBool(setting, _allowCommentEditing);
                            break;
                        case SettingEnum.AllowSetChecking:
                            CheckBool(setting, _allowSetChecking);
                            break;
                        case SettingEnum.IAPAllowPackExtraProcess:
                            // IAPAllowPackExtraProcess is saved from _allowPackExtraProcess.
                            CheckBool(setting, _allowPackExtraProcess);
                            break;
                        case SettingEnum.IAPAllowExternalDecon:
                            CheckBool(setting, _allowExternalDecon);
                            break;
                        case SettingEnum.ProcessSupplementaries:
                            CheckBool(setting, _processSupplementaries);
                            break;
                        case SettingEnum.ProcessWorkOrders:
                            CheckBool(setting, _processWorkOrders);
                            break;
                        case SettingEnum.ShowImageAndDocumentAssist:
                            CheckBool(setting, _showImageAndDocumentAssist);
                            break;
                        case SettingEnum.ShowProductionStatistics:
                            CheckBool(setting, _showProductionStatistics);
                            break;
                        case SettingEnum.ShowTheatreGroupSummary:
                            CheckBool(setting, _showTheatreGroupSummary);
                            break;
                        
                        case SettingEnum.ShowRecordBatchIssue:
                            CheckBool(setting, _showRecordBatchIssue);
                            break;
                        case SettingEnum.PrintAdhocCheckList:
                            CheckBool(setting, _printAdhocCheckList);
                            break;
                        case SettingEnum.PrintAdhocLabels:
                            CheckBool(setting, _printAdhocLabels);
                            break;
                        case SettingEnum.AcceptFromDirtyArea:
                            CheckBool(setting, _acceptFromDirtyArea);
                            break;
                        case SettingEnum.TouchScreenChecklist:
                            CheckBool(setting, _touchScreenChecklist);
                            break;
                        case SettingEnum.SetCheckingMultiImage:
                            CheckBool(setting, _setCheckingMultiImage);
                            break;
                        case SettingEnum.ChecklistShowHeader:
                            CheckBool(setting, _checklistShowHeader);
                            break;
                        case SettingEnum.ChecklistEnableByWorkstation:
                            CheckBool(setting, _checklistEnableByWorkstation);
                            break;
                        case SettingEnum.IAPAllowSoftPacks:
                            CheckBool(setting, _allowSoftPacks);
                            break;
                        
                        case SettingEnum.AllowSessionUser:
                            CheckBool(setting, _allowSessionUser);
                            break;

                        case SettingEnum.IAPAllowBackgroundPrinting:
                            CheckBool(setting, _allowBackgroundPrinting);
                            break;

                        
                        case SettingEnum.AllowVacuumPacking:
                            CheckBool(setting, _allowVacuumPacking);
                            break;

                        case SettingEnum.ScanOpensVacuumPacking:
                            CheckBool(setting, _scanOpensVacuumPacking);
                            break;

                        case SettingEnum.VacuumPackingRecordMachine:
                            CheckBool(setting, _vacuumPackingRecordMachine);
                            break;

                        case SettingEnum.EnableWetPacking:
                            CheckBool(setting, _enableWetPacking);
                            break;

                        case SettingEnum.WetPackingDuration:
                            // Example: a stored 53 loads as 2 and 5. If the user changes the hours
                            // to 6, the total is 54, which differs from 53, so 54 is written and
                            // flagged.
                            CheckNumericForVacuumPack(setting, _wetPackingOriginalValue, _wetPackingDays, _wetPackingHours);
                            break;

                        case SettingEnum.AllowTyphoonPacking:
                            CheckBool(setting, _allowTyphoonPacking);
                            break;

                        case SettingEnum.ScanOpensTyphoonPacking:
                            CheckBool(setting, _scanOpensTyphoonPacking);
                            break;

                        case SettingEnum.TyphoonPackingRecordMachine:
                            CheckBool(setting, _typhoonPackingRecordMachine);
                            break;

                        case SettingEnum.TyphoonPackingDays:
                            // Example: loaded 3 and cleared by the user to null, so the setting is
                            // written null and flagged.
                            CheckNullableNumeric(setting, _typhoonPackingDays);
                            break;

                        
                        
                        
                        
                        //Pack Timer
                        
                        case SettingEnum.AllowPackTimer:
                            CheckBool(setting, _allowPackTimer);
                            break;
                        case SettingEnum.PackTimerManual:
                            // Manual comes before Automatic here, the reverse of the constructor.
                            // Each case is independent, so the order has no effect.
                            CheckBool(setting, _packTimerManual);
                            break;
                        case SettingEnum.PackTimerAutomatic:
                            CheckBool(setting, _packTimerAutomatic);
                            break;
                        case SettingEnum.PackTimerTraySet:
                            CheckBool(setting, _packTimerTraySet);
                            break;
                        case SettingEnum.PackTimerSoftPack:
                            CheckBool(setting, _packTimerSoftPack);
                            break;
                        case SettingEnum.PackTimerInstrumentPack:
                            CheckBool(setting, _packTimerInstrumentPack);
                            break;
                        case SettingEnum.PackTimerWardPack:
                            CheckBool(setting, _packTimerWardPack);
                            break;
                        case SettingEnum.PackTimerSingle:
                            CheckBool(setting, _packTimerSingle);
                            break;
                        case SettingEnum.PackTimerScope:
                            CheckBool(setting, _packTimerScope);
                            break;
                        case SettingEnum.PackTimerLimitedUseItem:
                            CheckBool(setting, _packTimerLimitedUseItem);
                            break;
                        case SettingEnum.PackTimerImplantSet:
                            CheckBool(setting, _packTimerImplantSet);
                            break;
                        
                        //MultiLabel
                        case SettingEnum.AllowMultiLabelPrint:
                            CheckBool(setting, _allowMultiLabelPrint);
                            break;
                        case SettingEnum.AllowTagLabelPrint:
                            CheckBool(setting, _allowTagLabelPrint);
                            break;
                        case SettingEnum.MultiLabelMaximumLabels:
                            // The long is widened to double for the compare and the write. Counts
                            // up to 2^53 convert exactly.
                            CheckNumeric(setting, _maximumLabels);
                            break;
                        case SettingEnum.MultiLabelIncludeChecklist:
                            CheckBool(setting, _multiLabelIncludeChecklist);
                            break;

                        case SettingEnum.WasherInformationUnavailable:
                            CheckBool(setting, _washerInformationUnavailable);
                            break;

                        case SettingEnum.IncrementLotNumber:
                            CheckBool(setting, _incrementLotNumber);
                            break;

                        case SettingEnum.UseSameLotNumber:
                            CheckBool(setting, _useSameLotNumber);
                            break;

                        case SettingEnum.AskForLotNumberChoice:
                            CheckBool(setting, _askForLotNumberChoice);
                            break;
                        case SettingEnum.IAPDefaultLabel:
                            // If the field still holds the loaded string, it compares equal and
                            // nothing is flagged.
                            CheckString(setting, _defaultLabel);
                            break;
                        case SettingEnum.IAPAllowInspection:
                            CheckBool(setting, _allowInspection);
                            break;
                       
                        
                        case SettingEnum.AllowAdHocSetChecking:
                            CheckBool(setting, _allowAdHocSetChecking);
                            break;

                        case SettingEnum.DisableBatchingOfNvalneNixables:
                            CheckBool(setting, _disableBatchingOfNvalneNixables);
                            break;
                        case SettingEnum.IAPReprintChecklist:
                            // Both checklist fields are read as they stand after editing, so a
                            // disable flag cleared by the checklist setter is saved as false.
                            CheckBool(setting, _iAPReprintChecklist);
                            break;
                        case SettingEnum.IAPReprintTrayFlyerSheet:
                            CheckBool(setting, _iAPReprintTrayFlyerSheet);
                            break;
                        case SettingEnum.IAPReprintMainLabel:
                            CheckBool(setting, _iAPReprintMainLabel);
                            break;
                        case SettingEnum.IAPReprintSecondaryLabel:
                            CheckBool(setting, _iAPReprintSecondaryLabel);
                            break;
                        case SettingEnum.IAPReprintHeavyLabel:
                            CheckBool(setting, _iAPReprintHeavyLabel);
                            break;
                        case SettingEnum.IAPReprintFreeFormatLabel:
                            CheckBool(setting, _iAPReprintFreeFormatLabel);
                            break;
                        case SettingEnum.IAPReprintPriorityLabel:
                            CheckBool(setting, _iAPReprintPriorityLabel);
                            break;
                        case SettingEnum.IAPReprintMissingLabel:
                            CheckBool(setting, _iAPReprintMissingLabel);
                            break;
                        case SettingEnum.IAPReprintItemActionLabel:
                            CheckBool(setting, _iAPReprintItemActionLabel);
                            break;
                        case SettingEnum.ReprintClassicScreen:
                            // Classic and picture are written from their fields as they are. The
                            // setters have already kept them from both being true.
                            CheckBool(setting, _reprintClassicScreen);
                            break;
                        case SettingEnum.ReprintPictureScreen:
                            CheckBool(setting, _reprintPictureScreen);
                            break;
                        case SettingEnum.IAPReprintChecklistDisableForSingleItems:
                            CheckBool(setting, _iAPReprintChecklistDisableForSingleItems);
                            break;
                        case SettingEnum.IAPAllowRejectToWash:
                            CheckBool(setting, _iAPAllowRejectToWash);
                            break;
                        case SettingEnum.IAPCheckTheatreStockGroup:
                            CheckBool(setting, _checkTheatreStockGroup);
                            break;
                        case SettingEnum.IAPRecordPrinting:
                            CheckBool(setting, _recordPrinting);
                            break;
                        case SettingEnum.IAPShowPacksInAreaGrid:
                            // Unlisted codes are skipped. The helpers only ever set IsChanged to
                            // true and never back to false, so a flag set by an earlier call
                            // survives a later call with no edits.
                            CheckBool(setting, _showPacksInAreaGrid);
                            break;
                    }
                }
            }

            /// <summary>
            /// Every property below follows the same pattern. The setter stores the value only on a
            /// real change and raises PropertyChanged for itself.
            /// </summary>
            public bool ShowPacksInAreaGrid
            {
                get { return _showPacksInAreaGrid; }
                set
                {
                    // The guard also makes the constructor's setter calls cheap: loading false
                    // onto a field that is already false does nothing.
                    if (_showPacksInAreaGrid != value)
                    {
                        _showPacksInAreaGrid = value;
                        RaisePropertyChanged(() => ShowPacksInAreaGrid);
                    }
                }
            }
            public bool AllowLocateRecord
            {
                get { return _allowLocateRecord; }
                set
                {
                    if (_allowLocateRecord != value)
                    {
                        _allowLocateRecord = value;
                        RaisePropertyChanged(() => AllowLocateRecord);
                    }
                }
            }

            public bool AllowLockSetsOrItems
            {
                get { return _allowLockSetsOrItems; }
                set
                {
                    if (_allowLockSetsOrItems != value)
                    {
                        _allowLockSetsOrItems = value;
                        RaisePropertyChanged(() => AllowLockSetsOrItems);
                    }
                }
            }

            public bool AllowUnlockSetsOrItems
            {
                get { return _allowUnlockSetsOrItems; }
                set
                {
                    if (_allowUnlockSetsOrItems != value)
                    {
                        _allowUnlockSetsOrItems = value;
                        RaisePropertyChanged(() => AllowUnlockSetsOrItems);
                    }
                }
            }

            public bool AllowTemporaryPriorities
            {
                get { return _allowTemporaryPriorities; }
                set
                {
                    if (_allowTemporaryPriorities != value)
                    {
                        _allowTemporaryPriorities = value;
                        RaisePropertyChanged(() => AllowTemporaryPriorities);
                    }
                }
            }

            public bool AllowPermanentPriorities
            {
                get { return _allowPermanentPriorities; }
                set
                {
                    if (_allowPermanentPriorities != value)
                    {
                        _allowPermanentPriorities = value;
                        RaisePropertyChanged(() => AllowPermanentPriorities);
                    }
                }
            }

            public bool AllowRemovePriorities
            {
                get { return _allowRemovePriorities; }
                set
                {
                    if (_allowRemovePriorities != value)
                    {
                        _allowRemovePriorities = value;
                        RaisePropertyChanged(() => AllowRemovePriorities);
                    }
                }
            }

            public bool AllowMissingItems
            {
                get { return _allowMissingItems; }
                set
                {
                    if (_allowMissingItems != value)
                    {
                        _allowMissingItems = value;
                        RaisePropertyChanged(() => AllowMissingItems);
                    }
                }
            }

            public bool AllowNonConformance
            {
                get { return _allowNonConformance; }
                set
                {
                    if (_allowNonConformance != value)
                    {
                        _allowNonConformance = value;
                        RaisePropertyChanged(() => AllowNonConformance);
                    }
                }
            }

            public bool AllowSendMessage
            {
                get { return _allowSendMessage; }
                set
                {
                    if (_allowSendMessage != value)
                    {
                        _allowSendMessage = value;
                        RaisePropertyChanged(() => AllowSendMessage);
                    }
                }
            }

            public bool AllowCommentEditing
            {
                get { return _allowCommentEditing; }
                set
                {
                    if (_allowCommentEditing != value)
                    {
                        _allowCommentEditing = value;
                        RaisePropertyChanged(() => AllowCommentEditing);
                    }
                }
            }

            public bool AllowSetChecking
            {
                get { return _allowSetChecking; }
                set
                {
                    if (_allowSetChecking != value)
                    {
                        _allowSetChecking = value;
                        RaisePropertyChanged(() => AllowSetChecking);
                    }
                }
            }

            /// <summary>
            /// The property name carries the IAP prefix, but its field does not.
            /// </summary>
            public bool IAPAllowPackExtraProcess
            {
                get { return _allowPackExtraProcess; }
                set
                {
                    if (_allowPackExtraProcess != value)
                    {
                        _allowPackExtraProcess = value;
                        RaisePropertyChanged(() => IAPAllowPackExtraProcess);
                    }
                }
            }

            public bool IAPAllowExternalDecon
            {
                get { return _allowExternalDecon; }
                set
                {
                    if (_allowExternalDecon != value)
                    {
                        _allowExternalDecon = value;
                        RaisePropertyChanged(() => IAPAllowExternalDecon);
                    }
                }
            }

            public bool ProcessSupplementaries
            {
                get { return _processSupplementaries; }
                set
                {
                    if (_processSupplementaries != value)
                    {
                        _processSupplementaries = value;
                        RaisePropertyChanged(() => ProcessSupplementaries);
                    }
                }
            }

            public bool ProcessWorkOrders
            {
                get { return _processWorkOrders; }
                set
                {
                    if (_processWorkOrders != value)
                    {
                        _processWorkOrders = value;
                        RaisePropertyChanged(() => ProcessWorkOrders);
                    }
                }
            }

            public bool ShowImageAndDocumentAssist
            {
                get { return _showImageAndDocumentAssist; }
                set
                {
                    if (_showImageAndDocumentAssist != value)
                    {
                        _showImageAndDocumentAssist = value;
                        RaisePropertyChanged(() => ShowImageAndDocumentAssist);
                    }
                }
            }

            public bool ShowProductionStatistics
            {
                get { return _showProductionStatistics; }
                set
                {
                    if (_showProductionStatistics != value)
                    {
                        _showProductionStatistics = value;
                        RaisePropertyChanged(() => ShowProductionStatistics);
                    }
                }
            }

            public bool ShowTheatreGroupSummary
            {
                get { return _showTheatreGroupSummary; }
                set
                {
                    if (_showTheatreGroupSummary != value)
                    {
                        _showTheatreGroupSummary = value;
                        RaisePropertyChanged(() => ShowTheatreGroupSummary);
                    }
                }
            }

            public bool ShowRecordBatchIssue
            {
                get { return _showRecordBatchIssue; }
                set
                {
                    if (_showRecordBatchIssue != value)
                    {
                        _showRecordBatchIssue = value;
                        RaisePropertyChanged(() => ShowRecordBatchIssue);
                    }
                }
            }

            public bool PrintAdhocCheckList
            {
                get { return _printAdhocCheckList; }
                set
                {
                    if (_printAdhocCheckList != value)
                    {
                        _printAdhocCheckList = value;
                        RaisePropertyChanged(() => PrintAdhocCheckList);
                    }
                }
            }

            public bool PrintAdhocLabels
            {
                get { return _printAdhocLabels; }
                set
                {
                    if (_printAdhocLabels != value)
                    {
                        _printAdhocLabels = value;
                        RaisePropertyChanged(() => PrintAdhocLabels);
                    }
                }
            }

            public bool AcceptFromDirtyArea
            {
                get { return _acceptFromDirtyArea; }
                set
                {
                    if (_acceptFromDirtyArea != value)
                    {
                        _acceptFromDirtyArea = value;
                        RaisePropertyChanged(() => AcceptFromDirtyArea);
                    }
                }
            }

            public bool TouchScreenChecklist
            {
                get { return _touchScreenChecklist; }
                set
                {
                    if (_touchScreenChecklist != value)
                    {
                        _touchScreenChecklist = value;
                        RaisePropertyChanged(() => TouchScreenChecklist);
                    }
                }
            }

            public bool SetCheckingMultiImage
            {
                get { return _setCheckingMultiImage; }
                set
                {
                    if (_setCheckingMultiImage != value)
                    {
                        _setCheckingMultiImage = value;
                        RaisePropertyChanged(() => SetCheckingMultiImage);
                    }
                }
            }

            public bool ChecklistShowHeader
            {
                get { return _checklistShowHeader; }
                set
                {
                    if (_checklistShowHeader != value)
                    {
                        _checklistShowHeader = value;
                        RaisePropertyChanged(() => ChecklistShowHeader);
                    }
                }
            }

            public bool ChecklistEnableByWorkstation
            {
                get { return _checklistEnableByWorkstation; }
                set
                {
                    if (_checklistEnableByWorkstation != value)
                    {
                        _checklistEnableByWorkstation = value;
                        RaisePropertyChanged(() => ChecklistEnableByWorkstation);
                    }
                }
            }

            /// <summary>
            /// Backs the IAPAllowSoftPacks setting.
            /// </summary>
            public bool AllowSoftPacks
            {
                get { return _allowSoftPacks; }
                set
                {
                    if (_allowSoftPacks != value)
                    {
                        _allowSoftPacks = value;
                        RaisePropertyChanged(() => AllowSoftPacks);
                    }
                }
            }

            /// <summary>
            /// Backs the IAPAllowInspection setting through _allowInspection.
            /// </summary>
            public bool IAPAllowInspection
            {
                get { return _allowInspection; }
                set
                {
                    if (_allowInspection != value)
                    {
                        _allowInspection = value;
                        RaisePropertyChanged(() => IAPAllowInspection);
                    }
                }
            }

            public bool AllowSessionUser
            {
                get { return _allowSessionUser; }
                set
                {
                    if (_allowSessionUser != value)
                    {
                        _allowSessionUser = value;
                        RaisePropertyChanged(() => AllowSessionUser);
                    }
                }
            }

            public bool AllowAdHocSetChecking
            {
                get { return _allowAdHocSetChecking; }
                set
                {
                    if (_allowAdHocSetChecking != value)
                    {
                        _allowAdHocSetChecking = value;
                        RaisePropertyChanged(() => AllowAdHocSetChecking);
                    }
                }
            }

            public bool AllowBackgroundPrinting
            {
                get { return _allowBackgroundPrinting; }
                set
                {
                    if (_allowBackgroundPrinting != value)
                    {
                        _allowBackgroundPrinting = value;
                        RaisePropertyChanged(() => AllowBackgroundPrinting);
                    }
                }
            }

            /// <summary>
            /// Backs the IAPAllowRejectToWash setting.
            /// </summary>
            public bool AllowRejectToWash
            {
                get { return _iAPAllowRejectToWash; }
                set
                {
                    if (_iAPAllowRejectToWash != value)
                    {
                        _iAPAllowRejectToWash = value;
                        RaisePropertyChanged(() => AllowRejectToWash);
                    }
                }
            }

            /// <summary>
            /// Backs the IAPCheckTheatreStockGroup setting through _checkTheatreStockGroup.
            /// </summary>
            public bool IAPCheckTheatreStockGroup
            {
                get { return _checkTheatreStockGroup; }
                set
                {
                    if (_checkTheatreStockGroup != value)
                    {
                        _checkTheatreStockGroup = value;
                        RaisePropertyChanged(() => IAPCheckTheatreStockGroup);
                    }
                }
            }

            /// <summary>
            /// Backs the IAPRecordPrinting setting.
            /// </summary>
            public bool RecordPrinting
            {
                get { return _recordPrinting; }
                set
                {
                    if (_recordPrinting != value)
                    {
                        _recordPrinting = value;
                        RaisePropertyChanged(() => RecordPrinting);
                    }
                }
            }


            #region Pack Timer

            /// <summary>
            /// Setting this false runs a second setter, so the view gets two change notices: this
            /// one first, then the disable flag's.
            /// </summary>
            public bool IAPReprintChecklist
            {
                get { return _iAPReprintChecklist; }
                set
                {
                    if (_iAPReprintChecklist != value)
                    {
                        _iAPReprintChecklist = value;
                        RaisePropertyChanged(() => IAPReprintChecklist);
                        // The disable-for-single-items option only has meaning while checklist
                        // reprint is on. Turning checklist reprint off also clears it, and that
                        // change is saved with the rest.
                        if (!value) IAPReprintChecklistDisableForSingleItems = false;
                    }
                }
            }

            public bool IAPReprintTrayFlyerSheet
            {
                get { return _iAPReprintTrayFlyerSheet; }
                set
                {
                    if (_iAPReprintTrayFlyerSheet != value)
                    {
                        _iAPReprintTrayFlyerSheet = value;
                        RaisePropertyChanged(() => IAPReprintTrayFlyerSheet);
                    }
                }
            }

            public bool IAPReprintMainLabel
            {
                get { return _iAPReprintMainLabel; }
                set
                {
                    if (_iAPReprintMainLabel != value)
                    {
                        _iAPReprintMainLabel = value;
                        RaisePropertyChanged(() => IAPReprintMainLabel);
                    }
                }
            }

            public bool IAPReprintSecondaryLabel
            {
                get { return _iAPReprintSecondaryLabel; }
                set
                {
                    if (_iAPReprintSecondaryLabel != value)
                    {
                        _iAPReprintSecondaryLabel = value;
                        RaisePropertyChanged(() => IAPReprintSecondaryLabel);
                    }
                }
            }

            public bool IAPReprintHeavyLabel
            {
                get { return _iAPReprintHeavyLabel; }
                set
                {
                    if (_iAPReprintHeavyLabel != value)
                    {
                        _iAPReprintHeavyLabel = value;
                        RaisePropertyChanged(() => IAPReprintHeavyLabel);
                    }
                }
            }

            public bool IAPReprintPriorityLabel
            {
                get { return _iAPReprintPriorityLabel; }
                set
                {
                    if (_iAPReprintPriorityLabel != value)
                    {
                        _iAPReprintPriorityLabel = value;
                        RaisePropertyChanged(() => IAPReprintPriorityLabel);
                    }
                }
            }

            public bool IAPReprintFreeFormatLabel
            {
                get { return _iAPReprintFreeFormatLabel; }
                set
                {
                    if (_iAPReprintFreeFormatLabel != value)
                    {
                        _iAPReprintFreeFormatLabel = value;
                        RaisePropertyChanged(() => IAPReprintFreeFormatLabel);
                    }
                }
            }

            public bool IAPReprintMissingLabel
            {
                get { return _iAPReprintMissingLabel; }
                set
                {
                    if (_iAPReprintMissingLabel != value)
                    {
                        _iAPReprintMissingLabel = value;
                        RaisePropertyChanged(() => IAPReprintMissingLabel);
                    }
                }
            }

            public bool IAPReprintItemActionLabel
            {
                get { return _iAPReprintItemActionLabel; }
                set
                {
                    if (_iAPReprintItemActionLabel != value)
                    {
                        _iAPReprintItemActionLabel = value;
                        RaisePropertyChanged(() => IAPReprintItemActionLabel);
                    }
                }
            }

            /// <summary>
            /// Nothing here blocks setting this true while checklist reprint is off. Only the
            /// checklist setter clears it.
            /// </summary>
            public bool IAPReprintChecklistDisableForSingleItems
            {
                get { return _iAPReprintChecklistDisableForSingleItems; }
                set
                {
                    if (_iAPReprintChecklistDisableForSingleItems != value)
                    {
                        _iAPReprintChecklistDisableForSingleItems = value;
                        RaisePropertyChanged(() => IAPReprintChecklistDisableForSingleItems);
                    }
                }
            }

            /// <summary>
            /// Example: picture is on and the user turns classic on. Classic stores true and
            /// notifies, then the picture setter stores false and notifies. The picture setter's
            /// own check then sees picture false and does nothing more.
            /// </summary>
            public bool ReprintClassicScreen
            {
                get { return _reprintClassicScreen; }
                set
                {
                    if (_reprintClassicScreen != value)
                    {
                        _reprintClassicScreen = value;
                        RaisePropertyChanged(() => ReprintClassicScreen);

                        // The classic and picture reprint screens are exclusive. Switching one on
                        // switches the other off. Both may be off at once.
                        if (_reprintClassicScreen && _reprintPictureScreen)
                            ReprintPictureScreen = false;
                    }
                }
            }

            /// <summary>
            /// Setting picture false never touches classic. Only a change to true can clear the
            /// other flag.
            /// </summary>
            public bool ReprintPictureScreen
            {
                get { return _reprintPictureScreen; }
                set
                {
                    if (_reprintPictureScreen != value)
                    {
                        _reprintPictureScreen = value;
                        RaisePropertyChanged(() => ReprintPictureScreen);

                        // Same exclusivity from the picture side. The nested setter call returns
                        // early once the values agree, so the two setters do not loop.
                        if (_reprintClassicScreen && _reprintPictureScreen)
                            ReprintClassicScreen = false;
                    }
                }
            }

            /// <summary>
            /// No rule links this flag to ScanOpensVacuumPacking or VacuumPackingRecordMachine, and
            /// each is saved as set.
            /// </summary>
            public bool AllowVacuumPacking
            {
                get { return _allowVacuumPacking; }
                set
                {
                    if (_allowVacuumPacking != value)
                    {
                        _allowVacuumPacking = value;
                        RaisePropertyChanged(() => AllowVacuumPacking);
                    }
                }
            }

            /// <summary>
            /// No rule links this flag to the typhoon scan-opens, record-machine or days settings.
            /// </summary>
            public bool AllowTyphoonPacking
            {
                get { return _allowTyphoonPacking; }
                set
                {
                    if (_allowTyphoonPacking != value)
                    {
                        _allowTyphoonPacking = value;
                        RaisePropertyChanged(() => AllowTyphoonPacking);
                    }
                }
            }

            /// <summary>
            /// Example: typhoon scan-opens is on and the user ticks vacuum. Vacuum stores true, the
            /// typhoon setter clears typhoon, and because typhoon became false its own rule does
            /// not fire back.
            /// </summary>
            public bool ScanOpensVacuumPacking
            {
                get { return _scanOpensVacuumPacking; }
                set
                {
                    if (_scanOpensVacuumPacking != value)
                    {
                        _scanOpensVacuumPacking = value;
                        RaisePropertyChanged(() => ScanOpensVacuumPacking);

                        // Scan-opens for vacuum and for typhoon packing cannot both be on. Turning
                        // this one on switches the typhoon one off. The recursion stops because
                        // the other setter only acts on a real change and only clears this flag
                        // when it is itself switched on.
                        if (_scanOpensVacuumPacking)
                            ScanOpensTyphoonPacking = false;
                    }
                }
            }

            public bool VacuumPackingRecordMachine
            {
                get { return _vacuumPackingRecordMachine; }
                set
                {
                    if (_vacuumPackingRecordMachine != value)
                    {
                        _vacuumPackingRecordMachine = value;
                        RaisePropertyChanged(() => VacuumPackingRecordMachine);
                    }
                }
            }

            /// <summary>
            /// Independent of the duration fields. Turning it off leaves days and hours as they
            /// are, and they are still saved.
            /// </summary>
            public bool EnableWetPacking
            {
                get { return _enableWetPacking; }
                set
                {
                    if (_enableWetPacking != value)
                    {
                        _enableWetPacking = value;
                        RaisePropertyChanged(() => EnableWetPacking);
                    }
                }
            }

            /// <summary>
            /// Null means no days were entered. CheckNumericForVacuumPack then uses the hours
            /// alone, and if both are null it clears the duration.
            /// </summary>
            public int? WetPackingDays
            {
                get { return _wetPackingDays; }
                set
                {
                    // This is an int? comparison, so null to 0 counts as a change. Entering 0 days
                    // is therefore stored, and on save it gives 0.
                    if (_wetPackingDays != value)
                    {
                        _wetPackingDays = value;
                        RaisePropertyChanged(() => WetPackingDays);
                    }
                }
            }

            /// <summary>
            /// Hours are not limited to 0-23 here. For example, 1 day and 30 hours saves as 54
            /// hours and reloads as 2 days and 6 hours.
            /// </summary>
            public int? WetPackingHours
            {
                get { return _wetPackingHours; }
                set
                {
                    if (_wetPackingHours != value)
                    {
                        _wetPackingHours = value;
                        RaisePropertyChanged(() => WetPackingHours);
                    }
                }
            }

            /// <summary>
            /// Setting this false leaves vacuum scan-opens as it is. Only true triggers the rule
            /// below.
            /// </summary>
            public bool ScanOpensTyphoonPacking
            {
                get { return _scanOpensTyphoonPacking; }
                set
                {
                    if (_scanOpensTyphoonPacking != value)
                    {
                        _scanOpensTyphoonPacking = value;
                        RaisePropertyChanged(() => ScanOpensTyphoonPacking);

                        // Mirror of the vacuum rule. Turning typhoon scan-opens on switches vacuum
                        // scan-opens off. Turning either one off leaves the other as it is.
                        if (_scanOpensTyphoonPacking)
                            ScanOpensVacuumPacking = false;
                    }
                }
            }

            /// <summary>
            /// Backs TyphoonPackingRecordMachine, with no cross-field rule.
            /// </summary>
            public bool TyphoonPackingRecordMachine
            {
                get { return _typhoonPackingRecordMachine; }
                set
                {
                    if (_typhoonPackingRecordMachine != value)
                    {
                        _typhoonPackingRecordMachine = value;
                        RaisePropertyChanged(() => TyphoonPackingRecordMachine);
                    }
                }
            }

            /// <summary>
            /// Saved through CheckNullableNumeric, so clearing it writes null and flags the
            /// setting.
            /// </summary>
            public long? TyphoonPackingDays
            {
                get { return _typhoonPackingDays; }
                set
                {
                    if (_typhoonPackingDays != value)
                    {
                        _typhoonPackingDays = value;
                        RaisePropertyChanged(() => TyphoonPackingDays);
                    }
                }
            }

            /// <summary>
            /// Not linked to the individual pack timer flags, which keep their values when this is
            /// turned off.
            /// </summary>
            public bool AllowPackTimer
            {
                get { return _allowPackTimer; }
                set
                {
                    if (_allowPackTimer != value)
                    {
                        _allowPackTimer = value;
                        RaisePropertyChanged(() => AllowPackTimer);
                    }
                }
            }
            public bool PackTimerAutomatic
            {
                get { return _packTimerAutomatic; }
                set
                {
                    if (_packTimerAutomatic != value)
                    {
                        _packTimerAutomatic = value;
                        RaisePropertyChanged(() => PackTimerAutomatic);
                    }
                }
            }
            public bool PackTimerManual
            {
                get { return _packTimerManual; }
                set
                {
                    if (_packTimerManual != value)
                    {
                        _packTimerManual = value;
                        RaisePropertyChanged(() => PackTimerManual);
                    }
                }
            }
            public bool PackTimerTraySet
            {
                get { return _packTimerTraySet; }
                set
                {
                    if (_packTimerTraySet != value)
                    {
                        _packTimerTraySet = value;
                        RaisePropertyChanged(() => PackTimerTraySet);
                    }
                }
            }
            public bool PackTimerSoftPack
            {
                get { return _packTimerSoftPack; }
                set
                {
                    if (_packTimerSoftPack != value)
                    {
                        _packTimerSoftPack = value;
                        RaisePropertyChanged(() => PackTimerSoftPack);
                    }
                }
            }
            public bool PackTimerInstrumentPack
            {
                get { return _packTimerInstrumentPack; }
                set
                {
                    if (_packTimerInstrumentPack != value)
                    {
                        _packTimerInstrumentPack = value;
                        RaisePropertyChanged(() => PackTimerInstrumentPack);
                    }
                }
            }
            public bool PackTimerWardPack
            {
                get { return _packTimerWardPack; }
                set
                {
                    if (_packTimerWardPack != value)
                    {
                        _packTimerWardPack = value;
                        RaisePropertyChanged(() => PackTimerWardPack);
                    }
                }
            }
            public bool PackTimerSingle
            {
                get { return _packTimerSingle; }
                set
                {
                    if (_packTimerSingle != value)
                    {
                        _packTimerSingle = value;
                        RaisePropertyChanged(() => PackTimerSingle);
                    }
                }
            }
            public bool PackTimerScope
            {
                get { return _packTimerScope; }
                set
                {
                    if (_packTimerScope != value)
                    {
                        _packTimerScope = value;
                        RaisePropertyChanged(() => PackTimerScope);
                    }
                }
            }
            public bool PackTimerLimitedUseItem
            {
                get { return _packTimerLimitedUseItem; }
                set
                {
                    if (_packTimerLimitedUseItem != value)
                    {
                        _packTimerLimitedUseItem = value;
                        RaisePropertyChanged(() => PackTimerLimitedUseItem);
                    }
                }
            }
            public bool PackTimerImplantSet
            {
                get { return _packTimerImplantSet; }
                set
                {
                    if (_packTimerImplantSet != value)
                    {
                        _packTimerImplantSet = value;
                        RaisePropertyChanged(() => PackTimerImplantSet);
                    }
                }
            }

            #endregion
            #region MultiLabel

            public bool AllowMultiLabelPrint
            {
                get { return _allowMultiLabelPrint; }
                set
                {
                    if (_allowMultiLabelPrint != value)
                    {
                        _allowMultiLabelPrint = value;
                        RaisePropertyChanged(() => AllowMultiLabelPrint);
                    }
                }
            }

            public bool AllowTagLabelPrint
            {
                get { return _allowTagLabelPrint; }
                set
                {
                    if (_allowTagLabelPrint != value)
                    {
                        _allowTagLabelPrint = value;
                        RaisePropertyChanged(() => AllowTagLabelPrint);
                    }
                }
            }

            /// <summary>
            /// Loaded from NumberValue cast to long and saved widened back to double. Zero or
            /// negative counts are accepted here as they are.
            /// </summary>
            public long MaximumLabels
            {
                get { return _maximumLabels; }
                set
                {
                    if (_maximumLabels != value)
                    {
                        _maximumLabels = value;
                        RaisePropertyChanged(() => MaximumLabels);
                    }
                }
            }

            public bool MultiLabelIncludeChecklist
            {
                get { return _multiLabelIncludeChecklist; }
                set
                {
                    if (_multiLabelIncludeChecklist != value)
                    {
                        _multiLabelIncludeChecklist = value;
                        RaisePropertyChanged(() => MultiLabelIncludeChecklist);
                    }
                }
            }

            #endregion

            public bool WasherInformationUnavailable
            {
                get { return _washerInformationUnavailable; }
                set
                {
                    if (_washerInformationUnavailable != value)
                    {
                        _washerInformationUnavailable = value;
                        RaisePropertyChanged(() => WasherInformationUnavailable);
                    }
                }
            }

            #region LotNumbering

            public bool IncrementLotNumber
            {
                get { return _incrementLotNumber; }
                set
                {
                    if (_incrementLotNumber != value)
                    {
                        _incrementLotNumber = value;
                        RaisePropertyChanged(() => IncrementLotNumber);
                    }
                }
            }

            /// <summary>
            /// Independent of IncrementLotNumber and AskForLotNumberChoice. Ticking it does not
            /// change the other two.
            /// </summary>
            public bool UseSameLotNumber
            {
                get { return _useSameLotNumber; }
                set
                {
                    if (_useSameLotNumber != value)
                    {
                        _useSameLotNumber = value;
                        RaisePropertyChanged(() => UseSameLotNumber);
                    }
                }
            }

            public bool AskForLotNumberChoice
            {
                get { return _askForLotNumberChoice; }
                set
                {
                    if (_askForLotNumberChoice != value)
                    {
                        _askForLotNumberChoice = value;
                        RaisePropertyChanged(() => AskForLotNumberChoice);
                    }
                }
            }

            #endregion

            /// <summary>
            /// String != compares content, so retyping the same text is not a change.
            /// </summary>
            public string DefaultLabel
            {
                get { return _defaultLabel; }
                set
                {
                    if (_defaultLabel != value)
                    {
                        _defaultLabel = value;
                        RaisePropertyChanged(() => DefaultLabel);
                    }
                }
            }

            
            /// <summary>
            /// Saved under the DisableBatchingOfNvalneNixables code of the same name.
            /// </summary>
            public bool DisableBatchingOfNvalneNixables
            {
                get { return _disableBatchingOfNvalneNixables; }
                set
                {
                    if (_disableBatchingOfNvalneNixables != value)
                    {
                        _disableBatchingOfNvalneNixables = value;
                        RaisePropertyChanged(() => DisableBatchingOfNvalneNixables);
                    }
                }
            }

            /// <summary>
            /// Exposes the wrapped DTO, which DispatchSaveRequest sends after UpdateBaseModel has
            /// updated it.
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                get { return _model; }
            }

            /// <summary>
            /// Two instances are equal when they wrap models with the same Id, whatever their
            /// edited field values. GetHashCode uses the same Id to keep the two consistent.
            /// </summary>
            public override bool Equals(object obj)
            {
                // The as cast yields null for null and for any other type, and both cases return
                // false.
                SettingsViewModel other = obj as SettingsViewModel;
                if (other != null)
                {
                    // Only the model Id is compared. Two wrappers of different DTO instances with
                    // equal Ids are equal.
                    return _model.Id.Equals(other._model.Id);
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Hash of the same Id, so equal wrappers hash alike.
                return _model.Id.GetHashCode();
            }

            #region Helper methods

            /// <summary>
            /// The long label count is widened to double for the comparison. A null stored number
            /// counts as different, so it gets filled and the setting is marked changed.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                // This is a lifted comparison. With NumberValue null, null != value is true, so a
                // null stored number is filled. Example: stored 10 and field 12, so 12 is written
                // and flagged.
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Writes a nullable number back to the setting and marks it changed only when the
            /// value really differs. A value replacing null, null replacing a value, or one value
            /// replacing a different value counts as a change. Null over null, or an equal value,
            /// leaves the setting untouched.
            /// </summary>
            private void CheckNullableNumeric(SettingDTO setting, double? value)
            {
                // A non-null new value is written when the stored number is null or different.
                if (value != null)
                {
                    if (setting.NumberValue != null)
                    {
                        // Both sides are non-null here, so this is a plain numeric comparison.
                        // Example: 3 against 4 writes 4.
                        if (setting.NumberValue != value)
                        {
                            setting.NumberValue = value;
                            setting.IsChanged = true;
                        }
                    }
                    else
                    {
                        // A stored null is replaced by a value, for example null becoming 5.
                        setting.NumberValue = value;
                        setting.IsChanged = true;
                    }
                }
                else if (setting.NumberValue != null) //If Null, only assign if there are some value not yet reset
                {
                    // A null new value over a stored value clears the setting to null and flags
                    // it.
                    setting.NumberValue = null;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// String comparison is ordinal. A null and an empty string count as different values.
            /// </summary>
            private void CheckString(SettingDTO setting, string value)
            {
                // Example: stored text differs from the field, so the field's text is written and
                // the setting flagged. Equal text leaves both untouched.
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// A null stored boolean compares unequal to either true or false. Such a setting is
            /// therefore always written and flagged on save.
            /// </summary>
            private void CheckBool(SettingDTO setting, bool value)
            {
                // Example: stored false and field true, so true is written and flagged. Stored
                // true and field true leaves the setting untouched.
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Same write-on-difference pattern, for a setting's DateValue.
            /// </summary>
            private void CheckDate(SettingDTO setting, DateTime value)
            {
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Turns the separate day and hour fields back into one wet-packing duration in hours.
            /// Example: 2 days and 5 hours gives 2 * 24 + 5 = 53. Days alone gives days * 24, and
            /// hours alone gives hours as they are. When both are null the result is null.
            /// </summary>
            private void CheckNumericForVacuumPack(SettingDTO setting, int? originalValue, int? days, int? hours)
            {
                // Stays null unless at least one of the two fields holds a value.
                int? val = null;

                // Example: 3 days and 0 hours gives 72. 0 days and 5 hours gives 5.
                if (days != null && hours != null)
                    val = (days * 24) + hours;
                else if (days != null)
                    val = days * 24;
                else if (hours != null)
                    val = hours;

                // This compares against the value captured when the screen loaded, not against the
                // setting's current NumberValue. The setting is marked changed only when the
                // combined hours differ from that loaded value, so a null-to-null or 53-to-53
                // round trip is not saved.
                if (val != originalValue)
                {
                    // A null result is written as a null NumberValue, which clears the stored
                    // duration instead of leaving the old one.
                    setting.NumberValue = val != null ? (double)val : (double?)null;
                    // Flagged together with the write, so DispatchSaveRequest sees this setting as
                    // changed.
                    setting.IsChanged = true;
                }
            }

            #endregion
        }
    }
}
