/*
 * Lets the user pick an autoclave and, for the "ExtraProcess" value read from navigation, opens
 * the extra-process popup for it. OnNavigatedToView reads the process and sets the title.
 * InitViewData clears the selection and requests empty, unlocked autoclaves for that process, and
 * SetAutoclaveList adds status suffixes before showing them. OK is enabled only once an autoclave
 * is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Events;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
  /// <summary>
  /// With KeepAlive set to false, the view is removed from its region when it is deactivated.
  /// </summary>
  [Export(typeof(ISelectAutoclaveViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public sealed class SelectAutoclaveViewModel : NavigationAwareViewModel, ISelectAutoclaveViewModel
  {
    private DelegateCommand _okCommand;
    private DelegateCommand _cancelSelectedCommand;

    private ObservableCollection<AutoclaveHeaderDTO> _autoclaveList;

    private Guid _autoclaveId;
    private string _process;
    private string _title;

    [ImportingConstructor]
    public SelectAutoclaveViewModel()
    {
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
      // Cancelling publishes the update event with a null payload before navigating back.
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

    private bool CanProceed()
    {
      return _autoclaveId != Guid.Empty;
    }

    private void Proceed()
    {
      if (!CanProceed())
        throw new InvalidOperationException();

      // The id query is built before GoBack so the popup still receives the chosen autoclave after
      // this view leaves.
      UriQuery query = new UriQuery();
      query.Add("id", _autoclaveId.ToString());

      GoBack();

      // Any other process value only goes back and opens nothing.
      if (_process == "ExtraProcess")
      {
        NavigateToView("PopupRegion", "AutoclaveExtraProcessView", query, null);
      }
    }

    private void SetAutoclaveList(IList<AutoclaveHeaderDTO> autoclaves)
    {
      if (_process == "ExtraProcess")
      {
        foreach (var autoclave in autoclaves)
        {
          if (autoclave.Status == Common.Enums.TrackedEntityStatusEnum.ExtraProcessing)
          {
            // The DTO name is changed in place for display; for example, "AC1" in ExtraProcessing
            // becomes "AC1 (Processing)", and in ExtraProcessingFailed it becomes "AC1 (Failed)".
            autoclave.Name += " (Processing)";
          }
          else if (autoclave.Status == Common.Enums.TrackedEntityStatusEnum.ExtraProcessingFailed)
          {
            autoclave.Name += " (Failed)";
          }
        }
      }

      AutoclaveList = new ObservableCollection<AutoclaveHeaderDTO>(autoclaves);
    }

    protected override void InitViewData()
    {
      base.InitViewData();

      // Resetting the selection disables OK until a new pick is made.
      AutoclaveId = Guid.Empty;

      DataService.DispatchRequest<GetAllEmptyAutoclaveRequest, AutoclaveListResponse>(new GetAllEmptyAutoclaveRequest
      {
        IncludeLocked = false,
        RequestProcess = _process
      }, response =>
      {
        // The response entities go straight to SetAutoclaveList, which adds the suffixes and
        // replaces the bound list.
        SetAutoclaveList(response.Entities);
      });
    }

    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      _process = GetValueFromContext("Process");

      _title = "Select Autoclave";
      // Only "ExtraProcess" extends the title; other values keep "Select Autoclave".
      if (!string.IsNullOrEmpty(_process))
      {
        if (_process == "ExtraProcess")
        {
          _title += " for Extra Process";
        }
      }
      // Title has no setter, so its change is raised explicitly.
      RaisePropertyChanged(() => Title);
      base.OnNavigatedToView(navigationContext, callback);
    }
  }
}
