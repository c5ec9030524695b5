/*
 * Edits one site's booking-module settings: numeric and yes/no site settings, lead and compression
 * times per transfer point, and a list of tray set processing bands. Navigating here, whether for
 * adding or for editing a site id, loads all three in one request. The reply's site settings are
 * wrapped in the nested SettingsViewModel, and a cloned snapshot of the lead times is kept for
 * later comparison. Save writes the nested view model's values back into the model, checks that
 * compression never exceeds lead time, and hands over to the base class's Save;
 * DispatchSaveRequest sends the site settings plus only new or changed lead time rows. Processing
 * bands are not in that request: they are added and edited in a popup view, removed by their own
 * request, and searched again after a removal or when navigation returns here.
 */
#region Using Directives

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Bookings;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.ViewModel;

#endregion Using Directives



namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Settings editing view model
    /// </summary>
    [Export(typeof(IBookingModuleSettingsEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class BookingModuleSettingsEditViewModel : AddEditRecordViewModel<BookingsModuleSettingsDTO>, IBookingModuleSettingsEditViewModel
    {
        #region Fields

        /// <summary>
        /// Wraps Model.SiteSettings once the settings reply has arrived; it is null until then,
        /// which Save checks before doing anything.
        /// </summary>
        SettingsViewModel _setting;

        /// <summary>
        /// Lookup service used only by InitViewData to fetch the transfer points of the default
        /// site.
        /// </summary>
        readonly ILookupsDataService _lookupDataService;

        /// <summary>
        /// AddTransferPoint raises it with a List&lt;SelectedItemViewModel&gt; as content; the
        /// callback reads the Confirmed flag and Content from the Confirmation it gets back.
        /// </summary>
        readonly InteractionRequest<Confirmation> _selectedItemRequest;

        readonly DelegateCommand _addTraySetProcessingBandCommand;

        /// <summary>
        /// Edit and remove share CanEditTraySetProcessingBand, so both commands enable and disable
        /// together whenever the selected band changes.
        /// </summary>
        readonly DelegateCommand _editTraySetProcessingBandCommand;

        readonly DelegateCommand _removeTraySetProcessingBandCommand;

        readonly DelegateCommand _addTransferPointCommand;

        /// <summary>
        /// Header rows for the band list; each load or search replaces the whole collection rather
        /// than editing it in place.
        /// </summary>
        ObservableCollection<TraySetProcessingBandHeaderDTO> _traySetProcessingBandList;

        TraySetProcessingBandDTO _selectedTraySetProcessingBand;

        /// <summary>
        /// Lead time rows bound for editing; built from Model.ProcedureLeadTimes at load and grown
        /// when transfer points are added.
        /// </summary>
        ObservableCollection<ProcedureLeadTimeDTO> _procedureLeadTimes;

        /// <summary>
        /// Load-time snapshot made of Clone results, matched to the live rows by Id to find which
        /// lead or compression times were changed.
        /// </summary>
        IList<ProcedureLeadTimeDTO> _initialProcedureLeadTimes;

        int _tabIndex;

        /// <summary>
        /// All transfer points for the default site from the lookup service; InitViewData sets it
        /// to an empty list and the lookup reply replaces it.
        /// </summary>
        IList<ForeignKeyItem> _transferPointList;

        /// <summary>
        /// Set only when navigating for editing; stays null in add mode, so saving falls back to
        /// the default site location.
        /// </summary>
        Guid? _siteId;

        #endregion

        #region C'Tors

        /// <summary>
        /// MEF supplies the lookup service through this constructor. With KeepAlive = false, Prism
        /// removes the instance from its region when it is navigated away from, so all state here
        /// lasts for one visit only.
        /// </summary>
        [ImportingConstructor]
        public BookingModuleSettingsEditViewModel(ILookupsDataService dataService)
        {
            _lookupDataService = dataService;

            _addTraySetProcessingBandCommand = new DelegateCommand(AddTraySetProcessingBand);
            _editTraySetProcessingBandCommand = new DelegateCommand(EditTraySetProcessingBand, CanEditTraySetProcessingBand);
            _removeTraySetProcessingBandCommand = new DelegateCommand(RemoveTraySetProcessingBand, CanEditTraySetProcessingBand);
            // AddTransferPoint has no CanExecute delegate, so that command is always enabled.
            _addTransferPointCommand = new DelegateCommand(AddTransferPoint);

            _selectedItemRequest = new InteractionRequest<Confirmation>();

            Validator = new BookingsModuleSettingsValidator();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the AddTraySetProcessingBandCommand
        /// </summary>
        public ICommand AddTraySetProcessingBandCommand
        {
            get
            {
                return _addTraySetProcessingBandCommand;
            }
        }

        /// <summary>
        /// Gets the EditTraySetProcessingBandCommand
        /// </summary>
        public ICommand EditTraySetProcessingBandCommand
        {
            get
            {
                return _editTraySetProcessingBandCommand;
            }
        }

        /// <summary>
        /// Gets the RemoveTraySetProcessingBandCommand
        /// </summary>
        public ICommand RemoveTraySetProcessingBandCommand
        {
            get
            {
                return _removeTraySetProcessingBandCommand;
            }
        }

        /// <summary>
        /// Gets the AddTransferPointCommand
        /// </summary>
        public ICommand AddTransferPointCommand
        {
            get
            {
                return _addTransferPointCommand;
            }
        }



        /// <summary>
        /// Gets the selected booking item request
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }



        /// <summary>
        /// Sets and gets the TabIndex value
        /// </summary>
        public int TabIndex
        {
            get
            {
                return _tabIndex;
            }
            set
            {
                if (_tabIndex == value) return;

                _tabIndex = value;
                RaisePropertyChanged(() => TabIndex);
            }
        }

        /// <summary>
        /// Sets and gets the Setting property. Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public SettingsViewModel Setting
        {
            get
            {
                return _setting;
            }
            set
            {
                if (_setting == value) return;

                _setting = value;
                RaisePropertyChanged(() => Setting);
            }
        }

        /// <summary>
        /// Fixed value shared by every site; it never raises PropertyChanged.
        /// </summary>
        public int MaxTime
        {
            get
            {
                return 1440; // one day
            }
        }

        /// <summary>
        /// Gets and sets the selected TraySetProcessingBand
        /// </summary>
        public TraySetProcessingBandDTO SelectedTraySetProcessingBand
        {
            get
            {
                return _selectedTraySetProcessingBand;
            }
            set
            {
                // Reference comparison; on a new selection both command states are re-queried
                // before PropertyChanged, so the edit and remove buttons follow the selection.
                if (_selectedTraySetProcessingBand != value)
                {
                    _selectedTraySetProcessingBand = value;

                    _removeTraySetProcessingBandCommand.RaiseCanExecuteChanged();
                    _editTraySetProcessingBandCommand.RaiseCanExecuteChanged();

                    RaisePropertyChanged(() => SelectedTraySetProcessingBand);
                }
            }
        }

        /// <summary>
        /// Gets the HasProcessingTimeViewPermission value
        /// </summary>
        public bool HasProcessingTimeViewPermission
        {
            // Each permission property asks AuthorizationService on every read and caches nothing,
            // so a binding sees a permission change only when it reads the property again.
            get
            {
                return AuthorizationService.HasPermission(PermissionEnum.ViewTraySetProcessingBandList);
            }
        }

        /// <summary>
        /// Gets the HasProcessingTimeEditPermission value
        /// </summary>
        public bool HasProcessingTimeEditPermission
        {
            get
            {
                return AuthorizationService.HasPermission(PermissionEnum.EditTraySetProcessingBand);
            }
        }

        /// <summary>
        /// Gets the HasLeadTimeViewPermission value
        /// </summary>
        public bool HasLeadTimeViewPermission
        {
            get
            {
                return AuthorizationService.HasPermission(PermissionEnum.ViewTraySetLeadTimeList);
            }
        }

        /// <summary>
        /// Gets the HasLeadTimeEditPermission value
        /// </summary>
        public bool HasLeadTimeEditPermission
        {
            get
            {
                return AuthorizationService.HasPermission(PermissionEnum.EditTraySetLeadTime);
            }
        }

        /// <summary>
        /// Gets the HasPriorityLimitViewPermission value
        /// </summary>
        public bool HasPriorityLimitViewPermission
        {
            get
            {
                return AuthorizationService.HasPermission(PermissionEnum.ViewPriorityLimitSettings);
            }
        }

        /// <summary>
        /// Gets the HasPriorityLimitEditPermission value
        /// </summary>
        public bool HasPriorityLimitEditPermission
        {
            get
            {
                return AuthorizationService.HasPermission(PermissionEnum.EditPriorityLimitSettings);
            }
        }

        /// <summary>
        /// Sets and gets the TraySetProcessingBandList value
        /// </summary>
        public ObservableCollection<TraySetProcessingBandHeaderDTO> TraySetProcessingBandList
        {
            get
            {
                return _traySetProcessingBandList;
            }
            set
            {
                if (_traySetProcessingBandList == value) return;

                _traySetProcessingBandList = value;
                RaisePropertyChanged(() => TraySetProcessingBandList);
            }
        }

        /// <summary>
        /// Sets and gets the ProcedureLeadTimes value
        /// </summary>
        public ObservableCollection<ProcedureLeadTimeDTO> ProcedureLeadTimes
        {
            get
            {
                return _procedureLeadTimes;
            }
            set
            {
                if (_procedureLeadTimes == value) return;

                _procedureLeadTimes = value;
                RaisePropertyChanged(() => ProcedureLeadTimes);
            }
        }
        #endregion

        #region Methods

        void AddTraySetProcessingBand()
        {
            // No parameters are passed, so the popup view opens to create a new band.
            NavigateToView("PopupRegion", "TraySetProcessingBandAddEditView", null, null);
        }

        void EditTraySetProcessingBand()
        {
            var parameters = new UriQuery();
            // The selected band's id tells the popup which band to edit; the command is only
            // enabled while a band is selected.
            parameters.Add("id", SelectedTraySetProcessingBand.Id.ToString());

            NavigateToView("PopupRegion", "TraySetProcessingBandAddEditView", parameters, null);
        }

        bool CanEditTraySetProcessingBand()
        {
            // Requires a selected, active band and the AddEditRecords permission; inactive bands
            // can be neither edited nor removed from here.
            return SelectedTraySetProcessingBand != null && SelectedTraySetProcessingBand.IsActive && AuthorizationService.HasPermission(PermissionEnum.AddEditRecords);
        }

        void RemoveTraySetProcessingBand()
        {
            RaiseConfirmInteractionRequest("Remove?", "Are you sure you wish to remove the selected record?", (confirmed) =>
            {
                // Nothing is sent unless the user confirms.
                if (!confirmed) return;

                // The band id is read when the user confirms, from whatever band is selected at
                // that moment.
                DataService.DispatchRequest<RemoveTraySetProcessingBandRequest, Common.Responses.EmptyResponse>(new RemoveTraySetProcessingBandRequest(){EntityId = SelectedTraySetProcessingBand.Id}, (Common.Responses.EmptyResponse response) =>
                {
                    // Reloading from the server, rather than dropping the row locally, leaves the
                    // list showing what the server now holds.
                    SearchTraySetProcessingBands();
                });
            });
        }

        void SearchTraySetProcessingBands()
        {
            // Searches by the operator's default site location, not by _siteId.
            var filter = new TraySetProcessingBandFilterDTO()
            {
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };

            DataService.DispatchRequest<SearchTraySetProcessingBandRequest, TraySetProcessingBandSearchResponse>(new SearchTraySetProcessingBandRequest() { EntityFilter = filter }, (TraySetProcessingBandSearchResponse response) =>
            {
                // Assigning a new collection goes through the setter, which raises PropertyChanged
                // so the list rebinds.
                TraySetProcessingBandList = new ObservableCollection<TraySetProcessingBandHeaderDTO>(response.Entities);
            });
        }

        void AddTransferPoint()
        {
            // Offers only transfer points with no lead time row yet. For example, with A, B and C
            // loaded and a row already present for B, the picker lists A and C. Both
            // _transferPointList and ProcedureLeadTimes must be non-null, so this works only after
            // the settings reply has loaded the rows.
            var tpList = _transferPointList.Where(tp => !_procedureLeadTimes.Any(x => x.TransferPointId == tp.Id));

            var list = new List<SelectedItemViewModel>();

            // Picker entries are sorted by description, whatever order the lookup returned.
            foreach (var item in tpList.OrderBy(x => x.Description))
            {
                var vm = new SelectedItemViewModel(item);

                list.Add(vm);
            }

            _selectedItemRequest.Raise(new Confirmation { Title = "Select Transfer Points to add", Content = list }, (confirmation) =>
            {
                // Acts only when the user confirmed and content came back; cancelling adds
                // nothing.
                if (confirmation.Confirmed && confirmation.Content != null)
                {
                    // The cast expects Content to still be the List<SelectedItemViewModel> passed
                    // in above.
                    AddSelectedTranferPoints((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Each ticked item becomes a new active row. It is seeded with the default lead and
        /// compression times currently held by Setting, as the user may have edited them, not as
        /// last saved. No Id is set; DispatchSaveRequest sends rows whose Id is Guid.Empty as new
        /// ones. The "* " prefix on the name sets added rows apart from loaded ones.
        /// </summary>
        void AddSelectedTranferPoints(List<SelectedItemViewModel> response)
        {
            foreach (var item in response)
            {
                if (item.IsSelected)
                {
                    var dto = new ProcedureLeadTimeDTO()
                    {
                        TransferPointId = item.Id,
                        TransferPointName = "* " + item.Description,
                        LeadTime = Setting.DefaultLeadTime,
                        CompressionTime = Setting.DefaultCompressedLeadTime,
                        IsActive = true,
                    };

                    // Inserting each at index 0 puts new rows on top in reverse picker order:
                    // ticking A then C gives C, A, then the older rows.
                    ProcedureLeadTimes.Insert(0, dto);
                }
            }

            // The collection already reports each insert; this re-raises the property as a whole
            // as well.
            RaisePropertyChanged(() => ProcedureLeadTimes);
        }

        /// <summary>
        /// Save is offered if the user may edit any one of the three sections; the per-section edit
        /// rights are exposed separately by the Has...EditPermission properties.
        /// </summary>
        public override bool CanSave()
        {
            return AuthorizationService.HasPermission(PermissionEnum.EditTraySetProcessingBand)
                 || AuthorizationService.HasPermission(PermissionEnum.EditTraySetLeadTime)
                 || AuthorizationService.HasPermission(PermissionEnum.EditPriorityLimitSettings);
        }


        protected override PermissionEnum GetSavePermission()
        {
            // Throws whenever called; this class decides whether saving is allowed through CanSave
            // instead.
            throw new NotSupportedException();
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Add mode loads the stored settings of the operator's default site, so "adding" still
            // edits that site's existing settings, and _siteId stays null.
            base.OnNavigateToViewForAdding();

            Title = "Booking Module Settings";

            DataService.DispatchRequest<GetBookingsModuleSettingsRequest, BookingsModuleSettingsResponse>(
                new GetBookingsModuleSettingsRequest()
                {
                    SiteId = AuthorizationService.DefaultSiteLocationId,
                    ProcedureLeadTimeFilter = new ProcedureLeadTimeFilterDTO()
                    {
                        SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                    },
                    TraySetProcessingBandFilter = new TraySetProcessingBandFilterDTO()
                    {
                        SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                    }
                },
                (BookingsModuleSettingsResponse response) =>
                    {
                        Model = response.ModuleSettings;

                        // Setting is built on Model.SiteSettings itself, so UpdateBaseModel later
                        // writes into the same object the save request sends.
                        Setting = new SettingsViewModel(Model.SiteSettings);

                        ProcedureLeadTimes = new ObservableCollection<ProcedureLeadTimeDTO>(Model.ProcedureLeadTimes);

                        // The snapshot holds Clone results, not the row objects the grid edits, so
                        // Save and DispatchSaveRequest can compare the rows against their
                        // load-time values.
                        _initialProcedureLeadTimes = Model.ProcedureLeadTimes.Select(x => (ProcedureLeadTimeDTO)x.Clone()).ToList();

                        TraySetProcessingBandList = new ObservableCollection<TraySetProcessingBandHeaderDTO>(Model.TraySetProcessingBands);
                    });
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Edit mode takes the site id from navigation and uses it for the settings request and
            // for both filters.
            Title = "Booking Module Settings";

            _siteId = id;

            DataService.DispatchRequest<GetBookingsModuleSettingsRequest, BookingsModuleSettingsResponse>(
                new GetBookingsModuleSettingsRequest() 
                { 
                    SiteId = id,
                    ProcedureLeadTimeFilter = new ProcedureLeadTimeFilterDTO()
                    {
                        SiteLocationId = id,
                    },
                    TraySetProcessingBandFilter = new TraySetProcessingBandFilterDTO() 
                    {
                        SiteLocationId = id,
                    } 
                },
                (BookingsModuleSettingsResponse response) => 
                {
                    Model = response.ModuleSettings;

                    Setting = new SettingsViewModel(Model.SiteSettings);

                    ProcedureLeadTimes = new ObservableCollection<ProcedureLeadTimeDTO>(Model.ProcedureLeadTimes);

                    _initialProcedureLeadTimes = Model.ProcedureLeadTimes.Select(x => (ProcedureLeadTimeDTO)x.Clone()).ToList();

                    TraySetProcessingBandList = new ObservableCollection<TraySetProcessingBandHeaderDTO>(Model.TraySetProcessingBands);

                    // The caller's callback runs last, after Model, Setting and both lists are in
                    // place; if no reply arrives it is never called.
                    callback();
                });
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            //Get all transfer points for the logged in operator's location
            _transferPointList = new List<ForeignKeyItem>();

            // Until this reply arrives, the empty list set above stays in place and the transfer
            // point picker shows nothing; the reply replaces it with a copy of the returned list.
            _lookupDataService.GetAllTransferLocationsByDefaultSite((IList<ForeignKeyItem> list) =>
                {
                    _transferPointList = new List<ForeignKeyItem>(list);
                }, false);
        }

        /// <summary>
        /// Runs when navigation comes back to this view; searching again picks up bands that were
        /// added or edited in the popup in the meantime.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            SearchTraySetProcessingBands();
        }

        protected override void DispatchSaveRequest(Action<BookingsModuleSettingsDTO> onSaved)
        {
            // A row is sent if it is new (Id is Guid.Empty) or if its snapshot twin by Id differs
            // in LeadTime or CompressionTime. For example, with a snapshot row of lead 30 and
            // compression 20, changing lead to 40 sends the row, while a row changed only in other
            // fields is not sent. The query is deferred and is enumerated by ToList when the
            // request is built.
            var editedProcedureLeadTimes = ProcedureLeadTimes.Where(x => x.Id == Guid.Empty
                                    || _initialProcedureLeadTimes.Any(y => y.Id == x.Id && (y.LeadTime != x.LeadTime || y.CompressionTime != x.CompressionTime)));

            // The site is _siteId in edit mode, otherwise the default site. Only site settings and
            // lead time rows are sent; processing bands are saved through their own popup and
            // requests.
            DataService.DispatchRequest<SaveBookingsModuleSettingsRequest, BookingsModuleSettingsResponse>(new SaveBookingsModuleSettingsRequest()
            {
                SiteId = _siteId ?? AuthorizationService.DefaultSiteLocationId,
                ModuleSettings = new BookingsModuleSettingsDTO()
                {
                    SiteSettings = Model.SiteSettings,
                    ProcedureLeadTimes = editedProcedureLeadTimes.ToList(),
                }

            }, (BookingsModuleSettingsResponse response) =>
            {
                // Invalidates the data service's "SiteSettingsClient" entry before onSaved reports
                // the saved settings.
                DataService.Invalidate("SiteSettingsClient");

                onSaved(response.ModuleSettings);
            });
        }

        public override void Save()
        {
            // Setting wraps Model.SiteSettings, so this writes the edited values back into the
            // object that DispatchSaveRequest sends. It must run before the checks below and
            // before base.Save, or the request carries the values as they were loaded. Nothing is
            // saved until the settings reply has arrived.
            if (Setting == null) return;
            Setting.UpdateBaseModel();

            // Equal values pass. For example, a default lead of 30 with a compressed time of 45 is
            // rejected, while 30 and 30 is accepted. Because UpdateBaseModel has already run, a
            // rejected save leaves the edited values in Model.SiteSettings.
            if (Setting.DefaultLeadTime < Setting.DefaultCompressedLeadTime)
            {
                RaiseNotificationRequest("Default Lead Times Invalid", "The default compression time must be less than of equal to the default lead time");
                return;
            }

            // Same filter as DispatchSaveRequest; the two must stay alike or the rows checked here
            // differ from the rows sent. Only new or changed rows are checked, so an untouched
            // loaded row whose compression already exceeds its lead time does not block saving.
            var editedProcedureLeadTimes = ProcedureLeadTimes.Where(x => x.Id == Guid.Empty
                        || _initialProcedureLeadTimes.Any(y => y.Id == x.Id && (y.LeadTime != x.LeadTime || y.CompressionTime != x.CompressionTime)));

            if (editedProcedureLeadTimes.Any(x => x.CompressionTime > x.LeadTime))
            {
                // Names every offending row, including added ones with their "* " prefix.
                RaiseNotificationRequest("Compression Times Invalid",
                    string.Concat("The compression times for these transfer points must be less than or equal to their lead time: ", string.Join(", ", editedProcedureLeadTimes.Where(x => x.CompressionTime > x.LeadTime).Select(x => x.TransferPointName))));
                return;
            }

            // Reached only when both checks pass.
            base.Save();
        }

        protected override void CreateDefaultModel()
        {
            // Empty model that stands until the settings reply replaces it.
            Model = new BookingsModuleSettingsDTO();
        }
        #endregion

        /// <summary>
        /// Flattens a list of SettingDTO, keyed by SettingEnum reference code, into bindable typed
        /// properties, and UpdateBaseModel writes them back. Only the thirteen codes handled in the
        /// switches are read or written; other settings in the list pass through untouched.
        /// </summary>
        public sealed class SettingsViewModel : NotificationObject
        {
            #region Fields

            /// <summary>
            /// The SiteSettingsUpdateDTO passed to the constructor; UpdateBaseModel writes into its
            /// Settings.
            /// </summary>
            SiteSettingsUpdateDTO _model;

            int _averageWashReturnsTime;
            int _averageManualWashTime;
            int _averageUltrasonicWashTime;
            int _averageMachineWashTime;
            int _averageAutoclaveTime;
            int _averageCoolingTime;
            int _averageWashWaitTime;
            int _averageIAPWaitTime;
            int _averageAutoclaveWaitTime;
            int _priorityLimitPercentage;
            bool _allowSessionUser;

            int _defaultLeadTime;
            int _defaultCompressedLeadTime;
             #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the SettingsViewModel class.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                _model = model;

                // Each matched setting must carry a value: NumberValue or BooleanValue is read
                // with .Value, which throws InvalidOperationException when it is null. If a code
                // appears twice, the later one wins.
                foreach (var item in model.Settings)
                {
                    switch (item.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.AverageWashReturnsTime:
                            // The int cast truncates toward zero, so a stored 12.7 becomes 12;
                            // every numeric case here does the same.
                            AverageWashReturnsTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageManualWashTime:
                            AverageManualWashTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageUltrasonicWashTime:
                            AverageUltrasonicWashTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageMachineWashTime:
                            AverageMachineWashTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageAutoclaveTime:
                            AverageAutoclaveTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageCoolingTime:
                            AverageCoolingTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageWashWaitTime:
                            AverageWashWaitTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageIAPWaitTime:
                            AverageIAPWaitTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AverageAutoclaveWaitTime:
                            AverageAutoclaveWaitTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.PriorityLimitPercentage:
                            PriorityLimitPercentage = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.AllowSessionUser:
                            AllowSessionUser = item.BooleanValue.Value;
                            break;
                        case SettingEnum.DefaultLeadTime:
                            DefaultLeadTime = (int)item.NumberValue.Value;
                            break;
                        case SettingEnum.DefaultCompressedLeadTime:
                            DefaultCompressedLeadTime = (int)item.NumberValue.Value;
                            break;
                    }
                }
            }
            #endregion

            #region Methods
            /// <summary>
            /// Updates the base model with the values set
            /// </summary>
            public void UpdateBaseModel()
            {
                // Writes back only the settings whose value differs and marks them IsChanged.
                // Because the constructor truncated, a stored 12.7 is compared against 12 here, so
                // it is written back as 12 and marked changed even if the user never touched it. A
                // duplicated code gets the same value in each copy.
                foreach (var item in _model.Settings)
                {
                    switch (item.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.AverageWashReturnsTime:
                            CheckNumeric(item, _averageWashReturnsTime);
                            break;
                        case SettingEnum.AverageManualWashTime:
                            CheckNumeric(item, _averageManualWashTime);
                            break;
                        case SettingEnum.AverageUltrasonicWashTime:
                            CheckNumeric(item, _averageUltrasonicWashTime);
                            break;
                        case SettingEnum.AverageMachineWashTime:
                            CheckNumeric(item, _averageMachineWashTime);
                            break;
                        case SettingEnum.AverageAutoclaveTime:
                            CheckNumeric(item, _averageAutoclaveTime);
                            break;
                        case SettingEnum.AverageCoolingTime:
                            CheckNumeric(item, _averageCoolingTime);
                            break;
                        case SettingEnum.AverageWashWaitTime:
                            CheckNumeric(item, _averageWashWaitTime);
                            break;
                        case SettingEnum.AverageIAPWaitTime:
                            CheckNumeric(item, _averageIAPWaitTime);
                            break;
                        case SettingEnum.AverageAutoclaveWaitTime:
                            CheckNumeric(item, _averageAutoclaveWaitTime);
                            break;
                        case SettingEnum.PriorityLimitPercentage:
                            CheckNumeric(item, _priorityLimitPercentage);
                            break;
                        case SettingEnum.AllowSessionUser:
                            // The one yes/no setting goes through CheckBool; all the others are
                            // numeric.
                            CheckBool(item, _allowSessionUser);
                            break;
                        case SettingEnum.DefaultLeadTime:
                            CheckNumeric(item, _defaultLeadTime);
                            break;
                        case SettingEnum.DefaultCompressedLeadTime:
                            CheckNumeric(item, _defaultCompressedLeadTime);
                            break;

                    }
                }
            }
            #endregion

            #region Properties
            /// <summary>
            /// Gets the Model
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                get
                {
                    return _model;
                }
            }

            /// <summary>
            /// Sets and gets the AllowSessionUser value
            /// </summary>
            public bool AllowSessionUser
            {
                get
                {
                    return _allowSessionUser;
                }
                set
                {
                    // Like every setter in this class, it skips equal values, so PropertyChanged
                    // fires only on a real change.
                    if (_allowSessionUser == value) return;

                    _allowSessionUser = value;
                    RaisePropertyChanged(() => AllowSessionUser);
                }
            }

            /// <summary>
            /// Sets and gets the AverageWashReturnsTime value
            /// </summary>
            public int AverageWashReturnsTime
            {
                get
                {
                    return _averageWashReturnsTime;
                }
                set
                {
                    if (_averageWashReturnsTime == value) return;

                    _averageWashReturnsTime = value;
                    RaisePropertyChanged(() => AverageWashReturnsTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageManualWashTime value
            /// </summary>
            public int AverageManualWashTime
            {
                get
                {
                    return _averageManualWashTime;
                }
                set
                {
                    if (_averageManualWashTime == value) return;

                    _averageManualWashTime = value;
                    RaisePropertyChanged(() => AverageManualWashTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageUltrasonicWashTime value
            /// </summary>
            public int AverageUltrasonicWashTime
            {
                get
                {
                    return _averageUltrasonicWashTime;
                }
                set
                {
                    if (_averageUltrasonicWashTime == value) return;

                    _averageUltrasonicWashTime = value;
                    RaisePropertyChanged(() => AverageUltrasonicWashTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageMachineWashTime value
            /// </summary>
            public int AverageMachineWashTime
            {
                get
                {
                    return _averageMachineWashTime;
                }
                set
                {
                    if (_averageMachineWashTime == value) return;

                    _averageMachineWashTime = value;
                    RaisePropertyChanged(() => AverageMachineWashTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageAutoclaveTime value
            /// </summary>
            public int AverageAutoclaveTime
            {
                get
                {
                    return _averageAutoclaveTime;
                }
                set
                {
                    if (_averageAutoclaveTime == value) return;

                    _averageAutoclaveTime = value;
                    RaisePropertyChanged(() => AverageAutoclaveTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageCoolingTime value
            /// </summary>
            public int AverageCoolingTime
            {
                get
                {
                    return _averageCoolingTime;
                }
                set
                {
                    if (_averageCoolingTime == value) return;

                    _averageCoolingTime = value;
                    RaisePropertyChanged(() => AverageCoolingTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageWashWaitTime value
            /// </summary>
            public int AverageWashWaitTime
            {
                get
                {
                    return _averageWashWaitTime;
                }
                set
                {
                    if (_averageWashWaitTime == value) return;

                    _averageWashWaitTime = value;
                    RaisePropertyChanged(() => AverageWashWaitTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageIAPWaitTime value
            /// </summary>
            public int AverageIAPWaitTime
            {
                get
                {
                    return _averageIAPWaitTime;
                }
                set
                {
                    if (_averageIAPWaitTime == value) return;

                    _averageIAPWaitTime = value;
                    RaisePropertyChanged(() => AverageIAPWaitTime);
                }
            }

            /// <summary>
            /// Sets and gets the AverageAutoclaveWaitTime value
            /// </summary>
            public int AverageAutoclaveWaitTime
            {
                get
                {
                    return _averageAutoclaveWaitTime;
                }
                set
                {
                    if (_averageAutoclaveWaitTime == value) return;

                    _averageAutoclaveWaitTime = value;
                    RaisePropertyChanged(() => AverageAutoclaveWaitTime);
                }
            }

            /// <summary>
            /// Sets and gets the PriorityLimitPercentage value
            /// </summary>
            public int PriorityLimitPercentage
            {
                get
                {
                    return _priorityLimitPercentage;
                }
                set
                {
                    if (_priorityLimitPercentage == value) return;

                    _priorityLimitPercentage = value;
                    RaisePropertyChanged(() => PriorityLimitPercentage);
                }
            }

            /// <summary>
            /// Sets and gets the DefaultLeadTime value
            /// </summary>
            public int DefaultLeadTime
            {
                get
                {
                    return _defaultLeadTime;
                }
                set
                {
                    if (_defaultLeadTime == value) return;

                    _defaultLeadTime = value;
                    RaisePropertyChanged(() => DefaultLeadTime);
                }
            }

            /// <summary>
            /// Sets and gets the DefaultCompressedLeadTime value
            /// </summary>
            public int DefaultCompressedLeadTime
            {
                get
                {
                    return _defaultCompressedLeadTime;
                }
                set
                {
                    if (_defaultCompressedLeadTime == value) return;

                    _defaultCompressedLeadTime = value;
                    RaisePropertyChanged(() => DefaultCompressedLeadTime);
                }
            }
            #endregion

            #region Helpers

            /// <summary>
            /// The int argument widens to double. The lifted != is also true when NumberValue is
            /// null, so an empty setting receives the value and is marked changed. For example, a
            /// stored 30.0 against 30 is equal and nothing is written.
            /// </summary>
            void CheckNumeric(SettingDTO setting, double value)
            {
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            void CheckBool(SettingDTO setting, bool value)
            {
                // Same rule for bool?: null differs from both true and false, so an empty setting
                // is always filled and marked changed.
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }
            #endregion
        }
    }
}
