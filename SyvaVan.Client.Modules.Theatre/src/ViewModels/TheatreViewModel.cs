/*
 * Drives the theatre area's list of open patient records. It searches records limited to the
 * workstation's theatres and exposes commands to add, cancel, edit, sign off and report on
 * records, to open management screens and to run a timed session user. On navigation it reads the
 * operator-scan setting into _isNormalMode, resolves the workstation's theatre group and theatre
 * list, and only then lets the base class finish navigation and searching. Most actions branch on
 * _isNormalMode: when it is set they go through an operator scan, general or theatre-specific
 * depending on the shared-users setting, and otherwise they act directly. Server work goes through
 * DataService.DispatchRequest, so follow-up steps such as refreshing, printing and navigating run
 * inside response callbacks.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Theatre.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Client.Infrastructure.Events;
using Microsoft.Practices.Prism;
using SyvaVan.Common.Responses.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// Main theatre screen listing open patient records. Each navigation gets a fresh instance
    /// (NonShared export and KeepAlive = false), so fields such as the theatre list and the session
    /// timer never carry over between visits.
    /// </summary>
    [Export(typeof(ITheatreViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class TheatreViewModel : SearchResultsViewModel<PatientRecordFilterDTO, PatientRecordHeaderDTO>, ITheatreViewModel
    {
        /// <summary>
        /// Used only by the workstation support methods, to fetch the theatre groups for the login
        /// hospital and the theatres assigned to this workstation.
        /// </summary>
        private readonly SyvaVan.Client.Modules.Theatre.Services.ITheatreDataService _theatreDataService;
        /// <summary>
        /// Filled from the FunctionEnableNonAnonymousOperatorScans setting in OnNavigatedToView.
        /// Almost every action reads it to choose between the scan-guarded path and the direct
        /// path, so an action run before navigation takes the direct path.
        /// </summary>
        private bool _isNormalMode = false;
        /// <summary>
        /// Every command is built once in the constructor. Those given a can-execute predicate are
        /// re-queried through RaiseCanExecuteChanged in OnSelectedResultChanged or the navigation
        /// handlers. The others have no predicate and can always run.
        /// </summary>
        private readonly DelegateCommand _removeCommand;
        private readonly DelegateCommand _addCommand;
        private readonly DelegateCommand _editCommand;
        private readonly DelegateCommand _signOffCommand;
        private readonly DelegateCommand _signOffAllCommand;
        private readonly DelegateCommand _addPatientIdCommand;
        private readonly DelegateCommand _editPatientIdCommand;
        private readonly DelegateCommand _editTheatreCommand;
        private readonly DelegateCommand _locateCommand;
        private readonly DelegateCommand _inventoryViewCommand;
        private readonly DelegateCommand _stockViewCommand;
        private readonly DelegateCommand _assignWorkstationCommand;
        private readonly DelegateCommand _doubleClickCommand;
        private readonly DelegateCommand _manageRecordCommand;
        private readonly DelegateCommand _bedsideCleanCommand;
        private readonly DelegateCommand _patientHistoryReportCommand;
        private readonly DelegateCommand _patientUseReportCommand;
        private readonly DelegateCommand _itemUseReportCommand;
        private readonly DelegateCommand _patientSummaryReportCommand;
        private readonly DelegateCommand _theatreProductTypeReportCommand;
        private readonly DelegateCommand _theatreImplantReportCommand;
        private readonly DelegateCommand _moduleSettingsCommand;
        private readonly DelegateCommand _theatreProductTypesCommand;
        private readonly DelegateCommand _theatreProductsCommand;
        private readonly DelegateCommand _theatreSuppliersCommand;
        private readonly DelegateCommand _theatreUsersCommand;
        private readonly DelegateCommand _sessionStartCommand;
        private readonly DelegateCommand _sessionEndCommand;
        private readonly DelegateCommand _consultantPreferencesCommand;
        private readonly DelegateCommand _manageSignedOffRecordsCommand;
        /// <summary>
        /// Stays null until GetTheatreList runs in normal mode. It then holds an OrderBy over the
        /// fetched list, which is deferred, so each Count() or enumeration sorts the source again.
        /// Its size decides how Add chooses a theatre, whether Edit allows theatre changes and
        /// whether searches are filtered by theatre.
        /// </summary>
        private IEnumerable<TheatreHeaderDTO> _theatreList = null;
        /// <summary>
        /// Session length in minutes, read on navigation and turned into milliseconds by
        /// SessionStartTimer.
        /// </summary>
        private int _sessionPeriod;
        /// <summary>
        /// The running session timer. It is null before the first session start and again after
        /// SessionEnd. SessionPaused stops it but keeps the instance.
        /// </summary>
        private SyvaVan.Client.Infrastructure.Services.TimerInstance _sessionUserTimer;

        /// <summary>
        /// Only wires commands to their handlers and stores the service. The handlers read settings
        /// and the authorization service when they run, not here, so nothing in this constructor
        /// depends on imports that are set later.
        /// </summary>
        [ImportingConstructor]
        public TheatreViewModel(SyvaVan.Client.Modules.Theatre.Services.ITheatreDataService theatreDataService)
        {
            _removeCommand = new DelegateCommand(Remove, CanRemove);
            _addCommand = new DelegateCommand(Add);
            _editCommand = new DelegateCommand(Edit, CanEdit);
            // Has no can-execute predicate, so a double-click is always accepted. The inline
            // CanEdit check turns a double-click with no selection into a no-op instead of
            // reaching the exception thrown in Edit.
            _doubleClickCommand = new DelegateCommand(() => { if (CanEdit()) Edit(); });
            _signOffCommand = new DelegateCommand(SignOff, CanSignOff);
            _signOffAllCommand = new DelegateCommand(SignOffAll, CanSignOffAll);
            _addPatientIdCommand = new DelegateCommand(AddPatientId, CanAddPatientId);
            _editPatientIdCommand = new DelegateCommand(EditPatientId, CanEditPatientId);
            _editTheatreCommand = new DelegateCommand(EditTheatre, CanEditTheatre);
            _locateCommand = new DelegateCommand(Locate);
            _manageRecordCommand = new DelegateCommand(ManagePatientRecord, CanManagePatientRecord);
            _bedsideCleanCommand = new DelegateCommand(BedsideClean);
            _patientHistoryReportCommand = new DelegateCommand(PatientHistoryReport);
            _patientUseReportCommand = new DelegateCommand(PatientUseReport);
            _itemUseReportCommand = new DelegateCommand(ItemUseReport);
            _patientSummaryReportCommand = new DelegateCommand(PatientSummaryReport);
            _theatreProductTypeReportCommand = new DelegateCommand(TheatreProductTypeReport);
            _theatreImplantReportCommand = new DelegateCommand(TheatreImplantReport);
            _moduleSettingsCommand = new DelegateCommand(ModuleSettings);
            _theatreProductTypesCommand = new DelegateCommand(TheatreProductTypes);
            _theatreProductsCommand = new DelegateCommand(TheatreProducts);
            _theatreSuppliersCommand = new DelegateCommand(TheatreSuppliers);
            _theatreUsersCommand = new DelegateCommand(TheatreUsers);
            _sessionStartCommand = new DelegateCommand(SessionStart);
            _sessionEndCommand = new DelegateCommand(SessionEnd);
            _consultantPreferencesCommand = new DelegateCommand(ConsultantPreferences);
            _manageSignedOffRecordsCommand = new DelegateCommand(ManageSignedOffRecords, CanManageSignedOffRecords);
            _assignWorkstationCommand = new DelegateCommand(AssignWorkstation, CanAssignWorkstation);
            _inventoryViewCommand = new DelegateCommand(InventoryView);
            _stockViewCommand = new DelegateCommand(StockView);
            this._theatreDataService = theatreDataService;
        }

        /// <summary>
        /// A MEF property import, so it is set after the importing constructor has returned and is
        /// not available inside it.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        /// <summary>
        /// Like the other flags below, this reads the setting service on every get. The value
        /// follows the current settings, but these properties raise no change notification of their
        /// own.
        /// </summary>
        public bool IsLocateAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.ModTheaLocatePatientRecord); } }
        public bool IsNonConformanceAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.ModTheaNonConformancePatientRecord);}}
        public bool IsAssistAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.ModTheaAssistPatientRecord); } }
        /// <summary>
        /// The functions group is shown if any of its member features is enabled.
        /// </summary>
        public bool IsFunctionsGroupAllowed { get { return IsLocateAllowed || IsNonConformanceAllowed || IsAssistAllowed || IsPrioritiesGroupAllowed || IsDecontaminationEnabled; } }
        /// <summary>
        /// User management is available only when theatre groups do not share users.
        /// </summary>
        public bool IsUsersAvailable { get { return !this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers); } }
        public bool IsSessionUserAllowed { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaSessionUserManagement); } }
        /// <summary>
        /// Mirrors the shared authorization service flag. SessionStartTimer and SessionEnd change
        /// that flag and then raise the change for this property, so the bound view updates.
        /// </summary>
        public bool IsSessionUser { get { return this.AuthorizationService.IsSessionUser; } }
        public bool IsBedsideCleanAllowed { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaBedsideClean); } }
        public bool IsBookingModuleLicenced { get { return this.AuthorizationService.IsBookingModuleLicenced; } }
        public bool HasImplantFunction { get { return this.AuthorizationService.HasImplantFunction; } }
        /// <summary>
        /// True when at least one of the three priority settings is on. IsFunctionsGroupAllowed
        /// uses it.
        /// </summary>
        public bool IsPrioritiesGroupAllowed { get { return this.IsTemporaryPriorityAllowed || this.IsPermanentPriorityAllowed || this.IsRemovePriorityAllowed; } }
        public bool IsTemporaryPriorityAllowed { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaTemporaryPriority); } }
        public bool IsPermanentPriorityAllowed { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaPermanentPriority); } }
        public bool IsRemovePriorityAllowed { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaRemovePriority); } }
        public bool IsInventoryViewAllowed { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaInventoryView); } }
        public bool IsStockViewAllowed { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaStockView); } }
        public bool IsDecontaminationEnabled { get { return this.SettingService.GetBooleanSetting(SettingEnum.ModTheaDecontamination); } }

        /// <summary>
        /// The command properties below expose the private DelegateCommand fields as ICommand for
        /// binding. Each returns the same instance on every get.
        /// </summary>
        public ICommand LocateCommand
        {
            get { return _locateCommand; }
        }

        public ICommand RemoveCommand
        {
            get { return _removeCommand; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand SignOffCommand
        {
            get { return _signOffCommand; }
        }

        public ICommand SignOffAllCommand
        {
            get { return _signOffAllCommand; }
        }

        public ICommand AddPatientIdCommand
        {
            get { return _addPatientIdCommand; }
        }

        public ICommand EditPatientIdCommand
        {
            get { return _editPatientIdCommand; }
        }

        public ICommand EditTheatreCommand
        {
            get { return _editTheatreCommand; }
        }

        public ICommand DoubleClickCommand
        {
            get { return _doubleClickCommand; }
        }
        public ICommand ManageRecordCommand
        {
            get { return _manageRecordCommand; }
        }
        public ICommand BedsideCleanCommand
        {
            get { return _bedsideCleanCommand; }
        }
        public ICommand PatientHistoryReportCommand
        {
            get { return _patientHistoryReportCommand; }
        }
        public ICommand PatientUseReportCommand
        {
            get { return _patientUseReportCommand; }
        }
        public ICommand ItemUseReportCommand
        {
            get { return _itemUseReportCommand; }
        }
        public ICommand PatientSummaryReportCommand
        {
            get { return _patientSummaryReportCommand; }
        }
        public ICommand TheatreProductTypeReportCommand
        {
            get { return _theatreProductTypeReportCommand; }
        }
        public ICommand TheatreImplantReportCommand
        {
            get { return _theatreImplantReportCommand; }
        }
        public ICommand ModuleSettingsCommand
        {
            get { return _moduleSettingsCommand; }
        }
        public ICommand TheatreProductTypesCommand
        {
            get { return _theatreProductTypesCommand; }
        }
        public ICommand TheatreProductsCommand
        {
            get { return _theatreProductsCommand; }
        }
        public ICommand TheatreSuppliersCommand
        {
            get { return _theatreSuppliersCommand; }
        }
        public ICommand TheatreUsersCommand
        {
            get { return _theatreUsersCommand; }
        }
        public ICommand ConsultantPreferencesCommand
        {
            get { return _consultantPreferencesCommand; }
        }
        
        public ICommand SessionStartCommand
        {
            get { return _sessionStartCommand; }
        }

        public ICommand SessionEndCommand
        {
            get { return _sessionEndCommand; }
        }

        public ICommand ManageSignedOffRecordsCommand 
        {
            get { return _manageSignedOffRecordsCommand; }
        }
        public ICommand AssignWorkstationCommand
        {
            get { return _assignWorkstationCommand; }
        }
        public ICommand InventoryViewCommand
        {
            get { return _inventoryViewCommand; }
        }

        public ICommand StockViewCommand
        {
            get { return _stockViewCommand; }
        }

        /// <summary>
        /// Cancelling needs a selected row. OnSelectedResultChanged re-queries this whenever the
        /// selection moves.
        /// </summary>
        private bool CanRemove()
        {
            return SelectedResult != null;
        }

        private void Remove()
        {
            // Guards against Execute being called directly while no row is selected. Bound
            // controls are normally disabled by CanRemove first.
            if (!CanRemove())
            {
                throw new InvalidOperationException();
            }
            if (_isNormalMode)
            {
                // Both branches build identical requirements. They differ only in which scan
                // request receives them.
                OperatorRequirements operatorRequirements;
                // With shared group users a general operator scan is requested. Otherwise the scan
                // is limited to theatre users. The same switch appears in the other actions below.
                if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
                {
                    // The callback runs when the scan completes. A true result continues to the
                    // reason prompt, and a false result shows a permission notice without
                    // cancelling anything.
                    operatorRequirements = new OperatorRequirements
                    {
                        PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordCancelRemove },
                        Callback = delegate(bool result)
                        {
                            if (result)
                            {
                                RemoveReason();
                            }
                            else
                            {
                                base.RaiseNotificationRequest("Cannot Cancel Record", "You do not have sufficient permissions to access this function");
                            }
                        }
                    };
                    // General operator scan, used when theatre groups share users.
                    this.AuthorizationService.RaiseOperatorScanRequest(operatorRequirements);
                }
                else
                {
                    operatorRequirements = new OperatorRequirements
                    {
                        PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordCancelRemove },
                        Callback = delegate(bool result)
                        {
                            if (result)
                            {
                                RemoveReason();
                            }
                            else
                            {
                                base.RaiseNotificationRequest("Cannot Cancel Record", "You do not have sufficient permissions to access this function");
                            }
                        }
                    };
                    // Theatre-limited operator scan, used when users are not shared.
                    this.AuthorizationService.RaiseTheatreOperatorScanRequest(operatorRequirements);
                }
            }
            else
            {
                // Outside normal mode no scan is required to cancel a record.
                RemoveReason();
            }
        }

        /// <summary>
        /// Chains three asynchronous steps: reason entry, confirmation, then the remove request.
        /// Declining at either prompt ends the flow with no request sent.
        /// </summary>
        private void RemoveReason()
        {
            // The reason is capped at 50 characters. The record is removed only after both the
            // reason and a second confirmation.
            base.RaiseQuickTextRequest(
                "Enter Reason",
                
                new QuickTextDTO
                {
                    UserPrompt = "Please enter the reason for cancelling the Patient Record",
                    MaxQuickTextLength = 50,
                    QuickText = string.Empty
                },
                    
                    delegate(bool confirmed, QuickTextDTO content)
                    {
                        if (confirmed)
                        {
                            base.RaiseConfirmInteractionRequest(
                                "Cancel Record",
                                "Are you sure you wish to cancel the record?",
                                delegate(bool c)
                                {
                                    if (c)
                                    {
                                        // SelectedResult.Id is read inside this last callback, at
                                        // the moment the confirmation is accepted, and the entered
                                        // reason is sent as the deactivation reason.
                                        base.DataService.DispatchRequest<RemovePatientRecordRequest, EmptyResponse>(
                                            

                                            new RemovePatientRecordRequest
                                            {
                                                EntityId = SelectedResult.Id,
                                                DeactivationReason = content.QuickText
                                            },

                                            delegate(EmptyResponse response)
                                            {
                                                // The empty response is handed to the inherited
                                                // handler, which does the follow-up for
                                                // deactivation.
                                                OnDispatchedDeactivateRequest(response);
                                            }
                                        );
                                    }
                                }
                            );
                        }
                    }

                );

        }

        private void RemoveConfirm()
        {
            
        }

        private void Add()
        {
            // The hard limit is tested before the warning threshold. A count that reaches both is
            // blocked rather than warned. Results.Count is the number of open records in the
            // current list. Both checks only apply when the limit setting is on.
            if (this.SettingService.GetBooleanSetting(SettingEnum.ModTheaPatientRecordCancelSignUpLimit) && Results.Count >= this.SettingService.GetNumberSetting(SettingEnum.ModTheaPatientRecordCancelSignUpNum))
            {
                // For example, with a limit of 10, a warning level of 8 and 10 open records, 10 >=
                // 10 blocks the add here. With 8 records the first test fails and the warning
                // branch below is taken.
                string message = "You have reached the maximum number of unsigned open records allowed.";
                base.RaiseNotificationRequest("Unable to create new record", message);
            }
            else if (this.SettingService.GetBooleanSetting(SettingEnum.ModTheaPatientRecordCancelSignUpLimit) && Results.Count >= this.SettingService.GetNumberSetting(SettingEnum.ModTheaPatientRecordCancelSignUpNumWarning))
            {
                // Results.Count is inserted as it stands. With 8 open records and a warning level
                // of 8 the text reads "more than 8 records".
                string message = string.Format("There will be more than {0} records that have not been signed off.",Results.Count);
                message += Environment.NewLine + "Please be advised that reports cannot include unfinished documents.";
                // After the warning the record is still created, once the notification is closed.
                base.RaiseNotificationRequest("Warning", message, () => AddNewRecord());
            }
            else
            {
                AddNewRecord();
            }
        }
        /// <summary>
        /// Gates record creation behind the PatientRecordAdd permission in normal mode. It uses the
        /// same general or theatre scan split as Remove, and a failed scan ends with an "Access
        /// Denied" notice.
        /// </summary>
        private void AddNewRecord()
        {
            if (_isNormalMode)
            {
                OperatorRequirements operatorRequirements;
                if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
                {
                    operatorRequirements = new OperatorRequirements
                    {
                        PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordAdd },
                        Callback = delegate(bool result)
                        {
                            if (result)
                            {
                                AddNewPatientRecord();
                            }
                            else
                            {
                                base.RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                            }
                        }
                    };
                    this.AuthorizationService.RaiseOperatorScanRequest(operatorRequirements);
                }
                else
                {
                    operatorRequirements = new OperatorRequirements
                    {
                        PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordAdd },
                        Callback = delegate(bool result)
                        {
                            if (result)
                            {
                                AddNewPatientRecord();
                            }
                            else
                            {
                                base.RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                            }
                        }
                    };
                    this.AuthorizationService.RaiseTheatreOperatorScanRequest(operatorRequirements);
                }
            }
            else
            {
                // Outside normal mode a record is created without any scan.
                AddNewPatientRecord();
            }

        }
        /// <summary>
        /// Choosing the theatre depends on how many are assigned. With none, the record is created
        /// without a theatre after the notice is closed. With exactly one, it is used directly.
        /// With several, the selection popup takes over creation ("Navigate" = "ToTheatrePatient").
        /// Outside normal mode theatres are never set here.
        /// </summary>
        private void AddNewPatientRecord()
        {
            if (_isNormalMode)
            {
                if (_theatreList == null || _theatreList.Count() == 0)
                {
                    string message = "There are currently no theatres defined for your workstation";
                    message += Environment.NewLine;
                    message += "One needs to be added to the record before Sign Off.";
                    // The lambda runs after the notice is closed, so the record is still created
                    // with Guid.Empty as the theatre.
                    base.RaiseNotificationRequest("Theatre", message, () => CreateNewPatientRecord(Guid.Empty));
                }
                else if (_theatreList.Count() == 1)
                {
                    // The list holds exactly one theatre here, so FirstOrDefault returns it and
                    // its Id is used with no prompt.
                    CreateNewPatientRecord(_theatreList.FirstOrDefault().Id);
                }
                else
                {
                    // The "Navigate" parameter tells the selection popup what to do after a
                    // theatre is picked. This method returns without creating a record itself.
                    var viewParam = new UriQuery();
                    viewParam.Add("Navigate", "ToTheatrePatient");

                    // The theatre list goes as the fourth argument, so the popup is offered
                    // exactly the theatres loaded for this workstation.
                    base.NavigateToView("PopupRegion", "TheatreSelectionAddEditView", viewParam, _theatreList);
                }
            }
            else
            {
                CreateNewPatientRecord(Guid.Empty);
            }
        }
        /// <summary>
        /// Guid.Empty means "no theatre", and TheatreId is then left unset on the new record.
        /// </summary>
        private void CreateNewPatientRecord(Guid TheatreId)
       {
            // Only IsActive is set. Every other field keeps its default and is filled in later
            // through the editor.
            PatientRecordFullDTO newModel = new PatientRecordFullDTO
            {
                IsActive = true
            };
            if (TheatreId != Guid.Empty)
            {
                newModel.TheatreId = TheatreId;
            }

            // Sends the new record to be saved. OnRecordAdded receives the saved entity, including
            // its new Id.
            base.DataService.DispatchRequest<SavePatientRecordRequest, PatientRecordResponse>(new SavePatientRecordRequest
            {
                Entity = newModel
            }, OnRecordAdded);
        }

        /// <summary>
        /// The list is refreshed so the new record appears, then its editor opens using the Id
        /// returned by the save.
        /// </summary>
        private void OnRecordAdded(PatientRecordResponse response)
        {
            // The refresh runs before the editor opens, so the list behind the popup already
            // contains the new record.
            Search();

            var viewParam = new UriQuery();
            // The Id comes from the save response, not from the local model, because the local
            // model was built without one.
            viewParam.Add("id", response.Entity.Id.ToString());
            base.NavigateToView("PopupRegion", "TheatrePatientMainView", viewParam, null);
        }

        private bool CanEdit()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Opens the record editor for the selected row. In normal mode it goes through a theatre
        /// operator scan with PatientRecordEdit.
        /// </summary>
        private void Edit()
        {
            if (!CanEdit())
            {
                throw new InvalidOperationException();
            }

            // The editor only allows changing the theatre when the workstation has more than one
            // to choose from.
            bool TheatreEdit = false;

            // For example, with 3 theatres loaded the flag becomes true. With 1 theatre, or with
            // the list still null outside normal mode, it stays false.
            if (_theatreList != null && _theatreList.Count() > 1)
            {
                TheatreEdit = true;
            }

            var viewParam = new UriQuery();
            viewParam.Add("id", SelectedResult.Id.ToString());
            // bool.ToString passes the flag as "True" or "False".
            viewParam.Add("TheatreEdit", TheatreEdit.ToString());

            if (_isNormalMode)
            {
                // Navigation is handed to the base helper together with the PatientRecordEdit
                // permission and the same query parameters used in the direct branch.
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatrePatientMainView", new PermissionEnum[] { PermissionEnum.PatientRecordEdit }, viewParam);
            }
            else
            {
                base.NavigateToView("PopupRegion", "TheatrePatientMainView", viewParam, null);
            }
        }

        /// <summary>
        /// Always true, so ManageRecordCommand is always enabled and the guard in
        /// ManagePatientRecord does not fire.
        /// </summary>
        private bool CanManagePatientRecord()
        {
            return true;
        }
        private void ManagePatientRecord()
        {
            if (!CanManagePatientRecord())
            {
                throw new InvalidOperationException();
            }

            // Opens the management view with no record id, so it does not depend on the current
            // selection.
            if (_isNormalMode)
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "PatientManagementView", new PermissionEnum[] { PermissionEnum.PatientRecordEdit }, null);
            }
            else
            {
                base.NavigateToView("PopupRegion", "PatientManagementView", null, null);
            }
        }

        private bool CanSignOff()
        {
            return SelectedResult != null;
        }

        /// <summary>
        /// Order matters: validation runs first, then the scan, then the confirmation, and only
        /// then SaveSignOff. A record that fails validation shows its message and never asks for a
        /// scan.
        /// </summary>
        private void SignOff()
        {
            if (!CanSignOff())
            {
                throw new InvalidOperationException();
            }
            // ValidateSignOff raises its own notification when it fails, so nothing else is shown
            // here.
            if (ValidateSignOff())
            {
                if (_isNormalMode)
                {
                    OperatorRequirements operatorRequirements;
                    if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
                    {
                        operatorRequirements = new OperatorRequirements
                        {
                            PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordSignOff },
                            Callback = delegate(bool result)
                            {
                                // A failed scan is dropped with no message, unlike Remove and Add,
                                // which report it.
                                if (result)
                                {
                                    base.RaiseConfirmInteractionRequest("Sign Off", "Are you sure you wish to sign off the record?", delegate(bool c)
                                    {
                                        if (c)
                                            SaveSignOff();
                                    });
                                }
                            }
                        };
                        this.AuthorizationService.RaiseOperatorScanRequest(operatorRequirements);
                    }
                    else
                    {
                        operatorRequirements = new OperatorRequirements
                        {
                            PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordSignOff },
                            Callback = delegate(bool result)
                            {
                                if (result)
                                {
                                    base.RaiseConfirmInteractionRequest("Sign Off", "Are you sure you wish to sign off the record?", delegate(bool c)
                                    {
                                        if (c)
                                            SaveSignOff();
                                    });
                                }
                            }
                        };
                        this.AuthorizationService.RaiseTheatreOperatorScanRequest(operatorRequirements);
                    }
                }
                else
                {
                    // Outside normal mode only the confirmation is asked.
                    base.RaiseConfirmInteractionRequest("Sign Off", "Are you sure you wish to sign off the record?", delegate(bool c)
                    {
                        if (c)
                            SaveSignOff();
                    });
                }
            }
        }

        /// <summary>
        /// Builds a bit mask of missing parts. Patient reference = 1, items = 2, theatre = 4. The
        /// switch picks a message for each combination. For example, a record with no patient and
        /// no theatre gives 1 + 4 = 5. The theatre bit is only added in normal mode, so values 4 to
        /// 7 only occur there.
        /// </summary>
        private bool ValidateSignOff()
        {
            // Starts at 0, and each rule adds its own bit, so every combination has a distinct
            // total between 0 and 7.
            int ruleBreaks = 0;
            string messageTitle = "";
            string messageText = "";

            //Test for rule breaches 
            if(String.IsNullOrWhiteSpace(SelectedResult.PatientRef))
            {
                // A whitespace-only reference counts as missing, as does null or empty.
                ruleBreaks += 1;
            }
            // Items, products and stock items all count as content. Only a record with none of the
            // three breaks this rule.
            if (SelectedResult.CountItems == 0 && SelectedResult.CountProducts == 0 && SelectedResult.CountStockItems == 0)
            {
                // For example, a record with 0 items, 2 products and 0 stock items has content and
                // adds nothing here.
                ruleBreaks += 2;
            }
            if (_isNormalMode)
            {
                // Guid.Empty is the "no theatre" value that CreateNewPatientRecord leaves in place
                // when no theatre was chosen.
                if (SelectedResult.TheatreId == Guid.Empty)
                {
                    ruleBreaks += 4;
                }
            }
            //set messages for breaches
            switch (ruleBreaks)
            {
                // Each case matches one mask value. Because only bits 1, 2 and 4 can be added, the
                // mask stays within 0 to 7 and these cases cover every non-zero value.
                case 1://Patient
                    messageTitle = "Patient Reference Missing";
                    messageText = "This record cannot be signed off until a Patient ID has been associated with it";
                    break;
                case 2://Items
                    messageTitle = "Record Items Missing";
                    messageText = "This record does not have any items associated with it";
                    break;
                case 3://Patient and Items
                    messageTitle = "Patient Reference and Record Items Missing";
                    messageText = "This record cannot be signed off until a Patient ID and Items have been associated with it";
                    break;
                case 4://Theatre
                    messageTitle = "Theatre Reference Missing";
                    messageText = "This record cannot be signed off until a Theatre has been associated with it";
                    break;
                case 5://Patient and Theatre
                    messageTitle = "Patient Reference and Theatre Reference Missing";
                    messageText = "This record cannot be signed off until a Patient ID and Theatre have been associated with it";
                    break;
                case 6://Theatre and Items
                    messageTitle = "Theatre Reference and Record Items Missing";
                    messageText = "This record cannot be signed off until a Theatre and Items have been associated with it";
                    break;
                case 7://Patient and Theatre and Items
                    messageTitle = "Patient Reference, Theatre Reference and Record Items Missing";
                    messageText = "This record cannot be signed off until a Patient ID, Theatre and Items have been associated with it";
                    break;
            }
            // Any non-zero mask shows the matching notification and blocks sign off.
            if (ruleBreaks == 0)
            {
                // Nothing is shown when the record passes, and the caller continues to the scan or
                // confirmation.
                return true;
            }
            else
            {
                base.RaiseNotificationRequest(messageTitle, messageText);
                return false;
            }
        }

        /// <summary>
        /// A single sign-off asks for both a list refresh and the print check once the server
        /// responds.
        /// </summary>
        private void SaveSignOff()
        {
            SignOffPatientRecord(SelectedResult, true, true);
        }

        /// <summary>
        /// Loads the full record first because the list row is only a header DTO. The sign-off flag
        /// is then set on the full entity and sent back.
        /// </summary>
        private void SignOffPatientRecord(PatientRecordHeaderDTO record, bool refresh, bool singleRecord)
        {
            // Looks up the record by the header's Id. The rest of the work happens in the callback
            // once the full entity arrives.
            base.DataService.DispatchRequest<GetPatientRecordRequest, PatientRecordResponse>(new GetPatientRecordRequest
            {
                EntityId = record.Id
            }, delegate(PatientRecordResponse response)
            {
                // With no entity returned, the method stops here: no sign-off request is sent and
                // no refresh happens.
                if (response.Entity == null)
                    return;
                // The flag is set on the freshly loaded entity, so the request carries the
                // server's current values plus the flag.
                response.Entity.SignOffRecord = true;
                UpdateSingleRecord(response.Entity, refresh, singleRecord);
            });
        }

        /// <summary>
        /// RefreshView and singleRecord are true for a single sign off. The bulk path passes false
        /// for both, so it refreshes and prints once at the end instead of per record.
        /// </summary>
        private void UpdateSingleRecord(PatientRecordFullDTO patientRecord, bool RefreshView, bool singleRecord)
        {
            // Sends the whole entity. The response content is not inspected, and the callback only
            // decides on refreshing and printing.
            base.DataService.DispatchRequest<SignOffPatientRecordRequest, PatientRecordResponse>(new SignOffPatientRecordRequest
            {
                Entity = patientRecord
            }, delegate(PatientRecordResponse response)
            {
                if (RefreshView)
                {
                    // Runs after the server has answered, so the re-search sees the signed-off
                    // record.
                    RefreshSearch();
                }
                if (singleRecord)
                {
                    // Checked in the callback, so the print view opens only after the sign-off
                    // request has returned, and only for this record's Id.
                    if (this.SettingService.GetBooleanSetting(SettingEnum.SystemPrintOnSignOff))
                    {
                        var viewParam = new UriQuery();
                        viewParam.Add("id", patientRecord.Id.ToString());
                        base.NavigateToView("PopupRegion", "TheatrePatientReportView", viewParam, null);
                    }

                }
            });
        }

        /// <summary>
        /// Depends on the loaded results, not on the selection. The command is disabled while
        /// Results is null or empty.
        /// </summary>
        private bool CanSignOffAll()
        {
            if (Results != null && Results.Count > 0)
            {
                return true;
            }
            else 
            {
                return false;
            }
        }

        /// <summary>
        /// Same scan split as SignOff, but it shows no per-record confirmation. A failed scan is
        /// ignored without a message.
        /// </summary>
        private void SignOffAll()
        {
            if (!CanSignOffAll())
            {
                throw new InvalidOperationException();
            }
            if (_isNormalMode)
            {
                OperatorRequirements operatorRequirements;
                if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
                {
                    operatorRequirements = new OperatorRequirements
                    {
                        PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordSignOff },
                        Callback = delegate(bool result)
                        {
                            if (result)
                            {
                                SaveSignOffAll();
                            }
                        }
                    };
                    this.AuthorizationService.RaiseOperatorScanRequest(operatorRequirements);
                }
                else
                {
                    operatorRequirements = new OperatorRequirements
                    {
                        PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordSignOff },
                        Callback = delegate(bool result)
                        {
                            if (result)
                            {
                                SaveSignOffAll();
                            }
                        }
                    };
                    this.AuthorizationService.RaiseTheatreOperatorScanRequest(operatorRequirements);
                }
            }
            else
            {
                // Outside normal mode bulk sign-off starts at once, with no scan and no
                // confirmation.
                SaveSignOffAll();
            }
        }

        /// <summary>
        /// Each record that passes validation is dispatched and counted straight away. The count
        /// and Id list are built without waiting for the responses. Records failing validation are
        /// silently skipped.
        /// </summary>
        private void SaveSignOffAll()
        {
            // For example, 5 results of which 3 pass validation give 3 dispatched sign-offs, a
            // count of 3 and three Ids for printing.
            int validRecordsCount = 0;
            List<Guid> validRecords = new List<Guid>();
            // Each call passes refresh false, so the list is not re-searched while Results is
            // being enumerated here.
            foreach (PatientRecordHeaderDTO result in Results)
            {
                if (ValidateSignOffAll(result))
                {
                    // Both flags are false, so this record does not trigger its own refresh or
                    // print. Those happen once in OnRecordSavedAll.
                    SignOffPatientRecord(result, false, false);
                    validRecordsCount += 1;
                    validRecords.Add(result.Id);
                }
            }
            // Called straight after the loop, with the counts taken when each request was
            // dispatched.
            OnRecordSavedAll(validRecordsCount, validRecords);

        }

        /// <summary>
        /// Builds the summary text and defers printing and refreshing to the notification's close
        /// callback.
        /// </summary>
        private void OnRecordSavedAll(int records, List<Guid> validRecords)
        {

            string messageText;
            if (records == 0)
            {
                // A count of 0 also covers an empty list that passed the CanSignOffAll check only
                // before records were filtered out.
                messageText = "No records were signed off as none met their save criteria";
            }
            else
            {
                // For example, 1 gives "1 record has been signed off" and 3 gives "3 records have
                // been signed off".
                messageText = string.Format("{0} record", records);
                if (records > 1)
                {
                    messageText += "s have";
                }
                else
                {
                    messageText += " has";
                }
                messageText += " been signed off";
            }
            // Printing and refreshing happen only after the summary notification is closed.
            // Nothing is printed when the count is 0.
            base.RaiseNotificationRequest("Sign Off All", messageText, () => { if (records > 0) SignOffSheetPrint(validRecords); RefreshSearch(); });
        }

        /// <summary>
        /// Same rules as ValidateSignOff, but it returns a plain yes or no and shows no message, so
        /// bulk sign off does not raise one prompt per record.
        /// </summary>
        private bool ValidateSignOffAll(PatientRecordHeaderDTO result)
        {
            //Test for rule breaches 
            if (String.IsNullOrWhiteSpace(result.PatientRef) || (result.CountItems == 0 && result.CountProducts == 0 && result.CountStockItems == 0))
            {
                // A blank patient reference, or a record with no items, products or stock items,
                // rules the record out.
                return false;
            }
            if (_isNormalMode)
            {
                // The theatre rule applies only in normal mode, as in ValidateSignOff.
                if (result.TheatreId == Guid.Empty)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Every Id is added under the same "id" key in one query, so a single report view receives
        /// all signed-off records.
        /// </summary>
        private void SignOffSheetPrint(List<Guid> Prints)
        {
            // With the print setting off, nothing happens and the sign-off summary is the only
            // feedback.
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemPrintOnSignOff))
            {
                var viewParam = new UriQuery();
                // Sent as "True" from bool.TrueString, alongside the id entries added below.
                viewParam.Add("DataInContext", bool.TrueString);
                
                foreach (Guid theJob in Prints)
                {
                    // For example, two signed-off records give two "id" entries in the same query.
                    viewParam.Add("id", theJob.ToString());
                }

                base.NavigateToView("PopupRegion", "TheatrePatientReportView", viewParam, null);
            }
        }

        /// <summary>
        /// Wrapper used by the sign-off paths so they share one refresh entry point.
        /// </summary>
        private void RefreshSearch()
        {
            Search();
        }

        /// <summary>
        /// Add and Edit Patient ID are mutually exclusive: add when PatientRef is blank, edit when
        /// it is set.
        /// </summary>
        private bool CanAddPatientId()
        {
            return SelectedResult != null && String.IsNullOrWhiteSpace(SelectedResult.PatientRef);
        }

        /// <summary>
        /// Opens the patient ID popup in add mode for the selected record. In normal mode it needs
        /// PatientRecordAddPatientId through a theatre scan.
        /// </summary>
        private void AddPatientId()
        {
            if (!CanAddPatientId())
            {
                throw new InvalidOperationException();
            }
            var viewParam = new UriQuery();
            viewParam.Add("id", SelectedResult.Id.ToString());
            // "Add" and "Edit" are the two values this class passes under IsEditing.
            viewParam.Add("IsEditing", "Add");

            if (_isNormalMode)
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "PatientIdAddEditView", new PermissionEnum[] { PermissionEnum.PatientRecordAddPatientId }, viewParam);
            }
            else
            {
                base.NavigateToView("PopupRegion", "PatientIdAddEditView", viewParam, null);
            }
        }

        private bool CanEditPatientId()
        {
            return SelectedResult != null && !String.IsNullOrWhiteSpace(SelectedResult.PatientRef);
        }

        /// <summary>
        /// The same popup as AddPatientId, but in edit mode and guarded by
        /// PatientRecordChangePatientId, a different permission from adding.
        /// </summary>
        private void EditPatientId()
        {
            if (!CanEditPatientId())
            {
                throw new InvalidOperationException();
            }
            var viewParam = new UriQuery();
            viewParam.Add("id", SelectedResult.Id.ToString());
            viewParam.Add("IsEditing", "Edit");
            
            if (_isNormalMode)
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "PatientIdAddEditView", new PermissionEnum[] { PermissionEnum.PatientRecordChangePatientId }, viewParam);
            }
            else
            {
                base.NavigateToView("PopupRegion", "PatientIdAddEditView", viewParam, null);
            }
        }
        /// <summary>
        /// Changing the theatre needs normal mode and more than one theatre to choose from.
        /// </summary>
        private bool CanEditTheatre()
        {
            return SelectedResult != null && _isNormalMode && _theatreList != null && _theatreList.Count() > 1;
        }

        /// <summary>
        /// Opens theatre selection for the selected record with its current TheatreId. In normal
        /// mode it needs PatientRecordChangeTheatre through a theatre scan.
        /// </summary>
        private void EditTheatre()
        {
            if (!CanEditTheatre())
            {
                throw new InvalidOperationException();
            }
            var viewParam = new UriQuery();
            viewParam.Add("id", SelectedResult.Id.ToString());

            if (SelectedResult.TheatreId != null)
            {
                viewParam.Add("TheatreId", SelectedResult.TheatreId.ToString());
            }
            if (_isNormalMode)
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreSelectionAddEditView", new PermissionEnum[] { PermissionEnum.PatientRecordChangeTheatre }, viewParam);
            }
            else
            {
                base.NavigateToView("PopupRegion", "TheatreSelectionAddEditView", viewParam, null);
            }
        }

        /// <summary>
        /// In normal mode the bedside clean screen needs BedsideCleanFunction through a theatre
        /// scan. Otherwise it opens directly, with no parameters in either case.
        /// </summary>
        private void BedsideClean()
        {
            if(_isNormalMode)
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreBedsideCleanView", new PermissionEnum[] { PermissionEnum.BedsideCleanFunction }, null);
            }
            else
            {
                base.NavigateToView("PopupRegion", "TheatreBedsideCleanView", null, null);
            }
        }

        /// <summary>
        /// Opens the quick find view with no scan and no parameters in every mode.
        /// </summary>
        private void Locate()
        {
            base.NavigateToView("PopupRegion", "QuickFindView", null, null);
        }

        private bool CanAssignWorkstation()
        {
            return true;
        }

        /// <summary>
        /// Opens the workstation assignment view, tagged with the Theatre module name so the view
        /// knows which function called it.
        /// </summary>
        private void AssignWorkstation()
        {
            if (!CanAssignWorkstation())
            {
                throw new InvalidOperationException();
            }
            var viewParam = new UriQuery();
            viewParam.Add("FromFunction", ModuleEnum.Theatre.ToString());
            // Always uses a general operator scan, whatever the mode or the shared-users setting.
            base.NavigateToViewWithOperatorScan("PopupRegion", "TransferWorkstationAssignAddEditView", new PermissionEnum[] { PermissionEnum.WorkstationCostCenter }, viewParam);
           
        }
        /// <summary>
        /// A general operator scan with InventoryStockTake is required in every mode.
        /// </summary>
        private void InventoryView()
        {
            base.NavigateToViewWithOperatorScan("PopupRegion", "OffsiteInventoryView", new PermissionEnum[] { PermissionEnum.InventoryStockTake }, null);
        }

        /// <summary>
        /// The FromFunction value tells the shared stock grid view that it was opened from the
        /// theatre screen. A general scan with StockGrid is required in every mode.
        /// </summary>
        private void StockView()
        {
            var viewParam = new UriQuery();
            viewParam.Add("FromFunction", "TheatreStockGrid");
            base.NavigateToViewWithOperatorScan("PopupRegion", "StockGridView", new PermissionEnum[] { PermissionEnum.StockGrid }, viewParam);
        }

        /// <summary>
        /// Starting a session always needs a scan, even outside normal mode.
        /// </summary>
        private void SessionStart()
        {
            // Uses the same general or theatre scan split as the record actions, with
            // PatientRecordSessionStart as the permission.
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                var operatorRequirements = new OperatorRequirements
                {
                    PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordSessionStart },
                    Callback = delegate(bool result)
                    {
                        if (result)
                        {
                            // The timer starts only after a successful scan. A failure shows
                            // "Access Denied" and leaves the session state unchanged.
                            SessionStartTimer();
                        }
                        else
                        {
                            base.RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                        }
                    }
                };
                this.AuthorizationService.RaiseOperatorScanRequest(operatorRequirements);
            }
            else
            {
                var operatorRequirements = new OperatorRequirements
                {
                    PermissionsRequired = new PermissionEnum[] { PermissionEnum.PatientRecordSessionStart },
                    Callback = delegate(bool result)
                    {
                        if (result)
                        {
                            SessionStartTimer();
                        }
                        else
                        {
                            base.RaiseNotificationRequest("Access Denied", "You do not have sufficient permissions to access this function");
                        }
                    }
                };
                this.AuthorizationService.RaiseTheatreOperatorScanRequest(operatorRequirements);
            }
        }
        /// <summary>
        /// Any running timer is stopped before it is replaced, so two timers never end the same
        /// session.
        /// </summary>
        private void SessionStartTimer()
        {
            if (_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }
            // A new timer instance is created on every start or refresh instead of restarting the
            // old one, and its full period is _sessionPeriod minutes converted to milliseconds.
            _sessionUserTimer = base.TimerService.Create(_sessionPeriod * 60000, SessionTimedOut);
            _sessionUserTimer.Start();
            // Set after the timer starts so the flag and the timeout are raised together for the
            // bound view.
            this.AuthorizationService.IsSessionUser = true;
            this.RaisePropertyChanged(() => this.IsSessionUser);
        }
        /// <summary>
        /// Only an active session user has their timeout restarted. Events arriving with no session
        /// do not start one.
        /// </summary>
        private void SessionRefreshTimer()
        {
            if (this.AuthorizationService.IsSessionUser)
            {
                // Restarting here replaces the timer, so each completed action or return gives a
                // fresh full period.
                SessionStartTimer();
            }
        }
        /// <summary>
        /// Clears the timer and the session flag, then completes the operator process so the next
        /// action needs a fresh scan.
        /// </summary>
        private void SessionEnd()
        {
            // The timer is nulled as well as stopped, so SessionPaused and a later
            // SessionStartTimer find no old instance to stop.
            if (_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
                _sessionUserTimer = null;
            }
            this.AuthorizationService.IsSessionUser = false;
            // Called even when no session was active, for example when OnViewDeactivated ends the
            // session on the way out of the screen.
            this.AuthorizationService.OnOperatorProcessComplete();
            this.RaisePropertyChanged(() => this.IsSessionUser);
        }
        /// <summary>
        /// Timer callback passed to TimerService.Create. When the period elapses it ends the
        /// session the same way as an explicit end.
        /// </summary>
        private void SessionTimedOut()
        {
            SessionEnd();
        }

        /// <summary>
        /// Stops the countdown but keeps the instance and IsSessionUser, so a later SessionReturn
        /// restarts the full period.
        /// </summary>
        private void SessionPaused()
        {
            // Does nothing when no timer exists, for example after SessionEnd has already run.
            if (_sessionUserTimer != null)
            {
                _sessionUserTimer.Stop();
            }
        }

        /// <summary>
        /// Receives SessionUserControlEvent payloads while the view is active. CompleteAction and
        /// SessionReturn both restart the full period, SessionPause only stops it, and SessionEnd
        /// or any unlisted value ends the session.
        /// </summary>
        private void OnSessionEvent(SessionUserControlEnum eventType)
        {
            switch (eventType)
            {
                case SessionUserControlEnum.CompleteAction:
                    SessionRefreshTimer();
                    break;
                case SessionUserControlEnum.SessionPause:
                    SessionPaused();
                    break;
                case SessionUserControlEnum.SessionReturn:
                    SessionRefreshTimer();
                    break;
                case SessionUserControlEnum.SessionEnd:
                    SessionEnd();
                    break;
                // Any event type not listed ends the session.
                default:
                    SessionEnd();
                    break;
            }
        }

        /// <summary>
        /// Reports use the general scan with shared users and the theatre scan otherwise. The scan
        /// is required in both modes.
        /// </summary>
        private void PatientHistoryReport()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatrePatientReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatrePatientReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
        }

        /// <summary>
        /// Follows the same report pattern: ReportsMenu permission, general scan with shared users
        /// and theatre scan otherwise.
        /// </summary>
        private void PatientUseReport()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatrePatientUseReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatrePatientUseReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
        }

        private void ItemUseReport()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreItemUseReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreItemUseReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
        }
        private void PatientSummaryReport()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatrePatientSummaryReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatrePatientSummaryReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
        }

        private void TheatreProductTypeReport()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreProductTypeReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreProductTypeReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
        }
        private void TheatreImplantReport()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreImplantReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreImplantReportView", new PermissionEnum[] { PermissionEnum.ReportsMenu }, null);
            }
        }

        /// <summary>
        /// Always true, so the command is always enabled. It is public, unlike the other
        /// can-execute methods here.
        /// </summary>
        public bool CanManageSignedOffRecords()
        {
            return true;
        }

        /// <summary>
        /// The theatre list is passed so the post-sign-off view can work with the same theatres.
        /// </summary>
        public void ManageSignedOffRecords()
        {
            // Outside normal mode the theatre list was never loaded on this instance, so the view
            // receives null as its last argument.
            if (_isNormalMode)
            {
                // This overload takes the theatre list as an extra argument after the empty query.
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatrePostSignOffManagementView", new PermissionEnum[] { PermissionEnum.PatientRecordSignOff }, null, _theatreList);
            }
            else
            {
                base.NavigateToView("PopupRegion", "TheatrePostSignOffManagementView", null, _theatreList);
            }
        }
        //Management
        private void ModuleSettings()
        {
            // Each management screen below follows this pattern with its own permission: a general
            // scan with shared users and a theatre scan otherwise, in both modes.
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreModuleSettingsView", new PermissionEnum[] { PermissionEnum.ModuleSettings }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreModuleSettingsView", new PermissionEnum[] { PermissionEnum.ModuleSettings }, null);
            }
        }

        private void TheatreProductTypes()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreProductTypeManagementView", new PermissionEnum[] { PermissionEnum.TheatreProductTypes }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreProductTypeManagementView", new PermissionEnum[] { PermissionEnum.TheatreProductTypes }, null);
            }
        }
        private void TheatreProducts()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreProductManagementView", new PermissionEnum[] { PermissionEnum.TheatreProducts }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreProductManagementView", new PermissionEnum[] { PermissionEnum.TheatreProducts }, null);
            }
        }
        private void TheatreSuppliers()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreSupplierManagementView", new PermissionEnum[] { PermissionEnum.TheatreSuppliers }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreSupplierManagementView", new PermissionEnum[] { PermissionEnum.TheatreSuppliers }, null);
            }
        }
        private void TheatreUsers()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "TheatreUserManagementView", new PermissionEnum[] { PermissionEnum.TheatreUsers }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "TheatreUserManagementView", new PermissionEnum[] { PermissionEnum.TheatreUsers }, null);
            }
        }
        private void ConsultantPreferences()
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.SystemTheaterGroupShareUsers))
            {
                base.NavigateToViewWithOperatorScan("PopupRegion", "ConsultantPreferencesManagementView", new PermissionEnum[] { PermissionEnum.ConsultantPreferences }, null);
            }
            else
            {
                base.NavigateToViewWithTheatreOperatorScan("PopupRegion", "ConsultantPreferencesManagementView", new PermissionEnum[] { PermissionEnum.ConsultantPreferences }, null);
            }
        }

        #region Workstation Support

        /// <summary>
        /// Used only when anonymous scans are in effect. A failed background scan is ignored and
        /// leaves the operator unset.
        /// </summary>
        private void BackgroundScanRequest()
        {
            // The credentials carry only the default site location, and BackgroundScan marks the
            // request as one made without any operator input.
            var request = new AttemptTheatreOperatorScanRequest
            {
                Credentials = new OperatorScanCredentialsDTO
                {
                    SiteLocationId = this.AuthorizationService.DefaultSiteLocationId
                },
                BackgroundScan = true
            };
            base.DataService.DispatchRequest<AttemptTheatreOperatorScanRequest, AttemptOperatorScanResponse>(request, response =>
            {
                // Only a successful response changes state. The returned entity is handed to the
                // authorization service as the scanned theatre operator.
                if (response.IsSuccess)
                {
                    this.AuthorizationService.OnTheatreOperatorScanned(response.Entity);
                }
            });
        }

        /// <summary>
        /// If the workstation has no theatre group, the groups for the login hospital are fetched.
        /// A single group is assigned automatically, and several groups prompt the user. If the
        /// prompt is cancelled, the flow continues without an assignment, so callback always runs.
        /// </summary>
        private void CheckWorkstation(Action callback)
        {
            // WorkstationTheatreGroupId is nullable. Having no value is what triggers group
            // assignment, and any value goes straight to loading theatres.
            if (!this.AuthorizationService.WorkstationTheatreGroupId.HasValue)
            {
                _theatreDataService.GetAllTheatreGroups(list =>
                {
                    // With exactly one group it is assigned without asking. Any other count,
                    // including zero, reaches the prompt below.
                    if (list.Count == 1)
                    {
                        UpdateWorkstationTheatreGroup(list.First().Id, callback);
                    }
                    else
                    {
                        base.RaiseQuickListRequest("Assign Theatre Group",
                            new QuickListDTO
                            {
                                UserPrompt = ("This workstation is not assigned to any theatre group. Please select a group to assign."),
                                ValueList = list,
                            },
                            delegate (bool confirmed, QuickListDTO response)
                            {
                                if (confirmed)
                                {
                                    // The selected value from the quick list is used as the group
                                    // Id to save for this workstation.
                                    UpdateWorkstationTheatreGroup(response.SelectedValue, callback);
                                }
                                else
                                {
                                    // Cancelling skips the assignment and loads the theatre list,
                                    // so navigation still finishes.
                                    GetTheatreList(callback);
                                }
                            }
                        );
                    }
                }, this.AuthorizationService.LoginHospitalId);
            }
            else
            {
                GetTheatreList(callback);
            }
        }
        /// <summary>
        /// The list is sorted by name for display. Outside normal mode it stays null, which turns
        /// off theatre editing and the theatre search filter.
        /// </summary>
        private void GetTheatreList(Action callback)
        {
            // Theatres are only fetched in normal mode, because only that mode uses them for
            // selection, editing and filtering.
            if (_isNormalMode)
            {
                _theatreDataService.GetTheatreListForWorkstation(list =>
                {
                    _theatreList = list.OrderBy(x => x.Name);
                    // The callback runs after _theatreList is set, so the base navigation and its
                    // first search can see the list.
                    callback();
                });
            }
            else
            {
                // Outside normal mode the callback runs straight away with no service call.
                callback();
            }
        }
        /// <summary>
        /// GetTheatreList runs whether or not the save succeeded, so navigation still completes.
        /// The stored group Ids are only updated on success.
        /// </summary>
        private void UpdateWorkstationTheatreGroup(Guid theatreGroupId, Action callback)
        {
            // Pairs the chosen group with this workstation's Id. The response returns the group
            // Ids that are then stored.
            var request = new SaveTheatreGroupWorkstsationAssignRequest
            {
                TheatreGroupId = theatreGroupId,
                WorkstationId = this.AuthorizationService.WorkstationId
            };
            base.DataService.DispatchRequest<SaveTheatreGroupWorkstsationAssignRequest, TheatreGroupWorkstationAssignResponse>(request, response =>
            {
                if (response.IsSuccess)
                {
                    // Both the theatre group and the report group come from the response rather
                    // than from the requested Id.
                    this.AuthorizationService.WorkstationTheatreGroupId = response.TheatreGroupId;
                    this.AuthorizationService.WorkstationTheatreReportGroupId = response.TheatreReportGroupId;
                }
                GetTheatreList(callback);
            });
        }

        #endregion

        public override string Title
        {
            get
            {
                // Fixed text returned to the base view model as the screen title.
                return "Theatre Area";
            }
        }

        /// <summary>
        /// Only the selection-dependent commands are refreshed here. SignOffAll depends on Results
        /// rather than the selection.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            // The base handler runs first so SelectedResult is settled before the predicates are
            // re-queried.
            base.OnSelectedResultChanged();

            // Each call makes bound controls re-query the command's can-execute predicate against
            // the new selection.
            _removeCommand.RaiseCanExecuteChanged();
            _editCommand.RaiseCanExecuteChanged();
            _signOffCommand.RaiseCanExecuteChanged();
            _signOffAllCommand.RaiseCanExecuteChanged();
            _addPatientIdCommand.RaiseCanExecuteChanged();
            _editPatientIdCommand.RaiseCanExecuteChanged();
            _editTheatreCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Cancelled (inactive) records are always excluded. The theatre filter is only set when a
        /// list was loaded. With no theatres, Filter.TheatreList keeps whatever value the filter
        /// already holds.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PatientRecordHeaderDTO>> callback)
        {
            // Set on every search, overriding whatever the filter held.
            Filter.IncludeInactive = false;
            if (_theatreList != null && _theatreList.Count() > 0)
            {
                // For example, three loaded theatres give a list of three Ids, so only their
                // records are returned.
                Filter.TheatreList = _theatreList.Select(x => x.Id).ToList();
            }

            base.DataService.DispatchRequest<SearchPatientRecordRequest, SearchPatientRecordResponse>(
                new SearchPatientRecordRequest
                {
                    EntityFilter = Filter
                }, 
                delegate(SearchPatientRecordResponse response)
                {
                    // The specific response is passed on to the base class's callback, which takes
                    // the general SearchEntityResponse type.
                    callback(response);
                }
            );
        }

        public override bool ClearFilterOnNavigateToView { get { return true; } }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The module-loaded notice is sent first, before any setting is read or any
            // workstation check starts.
            base.AuthorizationService.OnModuleLoaded(ModuleEnum.Theatre);
            // Read on every navigation. Until this runs, _isNormalMode is false, so every command
            // takes the no-scan branch. True means operator scans are enabled: actions require a
            // badge scan and theatre assignment is enforced.
            _isNormalMode = this.SettingService.GetBooleanSetting(SettingEnum.FunctionEnableNonAnonymousOperatorScans);

            // The base navigation runs only after the workstation's theatre group and theatre list
            // are resolved. Any search it starts then sees _theatreList in DispatchSearchRequest.
            // In the non-normal mode a background scan is attempted afterwards.
            CheckWorkstation(() => {
                base.OnNavigatedToView(navigationContext, callback);
                if (!_isNormalMode)
                    BackgroundScanRequest();
            });
            // Re-queries EditTheatre straight after the mode has been read. The predicate also
            // depends on _theatreList, which is set in the CheckWorkstation callbacks.
            this._editTheatreCommand.RaiseCanExecuteChanged();
            // Minutes value used by SessionStartTimer. It is read after CheckWorkstation has been
            // started but only used once a session begins. For example, 15 gives a timer of 15 *
            // 60000 = 900000 ms.
            _sessionPeriod = base.SettingService.GetSystemSetting<int>(SystemSettingEnum.RoomTimeoutMinutes);
        }
        /// <summary>
        /// Unlike OnNavigatedToView, this does not read settings again or reload theatres. It only
        /// re-queries EditTheatre after the base handler.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            this._editTheatreCommand.RaiseCanExecuteChanged();
        }
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Edits to a record's items, patient ID, theatre or item notes all trigger a full
            // re-search of the list.
            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemDTO>>().Subscribe(OnPatientItemChanged);
            // All four event types are routed to overloads of the same name, chosen by the event's
            // payload type.
            EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Subscribe(OnPatientItemChanged);
            EventAggregator.GetEvent<CompositePresentationEvent<PatientTheatreDTO>>().Subscribe(OnPatientItemChanged);
            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemNoteDTO>>().Subscribe(OnPatientItemChanged);

            // Session control events are handled only while the view is active. OnViewDeactivated
            // removes this subscription after ending the session.
            EventAggregator.GetEvent<SessionUserControlEvent>().Subscribe(OnSessionEvent);
        }

        /// <summary>
        /// The session is ended before unsubscribing, so no session user stays active once the
        /// screen is left.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            SessionEnd();
            EventAggregator.GetEvent<SessionUserControlEvent>().Unsubscribe(OnSessionEvent);
            base.OnViewDeactivated();
            // The record-change subscriptions are removed after the base handler, mirroring the
            // four subscriptions made on activation.
            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemDTO>>().Unsubscribe(OnPatientItemChanged);
            EventAggregator.GetEvent<CompositePresentationEvent<PatientIdDTO>>().Unsubscribe(OnPatientItemChanged);
            EventAggregator.GetEvent<CompositePresentationEvent<PatientTheatreDTO>>().Unsubscribe(OnPatientItemChanged);
            EventAggregator.GetEvent<CompositePresentationEvent<PatientItemNoteDTO>>().Unsubscribe(OnPatientItemChanged);
        }

        /// <summary>
        /// Every change event leads here, and each one triggers a full re-search instead of
        /// updating a single row.
        /// </summary>
        private void RefreshPatientItems()
        {
            Search();
        }

        /// <summary>
        /// The payload is ignored. Each overload only exists so its event type can be subscribed
        /// with a matching handler.
        /// </summary>
        private void OnPatientItemChanged(PatientItemDTO patientItem)
        {
            RefreshPatientItems();
        }
        private void OnPatientItemChanged(PatientIdDTO patientItem)
        {
            RefreshPatientItems();
        }
        private void OnPatientItemChanged(PatientTheatreDTO patientItem)
        {
            RefreshPatientItems();
        }
        private void OnPatientItemChanged(PatientItemNoteDTO patientItem)
        {
            RefreshPatientItems();
        }
    }
}
