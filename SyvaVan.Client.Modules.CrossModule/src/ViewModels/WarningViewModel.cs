/*
 * Runs a warning screen that an operator must acknowledge, usually by scanning a badge, before a
 * pending item request goes ahead. On navigation it reads a WarningDTO from the region context and
 * two context flags, then picks the scan mode and the permission the operator needs. The Confirm
 * command, or a scan flagged for auto-enter, runs ConfirmRequest. That dispatches a theatre or
 * non-theatre operator scan request and checks the returned permissions. Both outcomes publish a
 * CompositePresentationEvent<WarningDTO>: the accepted model on success, null on cancel. The
 * _isCheckInProgress flag blocks a second check while one is outstanding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF as IWarningViewModel; KeepAlive = false lets the Prism region drop this
    /// instance when it is navigated away from.
    /// </summary>
    [Export(typeof(IWarningViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WarningViewModel : ViewModelWithModel<WarningDTO>, IWarningViewModel
    {
        private readonly DelegateCommand _confirmCommand;

        private bool _isScanFocused;

        private string _scannedCode;

        private bool _isNormalMode;

        /// <summary>
        /// Created in InitViewData with the default site location; its Username is filled from the
        /// scanned code just before each scan request is dispatched.
        /// </summary>
        private OperatorScanCredentialsDTO _credentials;

        /// <summary>
        /// Permission the scanning operator must hold, chosen in OnNavigatedToView from the module
        /// and the AnyUltrasonic flag.
        /// </summary>
        private Common.Enums.PermissionEnum _permissionToCheck;

        /// <summary>
        /// When true, any operator whose scan returns a non-empty Id is accepted, whatever their
        /// permissions.
        /// </summary>
        private bool _isPatientWarning;

        private string _warningText;

        private bool _hasNotificationsOnly;

        private bool _isStockExpiryWarning;

        /// <summary>
        /// Set when ConfirmRequest starts a check; cleared on blank input or in the failure
        /// notification's callback, so repeated scans or clicks meanwhile are ignored.
        /// </summary>
        private bool _isCheckInProgress;

        [ImportingConstructor]
        public WarningViewModel(ILookupsDataService lookUpsDataService, ISettingsService settingsService)
        {
            _confirmCommand = new DelegateCommand(ConfirmRequest);

            // The converters are shared static instances, so each construction overwrites the
            // settings service they use.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        public ICommand Confirm => _confirmCommand;

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            var patientWarning = GetValueFromContext("IsPatientWarning");
            // An empty string is turned into null because Convert.ToBoolean(null) returns false
            // while Convert.ToBoolean("") throws FormatException.
            patientWarning = String.IsNullOrEmpty(patientWarning) ? null : patientWarning;
            _isPatientWarning = Convert.ToBoolean(patientWarning);
            _isCheckInProgress = false;

            var tempAnyUltrasnonic = false;
            // TryParse leaves false for a missing or unparsable value.
            Boolean.TryParse(GetValueFromContext("AnyUltrasonic"), out tempAnyUltrasnonic);

            // The warning data arrives through the region context rather than the navigation
            // parameters, and is expected to be a WarningDTO.
            Model = navigationContext.NavigationService.Region.Context as WarningDTO;
            Model.Module = AuthorizationService.ActiveModule;

            // When no custom text is supplied, this default instruction is shown.
            if (String.IsNullOrEmpty(Model.WarningText))
            {
                _warningText = "If you wish to accept the item, having read and understood the message, scan your name badge." + Environment.NewLine +
                "If you cancel the request, the item will not be added.";
            }
            else
            {
                _warningText = Model.WarningText;
            }

            // Theatre takes its normal mode from a setting and checks InstrumentException; every
            // other module is always in normal mode and checks PermissionOverride when ultrasonic
            // items are involved, otherwise Login.
            if (Model.Module == ModuleEnum.Theatre)
            {
                this._isNormalMode = this.SettingService.GetBooleanSetting(SettingEnum.ScanOperatorForTheatreRequests);
                this._permissionToCheck = PermissionEnum.InstrumentException;
            }
            else
            {
                this._isNormalMode = true;
                if (tempAnyUltrasnonic)
                {
                    this._permissionToCheck = PermissionEnum.PermissionOverride;
                }
                else
                {
                    this._permissionToCheck = PermissionEnum.Login;
                }
            }

            // Notifications-only means there are notifications and EnumeratedValue is zero. For
            // example, two notifications, value 0 and a logged-in operator give a normal-coloured
            // Yes/No prompt, and Yes skips the scan entirely.
            HasNotificationsOnly = Model.Notifications.Any() && Model.EnumeratedValue == 0;
            if (HasNotificationsOnly)
            {
                if (AuthorizationService.OperatorId.HasValue)
                {
                    _isNormalMode = false;
                }
            }

            if (Model.WarningEnumerationType == EnumeratedTypeEnum.EquipmentRequestStockExpired)
            {
                _isStockExpiryWarning = true;
            }
            else
            {
                _isStockExpiryWarning = false;
            }

            // IsNormalMode and IsStockExpiryWarning have no setters, so they are raised here.
            // ScreenType is raised too because the HasNotificationsOnly setter only raises when
            // the value changes.
            RaisePropertyChanged(() => IsNormalMode);
            RaisePropertyChanged(() => IsStockExpiryWarning);
            RaisePropertyChanged(() => ScreenType);

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnCancelButtonSelected()
        {
            // A null payload tells subscribers the request was cancelled, so handlers must accept
            // null.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(null);
            base.OnCancelButtonSelected();
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Assigning through the property runs the scan modifier on the empty value.
            ScannedCode = string.Empty;
            IsScanFocused = true;
            _credentials = new OperatorScanCredentialsDTO
            {
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
        }

        public string Title => "Warning";

        /// <summary>
        /// Real warnings use the red screen; notification-only prompts use the normal one.
        /// </summary>
        public ScreenTypeEnum ScreenType
        {
            get
            {
                if (HasNotificationsOnly)
                {
                    return ScreenTypeEnum.Normal;
                }

                return ScreenTypeEnum.Red;
            }
        }

        /// <summary>
        /// "No" appears only in the same case where ConfirmRequest skips the scan.
        /// </summary>
        public string CancelText
        {
            get
            {
                if (HasNotificationsOnly)
                {
                    if (AuthorizationService.OperatorId.HasValue)
                    {
                        return "No";
                    }
                }

                return "Cancel Request";
            }
        }

        public string ConfirmText
        {
            get
            {
                if (HasNotificationsOnly)
                {
                    return "Yes";
                }

                return "Confirm Request";
            }
        }

        public string PackDescription => Model.PackDescription;

        public string PackCode => Model.PackCode;

        public string PackUserCode => Model.PackUserCode;

        public string PackGIAI => Model.PackGIAI;

        public string PackLot => Model.PackLot;

        public string StoreLocationName => Model.StoreLocationName;

        public DateTime StockExpiryDate => Model.StockExpiryDate;

        /// <summary>
        /// The description comes first, then each notification, one per line. For example,
        /// "Expired" with notifications "A" and "B" gives three lines.
        /// </summary>
        public string Warning
        {
            get
            {
                var warnings = new List<string>();
                warnings.Add(Model.WarningDescription);
                warnings.AddRange(Model.Notifications);

                return string.Join(Environment.NewLine, warnings);
            }
        }

        public bool IsNormalMode => _isNormalMode;

        public bool IsStockExpiryWarning => _isStockExpiryWarning;

        public bool IsScanFocused
        {
            get => _isScanFocused;
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        public string ScannedCode
        {
            get => _scannedCode;
            // The comparison uses the raw value, before the modifier runs.
            set
            {
                if (_scannedCode != value)
                {
                    // The modifier returns the code to keep and whether to submit immediately;
                    // with IsAutoEnter a badge scan confirms without a button press.
                    var scanResult = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = scanResult.Code;

                    RaisePropertyChanged(() => ScannedCode);
                    if (scanResult.IsAutoEnter)
                    {
                        Confirm.Execute(null);
                    }
                }
            }
        }

        public string WarningText => _warningText;

        public bool HasNotificationsOnly
        {
            get => _hasNotificationsOnly;
            // The setter also raises ScreenType, CancelText and ConfirmText, which are derived
            // from this flag.
            set
            {
                if (_hasNotificationsOnly != value)
                {
                    _hasNotificationsOnly = value;
                    RaisePropertyChanged(() => HasNotificationsOnly);
                    RaisePropertyChanged(() => ScreenType);
                    RaisePropertyChanged(() => CancelText);
                    RaisePropertyChanged(() => ConfirmText);
                }
            }
        }

        private void ConfirmRequest()
        {
            if (!_isCheckInProgress)
            {
                // The flag is set before any dispatch. On the notifications-only shortcut it stays
                // set, because navigation then leaves the screen.
                _isCheckInProgress = true;
                if (HasNotificationsOnly)
                {
                    if (AuthorizationService.OperatorId.HasValue)
                    {
                        ConfirmedGoBack();
                        return;
                    }
                }

                ScanOperatorRequest();
            }
        }

        private void ScanOperatorRequest()
        {
            // ActiveModule is the same value copied into Model.Module at navigation.
            _credentials.Username = _scannedCode;
            if (AuthorizationService.ActiveModule == ModuleEnum.Theatre)
            {
                ScanTheatreOperator();
            }
            else
            {
                ScanNonTheatreOperator();
            }
        }

        /// <summary>
        /// Blank input just releases the guard, with no request and no message.
        /// </summary>
        private void ScanNonTheatreOperator()
        {
            // Make sure something was entered before allowing an operator scan
            if (!string.IsNullOrWhiteSpace(_scannedCode))
            {
                DataService.DispatchRequest(
                    new AttemptOperatorScanRequest
                    {
                        Credentials = _credentials,
                    },
                    (AttemptOperatorScanResponse response) =>
                    {
                        OnOperatorScanned(response.Entity);
                    });
            }
            else
            {
                _isCheckInProgress = false;
            }
        }

        private void ScanTheatreOperator()
        {
            // If the theatre scan mode is badge scan, then scan the badge
            if (_isNormalMode && SettingService.GetBooleanSetting(SettingEnum.ScanBadgeForTheatreRequests))
            {
                ScanNonTheatreOperator();
                return;
            }

            // This reduces to "not normal mode, or code not blank". In background mode the request
            // is sent even with an empty code, flagged BackgroundScan.
            if ((_isNormalMode && !string.IsNullOrWhiteSpace(ScannedCode)) || !_isNormalMode)
            {
                DataService.DispatchRequest(
                    new AttemptTheatreOperatorScanRequest
                    {
                        Credentials = _credentials,
                        BackgroundScan = !_isNormalMode,
                    },
                    (AttemptOperatorScanResponse response) =>
                    {
                        OnTheatreConfirm(response.Entity);
                    });
            }
            else
            {
                _isCheckInProgress = false;
            }
        }

        private void OnOperatorScanned(OperatorPermissionsDTO result)
        {
            // A null result or an empty Id counts as a failed scan.
            if (result != null && result.Id != Guid.Empty)
            {
                OnSuccessfulScan(result);
            }
            else
            {
                OnFailedScan("The scanning of the Operator failed");
            }
        }

        private void OnSuccessfulScan(OperatorPermissionsDTO result)
        {
            // Patient warnings bypass the permission check but still need a valid operator.
            if (CheckOperatorHasPermission(result, _permissionToCheck) || _isPatientWarning)
            {
                Model.OperatorId = result.Id;
                ConfirmedGoBack();
            }
            else
            {
                OnFailedScan("The Operator does not have permission to validate this warning");
            }
        }

        private void OnTheatreConfirm(OperatorPermissionsDTO result)
        {
            if (result != null && result.Id != Guid.Empty)
            {
                OnSuccessfulTheatreScan(result);
            }
            else
            {
                OnFailedScan("The scanning of the Operator failed");
            }
        }

        private void OnSuccessfulTheatreScan(OperatorPermissionsDTO result)
        {
            if (CheckOperatorHasPermission(result, _permissionToCheck) || _isPatientWarning)
            {
                // Normal mode takes the theatre username from the response; background mode
                // records the scanned code itself.
                if (_isNormalMode)
                {
                    Model.TheatreUserName = result.TheatreUsername;
                }
                else
                {
                    Model.TheatreUserName = ScannedCode;
                }

                Model.OperatorId = result.TheatreOperatorId;
                ConfirmedGoBack();
            }
            else
            {
                OnFailedScan("The Operator does not have permission to validate this warning");
            }
        }

        private void OnFailedScan(string failReason)
        {
            // For example: "The scanning of the Operator failed", a blank line, then "Please scan
            // a valid operator".
            var message = failReason + Environment.NewLine + Environment.NewLine + "Please scan a valid operator";

            RaiseNotificationRequest(
                "Failed",
                message,
                () =>
                {
                    // Run as the notification callback, this clears the input, refocuses the scan
                    // box and allows another attempt.
                    ScannedCode = string.Empty;
                    IsScanFocused = true;
                    _isCheckInProgress = false;
                });
        }

        private bool CheckOperatorHasPermission(OperatorPermissionsDTO result, PermissionEnum permission)
        {
            // Only the first permission entry with a matching ReferenceCode is used. Skill level 3
            // against a minimum of 2 passes; no matching entry fails.
            var requiredPermission = result.Permissions.FirstOrDefault(p => p.ReferenceCode == permission);
            return requiredPermission != null && result.SkillLevel >= requiredPermission.MinimumSkillLevel;
        }

        private void ConfirmedGoBack()
        {
            // With notifications present, a Blocked entry for the pack is recorded first, and
            // going back and publishing wait for its response.
            if (Model.Notifications.Any())
            {
                DataService.DispatchRequest(
                     new MultiSiteWarningRequest
                     {
                         MultiSiteWarningDetails = new MultiSiteWarningDTO
                         {
                             PackId = Model.PackId,
                             ErrorType = EnumeratedValueEnum.Blocked,
                             ChangedById = AuthorizationService.OperatorId ?? Model.OperatorId.GetValueOrDefault(),
                         },
                     },
                    (EmptyResponse response) =>
                     {
                         // The view navigates back before subscribers receive the accepted model.
                         GoBack();
                         EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(Model);
                     });
            }
            else
            {
                GoBack();
                EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(Model);
            }
        }
    }
}
