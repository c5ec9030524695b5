/*
 * Lets the user pick a washer and either put it out of service with a required reason or return it
 * to service with an optional note. OnNavigatedToView reads "Process" from the navigation context
 * and sets the title, reason label and mode before calling the base. InitViewData clears the
 * selection and loads the empty washers for that process into WasherList. OK dispatches one of two
 * requests, and the response goes back and publishes WasherLoadUpdatedEvent; Cancel publishes the
 * same event and goes back.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using WasherItemDTO = SyvaVan.Common.TransferObjects.Washer.WasherHeaderDTO;
using WasherItemRequest = SyvaVan.Common.Requests.Washer.GetAllEmptyWasherRequest;
using WasherItemResponse = SyvaVan.Common.Responses.Washer.WasherListResponse;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    [Export(typeof(IWasherOutOfServiceViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WasherOutOfServiceViewModel : NavigationAwareViewModel, IWasherOutOfServiceViewModel
    {
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelSelectedCommand;
        private ObservableCollection<WasherItemDTO> _washerList;
        private Guid _washerId;
        /// <summary>
        /// The "Process" navigation value; it chooses the mode and is sent as RequestProcess when
        /// the washer list is loaded.
        /// </summary>
        private string _process;
        /// <summary>
        /// Chooses which request Proceed sends and whether a reason is required.
        /// </summary>
        private bool _isReturnToService;
        private string _title;
        private string _reason;
        private string _reasonLabel;

        [ImportingConstructor]
        public WasherOutOfServiceViewModel()
        {
            _okCommand = new DelegateCommand(Proceed, CanProceed);
            _cancelSelectedCommand = new DelegateCommand(CancelSelected);
        }

        #region Properties

        public string Title
        {
            // Read-only; OnNavigatedToView writes the field and raises the change itself.
            get { return _title; }
        }

        public System.Windows.Input.ICommand OKCommand
        {
            get { return _okCommand; }
        }

        public System.Windows.Input.ICommand CancelSelectedCommand
        {
            get { return _cancelSelectedCommand; }
        }

        private void CancelSelected()
        {
            // The event is published with null before leaving, just as after a successful request.
            EventAggregator.GetEvent<WasherLoadUpdatedEvent>().Publish(null);
            GoBackCommand.Execute(null);
        }

        #region ListProperties

        /// <summary>
        /// Gets or sets the Washers list.
        /// </summary>
        /// <value>The washer list.</value>
        public ObservableCollection<WasherItemDTO> WasherList
        {
            get
            {
                return _washerList;
            }
            set
            {
                if (_washerList != value)
                {
                    _washerList = value;
                    RaisePropertyChanged(() => WasherList);
                }
            }
        }

        public Guid WasherId
        {
            get { return _washerId; }
            set
            {
                if (_washerId != value)
                {
                    _washerId = value;
                    RaisePropertyChanged(() => WasherId);
                    // Selecting or clearing a washer changes CanProceed, so OK is re-evaluated.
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
                    // The reason can decide CanProceed in out-of-service mode, so OK is
                    // re-evaluated on each change.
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
        #endregion

        #endregion

        #region Command
        private bool CanProceed()
        {
            // A washer must be chosen, and a non-blank reason is needed unless returning to
            // service; for example an empty Guid is always refused, out of service with "  " is
            // refused, and return to service with a null reason is allowed.
            return WasherId != Guid.Empty && (_isReturnToService || !String.IsNullOrWhiteSpace(Reason));
        }

        private void Proceed()
        {
            if (!CanProceed())
            {
                throw new InvalidOperationException();
            }

            if (_isReturnToService)
            {
                // Throws InvalidOperationException when the guard fails, then sends exactly one of
                // the two requests depending on the mode.
                ReturnToServiceRequest();
            }
            else
            {
                OutOfServiceRequest();
            }
        }

        private void OutOfServiceRequest()
        {
            var request = new OutOfServiceRequest { EntityId = WasherId, DeactivationReason = Reason };
            DataService.DispatchRequest<OutOfServiceRequest, EmptyResponse>(request, response =>
                                                                                                              {
                                                                                                                  OnResponseReceived(
                                                                                                                      response);
                                                                                                              });
        }

        private void ReturnToServiceRequest()
        {
            var request = new PutInServiceRequest { EntityId = WasherId, Reason = Reason };
            DataService.DispatchRequest<PutInServiceRequest, EmptyResponse>(request, response =>
                                                                                                              {
                                                                                                                  OnResponseReceived(
                                                                                                                      response);
                                                                                                              });
        }

        private void OnResponseReceived(EmptyResponse response)
        {
            // Goes back whatever the response is, but publishes WasherLoadUpdatedEvent only for a
            // non-null response.
            GoBack();

            if (response != null)
            {
                EventAggregator.GetEvent<WasherLoadUpdatedEvent>().Publish(null);
            }
        }


        #endregion

        #region ViewFromViewModelCalls
        protected override void InitViewData()
        {
            base.InitViewData();
            // Cleared through the property so OK is disabled until a washer is picked from the new
            // list.
            WasherId = Guid.Empty;

            var request = new WasherItemRequest
            {
                IncludeLocked = false,
                RequestProcess = _process,
            };

            DataService.DispatchRequest<WasherItemRequest, WasherItemResponse>(request, response =>
                                                                                        {
                                                                                            // Replaces the whole collection, so the setter
                                                                                            // raises WasherList once instead of one change per
                                                                                            // item.
                                                                                            WasherList = new ObservableCollection<WasherItemDTO>(response.Entities);
                                                                                        });
        }
        #endregion

        #region INote Region methods

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _process = GetValueFromContext("Process");
            _title = "Select Washer";

            // Defaults to out-of-service mode; a missing or unknown Process keeps this mode with
            // the title "Select Washer" and leaves ReasonLabel as it was.
            _isReturnToService = false;
            // Set through the property so an old reason does not keep OK enabled on return.
            Reason = null;

            if (!String.IsNullOrEmpty(_process))
            {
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

            RaisePropertyChanged(() => Title);

            // _process and the mode are set before the base navigation runs, so InitViewData reads
            // the right process when it loads the list.
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion
    }
}
