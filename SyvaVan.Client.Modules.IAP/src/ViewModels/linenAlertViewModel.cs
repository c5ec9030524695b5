/*
 * Shows the over-limit alert popup for a linen item and waits for an operator to scan their
 * username to confirm it. OnNavigatedToView builds Model from the navigation parameters. A scan
 * flows ScannedCode → DoScan → GetOperatorByUsernameRequest → OnOperatorScanned. A recognised
 * operator produces a LinenAlertHistoryDTO, published on the event aggregator for the scanning
 * view model to save, and the popup then goes back. An unrecognised one gets a notification, and
 * the scan box is refocused.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.IAP;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(ILinenAlertViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class LinenAlertViewModel : ViewModelWithModel<LinenDTO>, ILinenAlertViewModel
    {
        private DelegateCommand _scanCommand;
        private bool _isScanFocused;
        private string _scannedCode;
        private readonly ILookupsDataService _lookUpsDataService;

        [ImportingConstructor]
        public LinenAlertViewModel(ILookupsDataService lookUpsDataService)
        {
            _lookUpsDataService = lookUpsDataService;
            // The command looks up an operator, not a linen item; it runs from the view or from
            // the ScannedCode setter on auto-enter.
            _scanCommand = new DelegateCommand(ScanOperatorRequest);
        }

        public string Title
        {
            get { return "Linen Alert"; }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        /// <summary>
        /// These read-only properties read Model directly and rely on OnNavigatedToView having
        /// built it.
        /// </summary>
        public string Description { get { return Model.Description; } }

        public string UniqueCode { get { return Model.UniqueCode; } }

        public int MaxCycles { get { return Model.MaxCycles; } }

        public string FlagMessage { get { return Model.FlagMessage; } }

        public string ExpiryMessage { get { return GetExpiryMessage(); } }

        /// <summary>
        /// The text does not depend on the cycle values; it is empty only while Model is null.
        /// </summary>
        private string GetExpiryMessage()
        {
            if (Model != null)
            {
                return "Maximum Cycle count reached";
            }
            return string.Empty;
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

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The scan modifier decides the stored code and whether the lookup fires
                    // immediately.
                    var modified = this.AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modified.Code;

                    RaisePropertyChanged(() => ScannedCode);

                    if (modified.IsAutoEnter)
                        DoScan.Execute(null);
                }
            }
        }

        private void ScanOperatorRequest()
        {
            // Whitespace-only codes are skipped as well as empty ones; the code is sent as the
            // operator's username.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
                DataService.DispatchRequest<GetOperatorByUsernameRequest, OperatorResponse>(
                    new GetOperatorByUsernameRequest()
                    {
                        Username = ScannedCode
                    },
                    response => OnOperatorScanned(response.Entity));
        }

        private void OnOperatorScanned(OperatorFullDTO result)
        {
            // An operator counts as found only when the reply is non-null and has a non-empty Id.
            if (result != null && result.Id != Guid.Empty)
            {
                OnSuccessfulScan(result);
            }
            else
            {
                // ScannedCode is cleared only after this call, so the failure message can still
                // quote the scanned code.
                OnFailedScan(ScannedCode);
            }
            ScannedCode = string.Empty;
            IsScanFocused = true;
        }

        private void OnSuccessfulScan(OperatorFullDTO scanResult)
        {
            var linenAlertHistory = new LinenAlertHistoryDTO();
            linenAlertHistory.OperatorId = scanResult.Id;
            // The recorded cycle is MaxCycles, because Cycle is not among the navigation
            // parameters.
            linenAlertHistory.Cycle = Model.MaxCycles;
            linenAlertHistory.LinenId = Model.Id;
            // Published before GoBack; the subscribed scanning view model unsubscribes on receipt
            // and sends the save request.
            EventAggregator.GetEvent<CompositePresentationEvent<LinenAlertHistoryDTO>>().Publish(linenAlertHistory);
            GoBack();
        }

        private void OnFailedScan(string scan)
        {
            var message = "The scanning of the Operator failed.";
            // For a scan of ABC the message is the failure line, a blank line, "ABC is not
            // recognised.", a blank line, and the request to scan a valid operator.
            message += Environment.NewLine + Environment.NewLine + scan + " is not recognised.";
            message += Environment.NewLine + Environment.NewLine + "Please scan a valid operator";
            this.RaiseNotificationRequest("Failed", message, () => { IsScanFocused = true; });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // A fresh model replaces any previous one before it is filled from the parameters.
            Model = new LinenDTO();
            Model.Id = GetIdFromContext(navigationContext).Value;
            // int.Parse throws on non-numeric text; the scanning view models send this value
            // through int.ToString().
            Model.MaxCycles = int.Parse(navigationContext.Parameters["MaxCycles"].ToString());
            Model.UniqueCode = navigationContext.Parameters["UniqueCode"].ToString();
            Model.Description = navigationContext.Parameters["Description"].ToString();
            Model.FlagMessage = navigationContext.Parameters["FlagMessage"].ToString();
            RaisePropertyChanged(() => Model.MaxCycles);
            IsScanFocused = true;
        }
    }
}
