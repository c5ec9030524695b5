/*
 * Presents a single set of bindable commands for the menu actions shared across station modules:
 * missing items, quick locate, set locking, non-conformance, messages, ad hoc printing, pack
 * comments, summaries, consumables, decontamination certificates, priorities, preferences and
 * help. Each command pairs an Execute handler with a guard; most guards switch on the nullable
 * AuthorizationService.ActiveModule and then read a per-module boolean from SettingsService or
 * check a permission. Every handler opens a view in "PopupRegion", either directly through
 * NavigateToView or through an operator-scan helper that takes a PermissionEnum, a UriQuery of
 * parameters and an optional filter. Two flows keep state between calls: the quick-find dialog
 * held in _quickFind, and the non-conformance flow, which subscribes to event-aggregator events
 * and unsubscribes when the first result or failure event arrives.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under ICommonViewModel. Because KeepAlive is false, Prism drops the
    /// view from its region when the view is deactivated, so a fresh instance and fresh command
    /// objects are used each time it is shown again.
    /// </summary>
    [Export(typeof(ICommonViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class CommonViewModel : NavigationAwareViewModel, ICommonViewModel
    {
        /// <summary>
        /// Built once in the constructor and never replaced. Each guard is read only when a binding
        /// asks for CanExecute, so module and settings changes apply only when that happens. None
        /// of these fields calls RaiseCanExecuteChanged in this class.
        /// </summary>
        private readonly ICommand _missingCommand;
        private readonly ICommand _locateCommand;
        private readonly InteractionRequest<Confirmation> _quickTextRequest;
        private readonly ICommand _lockSetsCommand;
        private readonly ICommand _unlockSetsCommand;
        private readonly ICommand _viewLockSetsCommand;
        private readonly ICommand _nonConformanceCommand;
        private readonly ICommand _nonConformanceMultiCommand;
        private readonly ICommand _adhocNonConformanceCommand;
        private readonly ICommand _viewNonConformanceCommand;
        private readonly ICommand _sendMessageCommand;
        private readonly ICommand _clearMessageCommand;
        private readonly ICommand _printAdHocChecklistCommand;
        private readonly ICommand _printAdHocLabelCommand;
        private readonly ICommand _printTagLabelCommand;
        private readonly ICommand _permanentPriorityCommand;
        private readonly ICommand _temporaryPriorityCommand;
        private readonly ICommand _removePriorityCommand;
        private readonly ICommand _imageAndDocAssistCommand;
        private readonly ICommand _editPackCommentCommand;
        private readonly ICommand _productionSummaryCommand;
        private readonly ICommand _theatreGroupSummaryCommand;
        private readonly ICommand _findConsumablesCommand;
        private readonly ICommand _manageConsumablesCommand;
        private readonly ICommand _issueConsumablesCommand;
        private readonly ICommand _adHocSetCheckingCommand;
        private readonly ICommand _statisticsCommand;
        private readonly ICommand _machineCycleContentReportCommand;
        private readonly ICommand _listDefinitionCommand;
        private readonly ICommand _slaSettingCommand;
        private readonly ICommand _decontaminationCommandFromPack;
        private readonly ICommand _decontaminationCommandAdhoc;
        private readonly ICommand _decontaminationMultiPackCommand;
        private readonly ICommand _decontaminationViewCommand;
        private readonly ICommand _workstationSettingCommand;
        private readonly ICommand _workstationPrinterCommand;

        /// <summary>
        /// These three have no guard, so they are always enabled whatever module is active.
        /// </summary>
        private DelegateCommand _helpAboutCommand;
        private DelegateCommand _remoteAssistanceCommand;
        private DelegateCommand _changePasswordCommand;

        /// <summary>
        /// Set by RaiseLocateDialogRequest and read by FromLocateDialogScreen. It stays null until
        /// the first request.
        /// </summary>
        private QuickFindDialog _quickFind;

        /// <summary>
        /// This is a property import, so MEF sets it after the constructor has run. The constructor
        /// therefore only wires up commands and never reads settings. Guards read SettingsService
        /// lazily, when a binding evaluates them.
        /// </summary>
        [Import]
        public Infrastructure.Services.ISettingsService SettingsService { get; set; }

        /// <summary>
        /// MEF uses this parameterless constructor. All dependencies come through properties or the
        /// base class, so it only builds the commands.
        /// </summary>
        [ImportingConstructor]
        public CommonViewModel()
            : base()
        {
            _quickTextRequest = new InteractionRequest<Confirmation>();
            // Missing items and locate are the only commands with two-word method pairs here. Both
            // guards resolve the active module at evaluation time, not at construction.
            _missingCommand = new DelegateCommand(MarkMissingItems, CanMarkMissingItems);
            _locateCommand = new DelegateCommand(LocateRecord, CanLocateRecords);

            _imageAndDocAssistCommand = new DelegateCommand(ImageAndDocAssist);

            _lockSetsCommand = new DelegateCommand(LockSets, CanLockSets);
            _unlockSetsCommand = new DelegateCommand(UnLockSets, CanUnLockSets);
            _viewLockSetsCommand = new DelegateCommand(ViewLockSets, CanViewLockSets);
            _adhocNonConformanceCommand = new DelegateCommand(AdhocNonConform, CanAdhocNonConform);
            _viewNonConformanceCommand = new DelegateCommand(ViewNonConform, CanViewNonConform);
            // Standard and multi-add non-conformance share one guard. Adhoc and View also delegate
            // to CanNonConform, so all four non-conformance commands switch on and off together
            // for a module.
            _nonConformanceCommand = new DelegateCommand(NonConform, CanNonConform);
            _nonConformanceMultiCommand = new DelegateCommand(NonConformMulti, CanNonConform);
            _sendMessageCommand = new DelegateCommand(SendMessage, CanSendMessage);
            // Clear reuses the send-message guard, so a station that may send module messages may
            // also clear them.
            _clearMessageCommand = new DelegateCommand(ClearMessage, CanSendMessage);
            _printAdHocChecklistCommand = new DelegateCommand(PrintAdHocChecklist, CanPrintAdHocChecklist);
            _printAdHocLabelCommand = new DelegateCommand(PrintAdHocLabel, CanPrintAdHocLabel);
            _printTagLabelCommand = new DelegateCommand(PrintTagLabel, CanPrintTagLabel);
            // The three priority commands have no guard. They differ only in the PackPriorityEnum
            // value that CreatePriority passes on.
            _permanentPriorityCommand = new DelegateCommand(PermanentPriority);
            _temporaryPriorityCommand = new DelegateCommand(TemporaryPriority);
            _removePriorityCommand = new DelegateCommand(RemovePriority);
            _editPackCommentCommand = new DelegateCommand(EditPackComment, CanEditPackComment);
            _productionSummaryCommand = new DelegateCommand(ProductionSummaryView, CanProductionSummaryView);
            _theatreGroupSummaryCommand = new DelegateCommand(TheatreGroupSummaryView, CanTheatreGroupSummaryView);
            _adHocSetCheckingCommand = new DelegateCommand(AdHocSetChecking, CanAdHocSetCheck);
            _statisticsCommand = new DelegateCommand(ShowProductionStatistics, CanShowProductionStatistics);
            _findConsumablesCommand = new DelegateCommand(FindConsumables, CanFindConsumables);
            _issueConsumablesCommand = new DelegateCommand(IssueConsumables, CanIssueConsumables);
            _manageConsumablesCommand = new DelegateCommand(ManageComsumables, CanManageComsumables);
            _decontaminationCommandFromPack = new DelegateCommand(CreateDecontaminationCertificateFromPack, CanCreateDecontaminationCertificateFromPack);
            _decontaminationCommandAdhoc = new DelegateCommand(CreateDecontaminationCertificateAdhoc, CanCreateDecontaminationCertificateAdhoc);
            _decontaminationMultiPackCommand = new DelegateCommand(CreateDecontaminationCertificateMultiPack, CanCreateDecontaminationCertificateMultiPack);
            _decontaminationViewCommand = new DelegateCommand(ViewDecontaminationCertificate, CanViewDecontaminationCertificate);
            _machineCycleContentReportCommand = new DelegateCommand(MachineCycleContentReport, CanMachineCycleContentReport);
            _listDefinitionCommand = new DelegateCommand(ListDefinition, CanListDefinition);
            _slaSettingCommand = new DelegateCommand(SLASetting, CanSLASetting);
            _workstationSettingCommand = new DelegateCommand(WorkstationSetting);
            _workstationPrinterCommand = new DelegateCommand(WorkstationPrinter);
            _changePasswordCommand = new DelegateCommand(ChangePassword);
            _helpAboutCommand = new DelegateCommand(HelpAbout);
            _remoteAssistanceCommand = new DelegateCommand(RemoteAssistance);

            // Starts the one-shot flag cleared, so the first LocateRecord takes the normal locate
            // path unless someone sets the flag first.
            ImageDocAssistFunction = false;
        }

        /// <summary>
        /// Each command property returns the same instance on every read, so bindings that cache
        /// the command still see the guard of that instance.
        /// </summary>
        public ICommand MissingCommand
        {
            get { return _missingCommand; }
        }

        public ICommand LocateCommand
        {
            get { return _locateCommand; }
        }

        public ICommand LockSetsCommand
        {
            get { return _lockSetsCommand; }
        }

        public ICommand UnLockSetsCommand
        {
            get { return _unlockSetsCommand; }
        }

        public ICommand ViewLockSetsCommand
        {
            get { return _viewLockSetsCommand; }
        }

        public ICommand NonConformanceCommand
        {
            get { return _nonConformanceCommand; }
        }

        public ICommand NonConformanceMultiCommand
        {
            get { return _nonConformanceMultiCommand; }
        }

        public ICommand AdhocNonConformanceCommand
        {
            get { return _adhocNonConformanceCommand; }
        }

        public ICommand ViewNonConformanceCommand
        {
            get { return _viewNonConformanceCommand; }
        }

        public ICommand SendMessageCommand
        {
            get { return _sendMessageCommand; }
        }

        public ICommand ClearMessageCommand
        {
            get { return _clearMessageCommand; }
        }

        public ICommand PrintAdHocChecklistCommand
        {
            get { return _printAdHocChecklistCommand; }
        }

        public ICommand PrintAdHocLabelCommand
        {
            get { return _printAdHocLabelCommand; }
        }

        public ICommand PrintTagLabelCommand
        {
            get { return _printTagLabelCommand; }
        }

        public ICommand ImageAndDocAssistCommand
        {

            get { return _imageAndDocAssistCommand; }

        }

        public ICommand EditPackCommentCommand
        {
            get { return _editPackCommentCommand; }
        }

        public ICommand ProductionSummaryCommand
        {
            get { return _productionSummaryCommand; }
        }

        public ICommand TheatreGroupSummaryCommand
        {
            get { return _theatreGroupSummaryCommand; }
        }

        public ICommand AdHocSetCheckingCommand
        {
            get { return _adHocSetCheckingCommand; }
        }

        public ICommand StatisticsCommand
        {
            get { return _statisticsCommand; }
        }

        public ICommand FindConsumablesCommand
        {
            get { return _findConsumablesCommand; }
        }

        public ICommand ManageConsumablesCommand
        {
            get { return _manageConsumablesCommand; }
        }

        public ICommand IssueConsumablesCommand
        {
            get { return _issueConsumablesCommand; }
        }

        public ICommand MachineCycleContentReportCommand
        {
            get { return _machineCycleContentReportCommand; }
        }

        public ICommand ListDefinitionCommand
        {
            get { return _listDefinitionCommand; }
        }

        public ICommand SLASettingCommand
        {
            get { return _slaSettingCommand; }
        }

        public ICommand PermanentPriorityCommand
        {
            get { return _permanentPriorityCommand; }
        }

        public ICommand TemporaryPriorityCommand
        {
            get { return _temporaryPriorityCommand; }
        }

        public ICommand RemovePriorityCommand
        {
            get { return _removePriorityCommand; }
        }

        public ICommand WorkstationSettingCommand
        {
            get { return _workstationSettingCommand; }
        }

        public ICommand WorkstationPrinterCommand
        {
            get { return _workstationPrinterCommand; }
        }

        public ICommand ChangePasswordCommand
        {
            get { return _changePasswordCommand; }
        }

        public ICommand HelpAboutCommand
        {
            get { return _helpAboutCommand; }
        }

        public ICommand RemoteAssistanceCommand
        {
            get { return _remoteAssistanceCommand; }
        }

        #region Command implementation

        /// <summary>
        /// Maps the active module to its own "missing items" setting. A null module, or a module
        /// with no case here (for example Theatre or Management), disables the command.
        /// Administration is enabled without reading any setting.
        /// </summary>
        private bool CanMarkMissingItems()
        {

            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }

            switch (activeModule.Value)
            {
                case ModuleEnum.Preparation:
                    return SettingsService.GetBooleanSetting(SettingEnum.F465MakeMissingItemsAvailable);
                case ModuleEnum.Inspection:
                    return SettingsService.GetBooleanSetting(SettingEnum.F518MissingItems);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F388MissingItems);
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F322MissingItems);
                case ModuleEnum.Sterilising:
                    return SettingsService.GetBooleanSetting(SettingEnum.F372MissingItems);
                case ModuleEnum.QualityAssurance:
                    return SettingsService.GetBooleanSetting(SettingEnum.F542CrossManageMissing);
                case ModuleEnum.Administration:
                    return true;
                default:
                    return false;
            
            }
        }

        private void MarkMissingItems()
        {
            // Opens the missing-items search only after the operator-scan helper has been given
            // CSSADToolQrySets. No parameters or filter are passed.
            this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "MissingSearchResultView",
                                        PermissionEnum.CSSADToolQrySets,
                                        null,null,false);
        }

        /// <summary>
        /// Same shape as CanMarkMissingItems, but Preparation and Administration are always enabled
        /// and Theatre has its own setting. A null module or an unlisted module such as Management
        /// returns false.
        /// </summary>
        private bool CanLocateRecords()
        {
             var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }

            switch (activeModule.Value)
            {
                case ModuleEnum.Preparation:
                    return true;
                case ModuleEnum.Inspection:
                    return SettingsService.GetBooleanSetting(SettingEnum.F517CrossModuleEnabled);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F382CrossModuleEnabled);
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F316CrossModuleEnabled);
                case ModuleEnum.Sterilising:
                    return SettingsService.GetBooleanSetting(SettingEnum.F366CrossModuleEnabled);
                case ModuleEnum.Theatre:
                    return SettingsService.GetBooleanSetting(SettingEnum.F564CrossModule);
                case ModuleEnum.QualityAssurance:
                    return SettingsService.GetBooleanSetting(SettingEnum.F541EnableCrossModule);
                case ModuleEnum.Administration:
                    return true;
                default:
                    return false;
            }            
        }

        /// <summary>
        /// One-shot flag set from outside through the public property. LocateRecord reads it and
        /// clears it, and ImageAndDocAssist uses its own path that ignores it.
        /// </summary>
        private bool _imageDocAssistFunction;

        public bool ImageDocAssistFunction
        {
            get
            {
                return _imageDocAssistFunction;
            }
            set
            {
                _imageDocAssistFunction = value;
            }
        }

        /// <summary>
        /// Decides among three ways of opening QuickFindResultListView. The flag is checked first,
        /// so an image/document request skips the operator scan even when F56 requires one.
        /// </summary>
        private void LocateRecord()
        {
            var parameters = new UriQuery();

            if (ImageDocAssistFunction)
            {
                parameters.Add("ImageDocAssistFunction", "true");
                // The flag is cleared before navigating, so only this one locate carries
                // ImageDocAssistFunction=true. The next locate falls through to the scan check.
                ImageDocAssistFunction = false;
                NavigateToView("PopupRegion", "QuickFindResultListView", parameters);
                return;
            }

            // When F56RequireOperatorScan is on, Theatre uses its own scan helper and every other
            // module uses the general one. A null module compares unequal to Theatre and takes the
            // general path.
            if(SettingsService.GetBooleanSetting(SettingEnum.F56RequireOperatorScan))
            {
                var activeModule = AuthorizationService.ActiveModule;
                if (activeModule == ModuleEnum.Theatre)
                {
                    this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                                "QuickFindResultListView",
                                                PermissionEnum.CSSADQuickFind,
                                                null,null,false);
                }
                else
                {
                    this.NavigateToViewWithOperatorScan("PopupRegion",
                                                "QuickFindResultListView",
                                                PermissionEnum.CSSADQuickFind,
                                                null,
                                                null,
                                                false);
                }
                return;
            }
            else
            {
                // Without the setting there is no scan and no parameters, so the view opens with
                // its default query.
                NavigateToView("PopupRegion", "QuickFindResultListView", (UriQuery)null);
            }
        }

        /// <summary>
        /// Opens the same result list as LocateRecord with ImageDocAssistFunction=true. It never
        /// goes through an operator scan and never touches the one-shot flag.
        /// </summary>
        private void ImageAndDocAssist()
        {
            var parameters = new UriQuery();


            parameters.Add("ImageDocAssistFunction", "true");

            NavigateToView("PopupRegion", "QuickFindResultListView", parameters);
        }

        /// <summary>
        /// Stores the caller's dialog object and then opens QuickFindView. The stored object is
        /// what FromLocateDialogScreen calls back later, so this must run first.
        /// </summary>
        public void RaiseLocateDialogRequest(QuickFindDialog QuickFind)
        {
            _quickFind = QuickFind;
            NavigateToView("PopupRegion", "QuickFindView", (UriQuery)null);
        }

        /// <summary>
        /// Passes the entered text back to the dialog saved by RaiseLocateDialogRequest. If no
        /// request has been made yet, _quickFind is null and the call throws a
        /// NullReferenceException.
        /// </summary>
        public void FromLocateDialogScreen(string locateString)
        {
            _quickFind.Callback(locateString);
        }

        /// <summary>
        /// Per-module setting for locking sets. Administration is always allowed, and a null or
        /// unlisted module returns false. The unlock guard below has the same structure with its
        /// own setting keys.
        /// </summary>
        private bool CanLockSets()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }

            switch (activeModule.Value)
            {
                case ModuleEnum.Preparation:
                    return SettingsService.GetBooleanSetting(SettingEnum.F460MakeSetsAvailable);
                case ModuleEnum.Inspection:
                    return SettingsService.GetBooleanSetting(SettingEnum.F519MissingItems);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F383MakeSetsAvailable);
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F317MakeSetsAvailable);
                case ModuleEnum.Sterilising:
                    return SettingsService.GetBooleanSetting(SettingEnum.F367MakeSetsAvailable);
                case ModuleEnum.QualityAssurance:
                    return SettingsService.GetBooleanSetting(SettingEnum.F543CrossManageLock);
                case ModuleEnum.Administration:
                    return true;
                default:
                    return false;
            }            
        }

        /// <summary>
        /// A lock is an editing action on sets that are not locked: SearchResults(false, true)
        /// picks CSSADToolLockSets and FromFunction=Lock.
        /// </summary>
        private void LockSets()
        {
            SearchResults(false, true);
        }

        /// <summary>
        /// Mirrors CanLockSets with the unlock settings, so lock and unlock can be enabled
        /// separately for each module.
        /// </summary>
        private bool CanUnLockSets()
        {

            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
                return false;

            switch (activeModule.Value)
            {
                case ModuleEnum.Preparation:
                    return SettingsService.GetBooleanSetting(SettingEnum.F461MakeSetsAvailable);
                case ModuleEnum.Inspection:
                    return SettingsService.GetBooleanSetting(SettingEnum.F520MissingItems);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F384MakeSetsAvailable);
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F318MakeSetsAvailable);
                case ModuleEnum.Sterilising:
                    return SettingsService.GetBooleanSetting(SettingEnum.F368MakeSetsAvailable);
                case ModuleEnum.QualityAssurance:
                    return SettingsService.GetBooleanSetting(SettingEnum.F544CrossManageUnlock);
                case ModuleEnum.Administration:
                    return true;
                default:
                    return false;

            }            
        }

        /// <summary>
        /// Unlock edits sets that are already locked: SearchResults(true, true) picks
        /// CSSADToolUnlockSets and FromFunction=Unlock.
        /// </summary>
        private void UnLockSets()
        {
            SearchResults(true, true);
        }

        /// <summary>
        /// Viewing locks is read-only and is allowed in every module, including when no module is
        /// active.
        /// </summary>
        private bool CanViewLockSets()
        {
            return true;
        }

        /// <summary>
        /// Read-only view: isEditing is false, so SearchResults sends FromFunction=ViewLock with no
        /// scan or permission.
        /// </summary>
        private void ViewLockSets()
        {
            SearchResults(true, false);
        }

        /// <summary>
        /// Turns the two flags into one LockSearchResultView request. Editing requests go through
        /// the operator scan with a lock or unlock permission; any non-editing request becomes
        /// ViewLock whatever isLocked says. For example (true, true) sends FromFunction=Unlock
        /// under CSSADToolUnlockSets.
        /// </summary>
        private void SearchResults(bool isLocked, bool isEditing)
        {
            var parameters = new UriQuery();

            if (isEditing)
            {
                // Lock permission is the default and is only replaced when the sets are already
                // locked, so exactly one of the two permissions reaches the scan.
                var adToolQrySets = PermissionEnum.CSSADToolLockSets;

                if (isLocked)
                {
                    adToolQrySets = PermissionEnum.CSSADToolUnlockSets;
                    parameters.Add("FromFunction", "Unlock");
                }
                else
                {
                    parameters.Add("FromFunction", "Lock");
                }
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "LockSearchResultView",
                                        adToolQrySets,
                                        parameters,null,false);
            }
            else
            {
                parameters.Add("FromFunction", "ViewLock");
                NavigateToView("PopupRegion", "LockSearchResultView", parameters);
            }
        }

        /// <summary>
        /// Non-conformance setting per module, including Theatre and QualityAssurance. Unlike the
        /// lock guards there is no Administration case, so Administration, Management and a null
        /// module all return false.
        /// </summary>
        private bool CanNonConform()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }
            switch (activeModule.Value)
            {
                case ModuleEnum.Preparation:
                    return SettingsService.GetBooleanSetting(SettingEnum.F466NonConform);
                case ModuleEnum.Inspection:
                    return SettingsService.GetBooleanSetting(SettingEnum.F524NonConform);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F389NonConform);
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F323NonConform);
                case ModuleEnum.Sterilising:
                    return SettingsService.GetBooleanSetting(SettingEnum.F373NonConform);
                case ModuleEnum.Theatre:
                    return SettingsService.GetBooleanSetting(SettingEnum.F565NonConform);
                case ModuleEnum.QualityAssurance:
                    return SettingsService.GetBooleanSetting(SettingEnum.F548NonConform);
                default:
                    return false;
            }            
        }

        /// <summary>
        /// Starts a two-step flow: a pack lookup first, then the add view for the pack that was
        /// found. The three handlers are subscribed before navigating, so a result or cancel raised
        /// during the lookup is not missed.
        /// </summary>
        private void NonConform()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(NonConformWithPackCode);
            EventAggregator.GetEvent<OperatorScanNotAuthorisedEvent>().Subscribe(OperatorScanNotCompleted);
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Subscribe(OperatorScanNotCompleted);

            // An empty filter is passed as the fifth argument to the scan helper, along with
            // FromFunction=NonConformance, so the lookup view knows which function opened it.
            var filter = new ScanPackLookUpFilterDTO();

            var parameters3 = new UriQuery();
            parameters3.Add("FromFunction", "NonConformance");

            var activeModule = AuthorizationService.ActiveModule;
            // Only Theatre uses the theatre scan helper. Any other module, and a null module (null
            // compares unequal to Theatre), uses the general one with the same arguments.
            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "ScanPackLookUpView",
                                        PermissionEnum.CSSADScanNonCon,
                                        parameters3, filter, false);
            }
            else
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "ScanPackLookUpView",
                                        PermissionEnum.CSSADScanNonCon,
                                        parameters3, filter, false);
            }
        }

        /// <summary>
        /// Runs when the pack lookup publishes its result. It removes all three subscriptions
        /// before doing anything else, so a later lookup from another feature does not trigger a
        /// non-conformance add.
        /// </summary>
        private void NonConformWithPackCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(NonConformWithPackCode);
            EventAggregator.GetEvent<OperatorScanNotAuthorisedEvent>().Unsubscribe(OperatorScanNotCompleted);
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Unsubscribe(OperatorScanNotCompleted);
            // A null result or a blank UniqueCode ends the flow quietly after unsubscribing. No
            // view opens in that case.
            if (result == null || string.IsNullOrWhiteSpace(result.UniqueCode))
            {
                return;
            }
            var parameters = new UriQuery();

            parameters.Add("UniqueCode", result.UniqueCode);

            // LotNumber is optional; it is added as text only when present, so the add view gets
            // either one or two query values.
            if (result.LotNumber != null)
            {
                parameters.Add("LotNumber", result.LotNumber.ToString());
            }

            NavigateToView("PopupRegion", "NonConformanceAddView", parameters);            
        }

        /// <summary>
        /// Shared handler for both the not-authorised and the cancelled scan events; the argument
        /// is ignored. It removes the same three subscriptions as NonConformWithPackCode, so
        /// whichever event comes first closes the flow.
        /// </summary>
        private void OperatorScanNotCompleted(object result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(NonConformWithPackCode);
            EventAggregator.GetEvent<OperatorScanNotAuthorisedEvent>().Unsubscribe(OperatorScanNotCompleted);
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Unsubscribe(OperatorScanNotCompleted);
        }        

        /// <summary>
        /// Opens the multi-add view with IsMultiAdd set to the text of true.ToString(), which is
        /// "True". There is no lookup or event subscription, unlike NonConform.
        /// </summary>
        private void NonConformMulti()
        {
            var parameters = new UriQuery();

            parameters.Add("IsMultiAdd", true.ToString());

            var activeModule = AuthorizationService.ActiveModule;
            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "NonConformanceMultiAddView",
                                        PermissionEnum.CSSADScanNonCon,
                                        parameters,null,false);
            }
            else
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "NonConformanceMultiAddView",
                                        PermissionEnum.CSSADScanNonCon,
                                        parameters,null,false);
            }            
        }

        /// <summary>
        /// Same guard as standard non-conformance. Ad hoc entry is enabled in exactly the modules
        /// where scanning a pack is enabled.
        /// </summary>
        private bool CanAdhocNonConform()
        {
            return CanNonConform();
        }

        /// <summary>
        /// Opens NonConformanceAddView without a scanned pack, marked Adhoc=true, under the
        /// CSSADEnterNonCon permission instead of the scan permission.
        /// </summary>
        private void AdhocNonConform()
        {
            var parameters3 = new UriQuery();
            parameters3.Add("Adhoc", "true");

            var activeModule = AuthorizationService.ActiveModule;
            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "NonConformanceAddView",
                                        PermissionEnum.CSSADEnterNonCon,
                                        parameters3,null,false);
            }
            else
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "NonConformanceAddView",
                                        PermissionEnum.CSSADEnterNonCon,
                                        parameters3,null,false);
            }            
        }

        /// <summary>
        /// Viewing active non-conformances follows the same per-module setting as creating them.
        /// </summary>
        private bool CanViewNonConform()
        {
            return CanNonConform();
        }

        private void ViewNonConform()
        {
            // The query is empty but not null, so the view receives an empty parameter set. The
            // only difference between the two branches is which scan helper is used.
            var parameters3 = new UriQuery();

            var activeModule = AuthorizationService.ActiveModule;
            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "NonConformanceActiveView",
                                        PermissionEnum.CSSADActiveNonCon,
                                        parameters3,null,false);
            }
            else
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "NonConformanceActiveView",
                                        PermissionEnum.CSSADActiveNonCon,
                                        parameters3,null,false);
            }
        }

        /// <summary>
        /// Only the five production stations have a messaging setting. Every other non-null module,
        /// such as Theatre, QualityAssurance, Administration or Management, falls to the default
        /// and is allowed. A null module is refused.
        /// </summary>
        private bool CanSendMessage()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }
            switch (activeModule.Value)
            {
                case ModuleEnum.Preparation:
                    return SettingsService.GetBooleanSetting(SettingEnum.F467MessageOperator);
                case ModuleEnum.Inspection:
                    return SettingsService.GetBooleanSetting(SettingEnum.F526MessageOperator);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F390MessageOperator);
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F324MessageOperator);
                case ModuleEnum.Sterilising:
                    return SettingsService.GetBooleanSetting(SettingEnum.F374MessageOperator);
                default:
                    return true;
            }            
        }

        private void SendMessage()
        {
            NavigateToView("PopupRegion", "SendMessageView", (UriQuery)null);
        }

        /// <summary>
        /// Sends a clear request for the active module's message and tells the user only after the
        /// response callback runs, so the notification reflects a completed dispatch.
        /// </summary>
        private void ClearMessage()
        {
            var module = AuthorizationService.ActiveModule;
            if (Enum.IsDefined(typeof(ModuleEnum), module)) //Added since module maybe integer or null
            {
                
                // ModuleName takes module.Value, which only runs after the IsDefined check has
                // accepted the value.
                DataService.DispatchRequest<ClearModuleMessageRequest, EmptyResponse>(
                    new ClearModuleMessageRequest() { ModuleName = module.Value },
                    response =>
                    {
                        string message = "The message has been cleared." + Environment.NewLine +
                            "It will refresh in a few seconds.";
                        RaiseNotificationRequest("Message Cleared", message);

                    });
            }
        }

        #endregion
        /// <summary>
        /// When from Recon Station, if not allow print ad hoc, 
        /// </summary>
        /// <returns></returns>
        private bool CanPrintAdHocChecklist()
        {
            // Only Recon can print ad hoc checklists, and then only if F402 is on. A null module
            // compares unequal to Recon and returns false.
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == ModuleEnum.Recon)
            {

                return SettingsService.GetBooleanSetting(SettingEnum.F402ChecklistAdHoc);
            }
            return false;
        }

        private void PrintAdHocChecklist()
        {
            // LabelType and Module are sent as enum names, so the shared
            // AdHocPrintSearchResultView can tell a checklist from a main or tag label request.
            var parameters = new UriQuery();
            parameters.Add("LabelType", ReportTypeEnum.CheckList.ToString());
            parameters.Add("Module", AuthorizationService.ActiveModule.ToString());

                        this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "AdHocPrintSearchResultView",
                                        PermissionEnum.CSSADPrintAdHocChkLbl,
                                        parameters,
                                        null,
                                        false);
        }

        /// <summary>
        /// When from Recon Station, if not allow print ad hoc, 
        /// </summary>
        /// <returns></returns>
        private bool CanPrintAdHocLabel()
        {
            // Same gate as the checklist, but reads F403LabelAdHoc, so labels and checklists can
            // be enabled separately for Recon.
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == ModuleEnum.Recon)
            {
                return SettingsService.GetBooleanSetting(SettingEnum.F403LabelAdHoc);
            }

            return false;
        }

        private void PrintAdHocLabel()
        {
            // Same view and permission as the checklist; only the LabelType value MainLabel
            // differs.
            var parameters = new UriQuery();
            parameters.Add("LabelType", ReportTypeEnum.MainLabel.ToString());
            parameters.Add("Module", AuthorizationService.ActiveModule.ToString());

                        this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "AdHocPrintSearchResultView",
                                        PermissionEnum.CSSADPrintAdHocChkLbl,
                                        parameters, null, false);
        }

        /// <summary>
        /// When from Packing or Recon Station, if not allow print ad hoc, 
        /// 
        /// </summary>
        /// <returns></returns>
        private bool CanPrintTagLabel()
        {
            // Tag labels are the only ad hoc print allowed outside Recon: Packing and Recon each
            // have their own setting, and any other module or a null module returns false.
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }
            switch (activeModule.Value)
            {
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F328TagLabelAdHocAllow);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F395TagLabelAdHocAllow);
                default:
                    return false;
            }
        }

        private void PrintTagLabel()
        {
            // Uses a separate permission, CSSADPrintAdHocTagLbl, from the checklist and main label
            // prints, with LabelType TrayTagLabel.
            var parameters = new UriQuery();
            parameters.Add("LabelType", ReportTypeEnum.TrayTagLabel.ToString());
            parameters.Add("Module", AuthorizationService.ActiveModule.ToString());

                        this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "AdHocPrintSearchResultView",
                                        PermissionEnum.CSSADPrintAdHocTagLbl,
                                        parameters,
                                        null,
                                        false);
        }

        /// <summary>
        /// Pack comments can be enabled only in Preparation, Packing and Recon, each with its own
        /// setting. Any other module returns false.
        /// </summary>
        private bool CanEditPackComment()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }
            switch (activeModule.Value)
            {
                case ModuleEnum.Preparation:
                    return SettingsService.GetBooleanSetting(SettingEnum.F468PackCommentEntry);
                case ModuleEnum.Packing:
                    return SettingsService.GetBooleanSetting(SettingEnum.F326PackComment);
                case ModuleEnum.Recon:
                    return SettingsService.GetBooleanSetting(SettingEnum.F391AllowPackCommentEntry);
                default:
                    return false;
            }
        }

        private void EditPackComment()
        {
            // Opens the comment search under CSSADEnterPackComnt after an operator scan, with no
            // parameters.
            this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "PackCommentEditSearchResultView",
                                        PermissionEnum.CSSADEnterPackComnt,null,null,false);
        }

        /// <summary>
        /// Administration and Management check CSSADViewReports against the current user when the
        /// guard is evaluated. All other non-null modules are always enabled, because the
        /// permission is checked later by the scan.
        /// </summary>
        private bool CanProductionSummaryView()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }
            switch (activeModule.Value)
            {
                case ModuleEnum.Administration:
                case ModuleEnum.Management:
                    return AuthorizationService.HasPermission(PermissionEnum.CSSADViewReports);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The navigation split matches the guard: Administration and Management open the view
        /// directly, since their permission was already checked. Other modules go through the scan
        /// with CSSADViewReports. A null module does nothing.
        /// </summary>
        private void ProductionSummaryView()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule != null)
            {
                switch (activeModule.Value)
                {
                    case ModuleEnum.Administration:
                    case ModuleEnum.Management:
                        NavigateToView("PopupRegion", "ProductionSummaryView",(UriQuery)null);
                        break;
                    default:
                        this.NavigateToViewWithOperatorScan("PopupRegion",
                                                 "ProductionSummaryView",
                                                 PermissionEnum.CSSADViewReports,
                                                 null,null,false);
                        break;
                }                
            }
        }

        /// <summary>
        /// Same pattern as the production summary guard, using the CSSADTSG permission for
        /// Administration and Management.
        /// </summary>
        private bool CanTheatreGroupSummaryView()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == null)
            {
                return false;
            }
            switch (activeModule.Value)
            {
                case ModuleEnum.Administration:
                case ModuleEnum.Management:
                    return AuthorizationService.HasPermission(PermissionEnum.CSSADTSG);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Direct navigation where the guard already checked CSSADTSG; the scan helper with
        /// CSSADTSG everywhere else. A null module leaves the method without navigating.
        /// </summary>
        private void TheatreGroupSummaryView()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule != null)
            {
                switch (activeModule.Value)
                {
                    case ModuleEnum.Administration:
                    case ModuleEnum.Management:
                        NavigateToView("PopupRegion", "TheatreGroupSummaryView", (UriQuery)null);
                        break;
                    default:
                        this.NavigateToViewWithOperatorScan("PopupRegion",
                                                 "TheatreGroupSummaryView",
                                                 PermissionEnum.CSSADTSG,
                                                 null, null,false);
                        break;
                }
                
            }
        }



        /// <summary>
        /// Only Management is limited by permission. For example Recon returns true without a
        /// permission check, Management without CSSADShowCounts returns false, and a null module
        /// returns false.
        /// </summary>
        private bool CanShowProductionStatistics()
        {
            var activeModule = AuthorizationService.ActiveModule;
            return activeModule != null && (activeModule.Value != ModuleEnum.Management || AuthorizationService.HasPermission(PermissionEnum.CSSADShowCounts));
        }

        /// <summary>
        /// Management opens the statistics directly because the guard already checked
        /// CSSADShowCounts. Other modules need a scan under that permission.
        /// </summary>
        private void ShowProductionStatistics()
        {
            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule != null)
            {
                if (activeModule.Value == ModuleEnum.Management)
                    NavigateToView("PopupRegion", "ProductionStatisticsView", (UriQuery)null);
                else
                {
                    this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "ProductionStatisticsView",
                                        PermissionEnum.CSSADShowCounts,
                                        null, null, false);
                }
            }
        }

        /// <summary>
        /// All four conditions must hold. Because &amp;&amp; short-circuits, the F420 setting is
        /// read only when the user has set checking, a module is active and that module is Recon.
        /// </summary>
        private bool CanAdHocSetCheck()
        {
            var activeModule = AuthorizationService.ActiveModule;
            return AuthorizationService.HasSetCheckingFunction && activeModule != null && activeModule.Value == ModuleEnum.Recon && SettingsService.GetBooleanSetting(SettingEnum.F420TraySetCheckingAdhoc);
        }

        /// <summary>
        /// Opens the ad hoc set-checking search under CSSADAdhoc after an operator scan. The guard
        /// has already limited this to Recon.
        /// </summary>
        private void AdHocSetChecking()
        {
            this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "AdHocSetCheckingSearchResultView",
                                        PermissionEnum.CSSADAdhoc,
                                        null, null, false);
        }

        /// <summary>
        /// Always enabled. The choice of path depends on the stock area and happens inside
        /// FindConsumables.
        /// </summary>
        private bool CanFindConsumables()
        {
            return true;
        }

        /// <summary>
        /// With a stock area location already known, it opens the pick list for that location
        /// directly; otherwise it first asks for an issue location, flagged to create a pick list.
        /// </summary>
        private void FindConsumables()
        {
            if (AuthorizationService.StockAreaLocationId.HasValue)
            {
                var ReturnTo = new UriQuery();

                ReturnTo.Add("LocationName", AuthorizationService.StockAreaLocation);
                // The id goes into the query as text, so an id of 12 is sent as "12", next to the
                // location name.
                ReturnTo.Add("id", AuthorizationService.StockAreaLocationId.Value.ToString());
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "StockProducePickListView",
                                        PermissionEnum.CSSADStSearch,
                                        ReturnTo,
                                        null,
                                        false);
            }
            else
            {
                // With no stock area, it falls back to location selection under CSSADStockOut, the
                // same permission the issue flow uses, instead of CSSADStSearch.
                var parameters2 = new UriQuery();
                parameters2.Add("CreatePickList", "true");

                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "SelectIssueLocationView",
                                        PermissionEnum.CSSADStockOut,
                                        parameters2,
                                        null,
                                        false);
            }
        }

        /// <summary>
        /// Always enabled; the CSSADStManage permission is required later by the operator scan
        /// rather than here.
        /// </summary>
        private bool CanManageComsumables()
        {
            return true;
        }

        private void ManageComsumables()
        {
            this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "StockManagePickListView",
                                        PermissionEnum.CSSADStManage,
                                        null,
                                        null,
                                        false);
        }

        /// <summary>
        /// Always enabled; the CSSADStockOut permission is checked by the operator scan in
        /// IssueConsumables.
        /// </summary>
        private bool CanIssueConsumables()
        {
            return true;
        }

        private void IssueConsumables()
        {
            this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "SelectQuickIssueLocationView",
                                        PermissionEnum.CSSADStockOut,
                                        null,
                                        null,
                                        false);
        }

        #region Nonconformance Issued Packs

        #region Decontamination Issued Pack commands

        public ICommand DecontaminationFromPackCommand
        {
            get { return _decontaminationCommandFromPack; }
        }

        public ICommand DecontaminationMultiPackCommand
        {
            get { return _decontaminationMultiPackCommand; }
        }

        public ICommand DecontaminationAdhocCommand
        {
            get { return _decontaminationCommandAdhoc; }
        }

        public ICommand DecontaminationViewCommand
        {
            get { return _decontaminationViewCommand; }
        }

        #endregion

        #region Commandhandlers for Decontamination Issued Pack

        /// <summary>
        /// Every decontamination guard returns true, so these commands are enabled in every module,
        /// including when no module is active.
        /// </summary>
        private bool CanCreateDecontaminationCertificateFromPack()
        {
            return true;
        }

        /// <summary>
        /// Checks its own guard again before navigating, so a direct call follows the same rule as
        /// the bound command. Theatre uses the theatre scan helper; every other module, null
        /// included, uses the general one, both under CSSADDecon.
        /// </summary>
        private void CreateDecontaminationCertificateFromPack()
        {
            if (!CanCreateDecontaminationCertificateFromPack())
            {
                return;
            }

            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "PackDecontaminationSearchResultView",
                                        PermissionEnum.CSSADDecon,
                                        null,
                                        null,
                                        false);
            }
            else {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "PackDecontaminationSearchResultView",
                                        PermissionEnum.CSSADDecon,
                                        null,
                                        null,
                                        false);
            }
        }

        private bool CanCreateDecontaminationCertificateAdhoc()
        {
            return true;
        }

        /// <summary>
        /// Same structure as the from-pack handler, but opens AdHocDecontaminationView, where no
        /// pack is picked first.
        /// </summary>
        private void CreateDecontaminationCertificateAdhoc()
        {
            if (!CanCreateDecontaminationCertificateAdhoc())
            {
                return;
            }

            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "AdHocDecontaminationView",
                                        PermissionEnum.CSSADDecon,
                                        null,
                                        null,
                                        false);
            }
            else {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "AdHocDecontaminationView",
                                        PermissionEnum.CSSADDecon,
                                        null,
                                        null,
                                        false);
            }
        }

        private bool CanCreateDecontaminationCertificateMultiPack()
        {
            return true;
        }

        /// <summary>
        /// Opens the multi-pack add view under CSSADDecon, picking the scan helper by whether the
        /// module is Theatre.
        /// </summary>
        private void CreateDecontaminationCertificateMultiPack()
        {
            if (!CanCreateDecontaminationCertificateMultiPack())
            {
                return;
            }

            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "PackDecontaminationMultiAddView",
                                        PermissionEnum.CSSADDecon,
                                        null, 
                                        null,
                                        false);
            }
            else
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "PackDecontaminationMultiAddView",
                                        PermissionEnum.CSSADDecon,
                                        null,
                                        null,
                                        false);
            }
        }

        private bool CanViewDecontaminationCertificate()
        {
            return true;
        }

        /// <summary>
        /// Viewing active certificates needs CSSADActiveDecon rather than CSSADDecon, so a user may
        /// be allowed to view without being allowed to create.
        /// </summary>
        private void ViewDecontaminationCertificate()
        {
            if (!CanViewDecontaminationCertificate())
            {
                return;
            }

            var activeModule = AuthorizationService.ActiveModule;

            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                        "PackDecontaminationActiveView",
                                        PermissionEnum.CSSADActiveDecon,
                                        null, 
                                        null,
                                        false);
            }
            else
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "PackDecontaminationActiveView",
                                        PermissionEnum.CSSADActiveDecon,
                                        null,
                                        null,
                                        false);
            }
        }

        #endregion
        #endregion

        #region Machine Cycle Content Report Handlers

        /// <summary>
        /// Enabled only in Packing with F348 on, or in Preparation with F484 on. Any other module,
        /// or a null module, returns false.
        /// </summary>
        private bool CanMachineCycleContentReport()
        {
            if (AuthorizationService.ActiveModule.HasValue)
            {
                if (AuthorizationService.ActiveModule.Value == ModuleEnum.Packing
                     && SettingsService.GetBooleanSetting(SettingEnum.F348ShowMachCyc))
                {
                    return true;
                }

                if (AuthorizationService.ActiveModule.Value == ModuleEnum.Preparation
                    && SettingsService.GetBooleanSetting(SettingEnum.F484ShowMachCyc))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the guard again and throws rather than navigating if it is false, for example
        /// when Execute is called directly while the button would be disabled.
        /// </summary>
        private void MachineCycleContentReport()
        {
            if (!CanMachineCycleContentReport())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "MachineCycleContentReportView", (UriQuery)null);
        }

        #endregion
        #region List Definition Management handler

        /// <summary>
        /// Two ways to enable it: Administration with CSSADLDefinition, or CSSD_ModuleNotSpecified
        /// with no permission check here. Any other module or a null module returns false.
        /// </summary>
        private bool CanListDefinition()
        {
            if (AuthorizationService.ActiveModule.HasValue)
            {
                if (AuthorizationService.ActiveModule.Value == ModuleEnum.Administration
                    && AuthorizationService.HasPermission(PermissionEnum.CSSADLDefinition))
                {
                    return true;
                }

                if (AuthorizationService.ActiveModule.Value == ModuleEnum.CSSD_ModuleNotSpecified)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Throws when the guard fails, so the .Value read below only runs when a module is active.
        /// </summary>
        private void ListDefinition()
        {
            if (!CanListDefinition())
            {
                throw new InvalidOperationException();
            }

            // With no module specified, the permission was not checked by the guard, so it is
            // required through the operator scan. Administration already passed CSSADLDefinition
            // and opens the view directly.
            if (AuthorizationService.ActiveModule.Value == ModuleEnum.CSSD_ModuleNotSpecified)
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                        "ListDefinitionManagementView",
                                        PermissionEnum.CSSADLDefinition,
                                        null,
                                        null,
                                        false);
            }
            else
            {
                NavigateToView("PopupRegion", "ListDefinitionManagementView", (UriQuery)null);
            }
        }

        #endregion
        #region Extentded SLA shift setting handlers

        /// <summary>
        /// Depends only on the current user's CSSADSLAUpd permission, not on the active module.
        /// </summary>
        private bool CanSLASetting()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CSSADSLAUpd);
        }

        /// <summary>
        /// Throws if called without permission; otherwise opens the SLA shift settings directly,
        /// with no operator scan.
        /// </summary>
        private void SLASetting()
        {
            if (!CanSLASetting())
            {
                throw new InvalidOperationException();
            }

            NavigateToView("PopupRegion", "SLAShiftSettingManagementView", (UriQuery)null);
        }

        #endregion

        #region Commandhandlers for Priority Pack

        /// <summary>
        /// Shared by all three priority commands. The enum name becomes PriorityType, so Temporary
        /// sends PriorityType=Temporary and None sends PriorityType=None to the same search view
        /// under CSSADPackPriority.
        /// </summary>
        private void CreatePriority(PackPriorityEnum priority)
        {
            var parameters = new UriQuery();

            parameters.Add("PriorityType", priority.ToString());

            var activeModule = AuthorizationService.ActiveModule;

            // Theatre takes the theatre scan helper; any other module, null included, takes the
            // general one with the same arguments.
            if (activeModule == ModuleEnum.Theatre)
            {
                this.NavigateToViewWithTheatreOperatorScan("PopupRegion",
                                            "PackPrioritySearchResultView",
                                            PermissionEnum.CSSADPackPriority,
                                            parameters,
                                            null,
                                            false);
            }
            else
            {
                this.NavigateToViewWithOperatorScan("PopupRegion",
                                                 "PackPrioritySearchResultView",
                                                 PermissionEnum.CSSADPackPriority,
                                                 parameters,
                                                 null,
                                                 false);
            }
        }
        #endregion

        private void PermanentPriority()
        {
            CreatePriority(PackPriorityEnum.Permanent);
        }

        private void TemporaryPriority()
        {
            CreatePriority(PackPriorityEnum.Temporary);
        }

        private void RemovePriority()
        {
            // Removing a priority reuses the create path with PackPriorityEnum.None, so the search
            // view handles the removal.
            CreatePriority(PackPriorityEnum.None);
        }

        #region Handlers for Preference settings

        /// <summary>
        /// Workstation preferences need CSSADPref through an operator scan, whatever the active
        /// module.
        /// </summary>
        private void WorkstationSetting()
        {
            this.NavigateToViewWithOperatorScan("PopupRegion",
                                    "WorkstationSettingsAddEditView",
                                    PermissionEnum.CSSADPref,
                                    null,
                                    null,
                                    false);
        }

        private void WorkstationPrinter()
        {
            var parameters = new UriQuery();
            // FromFunction=PrinterSetting tells WorkstationPrinterEditView how it was opened. The
            // printer edit needs CSSADPrntUpd, separate from general preferences.
            parameters.Add("FromFunction", "PrinterSetting");
            this.NavigateToViewWithOperatorScan("PopupRegion",
                                    "WorkstationPrinterEditView",
                                    PermissionEnum.CSSADPrntUpd,
                                    parameters,
                                    null,
                                    false);
        }

        #endregion

        #region Help Handlers

        /// <summary>
        /// The help, password and remote assistance views open directly with no scan or permission,
        /// since those commands have no guard.
        /// </summary>
        private void HelpAbout()
        {
            NavigateToView("PopupRegion", "HelpAboutView", (UriQuery)null);
        }

        private void ChangePassword()
        {
            NavigateToView("PopupRegion", "ChangePasswordView", (UriQuery)null);
        }

        private void RemoteAssistance()
        {
            NavigateToView("PopupRegion", "RemoteAssistanceView", (UriQuery)null);
        }

        #endregion

        /// <summary>
        /// Explicit interface implementation: ICommonViewModel callers get the base class's help
        /// command, so help behaves the same as on other view models derived from
        /// NavigationAwareViewModel.
        /// </summary>
        ICommand ICommonViewModel.ShowHelpCommand
        {
            get { return base.ShowHelpCommand; }
        }
    }
}
