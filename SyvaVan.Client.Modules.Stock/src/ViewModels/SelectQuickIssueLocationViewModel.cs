/*
 * Lets the user choose the from and to stock area locations before a stock issue. InitViewData
 * creates the shared Model, presets its from location to the session's stock area location, and
 * requests the area location list, which is stored sorted by name. The location properties read
 * and write Model directly and refresh the OK command, which stays disabled until both IDs are
 * set. Proceed rejects equal locations with a notification. Otherwise it closes this view, copies
 * the chosen location names into Model and opens either the quick issue view or the pick list view
 * in the popup region, chosen by the IsQuickIssue navigation parameter.
 */
namespace SyvaVan.Client.Modules.Stock.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.Linq;
  using Microsoft.Practices.Prism.Commands;
  using Microsoft.Practices.Prism.Regions;
  using SyvaVan.Client.Infrastructure;
  using SyvaVan.Client.Infrastructure.Services;
  using SyvaVan.Client.Infrastructure.ViewModels;
  using SyvaVan.Common.Requests.Stock;
  using SyvaVan.Common.Responses.Stock;
  using SyvaVan.Common.TransferObjects;
  using SyvaVan.Common.TransferObjects.Stock;  

  [Export(typeof(ISelectQuickIssueLocationViewModel))]
  [RegionMemberLifetime(KeepAlive = false)]
  public sealed class SelectQuickIssueLocationViewModel : NavigationAwareViewModel, ISelectQuickIssueLocationViewModel
  {
    #region Command declarations

    private DelegateCommand _okCommand;
    private DelegateCommand _cancelCommand;
    #endregion

    #region Private Fields

    /// <summary>
    /// Taken from the IsQuickIssue navigation parameter; false when that parameter is missing or
    /// empty.
    /// </summary>
    private bool _isQuickIssue;

    private readonly ILookupsDataService _lookUpsDataService;

    private IEnumerable<StockAreaLocationHeaderDTO> _stockAreaLocationList;
    /// <summary>
    /// Null until InitViewData runs, so the location property getters need it to have run first;
    /// CanProceed tolerates null.
    /// </summary>
    private QuickIssueLocationDTO Model;
    #endregion

    [ImportingConstructor]
    public SelectQuickIssueLocationViewModel(ILookupsDataService lookUpsDataService)
    {
      _lookUpsDataService = lookUpsDataService;
      
      // CanProceed is queried again whenever a location setter actually changes its value.
      _okCommand = new DelegateCommand(Proceed, CanProceed);
      _cancelCommand = new DelegateCommand(CancelSelect);

    }
    public string Title
    {
      get { return "Select Area Location"; }
    }    
    #region Commands

    public System.Windows.Input.ICommand OKCommand
    {
      get { return _okCommand; }
    }

    void CancelSelect()
    {
      GoBackCommand.Execute(null);
    }    

    public System.Windows.Input.ICommand CancelCommand
    {
      get { return _cancelCommand; }
    }

    #endregion
    public IEnumerable<StockAreaLocationHeaderDTO> StockAreaLocationList
    {
      get { return _stockAreaLocationList; }
      set
      {
        if (_stockAreaLocationList != value)
        {
          _stockAreaLocationList = value;
          RaisePropertyChanged(() => StockAreaLocationList);
        }
      }
    }

    public Guid? IssueToAreaLocationId
    {
      get { return Model.ToLocationId; }
      set
      {
        if (Model.ToLocationId != value)
        {
          Model.ToLocationId = value;
          RaisePropertyChanged(() => IssueToAreaLocationId);
          _okCommand.RaiseCanExecuteChanged();
        }
      }
    }
    public Guid? IssueFromAreaLocationId
    {
      get { return Model.FromLocationId; }
      set
      {
        if (Model.FromLocationId != value)
        {
          Model.FromLocationId = value;
          RaisePropertyChanged(() => IssueFromAreaLocationId);
          _okCommand.RaiseCanExecuteChanged();
        }
      }
    }
    
    public bool IsAreaLocationFound
    {
      get { return AuthorizationService.StockAreaLocationId.HasValue; }
    }
    

    private bool CanProceed()
    {
      // Equal IDs still pass here; Proceed rejects them separately.
      return this.Model != null && this.Model.FromLocationId != null && this.Model.ToLocationId != null;
    }

    private void Proceed()
    {
      if (!CanProceed())
        throw new InvalidOperationException();

      // Check whether the areas are same.
      if (Model.ToLocationId == Model.FromLocationId)
      {
        RaiseNotificationRequest("Area Location",
         "Issue from location and to location are same." + Environment.NewLine + "Please select different locations.");
        return;
      }      

      // The lookups below use First, so each chosen ID must appear in StockAreaLocationList, or an
      // exception is thrown after this view has already closed.
      GoBack();            
      
      if(Model.ToLocationId != null)
        Model.ToLocation = StockAreaLocationList.First(x => x.Id == Model.ToLocationId.Value).LocationName;

      if(Model.FromLocationId != null)
        Model.FromLocation = StockAreaLocationList.First(x => x.Id == Model.FromLocationId.Value).LocationName;

      if (_isQuickIssue)
        NavigateToView("PopupRegion", "StockQuickIssueView", null, Model);
      else
        NavigateToView("PopupRegion", "StockIssuePickListView", null, Model);    
    }      

    protected override void InitViewData()
    {
      base.InitViewData();

      this.Model = new QuickIssueLocationDTO() { FromLocationId = AuthorizationService.StockAreaLocationId ?? null };
      // The list is assigned only in the response callback, ordered by LocationName, and its
      // setter notifies the view.
      DataService.DispatchRequest<GetStockAreaLocationsRequest, StockAreaLocationListResponse>(
        new GetStockAreaLocationsRequest(),
        response =>
        {
          this.StockAreaLocationList = response.Entities.OrderBy(x => x.LocationName);                   
        });     
      
      // These assign Model's own values back, so the setters see no change and raise nothing; the
      // explicit notifications below are what refresh the bindings.
      IssueToAreaLocationId = this.Model.ToLocationId;
      IssueFromAreaLocationId = this.Model.FromLocationId;
      
      RaisePropertyChanged(() => IssueFromAreaLocationId);
      RaisePropertyChanged(() => IssueToAreaLocationId);
      RaisePropertyChanged(() => IsAreaLocationFound);
    }

    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
      var _isQuickIssueString = GetValueFromContext("IsQuickIssue");
      // bool.Parse accepts only true or false text, in any case, and throws on anything else.
      _isQuickIssue = !string.IsNullOrEmpty(_isQuickIssueString) && bool.Parse(_isQuickIssueString);
      base.OnNavigatedToView(navigationContext, callback);
    }
  }
}
