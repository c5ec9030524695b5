/*
 * Holds the filter settings for the item transfer turn-around report and edits them through a
 * bound view. Most properties read and write straight through to the base class's Filter object,
 * and they raise change notifications only when the value actually differs. Nine multi-select
 * pickers each build SelectedItemViewModel rows from a lookup list that InitViewData fills
 * asynchronously, then raise one shared Confirmation request; on confirmation the chosen ids are
 * written back to the matching Filter list, with _selectedItemEnum recording which list the dialog
 * was opened for. Time-of-day pickers keep DateTime values in local fields and push TimeSpans into
 * Filter; saving turns these into tick fields and drops the date bounds, and loading reverses the
 * process. When filters are restricted to the default site, the workstation's transfer point and
 * grouping levels replace the free transfer point pickers, and Search applies the chosen level
 * just before the base search runs.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
  /// <summary>
  /// Exported to MEF under its interface, so consumers resolve it as
  /// IPackTransferDurationReportFilterViewModel, and the ImportingConstructor below receives the
  /// lookups service from the container.
  /// </summary>
  [Export(typeof (IPackTransferDurationReportFilterViewModel))]
  public sealed class PackTransferDurationReportFilterViewModel : ReportFilterSearchViewModel<ReportPackDurationFilterDTO>, IPackTransferDurationReportFilterViewModel
  {
    /// <summary>
    /// Lookup source used only by InitViewData. Each call takes a callback that fills one of the
    /// list fields below, so those fields stay null until that callback has run.
    /// </summary>
    private readonly ILookupsDataService _dataService;
    private DelegateCommand _selectSpecialityCommand;
    private DelegateCommand _selectProcessingSiteCommand;
    private DelegateCommand _selectPackItemTypeCommand;
    private DelegateCommand _selectPriorityCommand;
    private DelegateCommand _selectCategoryCommand;
    private DelegateCommand _selectTransferPointCommand;
    private DelegateCommand _selectCostCentreCommand;
    private DelegateCommand _selectLevel1Command;
    private DelegateCommand _selectLevel2Command;
    /// <summary>
    /// Records which picker opened the shared dialog. HandleMultiSelectResponse reads it to route
    /// the confirmed rows, so each Show method sets it before calling ShowMultiSelect.
    /// </summary>
    private PackTransferDurationReportFilterViewModel.MultiSelectEnum _selectedItemEnum;
    /// <summary>
    /// A single request object serves all nine pickers; the view listens to it through
    /// SelectedItemRequest.
    /// </summary>
    private InteractionRequest<Confirmation> _selectedItemRequest;
    /// <summary>
    /// Lookup lists filled by InitViewData callbacks. Processing sites and transfer points are
    /// sorted by Description when loaded; the other lists keep the order the service returns.
    /// </summary>
    private IList<LookupHeaderDTO> _specialityList;
    private IList<ForeignKeyItem> _processingSiteList;
    private IList<LookupHeaderDTO> _itemTypeList;
    /// <summary>
    /// The fixed set of priorities, built once in InitViewData rather than fetched from the
    /// service.
    /// </summary>
    private IList<PackPriorityEnum> _priorityList;
    private IList<LookupHeaderDTO> _categoryList;
    private IList<ForeignKeyItem> _transferPointList;
    private IList<LookupHeaderDTO> _costCentreList;
    private IList<LookupHeaderDTO> _level1List;
    private IList<LookupHeaderDTO> _level2List;
    /// <summary>
    /// The match modes offered for Description, filled once in InitViewData.
    /// </summary>
    private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
    /// <summary>
    /// Picker values for the four time-of-day bounds, kept as DateTime while Filter holds the
    /// TimeSpan form. During a load, CheckFilterSettingsBeforeLoad also parks the date bounds in
    /// these fields until UpdateFilterSettingsAfterLoad reads them back.
    /// </summary>
    private DateTime? _startTimeFrom;
    private DateTime? _startTimeTo;
    private DateTime? _endTimeFrom;
    private DateTime? _endTimeTo;
    /// <summary>
    /// Workstation details used when filters are restricted to the default site. InitViewData first
    /// sets an empty instance and replaces it when the workstation request succeeds.
    /// </summary>
    private TransferWorkstationDTO _transferWorkstation;
    /// <summary>
    /// Rows for the level selector, each row's Name being a TransferPointLevelEnum name.
    /// </summary>
    private ObservableCollection<SelectedItemViewModel> _transferPointGroupList;
    /// <summary>
    /// Grouping level chosen in the level selector. It reaches the filter only through
    /// UpdateTransferPointFilterGroup at search time.
    /// </summary>
    private TransferPointLevelEnum _transferPointGroup;
    /// <summary>
    /// Visibility flags for the free transfer point pickers and for the workstation level selector.
    /// Given the assignments in InitViewData, the two are never true at the same time.
    /// </summary>
    private bool _showTransferPointFilter;
    private bool _showTransferLevelSelect;

    /// <summary>
    /// Each of these commands opens the matching picker dialog through the private Show method
    /// bound in the constructor.
    /// </summary>
    public ICommand SelectSpecialityCommand
    {
      get
      {
        return this._selectSpecialityCommand;
      }
    }

    public ICommand SelectProcessingSiteCommand
    {
      get
      {
        return this._selectProcessingSiteCommand;
      }
    }

    public ICommand SelectPackItemTypeCommand
    {
      get
      {
        return this._selectPackItemTypeCommand;
      }
    }

    public ICommand SelectPriorityCommand
    {
      get
      {
        return this._selectPriorityCommand;
      }
    }

    public ICommand SelectCategoryCommand
    {
      get
      {
        return this._selectCategoryCommand;
      }
    }

    public ICommand SelectTransferPointCommand
    {
      get
      {
        return this._selectTransferPointCommand;
      }
    }

    public ICommand SelectCostCentreCommand
    {
      get
      {
        return this._selectCostCentreCommand;
      }
    }

    public ICommand SelectLevel1Command
    {
      get
      {
        return this._selectLevel1Command;
      }
    }

    public ICommand SelectLevel2Command
    {
      get
      {
        return this._selectLevel2Command;
      }
    }

    /// <summary>
    /// Fixed title for the filter screen.
    /// </summary>
    public string Title
    {
      get
      {
        return "Item Transfer Turn Around Time Report Filter";
      }
    }

    public bool ShowTransferPointFilter
    {
      get
      {
        return this._showTransferPointFilter;
      }
      set
      {
        // The equality check keeps the view from receiving a notification when nothing changed.
        if (this._showTransferPointFilter == value)
          return;
        this._showTransferPointFilter = value;
        this.RaisePropertyChanged<bool>(() => this.ShowTransferPointFilter);
      }
    }

    public bool ShowTransferLevelSelect
    {
      get
      {
        return this._showTransferLevelSelect;
      }
      set
      {
        if (this._showTransferLevelSelect == value)
          return;
        this._showTransferLevelSelect = value;
        this.RaisePropertyChanged<bool>(() => this.ShowTransferLevelSelect);
      }
    }

    /// <summary>
    /// The return date range maps to the filter's StartDateFrom and StartDateTo fields; the pickers
    /// bind to these wrappers.
    /// </summary>
    public DateTime? ReturnDateFrom
    {
      get
      {
        return this.Filter.StartDateFrom;
      }
      set
      {
        DateTime? startDateFrom = this.Filter.StartDateFrom;
        DateTime? nullable = value;
        // Nullable comparison that returns only when both values are null or both hold the same
        // value. Example: current null and new 08:00 differ in HasValue, giving 1, so the filter
        // is updated; with both set to 08:00 the result is 0 and the setter returns.
        if ((startDateFrom.HasValue == nullable.HasValue ? (startDateFrom.HasValue ? (startDateFrom.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this.Filter.StartDateFrom = value;
        // The notification is raised only after the filter field has been written, so bindings
        // read the new value.
        this.RaisePropertyChanged<DateTime?>(() => this.ReturnDateFrom);
      }
    }

    public DateTime? ReturnDateTo
    {
      get
      {
        return this.Filter.StartDateTo;
      }
      set
      {
        DateTime? startDateTo = this.Filter.StartDateTo;
        DateTime? nullable = value;
        // Same null-aware comparison as ReturnDateFrom, applied to the upper bound of the return
        // range.
        if ((startDateTo.HasValue == nullable.HasValue ? (startDateTo.HasValue ? (startDateTo.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this.Filter.StartDateTo = value;
        this.RaisePropertyChanged<DateTime?>(() => this.ReturnDateTo);
      }
    }

    /// <summary>
    /// Lower time-of-day bound for the return. The picker's DateTime stays in _startTimeFrom, while
    /// the filter receives the TimeSpan that the base class ConvertDateToTimeSpan derives from it;
    /// the setter writes both together.
    /// </summary>
    public DateTime? StartTimeFrom
    {
      get
      {
        return this._startTimeFrom;
      }
      set
      {
        DateTime? startTimeFrom = this._startTimeFrom;
        DateTime? nullable = value;
        if ((startTimeFrom.HasValue == nullable.HasValue ? (startTimeFrom.HasValue ? (startTimeFrom.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this._startTimeFrom = value;
        // The filter holds only the converted TimeSpan. Clearing the picker passes null to the
        // converter as well.
        this.Filter.StartTimeFrom = this.ConvertDateToTimeSpan(value);
        this.RaisePropertyChanged<DateTime?>(() => this.StartTimeFrom);
      }
    }

    public DateTime? StartTimeTo
    {
      get
      {
        return this._startTimeTo;
      }
      set
      {
        DateTime? startTimeTo = this._startTimeTo;
        DateTime? nullable = value;
        // Same comparison pattern; an unchanged picker value leaves both the field and the filter
        // alone.
        if ((startTimeTo.HasValue == nullable.HasValue ? (startTimeTo.HasValue ? (startTimeTo.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this._startTimeTo = value;
        this.Filter.StartTimeTo = this.ConvertDateToTimeSpan(value);
        this.RaisePropertyChanged<DateTime?>(() => this.StartTimeTo);
      }
    }

    /// <summary>
    /// The receive date maps to the filter's EndDateFrom. A new default filter starts it at the
    /// start of today.
    /// </summary>
    public DateTime? ReceiveDateFrom
    {
      get
      {
        return this.Filter.EndDateFrom;
      }
      set
      {
        DateTime? endDateFrom = this.Filter.EndDateFrom;
        DateTime? nullable = value;
        // Same null-aware comparison as the return dates; an unchanged value raises nothing.
        if ((endDateFrom.HasValue == nullable.HasValue ? (endDateFrom.HasValue ? (endDateFrom.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this.Filter.EndDateFrom = value;
        this.RaisePropertyChanged<DateTime?>(() => this.ReceiveDateFrom);
      }
    }

    /// <summary>
    /// Upper bound of the receive range, mapped to EndDateTo. CreateDefaultFilter gives it no
    /// default, so it starts empty.
    /// </summary>
    public DateTime? ReceiveDateTo
    {
      get
      {
        return this.Filter.EndDateTo;
      }
      set
      {
        DateTime? endDateTo = this.Filter.EndDateTo;
        DateTime? nullable = value;
        if ((endDateTo.HasValue == nullable.HasValue ? (endDateTo.HasValue ? (endDateTo.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this.Filter.EndDateTo = value;
        this.RaisePropertyChanged<DateTime?>(() => this.ReceiveDateTo);
      }
    }

    /// <summary>
    /// Receive time-of-day bounds, kept the same way as StartTimeFrom: DateTime locally and
    /// TimeSpan in the filter's EndTimeFrom and EndTimeTo.
    /// </summary>
    public DateTime? EndTimeFrom
    {
      get
      {
        return this._endTimeFrom;
      }
      set
      {
        DateTime? endTimeFrom = this._endTimeFrom;
        DateTime? nullable = value;
        if ((endTimeFrom.HasValue == nullable.HasValue ? (endTimeFrom.HasValue ? (endTimeFrom.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this._endTimeFrom = value;
        // The conversion runs on every real change, so Filter.EndTimeFrom always follows the
        // picker.
        this.Filter.EndTimeFrom = this.ConvertDateToTimeSpan(value);
        this.RaisePropertyChanged<DateTime?>(() => this.EndTimeFrom);
      }
    }

    public DateTime? EndTimeTo
    {
      get
      {
        return this._endTimeTo;
      }
      set
      {
        DateTime? endTimeTo = this._endTimeTo;
        DateTime? nullable = value;
        if ((endTimeTo.HasValue == nullable.HasValue ? (endTimeTo.HasValue ? (endTimeTo.GetValueOrDefault() != nullable.GetValueOrDefault() ? 1 : 0) : 0) : 1) == 0)
          return;
        this._endTimeTo = value;
        // The converted value goes into EndTimeTo, pairing with EndTimeFrom as the receive time
        // window.
        this.Filter.EndTimeTo = this.ConvertDateToTimeSpan(value);
        this.RaisePropertyChanged<DateTime?>(() => this.EndTimeTo);
      }
    }

    public string Description
    {
      get
      {
        return this.Filter.Description;
      }
      set
      {
        // String inequality treats null and the empty string as different, so changing a box from
        // null to empty still writes and notifies.
        if (!(this.Filter.Description != value))
          return;
        this.Filter.Description = value;
        this.RaisePropertyChanged<string>(() => this.Description);
      }
    }

    /// <summary>
    /// Chooses how Description is matched; the view offers the three values that InitViewData puts
    /// into DescriptionFilterList.
    /// </summary>
    public ReportFilterTypeEnum DescriptionFilterType
    {
      get
      {
        return this.Filter.DescriptionFilterType;
      }
      set
      {
        if (this.Filter.DescriptionFilterType == value)
          return;
        this.Filter.DescriptionFilterType = value;
        this.RaisePropertyChanged<ReportFilterTypeEnum>(() => this.DescriptionFilterType);
      }
    }

    /// <summary>
    /// UniqueCode, UserCode and GIAI are plain pass-through text filters. Each writes to the filter
    /// only when the text changes.
    /// </summary>
    public string UniqueCode
    {
      get
      {
        return this.Filter.UniqueCode;
      }
      set
      {
        if (!(this.Filter.UniqueCode != value))
          return;
        this.Filter.UniqueCode = value;
        this.RaisePropertyChanged<string>(() => this.UniqueCode);
      }
    }

    public string UserCode
    {
      get
      {
        return this.Filter.UserCode;
      }
      set
      {
        if (!(this.Filter.UserCode != value))
          return;
        this.Filter.UserCode = value;
        this.RaisePropertyChanged<string>(() => this.UserCode);
      }
    }

    public string GIAI
    {
      get
      {
        return this.Filter.GIAI;
      }
      set
      {
        if (!(this.Filter.GIAI != value))
          return;
        this.Filter.GIAI = value;
        this.RaisePropertyChanged<string>(() => this.GIAI);
      }
    }

    /// <summary>
    /// Duration bounds split into hours and minutes, with DurationFilterType choosing the
    /// comparison. The values are passed to the filter as they stand, with no range check here.
    /// </summary>
    public int? DurationFromHours
    {
      get
      {
        return this.Filter.DurationFromHours;
      }
      set
      {
        int? durationFromHours = this.Filter.DurationFromHours;
        int? nullable = value;
        // Returns only when both the values and their HasValue flags match. Example: current null
        // and new 0 both give 0 from GetValueOrDefault but differ in HasValue, so 0 is still
        // stored.
        if (durationFromHours.GetValueOrDefault() == nullable.GetValueOrDefault() & durationFromHours.HasValue == nullable.HasValue)
          return;
        this.Filter.DurationFromHours = value;
        this.RaisePropertyChanged<int?>(() => this.DurationFromHours);
      }
    }

    public int? DurationFromMins
    {
      get
      {
        return this.Filter.DurationFromMins;
      }
      set
      {
        int? durationFromMins = this.Filter.DurationFromMins;
        int? nullable = value;
        // The minutes part uses the same comparison, so clearing it to null after 0 still counts
        // as a change.
        if (durationFromMins.GetValueOrDefault() == nullable.GetValueOrDefault() & durationFromMins.HasValue == nullable.HasValue)
          return;
        this.Filter.DurationFromMins = value;
        this.RaisePropertyChanged<int?>(() => this.DurationFromMins);
      }
    }

    public int? DurationToHours
    {
      get
      {
        return this.Filter.DurationToHours;
      }
      set
      {
        int? durationToHours = this.Filter.DurationToHours;
        int? nullable = value;
        if (durationToHours.GetValueOrDefault() == nullable.GetValueOrDefault() & durationToHours.HasValue == nullable.HasValue)
          return;
        this.Filter.DurationToHours = value;
        this.RaisePropertyChanged<int?>(() => this.DurationToHours);
      }
    }

    public int? DurationToMins
    {
      get
      {
        return this.Filter.DurationToMins;
      }
      set
      {
        int? durationToMins = this.Filter.DurationToMins;
        int? nullable = value;
        if (durationToMins.GetValueOrDefault() == nullable.GetValueOrDefault() & durationToMins.HasValue == nullable.HasValue)
          return;
        this.Filter.DurationToMins = value;
        this.RaisePropertyChanged<int?>(() => this.DurationToMins);
      }
    }

    /// <summary>
    /// Selects how the hour and minute bounds are compared, using the numeric filter type enum.
    /// </summary>
    public ReportNumericFilterTypeEnum DurationFilterType
    {
      get
      {
        return this.Filter.DurationFilterType;
      }
      set
      {
        if (this.Filter.DurationFilterType == value)
          return;
        this.Filter.DurationFilterType = value;
        this.RaisePropertyChanged<ReportNumericFilterTypeEnum>(() => this.DurationFilterType);
      }
    }

    /// <summary>
    /// Nullable, so the view can hold a third, unset state alongside true and false.
    /// </summary>
    public bool? WasLocked
    {
      get
      {
        return this.Filter.WasLocked;
      }
      set
      {
        bool? wasLocked = this.Filter.WasLocked;
        bool? nullable = value;
        // Same comparison as the duration setters: a change between null and false counts as a
        // change.
        if (wasLocked.GetValueOrDefault() == nullable.GetValueOrDefault() & wasLocked.HasValue == nullable.HasValue)
          return;
        this.Filter.WasLocked = value;
        this.RaisePropertyChanged<bool?>(() => this.WasLocked);
      }
    }

    /// <summary>
    /// Not stored in Filter; only Search, through UpdateTransferPointFilterGroup, turns it into a
    /// filter list.
    /// </summary>
    public TransferPointLevelEnum TransferPointGroup
    {
      get
      {
        return this._transferPointGroup;
      }
      set
      {
        if (this._transferPointGroup == value)
          return;
        this._transferPointGroup = value;
        this.RaisePropertyChanged<TransferPointLevelEnum>(() => this.TransferPointGroup);
      }
    }

    /// <summary>
    /// Options for DescriptionFilterType. InitViewData fills the backing field directly, so no
    /// notification is raised at that point.
    /// </summary>
    public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
    {
      get
      {
        return this._descriptionFilterList;
      }
      set
      {
        if (this._descriptionFilterList == value)
          return;
        this._descriptionFilterList = value;
        this.RaisePropertyChanged<ObservableCollection<ReportFilterTypeEnum>>(() => this.DescriptionFilterList);
      }
    }

    /// <summary>
    /// Level selector rows. InitViewData assigns the backing field directly and raises the
    /// notification itself only when more than one row exists.
    /// </summary>
    public ObservableCollection<SelectedItemViewModel> TransferPointGroupList
    {
      get
      {
        return this._transferPointGroupList;
      }
      set
      {
        if (this._transferPointGroupList == value)
          return;
        this._transferPointGroupList = value;
        this.RaisePropertyChanged<ObservableCollection<SelectedItemViewModel>>(() => this.TransferPointGroupList);
      }
    }

    /// <summary>
    /// The view binds to this to show the multi-select dialog raised by ShowMultiSelect.
    /// </summary>
    public IInteractionRequest SelectedItemRequest
    {
      get
      {
        return this._selectedItemRequest;
      }
    }

    [ImportingConstructor]
    public PackTransferDurationReportFilterViewModel(ILookupsDataService dataService)
    {
      // Each command wraps a private Show method and is built with no can-execute delegate.
      this._dataService = dataService;
      this._selectSpecialityCommand = new DelegateCommand(new Action(this.ShowSpeciality));
      this._selectProcessingSiteCommand = new DelegateCommand(new Action(this.ShowProcessingSite));
      this._selectPackItemTypeCommand = new DelegateCommand(new Action(this.ShowItemType));
      this._selectPriorityCommand = new DelegateCommand(new Action(this.ShowPriority));
      this._selectCategoryCommand = new DelegateCommand(new Action(this.ShowCategory));
      this._selectTransferPointCommand = new DelegateCommand(new Action(this.ShowTransferPoint));
      this._selectCostCentreCommand = new DelegateCommand(new Action(this.ShowCostCentre));
      this._selectLevel1Command = new DelegateCommand(new Action(this.ShowLevel1));
      this._selectLevel2Command = new DelegateCommand(new Action(this.ShowLevel2));
      // Created once and reused for every picker dialog.
      this._selectedItemRequest = new InteractionRequest<Confirmation>();
    }

    private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
    {
      // Raises the shared dialog with the rows as its content. The callback runs when the dialog
      // closes and acts only on confirmation, so a cancelled dialog leaves the filter untouched.
      this._selectedItemRequest.Raise(new Confirmation()
      {
        Title = title,
        Content = content
      }, confirmation =>
      {
        if (!confirmation.Confirmed)
          return;
        // Content is read back as the row list, with IsSelected as the dialog left it, and handed
        // to the updater chosen by _selectedItemEnum.
        this.HandleMultiSelectResponse((List<SelectedItemViewModel>) confirmation.Content);
      });
    }

    private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
    {
      // Routes the rows by the picker opened most recently. Because one field tracks the target,
      // the last Show call decides which filter list the response updates.
      switch (this._selectedItemEnum)
      {
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.Speciality:
          this.UpdateSpecialityFilter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.ProcessingSite:
          this.UpdateProcessingSiteFilter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.ItemType:
          this.UpdateItemTypeFilter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.Priority:
          this.UpdatePriorityFilter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.Category:
          this.UpdateCategoryFilter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.TransferPoint:
          this.UpdateTransferPointFilter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.CostCentre:
          this.UpdateCostCentreFilter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.Level1:
          this.UpdateLevel1Filter(response);
          break;
        case PackTransferDurationReportFilterViewModel.MultiSelectEnum.Level2:
          this.UpdateLevel2Filter(response);
          break;
      }
    }

    /// <summary>
    /// Two modes. With fullReset every list is cleared and processing sites return to the default
    /// site alone; otherwise only empty lists are replaced by null, so an empty selection and no
    /// selection leave the filter in the same state. Example: SpecialityIds with a count of 0
    /// becomes null, while a list holding one id is kept.
    /// </summary>
    private void ResetMultiSiteLists(bool fullReset)
    {
      // Without a filter there is nothing to reset.
      if (this.Filter == null)
        return;
      if (fullReset)
      {
        this.Filter.SpecialityIds = null;
        this.Filter.ProcessingSiteIds = new List<Guid>();
        // Processing sites are seeded with the user's default site rather than cleared, which
        // matches what CreateDefaultFilter applies.
        this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        this.Filter.ItemTypeIds = null;
        this.Filter.PriorityList = null;
        this.Filter.PackCategoryIds = null;
        this.Filter.TransferPointIds = null;
        this.Filter.CostCentreIds = null;
        this.Filter.Level1Ids = null;
        this.Filter.Level2Ids = null;
      }
      else
      {
        // Each list is checked for null first, so an absent list is left alone and only empty ones
        // change.
        if (this.Filter.SpecialityIds != null && this.Filter.SpecialityIds.Count == 0)
          this.Filter.SpecialityIds = null;
        if (this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Count == 0)
          this.Filter.ProcessingSiteIds = null;
        if (this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Count == 0)
          this.Filter.ItemTypeIds = null;
        if (this.Filter.PriorityList != null && this.Filter.PriorityList.Count == 0)
          this.Filter.PriorityList = null;
        if (this.Filter.PackCategoryIds != null && this.Filter.PackCategoryIds.Count == 0)
          this.Filter.PackCategoryIds = null;
        if (this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Count == 0)
          this.Filter.TransferPointIds = null;
        if (this.Filter.CostCentreIds != null && this.Filter.CostCentreIds.Count == 0)
          this.Filter.CostCentreIds = null;
        if (this.Filter.Level1Ids != null && this.Filter.Level1Ids.Count == 0)
          this.Filter.Level1Ids = null;
        if (this.Filter.Level2Ids != null && this.Filter.Level2Ids.Count == 0)
          this.Filter.Level2Ids = null;
      }
    }

    /// <summary>
    /// fieldId must match a filter list property name exactly; any other string returns without
    /// change. The list is set to null rather than emptied, and the matching Is...Selected property
    /// is raised so its indicator clears.
    /// </summary>
    protected override void ClearMultiSelection(string fieldId)
    {
      string str = fieldId;
      if (!(str == "SpecialityIds"))
      {
        if (!(str == "ProcessingSiteIds"))
        {
          if (!(str == "ItemTypeIds"))
          {
            if (!(str == "PriorityList"))
            {
              if (!(str == "PackCategoryIds"))
              {
                if (!(str == "TransferPointIds"))
                {
                  if (!(str == "CostCentreIds"))
                  {
                    if (!(str == "Level1Ids"))
                    {
                      if (!(str == "Level2Ids"))
                        return;
                      this.Filter.Level2Ids = null;
                      this.RaisePropertyChanged<bool>(() => this.IsLevel2Selected);
                    }
                    else
                    {
                      this.Filter.Level1Ids = null;
                      this.RaisePropertyChanged<bool>(() => this.IsLevel1Selected);
                    }
                  }
                  else
                  {
                    this.Filter.CostCentreIds = null;
                    this.RaisePropertyChanged<bool>(() => this.IsCostCentreSelected);
                  }
                }
                else
                {
                  this.Filter.TransferPointIds = null;
                  this.RaisePropertyChanged<bool>(() => this.IsTransferPointSelected);
                }
              }
              else
              {
                this.Filter.PackCategoryIds = null;
                this.RaisePropertyChanged<bool>(() => this.IsCategorySelected);
              }
            }
            else
            {
              this.Filter.PriorityList = null;
              this.RaisePropertyChanged<bool>(() => this.IsPrioritySelected);
            }
          }
          else
          {
            this.Filter.ItemTypeIds = null;
            this.RaisePropertyChanged<bool>(() => this.IsItemTypeSelected);
          }
        }
        else
        {
          // Clearing processing sites leaves no site at all; the default site is not put back
          // here.
          this.Filter.ProcessingSiteIds = null;
          this.RaisePropertyChanged<bool>(() => this.IsProcessingSiteSelected);
        }
      }
      else
      {
        this.Filter.SpecialityIds = null;
        this.RaisePropertyChanged<bool>(() => this.IsSpecialitySelected);
      }
    }

    private void ShowSpeciality()
    {
      // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
      if (this._specialityList == null)
        return;
      // Set before the dialog opens so the confirmation callback updates the speciality ids.
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.Speciality;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      // With inactive items shown, every lookup row is offered. Otherwise inactive rows are kept
      // only when already in the filter, so a saved selection of an inactive item stays visible
      // and can be removed.
      if (this.IsShowInactive)
      {
        foreach (LookupHeaderDTO specialityList in this._specialityList)
          content.Add(new SelectedItemViewModel(specialityList));
      }
      else
      {
        foreach (LookupHeaderDTO lookupHeaderDto in this._specialityList)
        {
          if (lookupHeaderDto.IsActive || this.Filter != null && this.Filter.SpecialityIds != null && this.Filter.SpecialityIds.Contains(lookupHeaderDto.Id))
            content.Add(new SelectedItemViewModel(lookupHeaderDto));
        }
      }
      // Marks rows whose id is already in the filter. Example: with ids A and C in the filter and
      // rows A, B and C, rows A and C open ticked.
      if (this.Filter != null && this.Filter.SpecialityIds != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.SpecialityIds.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Speciality");
    }

    private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
    {
      // A null response changes nothing.
      if (response == null)
        return;
      // The new list replaces the old one outright and is empty when nothing is ticked; Search
      // turns an empty list into null before querying.
      this.Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsSpecialitySelected);
    }

    /// <summary>
    /// True only when the list exists and holds at least one id; raised after each update or clear
    /// so the view can flag an active filter.
    /// </summary>
    public bool IsSpecialitySelected
    {
      get
      {
        if (this.Filter.SpecialityIds != null)
          return this.Filter.SpecialityIds.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// Same flow as ShowSpeciality, over the processing site list that was sorted by Description
    /// when loaded.
    /// </summary>
    private void ShowProcessingSite()
    {
      if (this._processingSiteList == null)
        return;
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.ProcessingSite;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      if (this.IsShowInactive)
      {
        foreach (ForeignKeyItem processingSite in this._processingSiteList)
          content.Add(new SelectedItemViewModel(processingSite));
      }
      else
      {
        foreach (ForeignKeyItem foreignKeyItem in this._processingSiteList)
        {
          // An inactive site stays on offer if it is already selected, for example the default
          // site added by CreateDefaultFilter.
          if (foreignKeyItem.IsActive || this.Filter != null && this.Filter.ProcessingSiteIds != null && this.Filter.ProcessingSiteIds.Contains(foreignKeyItem.Id))
            content.Add(new SelectedItemViewModel(foreignKeyItem));
        }
      }
      if (this.Filter != null && this.Filter.ProcessingSiteIds != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.ProcessingSiteIds.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Processing Site");
    }

    private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      // Replaces the whole processing site list; if the default site is unticked, it is gone from
      // the filter.
      this.Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsProcessingSiteSelected);
    }

    public bool IsProcessingSiteSelected
    {
      get
      {
        if (this.Filter.ProcessingSiteIds != null)
          return this.Filter.ProcessingSiteIds.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// Same flow as ShowSpeciality, applied to item types and ItemTypeIds.
    /// </summary>
    private void ShowItemType()
    {
      if (this._itemTypeList == null)
        return;
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.ItemType;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      if (this.IsShowInactive)
      {
        foreach (LookupHeaderDTO itemType in this._itemTypeList)
          content.Add(new SelectedItemViewModel(itemType));
      }
      else
      {
        foreach (LookupHeaderDTO lookupHeaderDto in this._itemTypeList)
        {
          if (lookupHeaderDto.IsActive || this.Filter != null && this.Filter.ItemTypeIds != null && this.Filter.ItemTypeIds.Contains(lookupHeaderDto.Id))
            content.Add(new SelectedItemViewModel(lookupHeaderDto));
        }
      }
      if (this.Filter != null && this.Filter.ItemTypeIds != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.ItemTypeIds.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Item Type");
    }

    private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      // Ids are taken in the order the dialog rows appear, not the order they were ticked.
      this.Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsItemTypeSelected);
    }

    public bool IsItemTypeSelected
    {
      get
      {
        if (this.Filter.ItemTypeIds != null)
          return this.Filter.ItemTypeIds.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// The list comes from InitViewData rather than a service callback. Each row uses the enum name
    /// as both its label and its key.
    /// </summary>
    private void ShowPriority()
    {
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.Priority;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      foreach (PackPriorityEnum packPriorityEnum in this._priorityList)
        content.Add(new SelectedItemViewModel(packPriorityEnum.ToString(), packPriorityEnum.ToString(), true));
      if (this.Filter != null && this.Filter.PriorityList != null)
      {
        // Ticks the row whose Name equals each saved priority's name.
        foreach (PackPriorityEnum p in this.Filter.PriorityList)
          content.FirstOrDefault(x => x.Name == p.ToString()).IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Priority");
    }

    private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      // Rebuilt from scratch, parsing each ticked row's Name back to PackPriorityEnum. Example:
      // with Routine and Emergency ticked, the list holds those two values.
      this.Filter.PriorityList = new List<PackPriorityEnum>();
      foreach (SelectedItemViewModel itemViewModel in response.Where(x => x.IsSelected))
        this.Filter.PriorityList.Add((PackPriorityEnum) Enum.Parse(typeof (PackPriorityEnum), itemViewModel.Name));
      this.RaisePropertyChanged<bool>(() => this.IsPrioritySelected);
    }

    /// <summary>
    /// True when at least one priority is chosen; an empty list left by unticking all rows reads as
    /// false.
    /// </summary>
    public bool IsPrioritySelected
    {
      get
      {
        if (this.Filter.PriorityList != null)
          return this.Filter.PriorityList.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// Same flow as ShowSpeciality for categories, whose ids go to PackCategoryIds.
    /// </summary>
    private void ShowCategory()
    {
      if (this._categoryList == null)
        return;
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.Category;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      if (this.IsShowInactive)
      {
        foreach (LookupHeaderDTO category in this._categoryList)
          content.Add(new SelectedItemViewModel(category));
      }
      else
      {
        foreach (LookupHeaderDTO lookupHeaderDto in this._categoryList)
        {
          if (lookupHeaderDto.IsActive || this.Filter != null && this.Filter.PackCategoryIds != null && this.Filter.PackCategoryIds.Contains(lookupHeaderDto.Id))
            content.Add(new SelectedItemViewModel(lookupHeaderDto));
        }
      }
      if (this.Filter != null && this.Filter.PackCategoryIds != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.PackCategoryIds.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Category");
    }

    private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      // The category list is written under the PackCategoryIds name, which ClearMultiSelection
      // uses as its key too.
      this.Filter.PackCategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsCategorySelected);
    }

    public bool IsCategorySelected
    {
      get
      {
        if (this.Filter.PackCategoryIds != null)
          return this.Filter.PackCategoryIds.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// The transfer point list is loaded only when filters are not restricted to the default site,
    /// so in the restricted case this returns without a dialog.
    /// </summary>
    private void ShowTransferPoint()
    {
      if (this._transferPointList == null)
        return;
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.TransferPoint;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      if (this.IsShowInactive)
      {
        foreach (ForeignKeyItem transferPoint in this._transferPointList)
          content.Add(new SelectedItemViewModel(transferPoint));
      }
      else
      {
        foreach (ForeignKeyItem foreignKeyItem in this._transferPointList)
        {
          if (foreignKeyItem.IsActive || this.Filter != null && this.Filter.TransferPointIds != null && this.Filter.TransferPointIds.Contains(foreignKeyItem.Id))
            content.Add(new SelectedItemViewModel(foreignKeyItem));
        }
      }
      if (this.Filter != null && this.Filter.TransferPointIds != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.TransferPointIds.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Transfer Point");
    }

    private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      // Search may still overwrite TransferPointIds through UpdateTransferPointFilterGroup when
      // the level selector is shown.
      this.Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsTransferPointSelected);
    }

    public bool IsTransferPointSelected
    {
      get
      {
        if (this.Filter.TransferPointIds != null)
          return this.Filter.TransferPointIds.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// The cost centre, Level 1 and Level 2 lists are also loaded only in the unrestricted branch
    /// of InitViewData.
    /// </summary>
    private void ShowCostCentre()
    {
      if (this._costCentreList == null)
        return;
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.CostCentre;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      if (this.IsShowInactive)
      {
        foreach (LookupHeaderDTO costCentre in this._costCentreList)
          content.Add(new SelectedItemViewModel(costCentre));
      }
      else
      {
        foreach (LookupHeaderDTO lookupHeaderDto in this._costCentreList)
        {
          if (lookupHeaderDto.IsActive || this.Filter != null && this.Filter.CostCentreIds != null && this.Filter.CostCentreIds.Contains(lookupHeaderDto.Id))
            content.Add(new SelectedItemViewModel(lookupHeaderDto));
        }
      }
      if (this.Filter != null && this.Filter.CostCentreIds != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.CostCentreIds.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Cost Centre");
    }

    private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      // Cost centre ids from this picker stand alongside any transfer point and level selections;
      // nothing here clears the others.
      this.Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsCostCentreSelected);
    }

    public bool IsCostCentreSelected
    {
      get
      {
        if (this.Filter.CostCentreIds != null)
          return this.Filter.CostCentreIds.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// Same flow as ShowSpeciality over the Level 1 lookup list.
    /// </summary>
    private void ShowLevel1()
    {
      if (this._level1List == null)
        return;
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.Level1;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      if (this.IsShowInactive)
      {
        foreach (LookupHeaderDTO level1 in this._level1List)
          content.Add(new SelectedItemViewModel(level1));
      }
      else
      {
        foreach (LookupHeaderDTO lookupHeaderDto in this._level1List)
        {
          if (lookupHeaderDto.IsActive || this.Filter != null && this.Filter.Level1Ids != null && this.Filter.Level1Ids.Contains(lookupHeaderDto.Id))
            content.Add(new SelectedItemViewModel(lookupHeaderDto));
        }
      }
      if (this.Filter != null && this.Filter.Level1Ids != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.Level1Ids.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Level 1");
    }

    private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      this.Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsLevel1Selected);
    }

    public bool IsLevel1Selected
    {
      get
      {
        if (this.Filter.Level1Ids != null)
          return this.Filter.Level1Ids.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// Same flow again over the Level 2 lookup list, writing to Level2Ids.
    /// </summary>
    private void ShowLevel2()
    {
      if (this._level2List == null)
        return;
      this._selectedItemEnum = PackTransferDurationReportFilterViewModel.MultiSelectEnum.Level2;
      List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
      if (this.IsShowInactive)
      {
        foreach (LookupHeaderDTO level2 in this._level2List)
          content.Add(new SelectedItemViewModel(level2));
      }
      else
      {
        foreach (LookupHeaderDTO lookupHeaderDto in this._level2List)
        {
          if (lookupHeaderDto.IsActive || this.Filter != null && this.Filter.Level2Ids != null && this.Filter.Level2Ids.Contains(lookupHeaderDto.Id))
            content.Add(new SelectedItemViewModel(lookupHeaderDto));
        }
      }
      if (this.Filter != null && this.Filter.Level2Ids != null)
      {
        foreach (SelectedItemViewModel itemViewModel in content.Where(x => this.Filter.Level2Ids.Contains(x.Id)))
          itemViewModel.IsSelected = true;
      }
      this.ShowMultiSelect(content, "Select Level 2");
    }

    private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
    {
      if (response == null)
        return;
      this.Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList<Guid>();
      this.RaisePropertyChanged<bool>(() => this.IsLevel2Selected);
    }

    public bool IsLevel2Selected
    {
      get
      {
        if (this.Filter.Level2Ids != null)
          return this.Filter.Level2Ids.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// Pins the filter to exactly one workstation grouping: one of the four id lists receives the
    /// workstation's id and the other three are nulled. It runs only while the level selector is
    /// shown.
    /// </summary>
    private void UpdateTransferPointFilterGroup()
    {
      if (!this._showTransferLevelSelect)
        return;
      // A chosen level whose id is missing on the workstation falls through to the transfer point
      // branch. Example: Level1 chosen with Level1Id null selects the transfer point id instead.
      if (this._transferPointGroup == TransferPointLevelEnum.CostCentre && this._transferWorkstation.CostCentreId.HasValue)
      {
        this.Filter.CostCentreIds = new List<Guid>();
        this.Filter.CostCentreIds.Add(this._transferWorkstation.CostCentreId.Value);
        this.Filter.TransferPointIds = null;
        this.Filter.Level1Ids = null;
        this.Filter.Level2Ids = null;
      }
      else if (this._transferPointGroup == TransferPointLevelEnum.Level1 && this._transferWorkstation.Level1Id.HasValue)
      {
        this.Filter.Level1Ids = new List<Guid>();
        this.Filter.Level1Ids.Add(this._transferWorkstation.Level1Id.Value);
        this.Filter.TransferPointIds = null;
        this.Filter.CostCentreIds = null;
        this.Filter.Level2Ids = null;
      }
      else if (this._transferPointGroup == TransferPointLevelEnum.Level2 && this._transferWorkstation.Level2Id.HasValue)
      {
        this.Filter.Level2Ids = new List<Guid>();
        this.Filter.Level2Ids.Add(this._transferWorkstation.Level2Id.Value);
        this.Filter.TransferPointIds = null;
        this.Filter.CostCentreIds = null;
        this.Filter.Level1Ids = null;
      }
      else
      {
        // Default branch, also taken when TransferPoint itself is chosen.
        this.Filter.TransferPointIds = new List<Guid>();
        this.Filter.TransferPointIds.Add(this._transferWorkstation.TransferPointId);
        this.Filter.CostCentreIds = null;
        this.Filter.Level1Ids = null;
        this.Filter.Level2Ids = null;
      }
    }

    /// <summary>
    /// Loads lookups and rebuilds screen state each time the view initialises. The lookup lists are
    /// filled by asynchronous callbacks, so a multi-select opened before its callback fires opens
    /// no dialog.
    /// </summary>
    protected override void InitViewData()
    {
      base.InitViewData();
      // Reset to an empty instance so later reads find an object even before any workstation
      // response arrives.
      this._transferWorkstation = new TransferWorkstationDTO();
      // Rebuilds the four time pickers from the filter's TimeSpans through the base helper, which
      // passes each result to the property setter, keeping the filter and the backing field in
      // step.
      this.ConvertFilterTimeSpanToDate(this.Filter.StartTimeFrom, value => this.StartTimeFrom = value);
      this.ConvertFilterTimeSpanToDate(this.Filter.StartTimeTo, value => this.StartTimeTo = value);
      this.ConvertFilterTimeSpanToDate(this.Filter.EndTimeFrom, value => this.EndTimeFrom = value);
      this.ConvertFilterTimeSpanToDate(this.Filter.EndTimeTo, value => this.EndTimeTo = value);
      // These option lists are built only on the first initialisation and kept afterwards.
      if (this._descriptionFilterList == null)
      {
        this._descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
        this._descriptionFilterList.Add(ReportFilterTypeEnum.STARTS_WITH);
        this._descriptionFilterList.Add(ReportFilterTypeEnum.ENDS_WITH);
        this._descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
      }
      if (this._priorityList == null)
      {
        this._priorityList = new List<PackPriorityEnum>();
        this._priorityList.Add(PackPriorityEnum.Routine);
        this._priorityList.Add(PackPriorityEnum.Urgent);
        this._priorityList.Add(PackPriorityEnum.Emergency);
      }
      // Each request passes true as its last argument and copies the returned items into a new
      // list in its callback. Item types, specialities, sites and categories load in both branches
      // below.
      this._dataService.GetAllCombinedPackItemTypes(list => this._itemTypeList = new List<LookupHeaderDTO>(list), true);
      this._dataService.GetAllPackSpecialities(list => this._specialityList = new List<LookupHeaderDTO>(list), true);
      this._dataService.GetAllProcessingSiteLocations(list => this._processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
      this._dataService.GetAllPackCategories(list => this._categoryList = new List<LookupHeaderDTO>(list), true);
      // Restricted users get no free transfer point picker; the workstation decides the transfer
      // point scope instead.
      if (this.AuthorizationService.IsFilterRestrictedToDefaultSite)
      {
        this.ShowTransferPointFilter = false;
        this.ShowTransferLevelSelect = false;
        this.DataService.DispatchRequest<GetTransferWorkstationRequest, TransferWorkstationResponse>(new GetTransferWorkstationRequest(), response =>
        {
          // On failure or an empty entity, the filter's transfer point scope is left as it was and
          // the level selector stays hidden.
          if (!response.IsSuccess || response.Entity == null)
            return;
          this._transferWorkstation = response.Entity;
          this._transferPointGroupList = new ObservableCollection<SelectedItemViewModel>();
          // The transfer point row always comes first; the other rows appear only when the
          // workstation has that id.
          this._transferPointGroupList.Add(new SelectedItemViewModel("Transfer Point - " + this._transferWorkstation.TransferPointName, TransferPointLevelEnum.TransferPoint.ToString(), true));
          if (this._transferWorkstation.CostCentreId.HasValue)
            this._transferPointGroupList.Add(new SelectedItemViewModel("Cost Centre - " + this._transferWorkstation.CostCentreName, TransferPointLevelEnum.CostCentre.ToString(), true));
          if (this._transferWorkstation.Level1Id.HasValue)
            this._transferPointGroupList.Add(new SelectedItemViewModel("Level 1 - " + this._transferWorkstation.Level1Name, TransferPointLevelEnum.Level1.ToString(), true));
          if (this._transferWorkstation.Level2Id.HasValue)
            this._transferPointGroupList.Add(new SelectedItemViewModel("Level 2 - " + this._transferWorkstation.Level2Name, TransferPointLevelEnum.Level2.ToString(), true));
          // More than one row means a real choice, so the selector is shown with the transfer
          // point preselected and the filter is set at search time. With a single row, the filter
          // is pinned to the workstation's transfer point at once.
          if (this._transferPointGroupList.Count > 1)
          {
            this.ShowTransferLevelSelect = true;
            this.TransferPointGroup = TransferPointLevelEnum.TransferPoint;
            this.RaisePropertyChanged<ObservableCollection<SelectedItemViewModel>>(() => this.TransferPointGroupList);
          }
          else
          {
            this.Filter.TransferPointIds = new List<Guid>();
            this.Filter.TransferPointIds.Add(this._transferWorkstation.TransferPointId);
          }
        });
      }
      else
      {
        // Unrestricted users pick from the full transfer point, cost centre and level lists,
        // loaded below.
        this.ShowTransferPointFilter = true;
        this.ShowTransferLevelSelect = false;
        this._dataService.GetAllTransferPoints(list => this._transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
        this._dataService.GetAllCostCentres(list => this._costCentreList = new List<LookupHeaderDTO>(list), true);
        this._dataService.GetAllLevel1s(list => this._level1List = new List<LookupHeaderDTO>(list), true);
        this._dataService.GetAllLevel2s(list => this._level2List = new List<LookupHeaderDTO>(list), true);
      }
    }

    /// <summary>
    /// Order matters: empty lists are nulled first, then the workstation level, when its selector
    /// is shown, overwrites the grouping lists, and only then does the base search run with the
    /// result.
    /// </summary>
    protected override void Search()
    {
      this.ResetMultiSiteLists(false);
      this.UpdateTransferPointFilterGroup();
      base.Search();
    }

    /// <summary>
    /// Builds a fresh filter through the base class. The callback clears the four time pickers and
    /// starts the receive date range at the start of today. The processing-site default is applied
    /// afterwards, to whatever this.Filter holds once the base call returns.
    /// </summary>
    protected override void CreateDefaultFilter(Action<ReportPackDurationFilterDTO> callback)
    {
      base.CreateDefaultFilter(filter =>
      {
        // Cleared through the setters, which also write the converted null into whatever
        // this.Filter is when the callback runs.
        this.StartTimeFrom = new DateTime?();
        this.StartTimeTo = new DateTime?();
        this.EndTimeFrom = new DateTime?();
        this.EndTimeTo = new DateTime?();
        filter.EndDateFrom = new DateTime?(DateTime.Today);
        callback(filter);
      });
      // Runs once base.CreateDefaultFilter has returned and acts on this.Filter at that moment.
      this.Filter.ProcessingSiteIds = new List<Guid>();
      this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
      // Tells the view that the processing site indicator is now set.
      this.RaisePropertyChanged<bool>(() => this.IsProcessingSiteSelected);
      this.ResetSavedFilter();
    }

    /// <summary>
    /// Identifies this report's filter to the base class.
    /// </summary>
    protected override ReportFilterNameEnum ReportFilterName()
    {
      return ReportFilterNameEnum.REPORT_FILTER_PACK_TRANSFER_DURATION;
    }

    /// <summary>
    /// Prepares the filter for saving. The four date bounds are cleared so none is saved, and each
    /// TimeSpan is also written as ticks, the form UpdateFilterSettingsAfterLoad reads back. All of
    /// this happens before the base step.
    /// </summary>
    protected override void AmendFilterSettingsBeforeSave()
    {
      this.Filter.StartDateFrom = new DateTime?();
      this.Filter.StartDateTo = new DateTime?();
      this.Filter.EndDateFrom = new DateTime?();
      this.Filter.EndDateTo = new DateTime?();
      this.Filter.StartTimeFromTicks = this.ConvertTimeSpanToTicks(this.Filter.StartTimeFrom);
      this.Filter.StartTimeToTicks = this.ConvertTimeSpanToTicks(this.Filter.StartTimeTo);
      this.Filter.EndTimeFromTicks = this.ConvertTimeSpanToTicks(this.Filter.EndTimeFrom);
      this.Filter.EndTimeToTicks = this.ConvertTimeSpanToTicks(this.Filter.EndTimeTo);
      base.AmendFilterSettingsBeforeSave();
    }

    /// <summary>
    /// Copies the current date bounds into the time backing fields before the base load runs.
    /// UpdateFilterSettingsAfterLoad writes them back to the date properties, so the dates held
    /// before a load are put back after it.
    /// </summary>
    protected override void CheckFilterSettingsBeforeLoad()
    {
      this._startTimeFrom = this.Filter.StartDateFrom;
      this._startTimeTo = this.Filter.StartDateTo;
      this._endTimeFrom = this.Filter.EndDateFrom;
      this._endTimeTo = this.Filter.EndDateTo;
      base.CheckFilterSettingsBeforeLoad();
    }

    protected override void UpdateFilterSettingsAfterLoad()
    {
      // First restores the date bounds parked in the time fields.
      this.ReturnDateFrom = this._startTimeFrom;
      this.ReturnDateTo = this._startTimeTo;
      this.ReceiveDateFrom = this._endTimeFrom;
      this.ReceiveDateTo = this._endTimeTo;
      // Then rebuilds each TimeSpan from its ticks field and sets the time picker from it. The
      // setter compares against the field that still holds the parked date, and then converts the
      // value back into the filter.
      this.Filter.StartTimeFrom = this.ConvertTicksToTimeSpan(this.Filter.StartTimeFromTicks);
      this.Filter.StartTimeTo = this.ConvertTicksToTimeSpan(this.Filter.StartTimeToTicks);
      this.StartTimeFrom = this.ConvertTimeSpanToDate(this.Filter.StartTimeFrom);
      this.StartTimeTo = this.ConvertTimeSpanToDate(this.Filter.StartTimeTo);
      this.Filter.EndTimeFrom = this.ConvertTicksToTimeSpan(this.Filter.EndTimeFromTicks);
      this.Filter.EndTimeTo = this.ConvertTicksToTimeSpan(this.Filter.EndTimeToTicks);
      this.EndTimeFrom = this.ConvertTimeSpanToDate(this.Filter.EndTimeFrom);
      this.EndTimeTo = this.ConvertTimeSpanToDate(this.Filter.EndTimeTo);
      // The base step runs last, after the pickers and the filter already agree.
      base.UpdateFilterSettingsAfterLoad();
    }

    /// <summary>
    /// Identifies the picker that opened the shared dialog, with one value for each Show method.
    /// </summary>
    private enum MultiSelectEnum
    {
      Speciality,
      ProcessingSite,
      ItemType,
      Priority,
      Category,
      TransferPoint,
      CostCentre,
      Level1,
      Level2,
    }
  }
}
