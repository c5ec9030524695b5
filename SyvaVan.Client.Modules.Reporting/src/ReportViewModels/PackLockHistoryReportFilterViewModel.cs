/*
 * Backs the filter screen of the item lock history report, keeping a ReportPackLockFilterDTO
 * exposed by the base class as Filter. Simple properties write straight through to Filter and
 * raise change notifications, while the two time pickers are held here as DateTime values and
 * mirrored into Filter as TimeSpans. Five multi-select fields share one dialog flow: a Show method
 * builds the selectable rows from a lookup list loaded asynchronously in InitViewData, records
 * which field is open and raises the shared interaction request, and a confirmed reply is routed
 * back to the matching Update method. Save and load hooks convert times to and from ticks and
 * carry the dates across a load.
 */
#region using...
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FluentValidation;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;


#endregion


namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
  [Export(typeof(IPackLockHistoryReportFilterViewModel))]
  public sealed class PackLockHistoryReportFilterViewModel : ReportFilterSearchViewModel<ReportPackLockFilterDTO>, IPackLockHistoryReportFilterViewModel
  {
    #region Fields

    private readonly ILookupsDataService _dataService;
    
    /// <summary>
    /// One command per multi-select field; each opens the shared selection dialog for its own
    /// lookup list.
    /// </summary>
    private DelegateCommand _selectOwnerSiteCommand;
    private DelegateCommand _selectProcessingSiteCommand;
    private DelegateCommand _selectOperatorCommand;
    private DelegateCommand _selectTransferPointCommand;
    private DelegateCommand _selectLockReasonCommand;

    /// <summary>
    /// Records which field the open dialog belongs to, because all five dialogs share one
    /// interaction request and one reply handler.
    /// </summary>
    private enum MultiSelectEnum
    {
      OwnerSite,
      ProcessingSite,
      Operator,
      TransferPoint,
      LockReason,
    }

    private MultiSelectEnum _selectedItemEnum;
    /// <summary>
    /// A single request serves every multi-select dialog, so only one can be answered meaningfully
    /// at a time; _selectedItemEnum must be set before it is raised.
    /// </summary>
    private readonly InteractionRequest<Confirmation> _selectedItemRequest;

    /// <summary>
    /// Lookup lists filled by InitViewData callbacks; each stays null until its callback has run,
    /// and the Show methods rely on that null to know the data is not ready.
    /// </summary>
    private IList<ForeignKeyItem> _ownerSiteList;
    private IList<ForeignKeyItem> _processingSiteList;
    private IList<ForeignKeyItem> _operatorList;
    private IList<ForeignKeyItem> _transferPointList;
    private IList<LookupHeaderDTO> _lockReasonList;

    /// <summary>
    /// The match modes offered for the description text, built once in InitViewData.
    /// </summary>
    private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

    /// <summary>
    /// Time pickers bind to these DateTime values, while Filter keeps the converted TimeSpan;
    /// during a filter load they briefly hold the dates instead (see
    /// CheckFilterSettingsBeforeLoad).
    /// </summary>
    private DateTime? _timeFrom;
    private DateTime? _timeTo;

    #endregion


    #region Constructors

    [ImportingConstructor]
    public PackLockHistoryReportFilterViewModel(ILookupsDataService dataService)
    {
      this._dataService = dataService;
      this._selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
      this._selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
      // Only the operator command has a CanExecute check; it stays disabled until the operator
      // list arrives and RaiseCanExecuteChanged is called in InitViewData.
      this._selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
      this._selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
      this._selectLockReasonCommand = new DelegateCommand(ShowLockReason);
      this._selectedItemRequest = new InteractionRequest<Confirmation>(); 
    }

    #endregion


    #region View Properties and Commands

    public ICommand SelectOwnerSiteCommand
    {
      get { return _selectOwnerSiteCommand; }
    }

    public ICommand SelectProcessingSiteCommand
    {
      get { return _selectProcessingSiteCommand; }
    }

    public ICommand SelectOperatorCommand
    {
      get { return _selectOperatorCommand; }
    }

    public ICommand SelectTransferPointCommand
    {
      get { return _selectTransferPointCommand; }
    }
    
    public ICommand SelectLockReasonCommand
    {
      get { return _selectLockReasonCommand; }
    }
    
    public String Title
    {
      get { return "Item Lock History Report Filter"; }
    }

    public bool IsDisplayOwnerSite
    {
      // The owner site choice is shown only when more than one site exists; with one or none there
      // is nothing to choose. The view is told again once the site list loads.
      get
      {
        return (
                  _ownerSiteList != null 
                  && _ownerSiteList.Count > 1
               );
      }
    }

    /// <summary>
    /// Like the other write-through properties below, it stores directly on Filter and raises a
    /// notification only when the value actually changes.
    /// </summary>
    public DateTime? DateFrom
    {
      get { return Filter.DateFrom; }
      set
      {
        if (Filter.DateFrom != value)
        {
          Filter.DateFrom = value;
          RaisePropertyChanged(() => DateFrom);
        }
      }
    }

    public DateTime? DateTo
    {
      get { return Filter.DateTo; }
      set
      {
        if (Filter.DateTo != value)
        {
          Filter.DateTo = value;
          RaisePropertyChanged(() => DateTo);
        }
      }
    }

    /// <summary>
    /// Keeps the picker value here and also sets Filter.TimeFrom from it, so Filter always reflects
    /// the latest picker value.
    /// </summary>
    public DateTime? TimeFrom
    {
      get { return _timeFrom; }
      set
      {
        if (_timeFrom != value)
        {
          _timeFrom = value;
          Filter.TimeFrom = ConvertDateToTimeSpan(value);
          RaisePropertyChanged(() => TimeFrom);
        }
      }
    }

    public DateTime? TimeTo
    {
      get { return _timeTo; }
      set
      {
        if (_timeTo != value)
        {
          _timeTo = value;
          Filter.TimeTo = ConvertDateToTimeSpan(value);
          RaisePropertyChanged(() => TimeTo);
        }
      }
    }

    public String Description
    {
      get { return Filter.Description; }
      set
      {
        if (Filter.Description != value)
        {
          Filter.Description = value;
          RaisePropertyChanged(() => Description);
        }
      }
    }

    public ReportFilterTypeEnum DescriptionFilterType
    {
      get { return Filter.DescriptionFilterType; }
      set
      {
        if (Filter.DescriptionFilterType != value)
        {
          Filter.DescriptionFilterType = value;
          RaisePropertyChanged(() => DescriptionFilterType);
        }
      }
    }

    public String UniqueCode
    {
      get { return Filter.UniqueCode; }
      set
      {
        if (Filter.UniqueCode != value)
        {
          Filter.UniqueCode = value;
          RaisePropertyChanged(() => UniqueCode);
        }
      }
    }

    public String UserCode
    {
      get { return Filter.UserCode; }
      set
      {
        if (Filter.UserCode != value)
        {
          Filter.UserCode = value;
          RaisePropertyChanged(() => UserCode);
        }
      }
    }

    public String GIAI
    {
      get { return Filter.GIAI; }
      set
      {
        if (Filter.GIAI != value)
        {
          Filter.GIAI = value;
          RaisePropertyChanged(() => GIAI);
        }
      }
    }
    
    public Boolean LockedItemsOnly
    {
      get { return Filter.LockedItemsOnly; }
      set
      {
        if (Filter.LockedItemsOnly != value)
        {
          Filter.LockedItemsOnly = value;
          RaisePropertyChanged(() => LockedItemsOnly);
        }
      }
    }

    public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
    {
      get { return _descriptionFilterList; }
      set
      {
        if (_descriptionFilterList != value)
        {
          _descriptionFilterList = value;
          RaisePropertyChanged(() => DescriptionFilterList);
        }
      }
    }
    
    /// <summary>
    /// The view listens to this request to open the selection dialog with the rows in the
    /// Confirmation content.
    /// </summary>
    public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

    #endregion


    #region Methods

    /// <summary>
    /// Cancelling leaves the filter untouched; only a confirmed reply is handled, and its Content
    /// is cast back to the row list, so the dialog must return a List of SelectedItemViewModel.
    /// </summary>
    private void ShowMultiSelect(List<SelectedItemViewModel> content, String title)
    {
      _selectedItemRequest.Raise(new Confirmation()
      {
        Title = title,
        Content = content,
      },
      confirmation =>
      {
        if (confirmation.Confirmed)
        {
          HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
        }
      });
    }

    /// <summary>
    /// Uses the field recorded by the Show method that opened the dialog to decide which filter
    /// list receives the reply.
    /// </summary>
    private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
    {
      switch (_selectedItemEnum)
      {
        case MultiSelectEnum.OwnerSite:
          UpdateOwnerSiteFilter(response);
          break;

        case MultiSelectEnum.ProcessingSite:
          UpdateProcessingSiteFilter(response);
          break;

        case MultiSelectEnum.Operator:
          UpdateOperatorFilter(response);
          break;
        
        case MultiSelectEnum.TransferPoint:
          UpdateTransferPointFilter(response);
          break;

        case MultiSelectEnum.LockReason:
          UpdateLockReasonFilter(response);
          break;
      }
    }

    /// <summary>
    /// With fullReset, both site lists are set to just the default site and operators and lock
    /// reasons are cleared, leaving transfer points as they are. Otherwise any empty id list
    /// becomes null, so an empty selection is sent the same as no selection.
    /// </summary>
    private void ResetMultiSiteLists(bool fullReset)
    {
      if (Filter == null)
      {
        return;
      }

      if (fullReset)
      {
        // default the sites
        Filter.OwnerSiteIds = new List<Guid>();
        Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

        Filter.ProcessingSiteIds = new List<Guid>();
        Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        
        Filter.OperatorIds = null;
        Filter.LockReasonIds = null;
      }
      else
      {
        if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
        {
          Filter.OwnerSiteIds = null;
        }

        if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
        {
          Filter.ProcessingSiteIds = null;
        }

        if (Filter.OperatorIds != null &&  Filter.OperatorIds.Count == 0)
        {
          Filter.OperatorIds = null;
        }

        if (Filter.TransferPointIds != null && !Filter.TransferPointIds.Any())
        {
          Filter.TransferPointIds = null;
        }

        if (Filter.LockReasonIds != null && !Filter.LockReasonIds.Any())
        {
          Filter.LockReasonIds = null;
        }

      }
    }

    /// <summary>
    /// The field ids match the Filter property names; clearing sets the list to null and refreshes
    /// its selected flag, and an unknown id does nothing.
    /// </summary>
    protected override void ClearMultiSelection(String fieldId)
    {
      switch (fieldId)
      {
        case "OwnerSiteIds":
          Filter.OwnerSiteIds = null;
          RaisePropertyChanged(() => IsOwnerSiteSelected);
          break;

        case "ProcessingSiteIds":
          Filter.ProcessingSiteIds = null;
          RaisePropertyChanged(() => IsProcessingSiteSelected);
          break;

        case "OperatorIds":
          Filter.OperatorIds = null;
          RaisePropertyChanged(() => IsOperatorSelected);
          break;

        case "TransferPointIds":
          Filter.TransferPointIds = null;
          RaisePropertyChanged(() => IsTransferPointSelected);
          break;

        case "LockReasonIds":
          Filter.LockReasonIds = null;
          RaisePropertyChanged(() => IsLockReasonSelected);
          break;
      }
    }
    
    private void ShowOwnerSite()
    {
      // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
      if (_ownerSiteList == null)
      {
        return;
      }
      _selectedItemEnum = MultiSelectEnum.OwnerSite;

      var selectedItemListVM = new List<SelectedItemViewModel>();

      // IsShowInactive comes from the base class. When it is off, an inactive site is still listed
      // if it is already selected, so a saved selection stays visible and can be removed; for
      // example an inactive site whose id is in OwnerSiteIds appears and is ticked.
      if (IsShowInactive)
      {
        foreach (var item in _ownerSiteList)
        {
          selectedItemListVM.Add(new SelectedItemViewModel(item));
        }
      }
      else
      {
        foreach (var item in _ownerSiteList)
        {
          if (item.IsActive || (Filter != null && Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Contains(item.Id)))
          {
            selectedItemListVM.Add(new SelectedItemViewModel(item));
          }
        }
      }

      // Ticks the rows already in the filter so the dialog opens showing the current selection.
      if (Filter != null && Filter.OwnerSiteIds != null)
      {
        foreach (var item in selectedItemListVM.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
        {
          item.IsSelected = true;
        }
      }

      ShowMultiSelect(selectedItemListVM, "Select Owner Site");
    }

    /// <summary>
    /// Replaces the whole id list with the ticked rows; ticking none gives an empty list, which
    /// IsOwnerSiteSelected reports as false and Search turns into null.
    /// </summary>
    private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
    {
      if (response != null)
      {
        Filter.OwnerSiteIds = response.Where(x => x.IsSelected)
                                      .Select(x => x.Id)
                                      .ToList();

        RaisePropertyChanged(() => IsOwnerSiteSelected);
      }
    }

    public Boolean IsOwnerSiteSelected
    {
      get { return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0; }
    }

    /// <summary>
    /// Same steps as ShowOwnerSite, applied to the processing site list and ProcessingSiteIds.
    /// </summary>
    private void ShowProcessingSite()
    {
      if (_processingSiteList == null)
      {
        return;
      }
      _selectedItemEnum = MultiSelectEnum.ProcessingSite;

      var selectedItemListVM = new List<SelectedItemViewModel>();

      if (IsShowInactive)
      {
        foreach (var item in _processingSiteList)
        {
          selectedItemListVM.Add(new SelectedItemViewModel(item));
        }
      }
      else
      {
        foreach (var item in _processingSiteList)
        {
          if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
          {
            selectedItemListVM.Add(new SelectedItemViewModel(item));
          }
        }
      }

      if (Filter != null && Filter.ProcessingSiteIds != null)
      {
        foreach (var item in selectedItemListVM.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
        {
          item.IsSelected = true;
        }
      }

      ShowMultiSelect(selectedItemListVM, "Select Processing Site");
    }

    private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
    {
      if (response != null)
      {
        Filter.ProcessingSiteIds = response.Where(x => x.IsSelected)
                                           .Select(x => x.Id)
                                           .ToList();

        RaisePropertyChanged(() => IsProcessingSiteSelected);
      }
    }

    public Boolean IsProcessingSiteSelected
    {
      get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
    }
    
    private Boolean ShowOperatorEnabled()
    {
      return _operatorList != null;
    }

    /// <summary>
    /// Has no null check of its own; it relies on the command's CanExecute keeping it from running
    /// before _operatorList is loaded.
    /// </summary>
    private void ShowOperator()
    {
      _selectedItemEnum = MultiSelectEnum.Operator;

      var selectedItemListVM = new List<SelectedItemViewModel>();

      if (IsShowInactive)
      {
        foreach (var item in _operatorList)
        {
          selectedItemListVM.Add(new SelectedItemViewModel(item));
        }
      }
      else
      {
        foreach (var item in _operatorList)
        {
          if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
          {
            selectedItemListVM.Add(new SelectedItemViewModel(item));
          }
        }
      }

      if (Filter != null && Filter.OperatorIds != null)
      {
        foreach (var item in selectedItemListVM.Where(x => Filter.OperatorIds.Contains(x.Id)))
        {
          item.IsSelected = true;
        }
      }

      ShowMultiSelect(selectedItemListVM, "Select Operator");
    }

    private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
    {
      if (response != null)
      {
        Filter.OperatorIds = response.Where(x => x.IsSelected)
                                     .Select(x => x.Id)
                                     .ToList();

        RaisePropertyChanged(() => IsOperatorSelected);
      }
    }

    public Boolean IsOperatorSelected
    {
      get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
    }
    
    /// <summary>
    /// Same steps as ShowOwnerSite, applied to the transfer point list and TransferPointIds.
    /// </summary>
    private void ShowTransferPoint()
    {
      if (_transferPointList == null)
      {
        return;
      }
      _selectedItemEnum = MultiSelectEnum.TransferPoint;

      var selectedItemListVM = new List<SelectedItemViewModel>();

      if (IsShowInactive)
      {
        foreach (var item in _transferPointList)
        {
          selectedItemListVM.Add(new SelectedItemViewModel(item));
        }
      }
      else
      {
        foreach (var item in _transferPointList)
        {
          if (item.IsActive || (Filter != null && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(item.Id)))
          {
            selectedItemListVM.Add(new SelectedItemViewModel(item));
          }
        }
      }

      if (Filter != null && Filter.TransferPointIds != null)
      {
        foreach (var item in selectedItemListVM.Where(x => Filter.TransferPointIds.Contains(x.Id)))
        {
          item.IsSelected = true;
        }
      }

      ShowMultiSelect(selectedItemListVM, "Select Transfer Point");
    }

    private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
    {
      if (response != null)
      {
        Filter.TransferPointIds = response.Where(x => x.IsSelected)
                                          .Select(x => x.Id)
                                          .ToList();

        RaisePropertyChanged(() => IsTransferPointSelected);
      }
    }

    public Boolean IsTransferPointSelected
    {
      get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
    }

    /// <summary>
    /// Same steps as ShowOwnerSite, but the rows come from LookupHeaderDTO items rather than
    /// ForeignKeyItem.
    /// </summary>
    private void ShowLockReason()
    {
      if (_lockReasonList == null)
      {
        return;
      }
      _selectedItemEnum = MultiSelectEnum.LockReason;

      var selectedItemListVM = new List<SelectedItemViewModel>();

      if (IsShowInactive)
      {
        foreach (var item in _lockReasonList)
        {
          selectedItemListVM.Add(new SelectedItemViewModel(item));
        }
      }
      else
      {
        foreach (var item in _lockReasonList)
        {
          if (item.IsActive || (Filter != null && Filter.LockReasonIds != null && Filter.LockReasonIds.Contains(item.Id)))
          {
            selectedItemListVM.Add(new SelectedItemViewModel(item));
          }
        }
      }

      if (Filter != null && Filter.LockReasonIds != null)
      {
        foreach (var item in selectedItemListVM.Where(x => Filter.LockReasonIds.Contains(x.Id)))
        {
          item.IsSelected = true;
        }
      }

      ShowMultiSelect(selectedItemListVM, "Select Lock Reason");
    }

    private void UpdateLockReasonFilter(List<SelectedItemViewModel> response)
    {
      if (response != null)
      {
        Filter.LockReasonIds = response.Where(x => x.IsSelected)
                                      .Select(x => x.Id)
                                      .ToList();

        RaisePropertyChanged(() => IsLockReasonSelected);
      }
    }

    public Boolean IsLockReasonSelected
    {
      get { return Filter.LockReasonIds != null && Filter.LockReasonIds.Count > 0; }
    }

    #endregion


    #region help methods...

    /// <summary>
    /// The base call comes first because the steps below read Filter.
    /// </summary>
    protected override void InitViewData()
    {
      base.InitViewData();

      #region Convert Filter TimeSpan

      // The callback assigns through the TimeFrom and TimeTo properties, so the picker, Filter's
      // TimeSpan and the change notification are all updated together.
      ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
      ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

      #endregion
      
      // Built only once, so calling InitViewData again does not add duplicate entries.
      if (_descriptionFilterList == null)
      {
        _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
        _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
        _descriptionFilterList.Add(ReportFilterTypeEnum.StartWith);
        _descriptionFilterList.Add(ReportFilterTypeEnum.EndWith);
      }

      // Each lookup is sorted by Description as it arrives; until its callback runs, the matching
      // Show method returns without opening a dialog.
      _dataService.GetAllSiteLocations(list =>
      {
        _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));

        #region Check if IsDisplayOwnerSite

        RaisePropertyChanged(() => IsDisplayOwnerSite);

        #endregion

      }, true);

      _dataService.GetAllProcessingSiteLocations(list =>
      {
        _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
      }, true);

      _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.PackLockHistory, list =>
      {
        _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
        // Re-evaluates ShowOperatorEnabled now that the list exists, enabling the operator button.
        _selectOperatorCommand.RaiseCanExecuteChanged();
      }, true);
    
      _dataService.GetAllTransferPointsByDefaultSite(list =>
      {
        _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
      }, true);

      _dataService.GetAllPackLockReasons(list =>
      {
        _lockReasonList = new List<LookupHeaderDTO>(list.OrderBy(x => x.Description));
      }, true);
    }

    protected override void Search()
    {
      // Empty selections are turned into null before the base search runs, so they go out as no
      // restriction.
      ResetMultiSiteLists(false);

      base.Search();
    }

    protected override void CreateDefaultFilter(Action<ReportPackLockFilterDTO> callback)
    {
      // Inside the base callback the time pickers are cleared and the start date is set before the
      // new filter is handed on to the caller.
      base.CreateDefaultFilter(filter =>
      {
        TimeFrom = null;
        TimeTo = null;

        // The start date defaults to the start of today.
        filter.DateFrom = DateTime.Today;

        callback(filter);
      });

      // default Owner Site
      Filter.OwnerSiteIds = new List<Guid>() { AuthorizationService.DefaultSiteLocationId };

      // reset UI
      RaisePropertyChanged(() => IsOwnerSiteSelected);

      // also reset saved filter
      ResetSavedFilter();
    }

    /// <summary>
    /// Tells the base class which saved filter settings belong to this report.
    /// </summary>
    protected override ReportFilterNameEnum ReportFilterName()
    {
      return ReportFilterNameEnum.PackLockHistoryReportFilter;
    }

    /// <summary>
    /// Before the base save, the date range is cleared on Filter directly, with no change
    /// notification, so the saved settings carry no dates. The times are stored as tick counts,
    /// which UpdateFilterSettingsAfterLoad turns back into TimeSpans.
    /// </summary>
    protected override void AmendFilterSettingsBeforeSave()
    {
      #region Date

      Filter.DateFrom = null;
      Filter.DateTo = null;

      #endregion


      #region Time

      Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
      Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

      #endregion

      base.AmendFilterSettingsBeforeSave();
    }

    /// <summary>
    /// The current dates are held in the time fields across the base load and put back in
    /// UpdateFilterSettingsAfterLoad.
    /// </summary>
    protected override void CheckFilterSettingsBeforeLoad()
    {
      #region Date

      _timeFrom = Filter.DateFrom;
      _timeTo = Filter.DateTo;

      #endregion

      base.CheckFilterSettingsBeforeLoad();
    }

    /// <summary>
    /// The order matters: the held dates must be restored to DateFrom and DateTo before TimeFrom
    /// and TimeTo are assigned, because those setters overwrite _timeFrom and _timeTo. The times
    /// are then rebuilt from ticks, first as TimeSpans on Filter and then as picker values.
    /// </summary>
    protected override void UpdateFilterSettingsAfterLoad()
    {
      #region Convert for UI

      DateFrom = _timeFrom;
      DateTo = _timeTo;

      Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
      Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

      TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
      TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

      #endregion

      base.UpdateFilterSettingsAfterLoad();
    }

    #endregion
    
  }
}
