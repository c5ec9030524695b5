using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using FluentValidation.Results;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// Base of every screen that Prism navigates to. It receives the services through MEF property
    /// imports, turns Prism's navigation calls into OnNavigatedToView (first visit) and
    /// OnNavigatedBackToView (return from a popup), follows IsActive, navigates on by region and
    /// view name, goes back through the region's navigation journal, asks the shell for its dialogs
    /// through the Show...Event events, and reports validation errors to the bindings.
    /// </summary>
    public abstract class NavigationAwareViewModel : ViewModel, INavigationAwareViewModel, IDataErrorInfo
    {
        /// <summary>
        /// True while GoBack replays the journal, so the view navigated to knows it is a return.
        /// </summary>
        private static bool _isNavigatingBack;

        /// <summary>
        /// For each region a view was opened in from another region, the view model that opened
        /// it.
        /// </summary>
        private static readonly Dictionary<string, NavigationAwareViewModel> _openers = new Dictionary<string, NavigationAwareViewModel>();

        private readonly DelegateCommand _goBackCommand;
        private readonly DelegateCommand _showHelpCommand;
        private bool _isActive;
        private bool _hasNavigatedTo;

        protected NavigationAwareViewModel()
        {
            _goBackCommand = new DelegateCommand(OnCancelButtonSelected);
            _showHelpCommand = new DelegateCommand(ShowHelp);
            ErrorCheckRuleSet = ValidationLevel.Basic.ToString();
        }

        #region Imported services

        [Import]
        public IDispatcherService DataService { get; set; }

        [Import]
        public IAuthorizationService AuthorizationService { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public ISettingsService SettingService { get; set; }

        [Import]
        public IPrinterService PrinterService { get; set; }

        [Import]
        public ITimerService TimerService { get; set; }

        [Import]
        public ISoundPlayerService SoundPlayerService { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// The view's cancel or back button: runs OnCancelButtonSelected, which goes back.
        /// </summary>
        public ICommand GoBackCommand
        {
            get { return _goBackCommand; }
        }

        public ICommand ShowHelpCommand
        {
            get { return _showHelpCommand; }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// The context of the latest navigation to this view model; null before the first one.
        /// </summary>
        protected NavigationContext NavigationContext { get; private set; }

        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            NavigationContext = navigationContext;

            if (_isNavigatingBack && _hasNavigatedTo)
            {
                IsActive = true;
                OnNavigatedBackToView(navigationContext);
            }
            else
            {
                // The first navigation reads its parameters and settings before the view model
                // activates (a region may have set IsActive already; activation waits for this).
                var isFirst = !_hasNavigatedTo;
                _hasNavigatedTo = true;
                OnNavigatedToView(navigationContext, OnViewGotFocus);
                if (isFirst && _isActive)
                {
                    OnActiveChanged();
                }
                else
                {
                    IsActive = true;
                }
            }
        }

        /// <summary>
        /// Another view is shown over this one in the same region.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            OnViewLostFocus();
        }

        /// <summary>
        /// First navigation to the view: InitViewData runs, then the callback.
        /// </summary>
        public virtual void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            InitViewData();

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The view is shown again after a view opened from it went back.
        /// </summary>
        public virtual void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            OnViewGotFocus();
        }

        /// <summary>
        /// Sets the view's data up for a navigation; runs from OnNavigatedToView.
        /// </summary>
        protected virtual void InitViewData()
        {
        }

        /// <summary>
        /// Starts one of the asynchronous loads a view needs (e.g. a lookup list):
        /// asyncAction is given the callback that receives its result.
        /// </summary>
        protected void AddAsyncInitAction<T>(Action<Action<T>> asyncAction, Action<T> callback)
        {
            asyncAction(callback);
        }

        // The loads below are the same, for the lists whose element type the callers leave to be
        // found from the load method itself (a method group gives no type to infer T from).

        protected void AddAsyncInitAction(Action<Action<IList<LookupHeaderDTO>>> asyncAction, Action<IList<LookupHeaderDTO>> callback)
        {
            asyncAction(callback);
        }

        protected void AddAsyncInitAction(Action<Action<IList<ReportHeaderDTO>>> asyncAction, Action<IList<ReportHeaderDTO>> callback)
        {
            asyncAction(callback);
        }

        protected void AddAsyncInitAction(Action<Action<IList<ForeignKeyItem>>> asyncAction, Action<IList<ForeignKeyItem>> callback)
        {
            asyncAction(callback);
        }

        protected void AddAsyncInitAction(Action<Action<IList<ModuleDTO>>> asyncAction, Action<IList<ModuleDTO>> callback)
        {
            asyncAction(callback);
        }

        protected virtual void OnViewGotFocus()
        {
        }

        protected virtual void OnViewLostFocus()
        {
        }

        /// <summary>
        /// Puts data in the region's context, then navigates the region to the view; the query
        /// becomes the navigation parameters.
        /// </summary>
        protected void NavigateToView(string regionName, string viewName, UriQuery query = null, object parameter = null)
        {
            if (RegionManager.Regions.ContainsRegionWithName(regionName))
            {
                RegionManager.Regions[regionName].Context = parameter;
            }

            // A view opened in another region (a popup) hands back to this view when it closes.
            var ownRegion = NavigationContext == null || NavigationContext.NavigationService == null ? null : NavigationContext.NavigationService.Region;
            if (ownRegion != null && ownRegion.Name != regionName)
            {
                _openers[regionName] = this;
            }

            var target = viewName + (query != null ? query.ToString() : string.Empty);
            RegionManager.RequestNavigate(regionName, new Uri(target, UriKind.Relative));
        }

        /// <summary>
        /// Navigates with data in the region's context and no parameters.
        /// </summary>
        protected void NavigateToView(string regionName, string viewName, object data)
        {
            NavigateToView(regionName, viewName, null, data);
        }

        /// <summary>
        /// Navigates only once an operator holding all the permissions has scanned. Unless
        /// completeOperatorProcess is false, or a session user is active, the current operator's
        /// process is completed first, so a fresh scan is asked for.
        /// </summary>
        protected void NavigateToViewWithOperatorScan(string regionName, string viewName, PermissionEnum[] permissions, UriQuery query = null, object wParameters = null, bool completeOperatorProcess = true)
        {
            if (completeOperatorProcess && !AuthorizationService.IsSessionUser)
            {
                AuthorizationService.OnOperatorProcessComplete();
            }

            AuthorizationService.RaiseOperatorScanRequest(CreateOperatorRequirements(regionName, viewName, permissions, query, wParameters));
        }

        protected void NavigateToViewWithOperatorScan(string regionName, string viewName, PermissionEnum permission, UriQuery query = null, object data = null, bool completeOperatorProcess = true)
        {
            NavigateToViewWithOperatorScan(regionName, viewName, new[] { permission }, query, data, completeOperatorProcess);
        }

        /// <summary>
        /// As NavigateToViewWithOperatorScan, through the theatre operator scan.
        /// </summary>
        protected void NavigateToViewWithTheatreOperatorScan(string regionName, string viewName, PermissionEnum[] permissions, UriQuery query = null, object data = null, bool completeOperatorProcess = true)
        {
            if (completeOperatorProcess && !AuthorizationService.IsSessionUser)
            {
                AuthorizationService.OnOperatorProcessComplete();
            }

            AuthorizationService.RaiseTheatreOperatorScanRequest(CreateOperatorRequirements(regionName, viewName, permissions, query, data));
        }

        protected void NavigateToViewWithTheatreOperatorScan(string regionName, string viewName, PermissionEnum permission, UriQuery query, object data, bool completeOperatorProcess)
        {
            NavigateToViewWithTheatreOperatorScan(regionName, viewName, new[] { permission }, query, data, completeOperatorProcess);
        }

        private OperatorRequirements CreateOperatorRequirements(string regionName, string viewName, PermissionEnum[] permissions, UriQuery query, object data)
        {
            return new OperatorRequirements
            {
                PermissionsRequired = permissions,
                Callback = authorised =>
                {
                    if (authorised)
                    {
                        NavigateToView(regionName, viewName, query, data);
                    }
                }
            };
        }

        /// <summary>
        /// Runs navigate only when the site's licence includes the module; otherwise the user is
        /// told it is not licensed.
        /// </summary>
        protected void NavigateToModuleWithLicence(ModuleEnum module, Action navigate)
        {
            if (IsModuleLicenced(module))
            {
                navigate();
            }
            else
            {
                RaiseNotificationRequest("Module Not Licensed", "This module is not licensed for use at this site.");
            }
        }

        private bool IsModuleLicenced(ModuleEnum module)
        {
            switch (module)
            {
                case ModuleEnum.Administration:
                    return AuthorizationService.IsAdminModuleLicenced;
                case ModuleEnum.WashRoom:
                    return AuthorizationService.IsWashRoomModuleLicenced;
                case ModuleEnum.StorageCabinet:
                    return AuthorizationService.IsStorageCabinetModuleLicenced;
                case ModuleEnum.Packroom:
                case ModuleEnum.IAP:
                    return AuthorizationService.IsIAPModuleLicenced;
                case ModuleEnum.Autoclave:
                    return AuthorizationService.IsAutoclaveModuleLicenced;
                case ModuleEnum.Despatch:
                    return AuthorizationService.IsDespatchModuleLicenced;
                case ModuleEnum.Theatre:
                    return AuthorizationService.IsTheatreModuleLicenced;
                case ModuleEnum.Reporting:
                    return AuthorizationService.IsReportingModuleLicenced;
                case ModuleEnum.Transfer:
                    return AuthorizationService.IsTransferModuleLicenced;
                case ModuleEnum.Compliance:
                    return AuthorizationService.IsComplianceModuleLicenced;
                case ModuleEnum.Stock:
                    return AuthorizationService.IsStockModuleLicenced;
                case ModuleEnum.Transport:
                    return AuthorizationService.IsTransportModuleLicenced;
                case ModuleEnum.Booking:
                    return AuthorizationService.IsBookingModuleLicenced;
                case ModuleEnum.LoanKit:
                    return AuthorizationService.IsLoanKitModuleLicenced;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Deactivates every view shown in the region, if the region exists.
        /// </summary>
        protected void DeactivateViewsInRegion(string regionName)
        {
            if (RegionManager.Regions.ContainsRegionWithName(regionName))
            {
                IRegion region = RegionManager.Regions[regionName];
                foreach (var view in region.ActiveViews.ToList())
                {
                    region.Deactivate(view);
                }
            }
        }

        /// <summary>
        /// Goes back, through OnGoBack, as if the user could continue.
        /// </summary>
        protected void GoBack()
        {
            OnGoBack(true);
        }

        /// <summary>
        /// Leaves the view when canContinue is true. Overrides ask first (discard changes?) and call
        /// the base with true once the user agrees.
        /// </summary>
        protected virtual void OnGoBack(bool canContinue)
        {
            if (canContinue)
            {
                NavigateBack();
            }
        }

        /// <summary>
        /// The cancel or back button; goes back.
        /// </summary>
        protected virtual void OnCancelButtonSelected()
        {
            GoBack();
        }

        /// <summary>
        /// Takes this view out of its region (deactivated when it is kept alive in a region that
        /// shows one view, removed otherwise), then shows the previous entry of the region's
        /// journal; with none left the journal is cleared, so the region is empty.
        /// </summary>
        private void NavigateBack()
        {
            var navigationService = NavigationContext == null ? null : NavigationContext.NavigationService;
            if (navigationService == null)
            {
                return;
            }

            IRegion region = navigationService.Region;
            object view = region.Views.FirstOrDefault(v => ReferenceEquals(v, this) || ReferenceEquals(GetDataContext(v), this));

            if (view != null)
            {
                if (IsKeptAlive() && !(region is AllActiveRegion))
                {
                    region.Deactivate(view);
                }
                else
                {
                    region.Remove(view);
                }
            }

            IsActive = false;
            _hasNavigatedTo = false;

            IRegionNavigationJournal journal = navigationService.Journal;
            if (journal.CanGoBack)
            {
                _isNavigatingBack = true;
                try
                {
                    journal.GoBack();
                }
                finally
                {
                    _isNavigatingBack = false;
                }
            }
            else
            {
                journal.Clear();

                // The region is empty again: the view that opened it is shown once more.
                NavigationAwareViewModel opener;
                if (_openers.TryGetValue(region.Name, out opener) && opener != this)
                {
                    _openers.Remove(region.Name);
                    if (opener.IsActive)
                    {
                        opener.OnNavigatedBackToView(opener.NavigationContext);
                    }
                }
            }
        }

        private bool IsKeptAlive()
        {
            var lifetime = this as IRegionMemberLifetime;
            if (lifetime != null)
            {
                return lifetime.KeepAlive;
            }

            var attribute = (RegionMemberLifetimeAttribute)Attribute.GetCustomAttribute(GetType(), typeof(RegionMemberLifetimeAttribute), true);
            return attribute == null || attribute.KeepAlive;
        }

        /// <summary>
        /// A view's DataContext, read by name so that no WPF type is needed here.
        /// </summary>
        private static object GetDataContext(object view)
        {
            var property = view.GetType().GetProperty("DataContext");
            return property == null ? null : property.GetValue(view, null);
        }

        private void ShowHelp()
        {
            EventAggregator.GetEvent<ShowHelpEvent>().Publish(null);
        }

        #endregion

        /// <summary>
        /// Sends a request through DataService; callback receives the response.
        /// </summary>
        protected void DispatchRequest<TRequest, TResponse>(TRequest request, Action<TResponse> callback)
            where TRequest : CustomRequest
            where TResponse : CustomResponse
        {
            DataService.DispatchRequest(request, callback);
        }

        #region Navigation parameters and region context

        /// <summary>
        /// The navigation parameter's value, or null when it was not given.
        /// </summary>
        protected string GetValueFromContext(string key)
        {
            return NavigationContext == null ? null : NavigationContext.Parameters[key];
        }

        /// <summary>
        /// The parameter as a bool; null when it is missing or not "true"/"false".
        /// </summary>
        protected bool? GetValueFromContextBool(string key)
        {
            bool value;
            return bool.TryParse(GetValueFromContext(key), out value) ? value : (bool?)null;
        }

        /// <summary>
        /// Every value given for the parameter, in order (a key can be repeated).
        /// </summary>
        protected IList<string> GetMultipleValuesFromContext(string key)
        {
            if (NavigationContext == null)
            {
                return new List<string>();
            }

            return NavigationContext.Parameters.Where(p => p.Key == key).Select(p => p.Value).ToList();
        }

        /// <summary>
        /// The "id" parameter; null when it is missing or not a Guid.
        /// </summary>
        protected Guid? GetIdFromContext(NavigationContext navigationContext)
        {
            Guid id;
            return Guid.TryParse(navigationContext.Parameters["id"], out id) ? id : (Guid?)null;
        }

        /// <summary>
        /// Every "id" parameter that is a Guid.
        /// </summary>
        protected IList<Guid> GetMultipleIdsFromContext(NavigationContext navigationContext)
        {
            var ids = new List<Guid>();
            foreach (var parameter in navigationContext.Parameters.Where(p => p.Key == "id"))
            {
                Guid id;
                if (Guid.TryParse(parameter.Value, out id))
                {
                    ids.Add(id);
                }
            }

            return ids;
        }

        /// <summary>
        /// The named parameter as a Guid; Guid.Empty when it is missing or not a Guid.
        /// </summary>
        protected Guid GetIdFromContextParameter(string key)
        {
            return GetIdFromString(GetValueFromContext(key));
        }

        /// <summary>
        /// The text as a Guid; Guid.Empty when it is null or not a Guid.
        /// </summary>
        protected Guid GetIdFromString(string value)
        {
            Guid id;
            return Guid.TryParse(value, out id) ? id : Guid.Empty;
        }

        /// <summary>
        /// The object the navigating view put in the region's context (see NavigateToView), or null
        /// when it is missing or of another type.
        /// </summary>
        protected T GetDataFromRegionContext<T>() where T : class
        {
            if (NavigationContext == null || NavigationContext.NavigationService == null)
            {
                return null;
            }

            return NavigationContext.NavigationService.Region.Context as T;
        }

        #endregion

        #region Dates and files

        protected DateTime GetCurrentDateAndTimeInRegion()
        {
            return DateTime.Now;
        }

        protected DateTime GetCurrentDateInRegion()
        {
            return DateTime.Today;
        }

        /// <summary>
        /// The folder for the client's own files on this computer; created when missing.
        /// </summary>
        protected string GetCoreFilePath()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyvaVan");
            Directory.CreateDirectory(path);
            return path;
        }

        #endregion

        #region Dialogs

        protected void RaiseNotificationRequest(string title, string content)
        {
            RaiseNotificationRequest(title, content, "OK", () => { });
        }

        protected void RaiseNotificationRequest(string title, string content, Action callback)
        {
            RaiseNotificationRequest(title, content, "OK", callback);
        }

        protected void RaiseNotificationRequest(string title, string content, string okButtonCaption)
        {
            RaiseNotificationRequest(title, content, okButtonCaption, () => { });
        }

        /// <summary>
        /// Asks the shell to show an information message; callback runs when it is closed.
        /// </summary>
        protected void RaiseNotificationRequest(string title, string content, string okButtonCaption, Action callback)
        {
            EventAggregator.GetEvent<ShowNotifcationEvent>().Publish(new ShowNotificationEventArgs
            {
                Title = title,
                Content = content,
                OKButtonCaption = okButtonCaption,
                Callback = callback ?? (() => { })
            });
        }

        protected void RaiseConfirmInteractionRequest(string title, string content, Action<bool> callback)
        {
            RaiseConfirmInteractionRequest(title, content, "Yes", "No", callback);
        }

        /// <summary>
        /// Asks the shell for a yes/no answer; callback receives true for the yes button.
        /// </summary>
        protected void RaiseConfirmInteractionRequest(string title, string content, string yesButtonCaption, string noButtonCaption, Action<bool> callback)
        {
            EventAggregator.GetEvent<ShowConfirmationEvent>().Publish(new ShowConfirmationEventArgs
            {
                Title = title,
                Content = content,
                YesButtonCaption = yesButtonCaption,
                NoButtonCaption = noButtonCaption,
                CallbackWithConfirmation = callback
            });
        }

        /// <summary>
        /// Asks the shell for a line of text; callback receives the confirmation and the edited
        /// DTO.
        /// </summary>
        protected void RaiseQuickTextRequest(string title, QuickTextDTO content, Action<bool, QuickTextDTO> callback)
        {
            EventAggregator.GetEvent<ShowQuickTextEvent>().Publish(new ShowQuickTextEventArgs
            {
                Title = title,
                Content = content,
                Callback = callback
            });
        }

        protected void RaiseQuickListRequest(string title, QuickListDTO content, Action<bool, QuickListDTO> callback)
        {
            EventAggregator.GetEvent<ShowQuickListEvent>().Publish(new ShowQuickListEventArgs
            {
                Title = title,
                Content = content,
                Callback = callback
            });
        }

        protected void RaiseQuickOptionRequest(string title, OptionsViewModel content, Action<bool, OptionsViewModel> callback)
        {
            EventAggregator.GetEvent<ShowQuickOptionEvent>().Publish(new ShowQuickOptionEventArgs
            {
                Title = title,
                Content = content,
                Callback = callback
            });
        }

        /// <summary>
        /// Asks the shell for a quantity, starting from the one given.
        /// </summary>
        protected void RaiseEditQuantityRequest(string title, int quantity, Action<bool, int> callback)
        {
            EventAggregator.GetEvent<ShowEditQuantityEvent>().Publish(new ShowEditQuantityEventArgs
            {
                Title = title,
                Content = quantity,
                Callback = callback
            });
        }

        #endregion

        #region Active awareness

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Set by the region (and by navigation); a change runs OnViewActivated or
        /// OnViewDeactivated, then IsActiveChanged.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;

                    // Activation before the first navigation waits for it (see OnNavigatedTo).
                    if (value && !_hasNavigatedTo)
                    {
                        return;
                    }

                    OnActiveChanged();
                }
            }
        }

        private void OnActiveChanged()
        {
            if (_isActive)
            {
                OnViewActivated();
            }
            else
            {
                OnViewDeactivated();
            }

            var handler = IsActiveChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnViewActivated()
        {
        }

        protected virtual void OnViewDeactivated()
        {
        }

        #endregion

        #region Validation

        /// <summary>
        /// While true, the bindings are told of no errors (e.g. on a fresh, empty form).
        /// </summary>
        protected bool IsErrorReportingDisabled { get; set; }

        /// <summary>
        /// The rule set the per-property error checks run.
        /// </summary>
        protected string ErrorCheckRuleSet { get; set; }

        /// <summary>
        /// Validates the whole view model; null means there is nothing to validate.
        /// </summary>
        protected virtual ValidationResult Validate()
        {
            return null;
        }

        /// <summary>
        /// Validates one property under one rule set; null means there is nothing to validate.
        /// </summary>
        protected virtual ValidationResult Validate(string propertyName, string ruleSet)
        {
            return null;
        }

        public virtual bool IsValid
        {
            get
            {
                var result = Validate();
                return result == null || result.IsValid;
            }
        }

        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        /// <summary>
        /// The first error message for the property, or null.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                if (IsErrorReportingDisabled)
                {
                    return null;
                }

                var result = Validate(columnName, ErrorCheckRuleSet);
                if (result == null)
                {
                    return null;
                }

                var error = result.Errors.FirstOrDefault();
                return error == null ? null : error.ErrorMessage;
            }
        }

        #endregion
    }
}
