using System.ComponentModel.Composition;
using System.Collections.Generic;
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using System.Linq;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Client.Infrastructure.ValueConverters;
using System.Windows.Input;
using SyvaVan.Common.Utils;
using System.Runtime.ExceptionServices;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Popup that shows a trolley warning. It is confirmed either directly, for notification-only
    /// cases with an operator logged in, or by scanning an operator who holds ValidateRules at a
    /// sufficient skill level. The result, or null on cancel, is published as a
    /// CompositePresentationEvent of TrolleyWarningDTO.
    /// </summary>
    [Export(typeof(ITrolleyWarningViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TrolleyWarningViewModel : ViewModelWithModel<TrolleyWarningDTO>, ITrolleyWarningViewModel
    {
        #region Fields

 

        #region Commands
        private readonly DelegateCommand _confirmCommand;
        #endregion

        private bool _isScanFocused;
        private string _scannedCode;

        private OperatorScanCredentialsDTO _credentials;
        private PermissionEnum _permissionToCheck;
        private bool _hasNotificationsOnly;

        #endregion


        [ImportingConstructor]
        public TrolleyWarningViewModel(ILookupsDataService lookUpsDataService, ISettingsService settingsService) 
        {
            _confirmCommand = new DelegateCommand(ConfirmRequest);

            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #region Commands

        public ICommand Confirm
        {
            get
            {
                return _confirmCommand;
            }
        }

       #endregion

       #region Navigation methods

       public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
       {

            // The region context must be a TrolleyWarningDTO; any other context leaves Model null,
            // and the next line then throws.
            Model = navigationContext.NavigationService.Region.Context as TrolleyWarningDTO;
            Model.Module = AuthorizationService.ActiveModule;

            _permissionToCheck = PermissionEnum.ValidateRules;



            // Notification-only mode needs at least one notification and the Forced escalation
            // value; every other case shows the red request screen.
            HasNotificationsOnly = Model.Notifications.Any() && Model.EnumeratedValue == (int) Common.Enums.MultiSiteRequestEscalationEnum.Forced;

            base.OnNavigatedToView(navigationContext, callback);
        }

 
        #endregion

        #region Overrides

        protected override void OnCancelButtonSelected()
        {
            // Subscribers receive null on cancel, so they must treat null as the warning being
            // refused.
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Publish(null);

            base.OnCancelButtonSelected();

        }

        protected override void InitViewData()
        {
            base.InitViewData();

            ScannedCode = String.Empty;

            IsScanFocused = true;

            // Credentials are recreated on each initialisation, so no username from an earlier
            // scan carries over.
            _credentials = new OperatorScanCredentialsDTO();

        }

        #endregion

        #region Properties


        public string Title
        {
            get { return "Trolley Warning"; }
        }


        /// <summary>
        /// Sets whether the warnings only contain notifications rather than requests. This
        ///  affects the visuals of the screen and the outcome of such a request.
        /// </summary>
        public bool HasNotificationsOnly {
            get 
            { 
                return this._hasNotificationsOnly;
            }
            set
            {
                if(this._hasNotificationsOnly != value)
                {
                    this._hasNotificationsOnly = value;
                    RaisePropertyChanged(() => HasNotificationsOnly);
                    RaisePropertyChanged(() => ScreenType);
                    RaisePropertyChanged(() => CancelText);
                    RaisePropertyChanged(() => ConfirmText);
                }
            }
        }

        /// <summary>
        /// Determines the visuals and context of the screen. Either it's displaying all of the 
        /// notifications and warnings, or just displaying notifications and asks for confirmation 
        /// to proceed. Green means just a notification, red means this action will be triggered 
        /// if you confirm, or cancel it.
        /// 
        /// <see cref="HasNotificationsOnly"/>
        /// </summary>
        public Common.Enums.ScreenTypeEnum ScreenType
        {
            get { 
                if(HasNotificationsOnly){
                    return Common.Enums.ScreenTypeEnum.Green; 
                }
                return Common.Enums.ScreenTypeEnum.Red; 
            }
        }

        /// <summary>
        /// When <see cref="IsNormalMode"/> is false;
        /// Sets the text of the button for the cancellation of the operation. Depending on what the 
        /// screen is displaying, it will change to inform the operator that what he intends to do.
        /// 
        /// <see cref="HasNotificationsOnly"/>
        /// <see cref="IsNormalMode"/>
        /// </summary>
        public string CancelText
        {
            get {
                if(HasNotificationsOnly)
                {
                    // Without a logged-in operator, even a notification-only screen needs an
                    // operator scan, so it keeps the request wording.
                    if (AuthorizationService.OperatorId.HasValue)
                    {
                        return "No";
                    }
                }
                return "Cancel Request";
            }
        }

        /// <summary>
        /// When <see cref="IsNormalMode"/> is false;
        /// Sets the text of the button for confirmation of the operation. Depending on what the 
        /// screen is displaying, it will change to inform the operator that what he intends to do.
        /// 
        /// <see cref="HasNotificationsOnly"/>
        /// <see cref="IsNormalMode"/>
        /// </summary>
        public string ConfirmText
        {
            get {
                if (HasNotificationsOnly) return "Yes";
                return "Confirm Request";
            }
        }

        /// <summary>
        /// Set whether the screen is displaying the mode which only contains notifications 
        /// or shows notification and/or warnings that can be 
        /// overridden by the operator, in order to continue on with the procedure. 
        /// 
        /// <see cref="HasNotificationsOnly"/>
        /// </summary>
        public bool IsNormalMode{ 
            get
            {
                if (HasNotificationsOnly)
                {
                    if (AuthorizationService.OperatorId.HasValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string Description
        {
            get { return Model.Description; }
        }

        public string UniqueCode
        {
            get { return Model.UniqueCode; }
        }

        /// <summary>
        /// Notifications and/or warnings that must be displayed for the operator to acknowledge.
        /// </summary>
        public string Warning
        {
            get { 
                // The warning description comes first, then a blank line, then each notification
                // on its own line.
                var warnings = new List<String>();

                warnings.Add(Model.WarningDescription);
                warnings.Add("");

                warnings.AddRange(Model.Notifications);
                
                return String.Join(Environment.NewLine, warnings);
            }
        }

        public bool IsScanFocused
        {
            get
            {
                return this._isScanFocused;
            }
            set
            {
                if (this._isScanFocused != value)
                {
                    this._isScanFocused = value;
                    RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }

        public string ScannedCode
        {
            get
            {
                return this._scannedCode;
            }
            set
            {
                if (this._scannedCode != value)
                {
                    // The modifier can rewrite the raw scan and can ask for automatic
                    // confirmation, so a scanner's terminating input submits at once without a
                    // button press.
                    var result = AuthorizationService.ScanValueApplyModifier(value);

                    this._scannedCode = result.Code;
                    RaisePropertyChanged(() => this.ScannedCode);

                    if (result.IsAutoEnter)
                        Confirm.Execute(null);


                }
            }
        }

        /// <summary>
        /// Confirms the warning request. Possible results:
        ///  
        /// 1.    If only displaying notifications and an operator is already logged in, it confirms 
        /// and closes without requesting a scan.
        /// 2.    Otherwise, if a code has been scanned, it checks whether the scanned operator 
        /// has authorization to override and closes; or raises a notification that authorization 
        /// does not supersede the warning.
        /// </summary>
        private void ConfirmRequest()
        {
                // Order matters: a logged-in operator skips the scan only in notification-only
                // mode; every other case needs a scanned operator.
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


        /// <summary>
        /// Scans the operator and goes back into the screens if successful, else raises notification
        /// and resets.
        /// </summary>
        private void ScanOperatorRequest()
        {
            _credentials.Username = _scannedCode;
            
            ScanNonTheatreOperator();
        }

        private void ScanNonTheatreOperator()
        {
                // Empty or whitespace codes send no request and show no message, so a blank
                // confirm does nothing.
                if (!String.IsNullOrWhiteSpace(_scannedCode))
                {
                    DataService
                        .DispatchRequest<AttemptOperatorScanRequest, AttemptOperatorScanResponse>(
                            new AttemptOperatorScanRequest
                            {
                                Credentials = _credentials
                            },
                            response =>
                            {
                                OnOperatorScanned(response.Entity);
                            });
                }
            
        }

        private void OnOperatorScanned(OperatorPermissionsDTO result)
        {
            // A null response or an empty id counts as a failed scan.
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
            if (CheckOperatorHasPermission(result, _permissionToCheck))
            {
                // The scanned operator's id is stored on the model so it can serve as the
                // ChangedById when no operator is logged in.
                this.Model.OperatorId = result.Id;
                ConfirmedGoBack();
                return;
            }

            OnFailedScan("The Operator does not have permission to validate this warning");
        }

        private void OnFailedScan(string failReason)
        {
            var content = failReason + Environment.NewLine + Environment.NewLine + "Please scan a valid operator";

            this.RaiseNotificationRequest("Failed", content,
                () =>
                {
                    // Clearing the code after the user closes the notification readies the field
                    // for the next scan.
                    ScannedCode = string.Empty;
                    IsScanFocused = true;
                });
        }

        private bool CheckOperatorHasPermission(OperatorPermissionsDTO result, PermissionEnum permission)
        {
            // Only the first permission entry with the matching reference code is checked; having
            // no such entry means refusal.
            var permissionHeaderDto = result.Permissions.FirstOrDefault(p => p.ReferenceCode == permission);

            if (permissionHeaderDto == null)
                return false;

            // The skill level is compared inclusively, so an equal level passes.
            return (result.SkillLevel >= permissionHeaderDto.MinimumSkillLevel);
        }



        private void ConfirmedGoBack() {
            // ChangedById uses the logged-in operator first, then the scanned operator, and falls
            // back to Guid.Empty when neither is present.
            this.DataService.DispatchRequest<MultiSiteWarningRequest, EmptyResponse>(
                new MultiSiteWarningRequest
                {
                    MultiSiteWarningDetails = new MultiSiteWarningDTO { TrolleyId = Model.TrolleyId, ErrorType = (EnumeratedValueEnum) Model.EnumeratedValue, ChangedById = AuthorizationService.OperatorId ?? Model.OperatorId ?? new Guid() }
                },
                response =>
                {
                    // Navigation back and publishing the model happen only after the server has
                    // acknowledged the request.
                    GoBack();

                    EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Publish(Model);
                });        
        }

        #endregion

    }
}
