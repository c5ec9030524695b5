using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WorkstationManagement.Services;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Core;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.WorkstationManagement.ViewModels
{
    /// <summary>
    /// View model for adding and editing workstation settings.
    /// </summary>
    [Export(typeof(IWorkstationSettingsAddEditViewModel))]
    public class WorkstationSettingsAddEditViewModel : AddEditRecordViewModel<WorkstationFullDTO>, IWorkstationSettingsAddEditViewModel
    {
        private readonly IWorkstationManagementDataService _workstationManagementDataService;
        private readonly ISettingsService _settingsService;
        private ObservableCollection<ReportHeaderDTO> _mainLabel;
        private ObservableCollection<ReportHeaderDTO> _secondaryLabel;
        private ObservableCollection<StockAreaLocationHeaderDTO> _stockIssueLocations;
        private readonly DelegateCommand<string> _clearCommand;
        private bool _isLongDescription;
        private bool _updatingLocalMachine;
        private bool _isPrinterSettingsOnly;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkstationSettingsAddEditViewModel"/> class.
        /// </summary>
        /// <param name="workstationManagementDataService">The workstation management data service to use.</param>
        /// <param name="settingsService">The settings service to use.</param>
        [ImportingConstructor]
        public WorkstationSettingsAddEditViewModel(
            IWorkstationManagementDataService workstationManagementDataService,
            ISettingsService settingsService)
        {
            _workstationManagementDataService = workstationManagementDataService;
            _settingsService = settingsService;
            _clearCommand = new DelegateCommand<string>(ClearSelection);
            Validator = new WorkstationValidator();
        }

        /// <summary>
        /// Gets the clear selection command.
        /// </summary>
        /// <value>
        /// The clear selection command.
        /// </value>
        public ICommand ClearSelectionCommand
        {
            get { return _clearCommand; }
        }

        /// <summary>
        /// Gets a value indicating whether to show stock module-specific options.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show stock module-specific options; otherwise, <c>false</c>.
        /// </value>
        public bool ShowStockModuleOptions
        {
            get
            {
                // The editing view always shows every module's options. Otherwise, only the
                // options for the active module are shown.
                if (IsEditing) return true;
                return AuthorizationService.ActiveModule.HasValue &&
                       AuthorizationService.ActiveModule == Common.Enums.ModuleEnum.Stock;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show the label options.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the label options are shown; otherwise, <c>false</c>.
        /// </value>
        public bool ShowLabelOptions
        {
            // Label options are hidden outside editing when the stock module is active.
            get { return IsEditing || !ShowStockModuleOptions; }
        }

        /// <summary>
        /// Gets a value indicating whether to show scheduling (SLA) module-specific options.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show scheduling (SLA) module-specific options; otherwise, <c>false</c>.
        /// </value>
        public bool ShowSlaModuleOptions
        {
            get
            {
                if (IsEditing) return true;
                return AuthorizationService.ActiveModule.HasValue &&
                       AuthorizationService.ActiveModule == Common.Enums.ModuleEnum.Teams;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show IAP module-specific options.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show IAP module-specific options; otherwise, <c>false</c>.
        /// </value>
        public bool ShowIAPModuleOptions
        {
            get
            {
                if (IsEditing) return true;
                return AuthorizationService.ActiveModule.HasValue &&
                       AuthorizationService.ActiveModule == Common.Enums.ModuleEnum.IAP;
            }
        }

        /// <summary>
        /// Shown only to users with the admin right named below. Nickname is not otherwise
        /// restricted here.
        /// </summary>
        public bool ShowNickname
        {
            get
            {
                return AuthorizationService.HasCaldaLiaAdminRights;
            }
        }

        /// <summary>
        /// Gets or sets the name of the host machine.
        /// </summary>
        /// <value>
        /// The name of the host machine.
        /// </value>
        public string MachineName
        {
            get { return Model.WorkstationName; }
            set
            {
                if (Model.WorkstationName != value)
                {
                    Model.WorkstationName = value;
                    RaisePropertyChanged(() => MachineName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Nickname of the host machine.
        /// </summary>
        /// <value>
        /// The Nickname of the host machine.
        /// </value>
        public string Nickname
        {
            get { return Model.Nickname; }
            set
            {
                if (Model.Nickname != value)
                {
                    Model.Nickname = value;
                    RaisePropertyChanged(() => Nickname);
                }
            }
        }
        /// <summary>
        /// Gets or sets the value of the default laser printer.
        /// </summary>
        /// <value>
        /// The value of the default laser printer.
        /// </value>
        public string DefaultLaserPrinterValue
        {
            // Lazily writes the PrinterService default into the model when the printer is still
            // null. In practice this happens only for a model that OnModelUpdated has not
            // processed, such as the one from CreateDefaultModel. Reading the property can
            // therefore change Model.
            get
            {
                if (Model.LaserPrinter == null)
                {
                    Model.LaserPrinter = PrinterService.DefaultLaserPrinter;
                }
                return Model.LaserPrinter;
            }
            set
            {
                if (Model.LaserPrinter != value)
                {
                    Model.LaserPrinter = value;
                    RaisePropertyChanged(() => DefaultLaserPrinterValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the default label printer.
        /// </summary>
        /// <value>
        /// The value of the default label printer.
        /// </value>
        public string DefaultLabelPrinterValue
        {
            get
            {
                if (Model.LabelPrinter == null)
                {
                    Model.LabelPrinter = PrinterService.DefaultLabelPrinter;
                }
                return Model.LabelPrinter;
            }
            set
            {
                if (Model.LabelPrinter != value)
                {
                    Model.LabelPrinter = value;

                    RaisePropertyChanged(() => DefaultLabelPrinterValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default Tag printer value.
        /// </summary>
        /// <value>
        /// The default Tag printer value.
        /// </value>
        public string DefaultTagPrinterValue
        {
            get
            {
                if (Model.TagPrinter == null)
                {
                    Model.TagPrinter = PrinterService.DefaultTagPrinter;
                }
                return Model.TagPrinter;
            }
            set
            {
                if (Model.TagPrinter != value)
                {
                    Model.TagPrinter = value;

                    RaisePropertyChanged(() => DefaultTagPrinterValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default main label style value.
        /// </summary>
        /// <value>
        /// The default main label style value.
        /// </value>
        public string DefaultMainLabel
        {
            get { return Model.MainLabel; }
            set
            {
                if (Model.MainLabel != value)
                {
                    Model.MainLabel = value;
                    RaisePropertyChanged(() => DefaultMainLabel);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default secondary label style value.
        /// </summary>
        /// <value>
        /// The default secondary label style value.
        /// </value>
        public string DefaultSecondaryLabel
        {
            get { return Model.SecondaryLabel; }
            set
            {
                if (Model.SecondaryLabel != value)
                {
                    Model.SecondaryLabel = value;
                    RaisePropertyChanged(() => DefaultSecondaryLabel);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default report width.
        /// </summary>
        /// <value>
        /// The default report width.
        /// </value>
        public int ReportWidth
        {
            get { return Model.ReportWidth; }
            set
            {
                if (Model.ReportWidth != value)
                {
                    Model.ReportWidth = value;
                    RaisePropertyChanged(() => ReportWidth);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default report height.
        /// </summary>
        /// <value>
        /// The default report height.
        /// </value>
        public int ReportHeight
        {
            get { return Model.ReportHeight; }
            set
            {
                if (Model.ReportHeight != value)
                {
                    Model.ReportHeight = value;
                    RaisePropertyChanged(() => ReportHeight);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [display screen only].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [display screen only]; otherwise, <c>false</c>.
        /// </value>
        public bool DisplayScreenOnly
        {
            get
            {
                return Model.DisplayScreenOnly;
            }
            set
            {
                if (Model.DisplayScreenOnly != value)
                {
                    Model.DisplayScreenOnly = value;
                    RaisePropertyChanged(() => DisplayScreenOnly);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is touch screen.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is touch screen; otherwise, <c>false</c>.
        /// </value>
        public bool IsTouchScreen
        {
            get
            {
                return Model.IsTouchScreen;
            }
            set
            {
                if (Model.IsTouchScreen != value)
                {
                    Model.IsTouchScreen = value;
                    RaisePropertyChanged(() => IsTouchScreen);
                }
            }
        }

        public bool AllowIAPOnScreenChecklist
        {
            get
            {
                return Model.AllowIAPOnScreenChecklist;
            }
            set
            {
                if (Model.AllowIAPOnScreenChecklist != value)
                {
                    Model.AllowIAPOnScreenChecklist = value;
                    RaisePropertyChanged(() => AllowIAPOnScreenChecklist);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Stock location id.
        /// </summary>
        /// <value>
        /// The stock location id.
        /// </value>
        public Guid? StockAreaLocationId
        {
            get { return Model.StockAreaLocationId; }
            set
            {
                if (Model.StockAreaLocationId != value)
                {
                    Model.StockAreaLocationId = value;
                    RaisePropertyChanged(() => StockAreaLocationId);
                }
            }
        }

        /// <summary>
        /// Gets all laser printers.
        /// </summary>
        /// <value>
        /// All laser printers.
        /// </value>
        public IEnumerable<string> LaserPrinters
        {
            get { return PrinterService.LaserOutputs; }
        }

        /// <summary>
        /// Gets all label printers.
        /// </summary>
        /// <value>
        /// All label printers.
        /// </value>
        public IEnumerable<string> LabelPrinters
        {
            get { return PrinterService.LabelOutputs; }
        }

        /// <summary>
        /// Gets all tag printers.
        /// </summary>
        /// <value>
        /// All label tag printers.
        /// </value>
        public IEnumerable<string> TagPrinters
        {
            // Tag printers are offered from the same list as label printers.
            get { return PrinterService.LabelOutputs; }
        }

        /// <summary>
        /// Gets or sets the Main label styles.
        /// </summary>
        /// <value>
        /// The main label styles.
        /// </value>
        public ObservableCollection<ReportHeaderDTO> MainLabelStyles
        {
            get
            {
                return _mainLabel;
            }
            set
            {
                if (_mainLabel != value)
                {
                    _mainLabel = value;
                    RaisePropertyChanged(() => MainLabelStyles);
                }
            }
        }

        /// <summary>
        /// Gets or sets the secondary label styles.
        /// </summary>
        /// <value>
        /// The secondary label styles.
        /// </value>
        public ObservableCollection<ReportHeaderDTO> SecondaryLabelStyles
        {
            get
            {
                return _secondaryLabel;
            }
            set
            {
                if (_secondaryLabel != value)
                {
                    _secondaryLabel = value;
                    RaisePropertyChanged(() => SecondaryLabelStyles);
                }
            }
        }

        /// <summary>
        /// Gets or sets the stock issue locations.
        /// </summary>
        /// <value>
        /// The stock issue locations.
        /// </value>
        public ObservableCollection<StockAreaLocationHeaderDTO> StockIssueLocations
        {
            get { return _stockIssueLocations; }
            set { if (_stockIssueLocations != value) { _stockIssueLocations = value; RaisePropertyChanged(() => StockIssueLocations); } }
        }

        /// <summary>
        /// Fills a missing printer with "Screen" as soon as a workstation is loaded. This runs
        /// before the printer property getters can fall back to the PrinterService defaults. On the
        /// loaded-record paths, an unset printer therefore shows as "Screen", not as a printer
        /// default. A null Model is ignored, so the method can be called after any response.
        /// </summary>
        private void OnModelUpdated()
        {
            if (Model == null) return;

            if (Model.LabelPrinter == null)
            {
                Model.LabelPrinter = "Screen";
            }

            if (Model.LaserPrinter == null)
            {
                Model.LaserPrinter = "Screen";
            }

            if (Model.TagPrinter == null)
            {
                Model.TagPrinter = "Screen";
            }
        }

        /// <summary>
        /// The command parameter is the name of the property to clear. Any other name does nothing.
        /// </summary>
        private void ClearSelection(string obj)
        {
            if (obj == "StockAreaLocationId")
                StockAreaLocationId = null;
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // A single instance with a null ReportName heads both label lists, so choosing it
            // stores a null label style. It is built once per initialisation and shared by both
            // lists.
            var defaultSetting = new ReportHeaderDTO { Description = "Use Default Setting", ReportName = null };

            AddAsyncInitAction<IList<ReportHeaderDTO>>(
            _workstationManagementDataService.GetMainLabels, list =>
            {
                // _isLongDescription is set in OnNavigatedToView. These callbacks run after that,
                // so the filter uses the current system setting. When the setting is off,
                // long-description styles are left out. Either way the list is sorted by
                // FullDescription before the default entry is put first.
                if (_isLongDescription)
                    MainLabelStyles = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                else
                    MainLabelStyles = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));

                // Inserted after sorting so the default entry stays at index 0 whatever the
                // descriptions are.
                MainLabelStyles.Insert(0, defaultSetting);
            });
            AddAsyncInitAction<IList<ReportHeaderDTO>>(
            _workstationManagementDataService.GetSecondaryLabels, list =>
            {
                if (_isLongDescription)
                    SecondaryLabelStyles = new ObservableCollection<ReportHeaderDTO>(list.OrderBy(x => x.FullDescription));
                else
                    SecondaryLabelStyles = new ObservableCollection<ReportHeaderDTO>(list.Where(x => !x.IsLongDescription).OrderBy(x => x.FullDescription));

                SecondaryLabelStyles.Insert(0, defaultSetting);
            });

            AddAsyncInitAction<IList<StockAreaLocationHeaderDTO>>(
            _workstationManagementDataService.GetAreaLocationsForCurrentSite,
                list => StockIssueLocations = new ObservableCollection<StockAreaLocationHeaderDTO>(list.OrderBy(x => x.LocationName)));


        }

        /// <summary>
        /// Add mode does not create a record. It loads the record that matches this machine's name
        /// and titles the view as the local settings. The callback it is given is not invoked here.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Local Workstation Settings";

            DataService.DispatchRequest<GetWorkstationByNameRequest, WorkstationResponse>(
                new GetWorkstationByNameRequest { WorkstationName = Environment.MachineName },
                response =>
                {
                    // The response entity replaces whatever CreateDefaultModel set up.
                    Model = response.Entity;
                    OnModelUpdated();
                });
        }

        protected override void CreateDefaultModel()
        {
            // Starting model used until the workstation lookup for this machine returns. It is
            // marked active and named after the local machine.
            Model = new WorkstationFullDTO { WorkstationName = Environment.MachineName, IsActive = true };
        }

        public override void OnNavigatedToView(
            NavigationContext navigationContext,
            Action callback)
        {
            // Get whether long/full description should be displayed
            _isLongDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.IsLongDescription);
            // Must be read before base navigation runs, because the save permission and the
            // CanExecute refresh below depend on it.
            var fromFunc = GetValueFromContext("FromFunction");// Get the src for this Edit modal
            // When opened from printer settings, saving needs only the view permission, so users
            // without edit rights can still change printers.
            _isPrinterSettingsOnly = fromFunc == "PrinterSetting";
            base.OnNavigatedToView(navigationContext, callback);
            // Forces the save command to recheck CanExecute now that the permission source may
            // have changed.
            this.SaveCommandCanExecuteChanged();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The callback runs only after the record loads, so the view is not reported ready
            // with the default model.
            Title = "Edit Workstation";

            DataService.DispatchRequest<GetWorkstationRequest, WorkstationResponse>(
                new GetWorkstationRequest { EntityId = id },
                response =>
                {
                    Model = response.Entity;
                    OnModelUpdated();
                    callback();
                });
        }
        /// <summary>
        /// Choice of permission: the full add/edit right is required unless the view was opened
        /// from printer settings.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            return !_isPrinterSettingsOnly ? PermissionEnum.AddEditWorkstations : PermissionEnum.ViewWorkstations;
        }
        protected override void DispatchSaveRequest(Action<WorkstationFullDTO> onSaved)
        {
            // Captured before the request is sent, because the rest of the save runs later in
            // OnSaved. Only a save of the row named after this machine may overwrite the current
            // session's workstation settings. The comparison is case-sensitive, so a row whose
            // name differs only in letter case does not count as the local machine.
            _updatingLocalMachine = Model.WorkstationName == Environment.MachineName;

            DataService.DispatchRequest<SaveWorkstationRequest, WorkstationResponse>(new SaveWorkstationRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        protected override void OnSaved(WorkstationFullDTO entity)
        {
            base.OnSaved(entity);

            // Only a save of the local machine updates the session copy. Editing another
            // workstation leaves this client's label, report size, touch screen and stock settings
            // unchanged.
            if (_updatingLocalMachine)
            {
                AuthorizationService.WorkstationMainLabel = entity.MainLabel;
                AuthorizationService.WorkstationSecondaryLabel = entity.SecondaryLabel;
                AuthorizationService.WorkstationReportWidth = entity.ReportWidth;
                AuthorizationService.WorkstationReportHeight = entity.ReportHeight;
                AuthorizationService.WorkstationIsTouchScreen = entity.IsTouchScreen;
                AuthorizationService.StockAreaLocationId = entity.StockAreaLocationId;
                AuthorizationService.WorkstationAllowIAPOnScreenChecklist = entity.AllowIAPOnScreenChecklist;

                // The session location id is set again from the loaded issue-location list, not
                // kept from the saved entity. An id that is not in the current site's list, or a
                // null id, clears both the session location name and its id.
                var locationName = _stockIssueLocations.FirstOrDefault(x => x.Id == entity.StockAreaLocationId);
                if (locationName != null)
                {
                    AuthorizationService.StockAreaLocation = locationName.LocationName;
                    AuthorizationService.StockAreaLocationId = locationName.Id;
                }
                else
                {
                    AuthorizationService.StockAreaLocation = string.Empty;
                    AuthorizationService.StockAreaLocationId = null;
                }

                // Raised after the session values are updated, so listeners read the new stock
                // location. It is raised only for the local machine.
                EventAggregator.GetEvent<StockSettingChangeEvent>().Publish(true);
            }
        }
    }
}
