/*
 * Lets the user pick an empty autoclave and either put it out of service or return it to service.
 * The mode comes from the "Process" navigation value: OnNavigatedToView reads it and sets the
 * title, the reason label and the mode flag. InitViewData clears the selection and requests the
 * list of empty autoclaves for that process. The OK command is enabled only for a valid selection
 * and reason; it sends the matching request, and the response callback navigates back and
 * publishes AutoclaveLoadUpdatedEvent.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
  /// <summary>
  /// With KeepAlive set to false, Prism removes the view from its region when it is deactivated, so
  /// each navigation gets fresh state.
  /// </summary>
  [Export(typeof (IAutoclaveOutOfServiceViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public sealed class AutoclaveOutOfServiceViewModel : NavigationAwareViewModel, IAutoclaveOutOfServiceViewModel
  {
    private DelegateCommand _okCommand;
    private DelegateCommand _cancelSelectedCommand;

    private ObservableCollection<AutoclaveHeaderDTO> _autoclaveList;

    private Guid _autoclaveId;
    private string _process;
    private bool _isReturnToService;
    private string _title;
    private string _reason;
    private string _reasonLabel;

    [ImportingConstructor]
    public AutoclaveOutOfServiceViewModel()
    {
      // CanProceed is re-evaluated only when the AutoclaveId or Reason setter calls
      // RaiseCanExecuteChanged.
      _okCommand = new DelegateCommand(Proceed, CanProceed);
      _cancelSelectedCommand = new DelegateCommand(CancelSelected);
    }

    public string Title => _title;

    public ICommand OKCommand
    {
      get { return _okCommand; }
    }

    public ICommand CancelSelectedCommand
    {
      get { return _cancelSelectedCommand; }
    }

    private void CancelSelected()
    {
      // Cancelling also publishes the update event with a null payload before going back.
      EventAggregator.GetEvent<AutoclaveLoadUpdatedEvent>().Publish(null);
      GoBackCommand.Execute(null);
    }

    public ObservableCollection<AutoclaveHeaderDTO> AutoclaveList
    {
      get { return _autoclaveList; }
      set
      {
        if (_autoclaveList == value)
          return;

        _autoclaveList = value;
        RaisePropertyChanged(() => AutoclaveList);
      }
    }

    public Guid AutoclaveId
    {
      get { return _autoclaveId; }
      set
      {
        if (_autoclaveId == value)
          return;

        _autoclaveId = value;
        RaisePropertyChanged(() => AutoclaveId);

        _okCommand.RaiseCanExecuteChanged();
      }
    }

    public string Reason
    {
      get { return _reason; }
      set
      {
        if (_reason == value)
          return;

        _reason = value;
        RaisePropertyChanged(() => Reason);

        _okCommand.RaiseCanExecuteChanged();
      }
    }

    public string ReasonLabel
    {
      get { return _reasonLabel; }
      set
      {
        if (_reasonLabel == value)
          return;

        _reasonLabel = value;
        RaisePropertyChanged(() => ReasonLabel);
      }
    }

    private bool CanProceed()
    {
      // For example, a Guid.Empty selection gives false; out-of-service mode with the reason "  "
      // gives false; return-to-service mode with a null reason gives true.
      return _autoclaveId != Guid.Empty && (_isReturnToService || !string.IsNullOrWhiteSpace(Reason));
    }

    private void Proceed()
    {
      // This guards direct Execute calls that bypass the command's CanExecute check.
      if (!CanProceed())
        throw new InvalidOperationException();

      if (_isReturnToService)
        ReturnToServiceRequest();
      else
        OutOfServiceRequest();
    }

    private void OutOfServiceRequest()
    {
      // In out-of-service mode the reason is sent as DeactivationReason and is required by
      // CanProceed.
      DataService.DispatchRequest<OutOfServiceRequest, EmptyResponse>(new OutOfServiceRequest { EntityId = AutoclaveId, DeactivationReason = Reason }, response =>
                                                                                                                                                  {
                                                                                                                                                    OnResponseReceived(response);
                                                                                                                                                  });
    }

    private void ReturnToServiceRequest()
    {
      // In return-to-service mode the reason is an optional note and can be null.
      DataService.DispatchRequest<PutInServiceRequest, EmptyResponse>(new PutInServiceRequest { EntityId = AutoclaveId, Reason = Reason }, response =>
                                                                                                                                            {
                                                                                                                                              OnResponseReceived(response);
                                                                                                                                            });
    }

    private void OnResponseReceived(EmptyResponse response)
    {
      // The view goes back even on a null response, but the update event is published only when a
      // response arrived.
      GoBack();
      if (response != null)
        EventAggregator.GetEvent<AutoclaveLoadUpdatedEvent>().Publish(null);
    }

    protected override void InitViewData()
    {
      base.InitViewData();

      // Resetting the selection keeps OK disabled until an autoclave is chosen again.
      AutoclaveId = Guid.Empty;

      // Locked autoclaves are excluded, and the current _process goes with the request, so its
      // value at this point decides which autoclaves are listed.
      DataService.DispatchRequest<GetAllEmptyAutoclaveRequest, AutoclaveListResponse>(new GetAllEmptyAutoclaveRequest
                                                                                      {
                                                                                        IncludeLocked = false,
                                                                                        RequestProcess = _process
                                                                                      }, response =>
                                                                                         {
                                                                                           // A null response leaves the previous list in place.
                                                                                           if (response != null)
                                                                                             AutoclaveList = new ObservableCollection<AutoclaveHeaderDTO>(response.Entities);
                                                                                         });
    }

    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      _process = GetValueFromContext("Process");

      _title = "Select Autoclave";
      // The mode and reason are reset on every navigation. A process value other than the two
      // cases keeps the plain title, leaves ReasonLabel unchanged and stays in out-of-service
      // mode.
      _isReturnToService = false;
      Reason = null;
      if (!string.IsNullOrEmpty(_process))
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
      // Title has no setter, so its change is raised by hand after _title is rebuilt.
      RaisePropertyChanged(() => Title);
      base.OnNavigatedToView(navigationContext, callback);
    }
  }
}
