/*
 * Turns dialog and state events published on the event aggregator into shell-level interaction
 * requests and property-change notifications, and sends each dialog's result back through the
 * callback carried in the event. MEF creates the instance and fills the imported services, and
 * Initialize must then run before any event is handled, because that is where the subscriptions
 * are made. Login, logout and module-unload events clear the main and menu regions, navigate back
 * to the main menu and empty the settings cache. Busy state, busy message and switch-site
 * visibility come from the authorization service and are pushed to bindings through
 * RaisePropertyChanged. AppTitle combines a configured or assembly-derived version with the
 * default site location once a user is logged in.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest; 
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using System.Windows.Input;
using System.Windows;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using SyvaVan.Common.TransferObjects.Core;
using System.Linq;
using System.Timers;

namespace SyvaVan.Client
{
    /// <summary>
    /// Exported for MEF, which sets the Import properties only after the constructor has run, so
    /// the constructor touches none of the services and all event wiring waits for Initialize.
    /// </summary>
    [Export]
    public sealed class ShellViewModel : NotificationObject
    {
        public static bool IsExitButtonPressed = false;
        #region Interaction requests
        /// <summary>
        /// One request per dialog kind, exposed read-only through the properties below; each raised
        /// Confirmation carries Confirmed and Content back to the callback once the dialog closes.
        /// </summary>
        readonly InteractionRequest<Confirmation> _confirmInteractionRequest;
        readonly InteractionRequest<CustomNotification> _notificationRequest;
        readonly InteractionRequest<Confirmation> _quickTextRequest;
        readonly InteractionRequest<Confirmation> _quickListRequest;
        readonly InteractionRequest<Confirmation> _quickOptionRequest;
        readonly InteractionRequest<Confirmation> _selectedItemRequest;
        readonly InteractionRequest<Confirmation> _editQuantityRequest;
        #endregion

        /// <summary>
        /// Created once in the constructor so bindings always see the same command instances.
        /// </summary>
        DelegateCommand _exitApplicationCommand;
        DelegateCommand _switchSiteCommand;
        private bool _isSwitchSiteVisible;

        public ShellViewModel()
        {
            _confirmInteractionRequest = new InteractionRequest<Confirmation>();
            _notificationRequest = new InteractionRequest<CustomNotification>();
            _quickTextRequest = new InteractionRequest<Confirmation>();
            _quickListRequest = new InteractionRequest<Confirmation>();
            _quickOptionRequest = new InteractionRequest<Confirmation>();
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            _switchSiteCommand = new DelegateCommand(SwitchSite);
            _exitApplicationCommand = new DelegateCommand(ExitApplication);
        }

        public ICommand SwitchSiteCommand { get { return _switchSiteCommand; } }
        public ICommand ExitApplicationCommand { get { return _exitApplicationCommand; } }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IAuthorizationService AuthorizationService { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import] 
        public ISettingsService SettingService { get; set; }

        /// <summary>
        /// Subscribes each event to its handler; it needs EventAggregator to be imported already,
        /// and calling it twice would register every handler twice.
        /// </summary>
        public void Initialize()
        {
            EventAggregator.GetEvent<ShowConfirmationEvent>().Subscribe(e => OnShowConfirmation(e));
            EventAggregator.GetEvent<ShowNotifcationEvent>().Subscribe(e => OnShowNotification(e));
            EventAggregator.GetEvent<ShowQuickTextEvent>().Subscribe(e => OnShowQuickText(e));
            EventAggregator.GetEvent<ShowQuickOptionEvent>().Subscribe(e => OnShowQuickOption(e));
            EventAggregator.GetEvent<ShowQuickListEvent>().Subscribe(e => OnShowQuickList(e));
            EventAggregator.GetEvent<ShowSelectedItemEvent>().Subscribe(e => OnShowSelectedItem(e));
            EventAggregator.GetEvent<ShowEditQuantityEvent>().Subscribe(e => OnShowEditQuantity(e));
            EventAggregator.GetEvent<ShowRequestResponseErrorEvent>().Subscribe(e => OnShowError(e));
            EventAggregator.GetEvent<LoggedInEvent>().Subscribe(e => OnLoggedIn());
            EventAggregator.GetEvent<LoggedOutEvent>().Subscribe(e => OnLoggedOut());
            EventAggregator.GetEvent<ModuleUnloadedEvent>().Subscribe(e => OnUnloadModules());
            EventAggregator.GetEvent<BusyProcessBeginEvent>().Subscribe(e => OnBusyBegin());
            EventAggregator.GetEvent<BusyProcessEndEvent>().Subscribe(e => OnBusyEnd());
            EventAggregator.GetEvent<BusyChangedEvent>().Subscribe(e => OnBusyChanged());
            EventAggregator.GetEvent<BusyMessageUpdateEvent>().Subscribe(e => OnBusyMessageChanged());
            EventAggregator.GetEvent<ShowHelpEvent>().Subscribe(e => ShowHelp());
        }

        #region Properties for Interaction Requests
        public IInteractionRequest ConfirmInteractionRequest
        {
            get { return _confirmInteractionRequest; }
        }

        public IInteractionRequest NotificationRequest
        {
            get { return _notificationRequest; }
        }

        public IInteractionRequest QuickTextRequest
        {
            get { return _quickTextRequest; }
        }

        public IInteractionRequest QuickListRequest
        {
            get { return _quickListRequest; }
        }

        public IInteractionRequest QuickOptionRequest
        {
            get { return _quickOptionRequest; }
        }

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        #endregion

        private void OnShowConfirmation(ShowConfirmationEventArgs e)
        {
            // Caption texts are copied from the event; the publisher's callback receives only the
            // Confirmed flag, not the content.
            var customConfirmation = new CustomConfirmation { Title = e.Title, Content = e.Content, YesButtonCaption = e.YesButtonCaption, NoButtonCaption = e.NoButtonCaption };
            _confirmInteractionRequest.Raise(customConfirmation, (confirmation) => e.CallbackWithConfirmation(confirmation.Confirmed));
        }

        private void OnShowNotification(ShowNotificationEventArgs e)
        {
            // The callback runs whatever way the notification is closed, since there is no yes/no
            // outcome to report.
            _notificationRequest.Raise(new CustomNotification
            {
                Type = e.Type,
                Title = e.Title,
                Content = e.Content,
                OKButtonCaption = e.OKButtonCaption
            }, (confirmation) => e.Callback());
        }

        private void OnShowQuickText(ShowQuickTextEventArgs e)
        {
            // The cast requires the dialog to leave a QuickTextDTO in Content; any other type
            // throws InvalidCastException inside the callback.
            _quickTextRequest.Raise(new Confirmation { Title = e.Title, Content = e.Content }, (confirmation) => e.Callback(confirmation.Confirmed, (QuickTextDTO)confirmation.Content));
        }

        private void OnShowQuickList(ShowQuickListEventArgs e)
        {
            _quickListRequest.Raise(new Confirmation { Title = e.Title, Content = e.Content }, (confirmation) => e.Callback(confirmation.Confirmed, (QuickListDTO)confirmation.Content));
        }

        private void OnShowQuickOption(ShowQuickOptionEventArgs e)
        {
            _quickOptionRequest.Raise(new Confirmation { Title = e.Title, Content = e.Content }, (confirmation) => e.Callback(confirmation.Confirmed, (Infrastructure.ViewModels.OptionsViewModel)confirmation.Content));
        }

        private void OnShowSelectedItem(ShowSelectedItemEventArgs e)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = e.Title, Content = e.Content }, (confirmation) => e.Callback(confirmation.Confirmed, (SelectedItemViewModel)confirmation.Content));
        }

        private void OnShowEditQuantity(Infrastructure.Events.ShowEditQuantityEventArgs e)
        {
            // Unboxing to int requires Content to hold a boxed int when the dialog closes; a null
            // Content throws here.
            _editQuantityRequest.Raise(new Confirmation { Title = e.Title, Content = e.Content }, (confirmation) => e.Callback(confirmation.Confirmed, (int)confirmation.Content));
        }

        private void OnShowError(ShowRequestResponseErrorEventArgs e)
        {
            // The copyable detailed view is shown only when all three hold: a non-blank
            // FullMessage, no version error, and HasCaldaLiaAdminRights. A version error therefore
            // always goes to the plain notification below.
            if (!string.IsNullOrWhiteSpace(e.FullMessage) && !e.VersionError && AuthorizationService.HasCaldaLiaAdminRights)
            {
                // Appends to e.Content itself, so the event args object seen by other subscribers
                // carries the extra text as well.
                e.Content += Environment.NewLine + Environment.NewLine + "Selecting Copy Message will put the full message in your clipboard and close the screen";

                var customconfirmation = new CustomConfirmation
                {
                    Title = e.Title,
                    Content = e.Content,
                    YesButtonCaption = "Copy Message",
                    NoButtonCaption = "OK",
                    IsError = true
                };
                _confirmInteractionRequest.Raise(customconfirmation, (confirmation) =>
                {
                    // Only the "Copy Message" (yes) button copies; Clear runs before SetText so
                    // the clipboard holds just the full message.
                    if (confirmation.Confirmed)
                    {
                        Clipboard.Clear();
                        Clipboard.SetText(e.FullMessage);
                    }
                });

            }
            else
            {
                _notificationRequest.Raise(new CustomNotification
                {
                    Type = NotificationTypeEnum.Error,
                    Title = e.Title,
                    Content = e.Content,
                    OKButtonCaption = "OK"
                }, c => 
               {
                   // For a version error, dismissing the notification ends the application:
                   // Shutdown is requested and ExitParameter.IsExitButtonSelected is set.
                   if (e.VersionError)
                   {
                       System.Windows.Application.Current.Shutdown();
                       ExitParameter.IsExitButtonSelected = true;
                   }
               });
            }
        }

        /// <summary>
        /// AppTitle is refreshed because it appends the default site location only while logged in;
        /// the menu load event is republished and switch-site visibility is read again for the new
        /// user.
        /// </summary>
        private void OnLoggedIn()
        {
            RaisePropertyChanged("AppTitle");
            EventAggregator.GetEvent<LoadModuleMenuEvent>().Publish(null);
            CheckSwitchSiteButtonVisibility();
        }

        /// <summary>
        /// Clears the switch-site flag directly, then refreshes the title so the site location
        /// disappears, then clears the regions.
        /// </summary>
        private void OnLoggedOut()
        {
            _isSwitchSiteVisible = false;
            RaisePropertyChanged("AppTitle");
            UnloadModules();
        }

        /// <summary>
        /// Same clean-up as logout, but the user stays logged in, so the module menu is requested
        /// again afterwards.
        /// </summary>
        private void OnUnloadModules()
        {
            UnloadModules();
            EventAggregator.GetEvent<LoadModuleMenuEvent>().Publish(null);
        }

        /// <summary>
        /// Order matters: main-region views are deactivated and menu views removed before
        /// MainRegion is navigated to "MainMenu", and the cached settings are dropped last.
        /// </summary>
        private void UnloadModules()
        {
            DeactivateViewsInRegion("MainRegion");
            RemoveViewsFromRegion("MainMenuRegion");
            RegionManager.RequestNavigate("MainRegion", "MainMenu");
            SettingService.ClearSettingsCache();
        }

        /// <summary>
        /// ActiveViews is copied first because Deactivate changes it, so the loop never enumerates
        /// a collection it is changing; the Contains check skips a view that is no longer active by
        /// the time it is reached. A missing region is ignored.
        /// </summary>
        private void DeactivateViewsInRegion(string regionName)
        {
            if (RegionManager.Regions.ContainsRegionWithName(regionName))
            {
                IRegion regionBeforeLogout = RegionManager.Regions[regionName];
                var currentViewsInRegion = new List<object>(regionBeforeLogout.ActiveViews);
                for (int i = currentViewsInRegion.Count - 1; i >= 0; i--)
                {
                    if (regionBeforeLogout.ActiveViews.Contains(currentViewsInRegion[i]))
                    {
                        regionBeforeLogout.Deactivate(currentViewsInRegion[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Same snapshot pattern as DeactivateViewsInRegion, but Remove takes each active view out
        /// of the region; views that are not active are left in place.
        /// </summary>
        private void RemoveViewsFromRegion(string regionName)
        {
            if (RegionManager.Regions.ContainsRegionWithName(regionName))
            {
                IRegion regionBeforeLogout = RegionManager.Regions[regionName];
                var currentViewsInRegion = new List<object>(regionBeforeLogout.ActiveViews);
                for (int i = currentViewsInRegion.Count - 1; i >= 0; i--)
                {
                    if (regionBeforeLogout.ActiveViews.Contains(currentViewsInRegion[i]))
                    {
                        regionBeforeLogout.Remove(currentViewsInRegion[i]);
                    }
                }
            } 
        }

        /// <summary>
        /// Process.Start with a bare file name resolves it against the current working directory
        /// and opens it with the file type's associated program.
        /// </summary>
        private void ShowHelp()
        {
            Process.Start("NORNENIA_Helpfile.chm");
        }

    
        public ICommand ShowHelpCommand { get { return new DelegateCommand(ShowHelp); } }

        /// <summary>
        /// Read from app settings on every get; a missing key yields null, and the hyperlink then
        /// becomes just "mailto:" because concatenating null adds nothing.
        /// </summary>
        public string SupportContactName { get { return ConfigurationManager.AppSettings["supportContactName"]; } }
        public string SupportContactPhone { get { return ConfigurationManager.AppSettings["supportContactPhone"]; } }
        public string SupportContactEmail { get { return ConfigurationManager.AppSettings["supportContactEmail"]; } }
        public string SupportContactEmailHyperlink { get { return "mailto:" + ConfigurationManager.AppSettings["supportContactEmail"]; } }

        /// <summary>
        /// Only BusyMessage is refreshed here; IsBusyWithMessage and IsBusyWithoutMessage are
        /// refreshed in OnBusyChanged when BusyChangedEvent arrives.
        /// </summary>
        private void OnBusyBegin()
        {
            AuthorizationService.OnBusyProcessBegin();
            RaisePropertyChanged(() => BusyMessage);
        }

        private void OnBusyEnd()
        {
            AuthorizationService.OnBusyProcessEnd();
        }

        private void OnBusyMessageChanged()
        {
            RaisePropertyChanged(() => BusyMessage);
        }

        /// <summary>
        /// Mouse.OverrideCursor applies to the whole application: Wait while busy, and null returns
        /// control of the cursor to each element.
        /// </summary>
        private void OnBusyChanged()
        {
            if (!IsBusy)
            {
                Mouse.OverrideCursor = null;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }

            RaisePropertyChanged(() => IsBusyWithoutMessage);
            RaisePropertyChanged(() => IsBusyWithMessage);
        }

        public bool IsBusy
        {
            get { return AuthorizationService.IsBusy; }
        }

        /// <summary>
        /// Together with IsBusyWithMessage this splits IsBusy into two flags that are never both
        /// true; for example busy without a message gives true here and false there, and when not
        /// busy both are false.
        /// </summary>
        public bool IsBusyWithoutMessage
        {
            get { return IsBusy && !AuthorizationService.IsBusyWithMessage; }
        }

        public bool IsBusyWithMessage
        {
            get { return IsBusy && AuthorizationService.IsBusyWithMessage; }
        }

        public string BusyMessage
        {
            get { return AuthorizationService.BusyMessage; }
        }

        /// <summary>
        /// Opens the site selection view in PopupRegion by relative URI, leaving MainRegion
        /// unchanged.
        /// </summary>
        private void SwitchSite()
        {
            var viewName = "LoginEditSiteLocationView";
            RegionManager.RequestNavigate("PopupRegion", new Uri(viewName, UriKind.Relative));
        }

        private void CheckSwitchSiteButtonVisibility()
        {
            UpdateSwitchSiteOption();
            RaisePropertyChanged(() => IsSwitchSiteVisible);
        }

        /// <summary>
        /// Takes a snapshot of LoginAllowMultiSiteSwitch into the field, so IsSwitchSiteVisible
        /// reflects the value read at the last login, not the current one.
        /// </summary>
        private void UpdateSwitchSiteOption()
        {
            _isSwitchSiteVisible = AuthorizationService.LoginAllowMultiSiteSwitch;
        }

        public bool IsSwitchSiteVisible
        {
            get
            {
                return _isSwitchSiteVisible;
            }
        }

        private void ExitApplication()
        {
            AuthorizationService.OnExitApplication(true);
        }

        /// <summary>
        /// Recomputed on every read. When the ApplicationVersion key exists its value is used
        /// verbatim, even if empty; otherwise the assembly version is used, with the build padded
        /// to three digits, so 2.3.7 gives "SSD  Version 2.3.007". When logged in, " - " and
        /// DefaultSiteLocation are appended.
        /// </summary>
        public string AppTitle
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                var versionAssignedByApp = ConfigurationManager.AppSettings["ApplicationVersion"];
                var appTitle = string.Empty;

                if (versionAssignedByApp != null)
                {
                    appTitle = string.Format("SSD  Version {0}", versionAssignedByApp);
                }
                else
                {
                    var assemblyVersion = assembly.GetName().Version;
                    appTitle = string.Format("SSD  Version {0}.{1}.{2:000}", assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build);
                }

                if (AuthorizationService.IsLoggedIn)
                {
                    return appTitle + " - " + AuthorizationService.DefaultSiteLocation;
                }

                return appTitle;
            }
        }
    }
}
