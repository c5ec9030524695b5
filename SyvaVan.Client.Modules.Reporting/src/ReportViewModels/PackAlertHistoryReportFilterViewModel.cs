/*
 * Backs the filter screen of the item alert history report. Most bound properties read and write
 * straight through to the inherited Filter DTO, and raise change notification only when the value
 * actually changes. Area, speciality, processing site and operator are picked through one shared
 * multi-select dialog raised via an InteractionRequest. _selectedItemEnum records which list was
 * opened, so the confirmation callback can write the ticked items back to the matching Filter
 * list. The speciality, site and operator lookups load asynchronously in InitViewData, and the
 * save/load overrides cooperate to keep the current dates when a saved filter is loaded.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

/// <summary>
/// Exported to MEF under its interface, so consumers resolve it through
/// IPackAlertHistoryReportFilterViewModel; the importing constructor receives the lookups service.
/// </summary>
[Export(typeof(IPackAlertHistoryReportFilterViewModel))]
public sealed class PackAlertHistoryReportFilterViewModel :
ReportFilterSearchViewModel<ReportPackAlertHistoryFilterDTO>,
IPackAlertHistoryReportFilterViewModel
{
	#region Fields

	private readonly ILookupsDataService _dataService;

	DelegateCommand _selectAreaCommand;
	DelegateCommand _selectSpecialityCommand;
	DelegateCommand _selectProcessingSiteCommand;
	DelegateCommand _selectOperatorCommand;

	/// <summary>
	/// Records which multi-select list is open: each Show method sets it before raising the dialog,
	/// and HandleMultiSelectResponse reads it when the dialog closes.
	/// </summary>
	MultiSelectEnum _selectedItemEnum;
	readonly InteractionRequest<Confirmation> _selectedItemRequest;

	/// <summary>
	/// Each lookup list stays null until its asynchronous load in InitViewData completes; the Show
	/// methods and ShowOperatorEnabled test for that null.
	/// </summary>
	IList<LookupHeaderDTO> _specialityList;
	IList<ForeignKeyItem> _operatorList;
	IList<ForeignKeyItem> _processingSiteList;

	ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
	ObservableCollection<ReportFilterTypeEnum> _messageFilterList;

	/// <summary>
	/// Time-of-day values bound to the view; the filter holds their TimeSpan conversion. Between
	/// CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad these two fields temporarily
	/// hold the filter's dates instead.
	/// </summary>
	DateTime? _timeFrom;
	DateTime? _timeTo;
	#endregion

	#region Constructors

	[ImportingConstructor]
	public PackAlertHistoryReportFilterViewModel(ILookupsDataService dataService)
	{
		_dataService = dataService;

		_selectAreaCommand = new DelegateCommand(ShowArea);
		_selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
		_selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
		// Only the operator command has a can-execute check. It stays disabled until the operator
		// list loads and InitViewData calls RaiseCanExecuteChanged, which is why ShowOperator
		// needs no null guard.
		_selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);

		_selectedItemRequest = new InteractionRequest<Confirmation>();
	}

	#endregion

	#region Properties

	public ICommand SelectAreaCommand { get { return _selectAreaCommand; } }

	public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }

	public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }

	public ICommand SelectOperatorCommand { get { return _selectOperatorCommand; } }

	public string Title { get { return "Item Alert History Report Filter"; } }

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

	public DateTime? TimeFrom
	{
		get { return _timeFrom; }
		set
		{
			if (_timeFrom != value)
			{
				_timeFrom = value;
				// Keeps Filter.TimeFrom in step with every change, so the DTO never holds a stale
				// time while the view shows a new one.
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
				// Same mirroring as TimeFrom, into Filter.TimeTo.
				Filter.TimeTo = ConvertDateToTimeSpan(value);
				RaisePropertyChanged(() => TimeTo);
			}
		}
	}

	public string Description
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

	public string UniqueCode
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

	public string UserCode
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

	public string GIAI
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

	public string Message
	{
		get { return Filter.Message; }
		set
		{
			if (Filter.Message != value)
			{
				Filter.Message = value;
				RaisePropertyChanged(() => Message);
			}
		}
	}

	public ReportFilterTypeEnum MessageFilterType
	{
		get { return Filter.MessageFilterType; }
		set
		{
			if (Filter.MessageFilterType != value)
			{
				Filter.MessageFilterType = value;
				RaisePropertyChanged(() => MessageFilterType);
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

	public ObservableCollection<ReportFilterTypeEnum> MessageFilterList
	{
		get { return _messageFilterList; }
		set
		{
			if (_messageFilterList != value)
			{
				_messageFilterList = value;
				RaisePropertyChanged(() => MessageFilterList);
			}
		}
	}

	/// <summary>
	/// Exposed so the view can react when a multi-select dialog is raised; the Confirmation carries
	/// the item list as Content.
	/// </summary>
	public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

	#endregion

	#region Multi Select Filters

	private enum MultiSelectEnum
	{
		Area,
		Speciality,
		ProcessingSite,
		Operator
	}

	/// <summary>
	/// Raises the dialog with the prepared items, which the dialog returns as Content. The callback
	/// acts only when the user confirms, so a cancelled dialog leaves the filter untouched. The
	/// cast expects Content to still be a List&lt;SelectedItemViewModel&gt;.
	/// </summary>
	private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
	{
		_selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation => { if (confirmation.Confirmed) HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content); });
	}

	/// <summary>
	/// Dispatches on the list most recently opened, so each Show method must set _selectedItemEnum
	/// before raising the dialog.
	/// </summary>
	private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
	{
		switch (_selectedItemEnum)
		{
			case MultiSelectEnum.Area: UpdateAreaFilter(response); break;
			case MultiSelectEnum.Speciality: UpdateSpecialityFilter(response); break;
			case MultiSelectEnum.ProcessingSite: UpdateProcessingSiteFilter(response); break;
			case MultiSelectEnum.Operator: UpdateOperatorFilter(response); break;
		}
	}

	/// <summary>
	/// With reset true, the four selections go back to their defaults: none, except processing
	/// sites, which become a single-entry list holding AuthorizationService.DefaultSiteLocationId.
	/// With reset false, nothing is added; each empty list is turned into null.
	/// </summary>
	private void ResetMultiSiteLists(bool reset)
	{
		if (Filter == null) return;

		if (reset)
		{
			Filter.TriggerPointEnums = null;
			Filter.SpecialityIds = null;
			Filter.ProcessingSiteIds = new List<Guid>();
			Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
			Filter.OperatorIds = null;
		}
		else
		{
			// For example, a speciality dialog confirmed with nothing ticked leaves an empty
			// SpecialityIds. This turns it into null, so an empty selection is sent the same as no
			// selection.
			if (Filter.TriggerPointEnums != null && Filter.TriggerPointEnums.Count == 0)
				Filter.TriggerPointEnums = null;
			if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
				Filter.SpecialityIds = null;
			if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
				Filter.ProcessingSiteIds = null;
			if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
				Filter.OperatorIds = null;
		}
	}

	/// <summary>
	/// The fieldId keys match the DTO's list property names. Each branch nulls one list and
	/// refreshes the matching Is...Selected flag. An unknown key does nothing.
	/// </summary>
	protected override void ClearMultiSelection(string fieldId)
	{
		if (fieldId == "TriggerPointEnums")
		{
			Filter.TriggerPointEnums = null;
			RaisePropertyChanged(() => IsAreaSelected);
		}
		else if (fieldId == "SpecialityIds")
		{
			Filter.SpecialityIds = null;
			RaisePropertyChanged(() => IsSpecialitySelected);
		}
		else if (fieldId == "ProcessingSiteIds")
		{
			Filter.ProcessingSiteIds = null;
			RaisePropertyChanged(() => IsProcessingSiteSelected);
		}
		else if (fieldId == "OperatorIds")
		{
			Filter.OperatorIds = null;
			RaisePropertyChanged(() => IsOperatorSelected);
		}
	}

	#endregion

	#region Area

	/// <summary>
	/// The area list is fixed rather than loaded, so it needs no null guard. Each item pairs a
	/// display label with the ScannedAreaEnum name, which UpdateAreaFilter parses back.
	/// </summary>
	void ShowArea()
	{
		_selectedItemEnum = MultiSelectEnum.Area;

		var list = new List<SelectedItemViewModel>();
		list.Add(new SelectedItemViewModel("Washer Returns", ScannedAreaEnum.WasherReceivingPoint.ToString(), true));
		list.Add(new SelectedItemViewModel("Washer Load", ScannedAreaEnum.WasherLoad.ToString(), true));
		list.Add(new SelectedItemViewModel("Washer Unload", ScannedAreaEnum.WasherUnload.ToString(), true));
		list.Add(new SelectedItemViewModel("Wash Inspection", ScannedAreaEnum.WasherInspection.ToString(), true));
		list.Add(new SelectedItemViewModel("Manual Wash", ScannedAreaEnum.ManualWash.ToString(), true));
		list.Add(new SelectedItemViewModel("IAP", ScannedAreaEnum.IAP.ToString(), true));
		list.Add(new SelectedItemViewModel("IAP Pack Timer", ScannedAreaEnum.IAPAutoclave.ToString(), true));
		list.Add(new SelectedItemViewModel("IAP Inspection", ScannedAreaEnum.IAPInspection.ToString(), true));
		list.Add(new SelectedItemViewModel("Autoclave Load", ScannedAreaEnum.AutoclaveLoad.ToString(), true));
		list.Add(new SelectedItemViewModel("Autoclave Unload", ScannedAreaEnum.AutoclaveUnload.ToString(), true));
		list.Add(new SelectedItemViewModel("Despatch", ScannedAreaEnum.Despatch.ToString(), true));
		list.Add(new SelectedItemViewModel("Theatre Patient", ScannedAreaEnum.TheatrePatient.ToString(), true));

		// Ticks the areas already in the filter by matching each enum's name against the item
		// names built above.
		if (Filter != null && Filter.TriggerPointEnums != null)
			foreach (ScannedAreaEnum tp in Filter.TriggerPointEnums)
				list.FirstOrDefault(x => x.Name == tp.ToString()).IsSelected = true;

		ShowMultiSelect(list, "Select Area");
	}

	private void UpdateAreaFilter(List<SelectedItemViewModel> response)
	{
		if (response != null)
		{
			// Rebuilds the list from scratch. Enum.Parse reverses the ToString used in ShowArea,
			// so every ticked item maps back to its ScannedAreaEnum value.
			Filter.TriggerPointEnums = new List<ScannedAreaEnum>();
			foreach (SelectedItemViewModel selectedArea in response.Where(x => x.IsSelected))
				Filter.TriggerPointEnums.Add((ScannedAreaEnum)Enum.Parse(typeof(ScannedAreaEnum), selectedArea.Name));
			RaisePropertyChanged(() => IsAreaSelected);
		}
	}

	/// <summary>
	/// True only for a non-null, non-empty list; an empty list left by a confirmed dialog with
	/// nothing ticked counts as no selection.
	/// </summary>
	public bool IsAreaSelected { get { return Filter.TriggerPointEnums != null && Filter.TriggerPointEnums.Count > 0; } }

	#endregion

	#region Speciality

	void ShowSpeciality()
	{
		// The lists arrive asynchronously from InitViewData; until then no dialog is opened.
		if (_specialityList == null)
		{
			return;
		}
		_selectedItemEnum = MultiSelectEnum.Speciality;

		var _list = new List<SelectedItemViewModel>();
		if (IsShowInactive)
		{
			// _specialityList is filled asynchronously in InitViewData. Unlike operators, this
			// command is not disabled; it opens no dialog until the list has loaded.
			foreach (LookupHeaderDTO speciality in _specialityList) _list.Add(new SelectedItemViewModel(speciality));
		}
		else
		{
			// Inactive specialities are hidden unless one is already in the filter, so an existing
			// selection is still shown and can be unticked. For example, an inactive speciality
			// whose Id is in SpecialityIds is listed and then ticked below.
			foreach (LookupHeaderDTO speciality in _specialityList)
				if (speciality.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(speciality.Id)))
					_list.Add(new SelectedItemViewModel(speciality));
		}
		// Pre-ticks every listed item whose Id is already selected, so the dialog opens showing
		// the current filter.
		if (Filter != null && Filter.SpecialityIds != null)
			foreach (SelectedItemViewModel item in _list.Where(x => Filter.SpecialityIds.Contains(x.Id)))
				item.IsSelected = true;

		ShowMultiSelect(_list, "Select Speciality");
	}

	private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
	{
		if (response != null)
		{
			// Replaces the whole list. With nothing ticked the list becomes empty, which
			// IsSpecialitySelected reports as false and Search later turns into null.
			Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
			RaisePropertyChanged(() => IsSpecialitySelected);
		}
	}

	public bool IsSpecialitySelected { get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; } }

	#endregion

	#region ProcessingSite

	void ShowProcessingSite()
	{
		if (_processingSiteList == null)
		{
			return;
		}
		_selectedItemEnum = MultiSelectEnum.ProcessingSite;

		var _list = new List<SelectedItemViewModel>();
		if (IsShowInactive)
		{
			foreach (ForeignKeyItem site in _processingSiteList) _list.Add(new SelectedItemViewModel(site));
		}
		else
		{
			// Same rule as for specialities: inactive sites are listed only when already selected,
			// for example the default site set by CreateDefaultFilter if it is inactive.
			foreach (ForeignKeyItem site in _processingSiteList)
				if (site.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(site.Id)))
					_list.Add(new SelectedItemViewModel(site));
		}
		if (Filter != null && Filter.ProcessingSiteIds != null)
			foreach (SelectedItemViewModel item in _list.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
				item.IsSelected = true;

		ShowMultiSelect(_list, "Select Processing Site");
	}

	private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
	{
		if (response != null)
		{
			// Ids come from the ticked items only; a site left unticked is dropped from the
			// filter.
			Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
			RaisePropertyChanged(() => IsProcessingSiteSelected);
		}
	}

	public bool IsProcessingSiteSelected { get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; } }

	#endregion

	#region Operator

	private bool ShowOperatorEnabled()
	{
		return _operatorList != null;
	}

	void ShowOperator()
	{
		_selectedItemEnum = MultiSelectEnum.Operator;

		var _list = new List<SelectedItemViewModel>();
		if (IsShowInactive)
		{
			foreach (ForeignKeyItem _operator in _operatorList) _list.Add(new SelectedItemViewModel(_operator));
		}
		else
		{
			// Inactive operators appear only when already selected, matching the speciality and
			// site dialogs.
			foreach (ForeignKeyItem _operator in _operatorList)
				if (_operator.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(_operator.Id)))
					_list.Add(new SelectedItemViewModel(_operator));
		}
		if (Filter != null && Filter.OperatorIds != null)
			foreach (SelectedItemViewModel item in _list.Where(x => Filter.OperatorIds.Contains(x.Id)))
				item.IsSelected = true;

		ShowMultiSelect(_list, "Select Operator");
	}

	private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
	{
		if (response != null)
		{
			// Overwrites any earlier operator selection with the ticked Ids, possibly an empty
			// list.
			Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
			RaisePropertyChanged(() => IsOperatorSelected);
		}
	}

	public bool IsOperatorSelected { get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; } }

	#endregion

	#region Base View Model Overrides

	/// <summary>
	/// Runs base initialisation first, so Filter is available for the time conversions that follow,
	/// then starts the three lookup loads.
	/// </summary>
	protected override void InitViewData()
	{
		base.InitViewData();

		// Routes the converted values through the TimeFrom and TimeTo setters, which also write
		// the converted values back into Filter.
		ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => { TimeFrom = value; });
		ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => { TimeTo = value; });

		// Setup filter types lists

		if (_descriptionFilterList == null)
		{
			// Built only on the first initialisation and kept on later ones. The fields are
			// assigned directly, so no change notification is raised for these lists here.
			_descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
			_descriptionFilterList.Add(ReportFilterTypeEnum.MatchCase);
			_descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
			_descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
		}

		if (_messageFilterList == null)
		{
			_messageFilterList = new ObservableCollection<ReportFilterTypeEnum>();
			_messageFilterList.Add(ReportFilterTypeEnum.MatchCase);
			_messageFilterList.Add(ReportFilterTypeEnum.StartsWith);
			_messageFilterList.Add(ReportFilterTypeEnum.EndsWith);
		}

		#region Get Data

		// Sites and operators are sorted by Description; specialities keep the order in which the
		// service returns them.
		_dataService.GetAllProcessingSiteLocations(list => _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);

		_dataService.GetAllPackSpecialities(list => _specialityList = new List<LookupHeaderDTO>(list), true);

		_dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Wash, list =>
		{
			_operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
			// Re-evaluates ShowOperatorEnabled now that the list is set, enabling the operator
			// command.
			_selectOperatorCommand.RaiseCanExecuteChanged();
		}, true);

		#endregion
	}

	protected override void Search()
	{
		// Empty selections are normalised to null before the base search runs.
		ResetMultiSiteLists(false);
		base.Search();
	}

	protected override void CreateDefaultFilter(Action<ReportPackAlertHistoryFilterDTO> callback)
	{
		// Wraps the caller's callback. Before passing the filter on, it clears both times and sets
		// the start date to today, so a default filter covers today from midnight onwards once the
		// time is cleared.
		base.CreateDefaultFilter(filter =>
		{
			TimeFrom = null;
			TimeTo = null;

			filter.DateFrom = DateTime.Today;

			callback(filter);
		});

		// Runs after the base call returns and preselects the default site location, so the
		// processing site shows as selected.
		Filter.ProcessingSiteIds = new List<Guid>();
		Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
		RaisePropertyChanged(() => IsProcessingSiteSelected);

		ResetSavedFilter();
	}

	protected override ReportFilterNameEnum ReportFilterName()
	{
		return ReportFilterNameEnum.PackAlert;
	}

	protected override void AmendFilterSettingsBeforeSave()
	{
		// Absolute dates are not saved with a filter; only the time-of-day parts are kept, stored
		// as ticks in the lines below.
		Filter.DateFrom = null;
		Filter.DateTo = null;

		// The TimeSpan values are copied into their tick fields, which
		// UpdateFilterSettingsAfterLoad converts back.
		Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
		Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

		base.AmendFilterSettingsBeforeSave();
	}

	protected override void CheckFilterSettingsBeforeLoad()
	{
		// Captures the dates in effect before the base load runs. They are restored in
		// UpdateFilterSettingsAfterLoad, so loading a saved filter, whose dates were cleared on
		// save, keeps the current dates.
		_timeFrom = Filter.DateFrom;
		_timeTo = Filter.DateTo;

		base.CheckFilterSettingsBeforeLoad();
	}

	protected override void UpdateFilterSettingsAfterLoad()
	{
		// Dates must be restored before TimeFrom and TimeTo are set below, because those setters
		// overwrite _timeFrom and _timeTo, which still hold the captured dates.
		DateFrom = _timeFrom;
		DateTo = _timeTo;

		// Rebuilds the TimeSpan values from the saved ticks, then sets the local DateTime
		// properties from them, so the view and the filter agree again.
		Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
		Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

		TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
		TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

		base.UpdateFilterSettingsAfterLoad();
	}

	#endregion
}
}
