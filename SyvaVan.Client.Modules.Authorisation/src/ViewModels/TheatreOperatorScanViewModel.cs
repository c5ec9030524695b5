/*
 * Handles the theatre operator scan popup, mirroring the operator scan but with its own request
 * and callback. The title changes to a name-entry prompt when the
 * TXT_TheatreUseNameInsteadOfBadgeScan setting is on, and credentials use the inherited service's
 * default site location. DispatchSaveRequest sends a foreground theatre scan and calls onSaved
 * only on success, and IsAuthorised requires an active response. Acceptance reports the
 * permissions through OnTheatreOperatorScanned; rejection shows an error that refocuses and clears
 * the username.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
    [Export(typeof(ITheatreOperatorScanViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreOperatorScanViewModel : AuthoriseViewModel<OperatorScanCredentialsDTO, OperatorPermissionsDTO>, ITheatreOperatorScanViewModel
    {
        private bool _isUsernameFocused;

        [ImportingConstructor]
        public TheatreOperatorScanViewModel()
        {
            Validator = new OperatorScanCredentialsValidator();
        }

        public string Username
        {
            get { return Model.Username; }
            set
            {
                if (Model.Username != value)
                {
                    Model.Username = value;
                    RaisePropertyChanged(() => Username);
                }
            }
        }

        public bool IsUsernameFocused
        {
            get { return _isUsernameFocused; }
            set
            {
                if (_isUsernameFocused != value)
                {
                    _isUsernameFocused = value;
                    RaisePropertyChanged(() => IsUsernameFocused);
                }
            }
        }

        protected override void OnNavigateToView()
        {
            Title = "Scan Theatre Operator Name Badge";

            // Only the title changes with the setting; the same credentials and request are used
            // either way.
            if (SettingService.GetBooleanSetting(SettingEnum.TXT_TheatreUseNameInsteadOfBadgeScan))
            {
                Title = "Enter Theatre Operator Name";
            }

            Model = new OperatorScanCredentialsDTO
            {
                SiteLocationId = AuthorizationService.DefaultSiteLocationId
            };
            Response = new OperatorPermissionsDTO();
            IsUsernameFocused = true;
        }

        protected override void DispatchSaveRequest(Action<OperatorPermissionsDTO> onSaved)
        {
            // The request is sent with BackgroundScan false, and a failed reply does not call
            // onSaved.
            DataService.DispatchRequest<AttemptTheatreOperatorScanRequest, AttemptOperatorScanResponse>(
                new AttemptTheatreOperatorScanRequest
                {
                    Credentials = Model,
                    BackgroundScan = false
                }, response =>
                {
                    if (response.IsSuccess)
                    {
                        onSaved(response.Entity);
                    }
                }
                );
        }

        protected override void OnCancelButtonSelected()
        {
            // Cancelling calls the same OnOperatorScanCancelled as the plain operator scan.
            AuthorizationService.OnOperatorScanCancelled();
            base.OnCancelButtonSelected();
        }

        protected override bool IsAuthorised
        {
            get { return Response != null && Response.IsActive; }
        }

        protected override void OnAuthorisationAccepted()
        {
            SoundPlayerService.PlaySound("Success.wav");
            // Reports through OnTheatreOperatorScanned rather than OnOperatorScanned.
            AuthorizationService.OnTheatreOperatorScanned(Response);
        }

        protected override void OnAuthorisationRejected()
        {
            SoundPlayerService.PlaySound("Failure.wav");

            if (Response != null)
            {
                // The empty Id is checked before activity, so an unknown account gets the
                // does-not-exist message.
                if (Response.Id == Guid.Empty)
                {
                    RaiseNotificationRequest("Operator Scan Error", 
                        "The Operator account does not exist", () =>
                        {
                            IsUsernameFocused = true;
                            Username = string.Empty;
                        });
                    return;
                }
                
                if (Response.IsActive == false)
                {
                    // Unlike the plain operator scan, the date and the reason are always part of
                    // the text: the long date in the current culture, a blank line, then "Reason:
                    // " and the reason.
                    RaiseNotificationRequest("Operator Scan Error", 
                        "The Operator account was removed on "
                        + Response.DeactivationDate.Value.ToString("D")
                        + Environment.NewLine + Environment.NewLine + "Reason: " + Response.DeactivationReason,
                            () =>
                            {
                                IsUsernameFocused = true;
                                Username = string.Empty;
                            });
                    return;
                }
            }
            else
            {
                // A null response gives a generic error, and the callback readies the username
                // input for another attempt.
                RaiseNotificationRequest("Operator Scan Error",
                    "An unknown error occurred during the Operator Scan process.",
                    () =>
                    {
                        IsUsernameFocused = true;
                        Username = string.Empty;
                    });
            }
        }
    }
}
