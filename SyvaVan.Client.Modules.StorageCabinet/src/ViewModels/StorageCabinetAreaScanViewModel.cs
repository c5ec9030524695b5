/*
 * Handles scans of storage cabinet area codes. Scanned text passes through the authorization
 * service's modifier, and DoScan dispatches it as a ScanStorageCabinetAreaRequest. On a successful
 * scan that returns a cabinet, the result is cleared and the cabinet goes to the load/unload
 * service, unless it is inactive or out of service; those two cases are shown as failures instead.
 * Any other status plays a failure sound and is kept in LastScanResult, and a setting decides
 * whether a large notification is also raised. Each handled reply ends with ScannedCodeValidated
 * being raised and focus returning to the scan field.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Modules.StorageCabinet.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.TransferObjects.StorageCabinet;

#endregion

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    [Export(typeof(IStorageCabinetAreaScanViewModel))]
    public class StorageCabinetAreaScanViewModel : NavigationAwareViewModel, IStorageCabinetAreaScanViewModel
    {
        private string _scannedCode;
        private ScanStorageCabinetResultDTO _lastScanResult;
        private bool _isScanFocused;

        private readonly DelegateCommand _scanCommand;
        private readonly IStorageCabinetLoadUnloadService _storageCabinetLoadUnloadService;

        /// <summary>
        /// Exposed as LargeNotificationView. Its callback ends the scan process again once the
        /// dialog closes.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _largeNotificationView;

        [ImportingConstructor]
        public StorageCabinetAreaScanViewModel(ISettingsService settingsService, IStorageCabinetLoadUnloadService storageCabinetLoadUnloadService)
        {
            _scanCommand = new DelegateCommand(ScanStorageCabinetArea);
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            _storageCabinetLoadUnloadService = storageCabinetLoadUnloadService;

            // The shared Instance of each screen colour converter is given this settings service,
            // so every binding that uses those instances sees it.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #region Public Properties

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The modifier may rewrite the raw value and flag it for auto-enter. Only the
                    // rewritten code is stored.
                    ScanValueModifierResult result = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = result.Code;

                    RaisePropertyChanged(() => ScannedCode);

                    // With auto-enter the scan runs at once, with no separate command from the
                    // view.
                    if (result.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanStorageCabinetResultDTO LastScanResult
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

        #endregion

        #region Private functions

        private void ScanStorageCabinetArea()
        {
            // A blank or whitespace code is ignored. No request is sent and EndScanProcess is not
            // reached.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DataService
                    .DispatchRequest(new ScanStorageCabinetAreaRequest
                        {
                            ScannedCode = ScannedCode
                        }, (ScanStorageCabinetAreaResponse r) => OnStorageCabinetAreaScanned(r.ScanStorageCabinetResult));
            }
        }

        private void OnStorageCabinetAreaScanned(ScanStorageCabinetResultDTO result)
        {
            // Only Success counts here; every other status, Finish included, takes the failure
            // branch.
            if(result.Status == ScanStatusEnum.Success)
            {
                LastScanResult = null;
                // A successful scan with no cabinet only clears the last result and leaves the
                // scanned code in place.
                if (result.StorageCabinet != null)
                {
                    LoadUnloadAutoclave(result);
                }
            }
            else
            {
                SoundPlayerService.PlaySound("Failure.wav");
                LastScanResult = result;

                // OnFailedScan may raise the large notification, whose close callback calls
                // EndScanProcess a second time.
                OnFailedScan(result);
            }

            // This runs after both branches, including after the load/unload service call and the
            // early returns for inactive or out-of-service cabinets.
            EndScanProcess();
        }

        private void LoadUnloadAutoclave(ScanStorageCabinetResultDTO result)
        {
            // Inactive is checked before out of service, so a cabinet that is both reports "is not
            // Active". The local status is set to Failed, which ScanStatusColourConverter shows as
            // red. These paths play no failure sound.
            if(!result.StorageCabinet.IsActive)
            {
                result.Status = ScanStatusEnum.Failed;
                result.Information = result.StorageCabinet.Name + " is not Active";
                LastScanResult = result;
                return;
            }

            if (result.StorageCabinet.OutOfService)
            {
                result.Status = ScanStatusEnum.Failed;
                result.Information = result.StorageCabinet.Name + " is Out Of Service";
                LastScanResult = result;
                return;
            }

            // The code is cleared only on this path. On the failure paths it stays in the field.
            // Clearing goes through the setter, so the modifier runs on the empty string.
            ScannedCode = string.Empty;

            _storageCabinetLoadUnloadService.LoadUnloadStorageCabinet(result.StorageCabinet);
        }

        private void EndScanProcess()
        {
            // The empty notification is raised on every handled reply, failure or success, after
            // the status work is done.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void OnFailedScan(ScanStorageCabinetResultDTO result)
        {
            // The large view appears only when this setting is on. Otherwise a failure is shown
            // only through LastScanResult and the sound.
            if (SettingService.GetBooleanSetting(SettingEnum.FailedLoadScanAreaUseLargeNotificationView))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };

                RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // The data is copied into a new LargeNotificationData. From OnFailedScan,
            // AdditionalInfo is never set, so it stays at its default.
            _largeNotificationView.Raise(new Confirmation
            {
                Content = new LargeNotificationData
                {
                    Title = data.Title,
                    Content = data.Content,
                    AdditionalInfo = data.AdditionalInfo
                }
            },
            confirmation => { EndScanProcess(); });
        }

        #endregion

        #region Event handlers

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Focus goes back to the scan field whenever the view regains focus.
            IsScanFocused = true;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Set after the base navigation handling, so focus lands on the scan field once
            // navigation has finished.
            IsScanFocused = true;
        }

        #endregion

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }
    }
}
