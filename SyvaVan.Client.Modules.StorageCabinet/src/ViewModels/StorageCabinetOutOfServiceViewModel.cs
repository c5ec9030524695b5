/*
 * Lets the user pick an empty storage cabinet and either put it out of service with a reason or
 * return it to service with an optional note. The "Process" navigation value picks the mode.
 * "OutOfService" and "ReturnToService" set the title and reason label, and only "ReturnToService"
 * turns on return-to-service mode. OK needs a selected cabinet, and in out-of-service mode also a
 * reason with visible text; it then dispatches the matching request. When the reply arrives the
 * view goes back, and a non-null reply also publishes the load-updated event.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StorageCabinet.Events;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.StorageCabinet;
using SyvaVan.Common.TransferObjects.StorageCabinet;

#endregion

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. With KeepAlive set to false, Prism removes the view
    /// from its region after it is navigated away from.
    /// </summary>
    [Export(typeof(IStorageCabinetOutOfServiceViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StorageCabinetOutOfServiceViewModel : NavigationAwareViewModel,
                                     IStorageCabinetOutOfServiceViewModel
    {
        private readonly DelegateCommand _okCommand;
        private readonly DelegateCommand _cancelSelectedCommand;
        private ObservableCollection<StorageCabinetHeaderDTO> _cabinetList;
        private Guid _cabinetId;
        private string _process;
        /// <summary>
        /// Any process value other than "ReturnToService", including null or an unknown string,
        /// leaves this false. OK then needs a reason and sends an out-of-service request.
        /// </summary>
        private bool _isReturnToService;
        private string _title;
        private string _reason;
        /// <summary>
        /// Not reset on navigation, so an unknown process value keeps whatever label an earlier
        /// visit set.
        /// </summary>
        private string _reasonLabel;

        [ImportingConstructor]
        public StorageCabinetOutOfServiceViewModel()
        {
            _okCommand = new DelegateCommand(Proceed, CanProceed);
            _cancelSelectedCommand = new DelegateCommand(CancelSelected);
        }

        #region Public Properties

        public string Title
        {
            get { return _title; }
        }

        public ICommand OKCommand
        {
            get
            {
                return _okCommand;
            }
        }

        public ICommand CancelSelectedCommand
        {
            get 
            {
                return _cancelSelectedCommand;
            }
        }

        private void CancelSelected()
        {
            this.EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Publish(null);
            GoBackCommand.Execute(null);
        }

        public ObservableCollection<StorageCabinetHeaderDTO> CabinetList
        {
            get
            {
                return _cabinetList;
            }
            set
            {
                if (_cabinetList != value)
                {
                    _cabinetList = value;
                    RaisePropertyChanged(() => CabinetList);
                }
            }
        }

        public Guid CabinetId
        {
            get
            {
                return _cabinetId;
            }
            set
            {
                if (_cabinetId != value)
                {
                    _cabinetId = value;
                    RaisePropertyChanged(() => CabinetId);
                    // Re-evaluates CanProceed so OK follows the selection.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Reason
        {
            get { return _reason; }
            set
            {
                if (_reason != value)
                {
                    _reason = value;
                    RaisePropertyChanged(() => Reason);
                    // The reason is part of CanProceed, so each edit re-evaluates OK.
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string ReasonLabel
        {
            get { return _reasonLabel; }
            set
            {
                if (_reasonLabel != value)
                {
                    _reasonLabel = value;
                    RaisePropertyChanged(() => ReasonLabel);
                }
            }
        }

        private bool CanProceed()
        {
            // Example: with a cabinet chosen and a reason of "   ", OK is disabled when putting
            // out of service but enabled when returning to service, where the note is optional.
            return _cabinetId != Guid.Empty && (_isReturnToService || !string.IsNullOrWhiteSpace(Reason));
        }

        private void Proceed()
        {
            if (!CanProceed())
            {
                // Guards calls to Execute that skip the CanExecute check.
                throw new InvalidOperationException();
            }

            if (_isReturnToService)
            {
                ReturnToServiceRequest();
            }
            else
            {
                OutOfServiceRequest();
            }
        }

        private void OutOfServiceRequest()
        {
            // Both requests reply with an EmptyResponse and share OnResponseReceived.
            DataService.DispatchRequest(new OutOfServiceRequest
            {
                EntityId = CabinetId,
                DeactivationReason = Reason
            }, (EmptyResponse response) => OnResponseReceived(response));
        }

        private void ReturnToServiceRequest() 
        {
            // The note is sent as it is and may be null or blank in this mode.
            DataService.DispatchRequest(new PutInServiceRequest
            {
                EntityId = CabinetId,
                Reason = Reason
            }, (EmptyResponse response) => OnResponseReceived(response));
        }

        private void OnResponseReceived(EmptyResponse response)
        {
            // The view goes back whatever the reply. The load-updated event is published only when
            // the reply is not null.
            GoBack();

            if (response != null)
            {
                this.EventAggregator.GetEvent<StorageCabinetLoadUpdatedEvent>().Publish(null);
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Reset before the list request, so OK stays disabled until the user picks again.
            CabinetId = Guid.Empty;

            DataService.DispatchRequest(new GetAllEmptyStorageCabinetsRequest
            {
                IncludeLocked = false,
                RequestProcess = _process
            },
            (StorageCabinetListResponse response) =>
            {
                // Unlike the selection view, names are shown unchanged here, with no status
                // suffix.
                CabinetList
                    = new ObservableCollection<StorageCabinetHeaderDTO>(response.Entities);
            });
        }

        #endregion

        #region Event handlers

        public override void OnNavigatedToView(NavigationContext navigationContext,
            Action callback)
        {
            _process = GetValueFromContext("Process");
           
            // Title and mode are rebuilt on each navigation before the switch applies the process
            // value.
            _title = "Select Cabinet";
            _isReturnToService = false;
            // Clearing the reason through its setter also re-evaluates OK.
            Reason = null;
            if (!string.IsNullOrEmpty(_process))
            {

                // The match is exact and case-sensitive. An unknown value leaves the plain title,
                // out-of-service mode and the previous ReasonLabel.
                switch (_process)
                {
                    case "OutOfService":
                        _title += " to put Out Of Service";
                        ReasonLabel = "Out Of Service reason";
                        break;
                    case "ReturnToService":
                        _title += " to Return To Service";
                        ReasonLabel = "Optional Note";
                        _isReturnToService = true;
                        break;
                }
              

            }

            // Title has no setter, so its change notification is raised by hand.
            RaisePropertyChanged(() => Title);

            base.OnNavigatedToView(navigationContext, callback);
        }        

        #endregion
    }
}
