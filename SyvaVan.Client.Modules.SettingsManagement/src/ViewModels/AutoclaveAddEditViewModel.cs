/*
 * Backs the add/edit form for one autoclave record. Most bindable properties read and write the
 * AutoclaveFullDTO held in Model and raise PropertyChanged only when the value really changes. On
 * navigation it reads a name list from the region context, and when editing it loads the record by
 * id and takes that record's own name out of the list. Two asynchronous lookups fill the
 * sterile-method choices and the active external systems. The sterile methods feed a multi-select
 * dialog raised through SelectedItemRequest, and the external systems decide IPRSelected and
 * whether a chosen ExternalSystemId is kept. Saving sends the whole Model in a
 * SaveAutoclaveRequest.
 */
namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Modules.SettingsManagement.Services;
    using SyvaVan.Common;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Autoclave;
    using SyvaVan.Common.Validation;
    using SyvaVan.Common.Validation.Autoclave;
    using SyvaVan.Common.Validation.Autoclave.CustomValidation;
    using SyvaVan.Common.Requests.External;
    using System.Windows.Input;
    using FluentValidation;
    using FluentValidation.Results;
    using SyvaVan.Common.Responses.External;
    using SyvaVan.Common.Requests.Autoclave;
    using SyvaVan.Common.Responses.Autoclave;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Exported through MEF under its interface, and with KeepAlive set to false Prism removes the
    /// view from its region once navigation moves away from it.
    /// </summary>
    [Export(typeof(IAutoclaveAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveAddEditViewModel : AddEditRecordViewModel<AutoclaveFullDTO>, IAutoclaveAddEditViewModel
    {
        #region Fields

        private readonly ISettingsManagementDataService _settingsManDataService;
        private readonly ILookupsDataService _lookupsDataService;

        /// <summary>
        /// Filled from the region context in OnNavigatedToView; when editing, the loaded
        /// autoclave's own name is removed from it.
        /// </summary>
        private IList<string> NameList;

        private DelegateCommand _selectSterileMethodCommand;
        private DelegateCommand _validateCommand;
        private DelegateCommand _clearExternalSystemCommand;

        /// <summary>
        /// Holds the sterile methods offered in the dialog, sorted by Description, and stays null
        /// until OnSterileMethodsLoaded has run.
        /// </summary>
        private IList<ForeignKeyItem> _sterileMethodList;
        /// <summary>
        /// The view listens to this request through SelectedItemRequest to open the multi-select
        /// dialog, and the callback passed to Raise handles the user's answer.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Kept only in this view model and never copied into Model, so it is not part of what
        /// DispatchSaveRequest sends.
        /// </summary>
        private bool _externalIntegration;
        /// <summary>
        /// Set only by UpdateIPRSelected, which derives it from ExternalSystemId and
        /// ExternalSystemList.
        /// </summary>
        private bool _iprSelected;

        #endregion Fields	

        #region Constructors

        [ImportingConstructor]
        public AutoclaveAddEditViewModel(ISettingsManagementDataService settingsManDataService, IAutoclaveNameValidator autoclaveNameValidator, IAutoclaveExternalNameValidator autoclaveExternalNameValidator, ILookupsDataService lookupsDataService)
        {
            _settingsManDataService = settingsManDataService;
            _lookupsDataService = lookupsDataService;

            // Validate() runs this validator against Model, using the injected name and
            // external-name validators for their rules.
            Validator = new AutoclaveValidator(autoclaveNameValidator, autoclaveExternalNameValidator);

            _selectSterileMethodCommand = new DelegateCommand(ShowSterileMethod);
            // DelegateCommand does not re-query CanExecute by itself, so RaiseCanExecuteChanged is
            // called wherever ExternalMachineReference or the loaded Model may have changed.
            _validateCommand = new DelegateCommand(ValidateExternalRef, CanValidateExternalRef);
            _clearExternalSystemCommand = new DelegateCommand(ClearSelectedExternalSystem);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion Constructors

        #region Properties

        public ICommand SelectSterileMethodCommand
        {
            get
            {
                return this._selectSterileMethodCommand;
            }
        }

        public ICommand ValidateCommand
        {
            get
            {
                return this._validateCommand;
            }
        }

        public ICommand ClearExternalSystemCommand
        {
            get
            {
                return this._clearExternalSystemCommand;
            }
        }

        /// <summary>
        /// Read-only and taken from the authorization service on each get, with no change
        /// notification.
        /// </summary>
        public bool ShowMachineProgram
        {
            get
            {
                return AuthorizationService.HasMachineProgramFunction;
            }
        }

        /// <summary>
        /// Like most properties below, this writes through to Model and raises PropertyChanged only
        /// when the value differs, so setting the same value again fires nothing.
        /// </summary>
        public string Name
        {
            get
            {
                return this.Model.Name;
            }
            set
            {
                if (this.Model.Name != value)
                {
                    this.Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string UniqueCode
        {
            get
            {
                return this.Model.UniqueCode;
            }
            set
            {
                if (this.Model.UniqueCode != value)
                {
                    this.Model.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public int Cycle
        {
            get
            {
                return this.Model.Cycle;
            }
            set
            {
                if (this.Model.Cycle != value)
                {
                    this.Model.Cycle = value;
                    RaisePropertyChanged(() => Cycle);
                }
            }
        }

        public int NoOfActiveSessions
        {
            get
            {
                return this.Model.NoOfActiveSessions;
            }
            set
            {
                if (this.Model.NoOfActiveSessions != value)
                {
                    this.Model.NoOfActiveSessions = value;
                    RaisePropertyChanged(() => NoOfActiveSessions);
                }
            }
        }

        public bool AllowCycleReset
        {
            get
            {
                return this.Model.AllowCycleReset;
            }
            set
            {
                if (this.Model.AllowCycleReset != value)
                {
                    this.Model.AllowCycleReset = value;
                    RaisePropertyChanged(() => AllowCycleReset);
                }
            }
        }

        public bool AllowMultipleTrolleyLoad
        {
            get
            {
                return this.Model.AllowMultipleTrolleyLoad;
            }
            set
            {
                if (this.Model.AllowMultipleTrolleyLoad != value)
                {
                    this.Model.AllowMultipleTrolleyLoad = value;
                    RaisePropertyChanged(() => AllowMultipleTrolleyLoad);
                }
            }
        }

        public string ExternalMachineReference
        {
            get
            {
                return this.Model.ExternalMachineReference;
            }
            set
            {
                if (this.Model.ExternalMachineReference != value)
                {
                    this.Model.ExternalMachineReference = value;
                    RaisePropertyChanged(() => ExternalMachineReference);
                    // CanValidateExternalRef depends on this value, so the Validate button is
                    // re-evaluated; clearing it to blanks disables the button.
                    _validateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ExternalIntegration
        {
            get
            {
                return this._externalIntegration;
            }
            set
            {
                if (this._externalIntegration != value)
                {
                    this._externalIntegration = value;
                    RaisePropertyChanged(() => ExternalIntegration);
                }
            }
        }

        public bool IPRSelected
        {
            get
            {
                return this._iprSelected;
            }
            set
            {
                if (this._iprSelected != value)
                {
                    this._iprSelected = value;
                    RaisePropertyChanged(() => IPRSelected);
                }
            }
        }

        public bool CycleImageRequired
        {
            get
            {
                return this.Model.CycleImageRequired;
            }
            set
            {
                if (this.Model.CycleImageRequired != value)
                {
                    this.Model.CycleImageRequired = value;
                    RaisePropertyChanged(() => CycleImageRequired);
                }
            }
        }

        public int MaxItems
        {
            get { return this.Model.MaxItems; }
            set
            {
                if (this.Model.MaxItems != value)
                {
                    this.Model.MaxItems = value;
                    RaisePropertyChanged(() => MaxItems);
                }
            }
        }

        public int MaxStockItems
        {
            get { return this.Model.MaxStockItems; }
            set
            {
                if (this.Model.MaxStockItems != value)
                {
                    this.Model.MaxStockItems = value;
                    RaisePropertyChanged(() => MaxStockItems);
                }
            }
        }

        public bool SelectSterileMethod
        {
            get { return this.Model.SelectSterileMethod; }
            set
            {
                if (this.Model.SelectSterileMethod != value)
                {
                    this.Model.SelectSterileMethod = value;
                    RaisePropertyChanged(() => SelectSterileMethod);
                }
            }
        }

        public bool SelectProgramType
        {
            get { return this.Model.SelectProgramType; }
            set
            {
                if (this.Model.SelectProgramType != value)
                {
                    this.Model.SelectProgramType = value;
                    RaisePropertyChanged(() => SelectProgramType);
                }
            }
        }

        /// <summary>
        /// UpdateIPRSelected runs before the notification and may set this property to null again.
        /// For example, an id not found in ExternalSystemList is stored, then reset to null by a
        /// nested set, which stops there because null skips the reset check.
        /// </summary>
        public Guid? ExternalSystemId
        {
            get { return this.Model.ExternalSystemId; }
            set
            {
                if (this.Model.ExternalSystemId != value)
                {
                    this.Model.ExternalSystemId = value;
                    UpdateIPRSelected();
                    RaisePropertyChanged(() => ExternalSystemId);
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by OnExternalSystemsLoaded rather than changed item by item.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _externalSystemList;
        public ObservableCollection<LookupHeaderDTO> ExternalSystemList
        {
            get { return this._externalSystemList; }
            set
            {
                if (this._externalSystemList != value)
                {
                    this._externalSystemList = value;
                    RaisePropertyChanged(() => ExternalSystemList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return this._selectedItemRequest;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Wraps each loaded sterile method for the dialog and ticks the ones already in
        /// Model.SterileMethods, where a match is decided by ForeignKeyItem's own equality.
        /// </summary>
        private void ShowSterileMethod()
        {
            List<SelectedItemViewModel> selectedItems = new List<SelectedItemViewModel>();
            foreach (var m in _sterileMethodList)
            {
                SelectedItemViewModel si = new SelectedItemViewModel(m);
                if (Model != null && Model.SterileMethods != null && Model.SterileMethods.Contains(m))
                    si.IsSelected = true;
                selectedItems.Add(si);
            }

            ShowMultiSelect(selectedItems, "Select Sterile Methods");
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the dialog closes. Changes are applied only if the user
            // confirmed, and the `as` cast gives null for content of any other type, which
            // UpdateSterileMethodList ignores.
            this._selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                        UpdateSterileMethodList(confirmation.Content as List<SelectedItemViewModel>);
                }
            );
        }

        private void UpdateSterileMethodList(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The list is rebuilt rather than merged, so unticked methods drop out. For
                // example, if three are offered and two are ticked, the list ends with those two.
                Model.SterileMethods = new List<ForeignKeyItem>();
                foreach (var m in response)
                {
                    if (m.IsSelected)
                        Model.SterileMethods.Add(new ForeignKeyItem(m.Id, m.Description, true));
                }

                // IsSterileMethodSelected is calculated from Model and has no setter, so its
                // change must be announced here.
                RaisePropertyChanged(() => IsSterileMethodSelected);
            }
        }

        public bool IsSterileMethodSelected
        {
            get
            {
                // False both when the list is null and when it is empty.
                return Model.SterileMethods != null && Model.SterileMethods.Count > 0;
            }
        }

        public bool CanValidateExternalRef()
        {
            // A reference made only of whitespace counts as missing.
            return !string.IsNullOrWhiteSpace(Model.ExternalMachineReference);
        }

        public void ValidateExternalRef()
        {
            // Guards direct calls that bypass the command's CanExecute check.
            if (CanValidateExternalRef() == false)
                throw new InvalidOperationException();

            // The machine-status check runs asynchronously and reports in a notification. The
            // message is the success text unless RequestFailureMessage is non-empty, in which case
            // that text follows a failure line and a blank line.
            DataService.DispatchRequest<GetMachineStatusRequest, GetMachineStatusResponse>(
                new GetMachineStatusRequest { MachineId = Model.ExternalMachineReference },
                response =>               
                {
                    const string title = "IPR Machine Validation Result";

                    var message = "The IPR machine check was successful.";

                    if (!string.IsNullOrEmpty(response.IprMachineStatusResult.RequestFailureMessage))
                        message = "The IPR machine check failed." + Environment.NewLine + Environment.NewLine + response.IprMachineStatusResult.RequestFailureMessage;

                    RaiseNotificationRequest(title, message);
                }
            );
        }

        private void OnSterileMethodsLoaded(IList<LookupHeaderDTO> list)
        {
            _sterileMethodList = new List<ForeignKeyItem>();
            // Sorted by Description so the dialog lists the methods in that order.
            foreach (LookupHeaderDTO item in list.OrderBy(x => x.Description))
            {
                ForeignKeyItem listItem = item.ToForeignKeyItem();
                this._sterileMethodList.Add(listItem);
            }
        }

        private void OnExternalSystemsLoaded(IList<LookupHeaderDTO> list)
        {
            // UpdateIPRSelected then clears any ExternalSystemId already on Model that is not
            // among the active systems, and recomputes IPRSelected.
            ExternalSystemList = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            UpdateIPRSelected();
        }

        public void ClearSelectedExternalSystem()
        {
            // Going through the property setter also refreshes IPRSelected and the Validate
            // command.
            ExternalSystemId = null;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // NameList is read before the base navigation so it exists when the editing load
            // removes the record's name from it.
            this.NameList = GetDataFromRegionContext<IList<string>>();
            base.OnNavigatedToView(navigationContext, callback);

            // Model may now carry an ExternalMachineReference, so the Validate button's state is
            // refreshed.
            _validateCommand.RaiseCanExecuteChanged();
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Autoclave";
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(callback => _lookupsDataService.GetAllPackSterileMethods(callback, false), OnSterileMethodsLoaded);
            AddAsyncInitAction(_lookupsDataService.GetActiveExternalSystems, OnExternalSystemsLoaded);
        }

        protected override void CreateDefaultModel()
        {
            // New records start active and in service with cycle 1, empty name and code, and an
            // empty sterile-method list, so IsSterileMethodSelected starts false. The site comes
            // from the user's default site location.
            Model = new AutoclaveFullDTO
            {
                IsActive = true,
                Cycle = 1,
                Name = string.Empty,
                OutOfService = false,
                UniqueCode = string.Empty,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                SterileMethods = new List<ForeignKeyItem>()
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Autoclave";

            // Model is replaced by the fetched entity before callback is invoked, so anything run
            // by the callback sees the loaded record.
            DataService.DispatchRequest<GetAutoclaveRequest, AutoclaveResponse>(
                new GetAutoclaveRequest { EntityId = id},
                response =>
                {
                    Model = response.Entity;
                    NameList.Remove(Model.Name);

                    callback.Invoke();
                }
            );
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Editing needs the edit permission and adding needs the add permission.
            return IsEditing ? PermissionEnum.AutoClaveEdit : PermissionEnum.AutoClaveAdd;
        }

        protected override void DispatchSaveRequest(Action<AutoclaveFullDTO> onSaved)
        {
            // Model is tagged with SaveProcess "AddEdit" and sent whole, and onSaved receives the
            // entity returned in the response.
            this.Model.SaveProcess = "AddEdit";
            DataService.DispatchRequest<SaveAutoclaveRequest, AutoclaveResponse>(
                new SaveAutoclaveRequest
                {
                    Entity = Model
                },
                response => onSaved(response.Entity)
            );
        }

        protected override ValidationResult Validate()
        {
            // No selector is passed, and the rule set is named by the text of
            // ValidationLevel.Default.
            return Validator.Validate(this.Model, (FluentValidation.Internal.IValidatorSelector)null, ValidationLevel.Default.ToString());
        }

        private void UpdateIPRSelected()
        {
            // An id missing from the list is reset through the setter. IPRSelected is then true
            // only when one entry matches the id and also has Name equal to
            // LookupNameEnum.ExternalSystem, so a matching id on an entry with any other Name
            // leaves it false but keeps the id.
            if (ExternalSystemId != null && !ExternalSystemList.Any(x => x.Id == ExternalSystemId.Value))
                ExternalSystemId = null;

            IPRSelected = ExternalSystemList.Any(x => x.Name == LookupNameEnum.ExternalSystem && x.Id == ExternalSystemId);
            _validateCommand.RaiseCanExecuteChanged();
        }
        

        #endregion Methods
    }
}
