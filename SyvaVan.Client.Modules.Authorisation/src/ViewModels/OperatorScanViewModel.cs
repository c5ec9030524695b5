/*
 * Handles the operator badge scan popup on top of AuthoriseViewModel. Navigation creates blank
 * credentials for the default site location and an empty permissions response. DispatchSaveRequest
 * sends the scan and hands the returned permissions to onSaved only when the reply succeeds, and
 * IsAuthorised accepts only a non-null, active response. Acceptance plays a success sound and
 * reports the permissions to the authorization service; rejection plays a failure sound and shows
 * why, and each error notice refocuses and clears the username for another scan.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;

namespace SyvaVan.Client.Modules.Authorisation.ViewModels
{
    [Export(typeof(IOperatorScanViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class OperatorScanViewModel : AuthoriseViewModel<OperatorScanCredentialsDTO, OperatorPermissionsDTO>, IOperatorScanViewModel
    {
        private bool _isUsernameFocused;
        /// <summary>
        /// Used only to read DefaultSiteLocationId; the other service calls go through the
        /// inherited AuthorizationService property.
        /// </summary>
        private readonly IAuthorizationService _authorizationService;

        [ImportingConstructor]
        public OperatorScanViewModel(IAuthorizationService authorizationService)
        {
            Validator = new OperatorScanCredentialsValidator();
            _authorizationService = authorizationService;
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
            Title = "Scan Operator Name Badge";
            Model = new OperatorScanCredentialsDTO
            {
                SiteLocationId = _authorizationService.DefaultSiteLocationId
            };
            // A fresh empty response replaces any earlier scan result each time the view is shown.
            Response = new OperatorPermissionsDTO();
            // Requests focus on the username input on every navigation.
            IsUsernameFocused = true;
        }

        protected override void DispatchSaveRequest(Action<OperatorPermissionsDTO> onSaved)
        {
            DataService.DispatchRequest<AttemptOperatorScanRequest, AttemptOperatorScanResponse>(
                new AttemptOperatorScanRequest
                {
                    Credentials = Model
                }, response =>
                {
                    // A failed reply does not call onSaved, so no permissions are passed back from
                    // it.
                    if (response.IsSuccess)
                    {
                        onSaved(response.Entity);
                    }
                }
                );
        }

        protected override bool IsAuthorised
        {
            get { return Response != null && Response.IsActive; }
        }

        protected override void OnCancelButtonSelected()
        {
            // The service is told of the cancellation before the base class handles the close.
            AuthorizationService.OnOperatorScanCancelled();
            base.OnCancelButtonSelected();
        }

        protected override void OnAuthorisationAccepted()
        {
            SoundPlayerService.PlaySound("Success.wav");
            AuthorizationService.OnOperatorScanned(Response);
        }

        protected override void OnAuthorisationRejected()
        {
            SoundPlayerService.PlaySound("Failure.wav");

            // The checks run in order: a null response is an unknown error, an empty Id means no
            // such account, and an inactive response means the account was removed.
            if (Response != null)
            {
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
                    // The date and the reason are each added only when present. Example: with
                    // both, the text is "The Operator account was removed on " plus the long date
                    // in the current culture, a blank line, then "Reason: " and the reason.
                    var deactivationMessage = "The Operator account was removed";
                    if (Response.DeactivationDate.HasValue)
                    {
                        deactivationMessage += " on " + Response.DeactivationDate.Value.ToString("D");
                    }

                    if (!string.IsNullOrWhiteSpace(Response.DeactivationReason))
                    {
                        deactivationMessage += Environment.NewLine + Environment.NewLine + "Reason: " + Response.DeactivationReason;
                    }

                    RaiseNotificationRequest("Operator Scan Error",
                        deactivationMessage,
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
