/*
 * Backs the filter screen for the wash area manual wash and inspection report, keeping the base
 * class's Filter, a ReportWashAreaManualWashFilterDTO, up to date as the user edits it. Simple
 * fields pass straight through to Filter with change notification, while the time pickers keep
 * their own DateTime values and write TimeSpan values into Filter. Four multi-select dialogs share
 * one InteractionRequest; each Show method records in _selectedItemEnum which list is open, so one
 * confirmation callback can route the result to the matching Update method. The lookup lists
 * behind the dialogs are fetched asynchronously in InitViewData. Saving and loading a filter
 * converts dates and times around the base class's save and load steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	/// <summary>
	/// Exported to MEF under its interface; the lookup service arrives through the importing
	/// constructor.
	/// </summary>
	[Export(typeof(IWashAreaManualWashReportFilterViewModel))]
	public sealed class WashAreaManualWashReportFilterViewModel : ReportFilterSearchViewModel<ReportWashAreaManualWashFilterDTO>,
		IWashAreaManualWashReportFilterViewModel
	{
		#region Fields

		/// <summary>
		/// Source of the four lookup lists, all requested in InitViewData.
		/// </summary>
		private readonly ILookupsDataService _dataService;

		private DelegateCommand _selectItemTypeCommand;
		private DelegateCommand _selectSpecialityCommand;
		private DelegateCommand _selectProcessingSiteCommand;
		/// <summary>
		/// Unlike the other three, this command has a CanExecute check, so the operator dialog
		/// stays disabled until the operator list has loaded.
		/// </summary>
		private DelegateCommand _selectOperatorCommand;

		/// <summary>
		/// Records which dialog was opened last, so HandleMultiSelectResponse knows which filter
		/// list a confirmed response belongs to; each Show method sets it before raising the
		/// dialog.
		/// </summary>
		private MultiSelectEnum _selectedItemEnum;

		/// <summary>
		/// One request is shared by all four dialogs; the view listens to it through
		/// SelectedItemRequest.
		/// </summary>
		private InteractionRequest<Confirmation> _selectedItemRequest;

		/// <summary>
		/// Each lookup list stays null until its data service callback runs, and the Show methods
		/// use that null to tell whether data has arrived.
		/// </summary>
		private IList<LookupHeaderDTO> _itemTypeList;
		private IList<LookupHeaderDTO> _specialityList;
		private IList<ForeignKeyItem> _operatorList;
		private IList<ForeignKeyItem> _processingSiteList;


		private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
		private ObservableCollection<ReportFilterTypeEnum> _commentFilterList;

		/// <summary>
		/// Values bound to the time pickers; Filter keeps only the TimeSpan form produced by
		/// ConvertDateToTimeSpan in the setters. During a filter load these two fields also carry
		/// DateFrom and DateTo, see CheckFilterSettingsBeforeLoad.
		/// </summary>
		private DateTime? _timeFrom;
		private DateTime? _timeTo;

		#endregion

		#region Constructor

		[ImportingConstructor]
		public WashAreaManualWashReportFilterViewModel(ILookupsDataService dataService)
		{
			_dataService = dataService;

			_selectItemTypeCommand = new DelegateCommand(ShowItemType);
			_selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
			_selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
			_selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);



			_selectedItemRequest = new InteractionRequest<Confirmation>();
		}

		#endregion

		#region Properties

		public ICommand SelectItemTypeCommand
		{
			get { return _selectItemTypeCommand; }
		}

		public ICommand SelectSpecialityCommand
		{
			get { return _selectSpecialityCommand; }
		}

		public ICommand SelectProcessingSiteCommand
		{
			get { return _selectProcessingSiteCommand; }
		}

		public ICommand SelectOperatorCommand
		{
			get { return _selectOperatorCommand; }
		}

		public string Title
		{
			get { return "Wash Area \\ IAP Manual Wash and Inspection Report Filter"; }
		}

		/// <summary>
		/// This and the other pass-through properties read and write Filter directly, skip the
		/// write and the notification when the value is unchanged, and assume Filter is not null.
		/// </summary>
		public DateTime? DateFrom
		{
			get { return Filter.DateFrom; }
			set
			{
				if (Filter.DateFrom == value) return;
				Filter.DateFrom = value;
				RaisePropertyChanged(() => DateFrom);
			}
		}

		public DateTime? DateTo
		{
			get { return Filter.DateTo; }
			set
			{
				if (Filter.DateTo == value) return;
				Filter.DateTo = value;
				RaisePropertyChanged(() => DateTo);
			}
		}

		/// <summary>
		/// Setting a time updates both the picker value and Filter.TimeFrom; an equal value returns
		/// early and leaves Filter.TimeFrom as it is.
		/// </summary>
		public DateTime? TimeFrom
		{
			get { return _timeFrom; }
			set
			{
				if (_timeFrom == value) return;
				_timeFrom = value;
				Filter.TimeFrom = ConvertDateToTimeSpan(value);
				RaisePropertyChanged(() => TimeFrom);
			}
		}

		public DateTime? TimeTo
		{
			get { return _timeTo; }
			set
			{
				if (_timeTo == value) return;
				_timeTo = value;
				Filter.TimeTo = ConvertDateToTimeSpan(value);
				RaisePropertyChanged(() => TimeTo);
			}
		}

		public string Comment
		{
			get { return Filter.Comment; }
			set
			{
				if (Filter.Comment == value) return;
				Filter.Comment = value;
				RaisePropertyChanged(() => Comment);
			}
		}

		public ReportFilterTypeEnum CommentFilterType
		{
			get { return Filter.CommentFilterType; }
			set
			{
				if (Filter.CommentFilterType == value) return;
				Filter.CommentFilterType = value;
				RaisePropertyChanged(() => CommentFilterType);
			}
		}



		public string Description
		{
			get { return Filter.Description; }
			set
			{
				if (Filter.Description == value) return;
				Filter.Description = value;
				RaisePropertyChanged(() => Description);
			}
		}

		public ReportFilterTypeEnum DescriptionFilterType
		{
			get { return Filter.DescriptionFilterType; }
			set
			{
				if (Filter.DescriptionFilterType == value) return;
				Filter.DescriptionFilterType = value;
				RaisePropertyChanged(() => DescriptionFilterType);
			}
		}

		public string UniqueCode
		{
			get { return Filter.UniqueCode; }
			set
			{
				if (Filter.UniqueCode == value) return;
				Filter.UniqueCode = value;
				RaisePropertyChanged(() => UniqueCode);
			}
		}

		public string UserCode
		{
			get { return Filter.UserCode; }
			set
			{
				if (Filter.UserCode == value) return;
				Filter.UserCode = value;
				RaisePropertyChanged(() => UserCode);
			}
		}

		public string GIAI
		{
			get { return Filter.GIAI; }
			set
			{
				if (Filter.GIAI == value) return;
				Filter.GIAI = value;
				RaisePropertyChanged(() => GIAI);
			}
		}

		public int? LotNumber
		{
			get { return Filter.LotNumber; }
			set
			{
				if (Filter.LotNumber == value) return;
				Filter.LotNumber = value;
				RaisePropertyChanged(() => LotNumber);
			}
		}



		public bool? IsTrackable
		{
			get { return Filter.IsTrackable; }
			set
			{
				if (Filter.IsTrackable == value) return;
				Filter.IsTrackable = value;
				RaisePropertyChanged(() => IsTrackable);
			}
		}

		public bool? IsManualWash
		{
			get { return Filter.IsManualWash; }
			set
			{
				if (Filter.IsManualWash == value) return;
				Filter.IsManualWash = value;
				RaisePropertyChanged(() => IsManualWash);
			}
		}

		/// <summary>
		/// Choices for the comment match type, filled in InitViewData with None, Equals and Like.
		/// </summary>
		public ObservableCollection<ReportFilterTypeEnum> CommentFilterList
		{
			get { return _commentFilterList; }
			set
			{
				if (Equals(_commentFilterList, value)) return;
				_commentFilterList = value;
				RaisePropertyChanged(() => CommentFilterList);
			}
		}

		public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
		{
			get { return _descriptionFilterList; }
			set
			{
				if (Equals(_descriptionFilterList, value)) return;
				_descriptionFilterList = value;
				RaisePropertyChanged(() => DescriptionFilterList);
			}
		}


		public IInteractionRequest SelectedItemRequest
		{
			get
			{
				return _selectedItemRequest;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Raises the shared dialog with the prepared list. The callback acts only when the user
		/// confirms and casts Content back to the list type it was raised with, so cancelling
		/// leaves the filter unchanged.
		/// </summary>
		private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
		{
			_selectedItemRequest.Raise(new Confirmation()
			{
				Title = title,
				Content = content
			}, confirmation =>
			{
				if (confirmation.Confirmed)
				{
					HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
				}
			});
		}

		/// <summary>
		/// Dispatches on the dialog recorded by the last Show call; because the field is shared, a
		/// response always goes to whichever list was opened most recently.
		/// </summary>
		private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
		{
			switch (_selectedItemEnum)
			{
				case MultiSelectEnum.Speciality:
					UpdateSpecialityFilter(response);
					break;
				case MultiSelectEnum.ItemType:
					UpdateItemTypeFilter(response);
					break;
				case MultiSelectEnum.ProcessingSite:
					UpdateProcessingSiteFilter(response);
					break;
				case MultiSelectEnum.Operator:
					UpdateOperatorFilter(response);
					break;
			}
		}

		/// <summary>
		/// With fullReset false, an empty id list becomes null, so a dialog confirmed with nothing
		/// checked means no restriction on that field rather than matching nothing. With fullReset
		/// true, all lists are cleared except processing sites, which are set back to the user's
		/// default site.
		/// </summary>
		private void ResetMultiSiteLists(bool fullReset)
		{
			if (Filter == null) return;

			if (fullReset)
			{
				Filter.SpecialityIds = null;
				Filter.ItemTypeIds = null;
				Filter.ProcessingSiteIds = new List<Guid>();
				Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
				Filter.OperatorIds = null;
			}
			else
			{
				if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
					Filter.SpecialityIds = null;
				if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
					Filter.ItemTypeIds = null;
				if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
					Filter.ProcessingSiteIds = null;
				if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
					Filter.OperatorIds = null;
			}
		}

		/// <summary>
		/// Called by the base with a Filter property name; each case nulls that list and refreshes
		/// its IsSelected flag so the view updates. Any other id is ignored.
		/// </summary>
		protected override void ClearMultiSelection(string fieldId)
		{
			switch (fieldId)
			{
				case "SpecialityIds":
					Filter.SpecialityIds = null;
					RaisePropertyChanged(() => IsSpecialitySelected);
					break;
				case "ItemTypeIds":
					Filter.ItemTypeIds = null;
					RaisePropertyChanged(() => IsItemTypeSelected);
					break;
				case "ProcessingSiteIds":
					Filter.ProcessingSiteIds = null;
					RaisePropertyChanged(() => IsProcessingSiteSelected);
					break;
				case "OperatorIds":
					Filter.OperatorIds = null;
					RaisePropertyChanged(() => IsOperatorSelected);
					break;
				default:
					break;
			}
		}

		private void ShowSpeciality()
		{
			// The lists arrive asynchronously from InitViewData; until then no dialog is opened.
			if (_specialityList == null) return;
			_selectedItemEnum = MultiSelectEnum.Speciality;

			var selectList = new List<SelectedItemViewModel> ();

			// With IsShowInactive every speciality is offered. Otherwise only active ones are,
			// plus any inactive ones already in SpecialityIds, so an existing choice stays visible
			// and can be unchecked; for example an inactive speciality kept in a loaded filter
			// still appears, ticked.
			if (IsShowInactive)
			{

				foreach (var item in _specialityList)
				{
					selectList.Add(new SelectedItemViewModel(item));
						}
			}
			else
			{
				foreach (var item in _specialityList)
				{
					if (item.IsActive || (Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(item.Id)))
						selectList.Add(new SelectedItemViewModel(item));
				}

			}

			// Marks entries already in the filter as checked so the dialog opens showing the
			// current choice.
			if (Filter != null && Filter.SpecialityIds != null)
			{
				foreach (var item in selectList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectList, "Select Speciality");
		}

		/// <summary>
		/// A null response leaves the filter untouched; otherwise the checked ids replace
		/// SpecialityIds. An empty selection yields an empty list, which IsSpecialitySelected
		/// reports as false and Search turns into null.
		/// </summary>
		private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

				RaisePropertyChanged(() => IsSpecialitySelected);
			}
		}

		/// <summary>
		/// True only for a non-null, non-empty list; both null and zero ids give false.
		/// </summary>
		public bool IsSpecialitySelected
		{
			get
			{
				return (Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0);
			}
		}

		/// <summary>
		/// Same flow as ShowSpeciality over item types and ItemTypeIds; no dialog opens until the
		/// item type list has loaded.
		/// </summary>
		private void ShowItemType()
		{
			if (_itemTypeList == null) return;
			_selectedItemEnum = MultiSelectEnum.ItemType;

			var selectList = new List<SelectedItemViewModel>();

			if (IsShowInactive)
			{

				foreach (var item in _itemTypeList)
				{
					selectList.Add(new SelectedItemViewModel(item));
						}
			}
			else
			{
				foreach (var item in _itemTypeList)
				{
					if (item.IsActive || (Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(item.Id)))
						selectList.Add(new SelectedItemViewModel(item));
				}

			}

			if (Filter != null && Filter.ItemTypeIds != null)
			{
				foreach (var item in selectList.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectList, "Select Item Type");
		}

		private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

				RaisePropertyChanged(() => IsItemTypeSelected);
			}
		}

		public bool IsItemTypeSelected
		{
			get
			{
				return (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0);
			}
		}

		/// <summary>
		/// Same flow again for processing sites. The default filter preselects the user's default
		/// site, so that site opens checked.
		/// </summary>
		private void ShowProcessingSite()
		{
			if (_processingSiteList == null) return;
			_selectedItemEnum = MultiSelectEnum.ProcessingSite;

			var selectList = new List<SelectedItemViewModel>();

			if (IsShowInactive)
			{
				foreach (var item in _processingSiteList)
				{
					selectList.Add(new SelectedItemViewModel(item));
						}
			}
			else
			{
				foreach (var item in _processingSiteList)
				{
					if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(item.Id)))
						selectList.Add(new SelectedItemViewModel(item));
				}

			}

			if (Filter != null && Filter.ProcessingSiteIds != null)
			{
				foreach (var item in selectList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectList, "Select Processing Site");
		}

		private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

				RaisePropertyChanged(() => IsProcessingSiteSelected);
			}
		}

		public bool IsProcessingSiteSelected
		{
			get
			{
				return (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0);
			}
		}

		/// <summary>
		/// CanExecute for the operator command; it is re-evaluated once the operator list loads.
		/// </summary>
		private bool ShowOperatorEnabled()
		{
			return _operatorList != null;
		}

		/// <summary>
		/// No null check here: the command's CanExecute keeps this from running before
		/// _operatorList is set.
		/// </summary>
		private void ShowOperator()
		{
			_selectedItemEnum = MultiSelectEnum.Operator;

			var selectList = new List<SelectedItemViewModel>();

			if (IsShowInactive)
			{

				foreach (var item in _operatorList)
				{
					selectList.Add(new SelectedItemViewModel(item));
						}
			}
			else
			{
				foreach (var item in _operatorList)
				{
					if (item.IsActive || (Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(item.Id)))
						selectList.Add(new SelectedItemViewModel(item));
				}

			}

			if (Filter != null && Filter.OperatorIds != null)
			{
				foreach (var item in selectList.Where(x => Filter.OperatorIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectList, "Select Operator");
		}

		private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();

				RaisePropertyChanged(() => IsOperatorSelected);
			}
		}

		public bool IsOperatorSelected
		{
			get
			{
				return (Filter.OperatorIds != null && Filter.OperatorIds.Count > 0);
			}
		}

		/// <summary>
		/// Runs the base setup first, then fills the picker values from Filter, builds the
		/// match-type lists and starts the four lookup requests. The requests answer through
		/// callbacks, so the lists may still be null when this method returns.
		/// </summary>
		protected override void InitViewData()
		{
			base.InitViewData();

			// Turns the stored TimeSpan bounds into picker values, passing a setter so the result
			// goes through TimeFrom and TimeTo.
			ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
			ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);
			// The null check keeps a repeated initialisation from adding the three entries again.
			if (_commentFilterList == null)
			{
				_commentFilterList = new ObservableCollection<ReportFilterTypeEnum>();
				_commentFilterList.Add(ReportFilterTypeEnum.None);
				_commentFilterList.Add(ReportFilterTypeEnum.Equals);
				_commentFilterList.Add(ReportFilterTypeEnum.Like);
			}

			if (_descriptionFilterList == null)
			{
				_descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
				_descriptionFilterList.Add(ReportFilterTypeEnum.None);
				_descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
				_descriptionFilterList.Add(ReportFilterTypeEnum.Like);
			}

			_dataService.GetAllCombinedPackItemTypes(list =>
			{
				_itemTypeList = new List<LookupHeaderDTO>(list);
			}, true);

			_dataService.GetAllPackSpecialities(list =>
			{
				_specialityList = new List<LookupHeaderDTO>(list);
			}, true);

			// Sites and operators are sorted by Description before being offered; item types and
			// specialities keep the service's order.
			_dataService.GetAllProcessingSiteLocations(list =>
			{
				_processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
			}, true);

			// Operators are limited to those found in tracking history with one of these six
			// statuses.
			var statusList = new List<TrackedEntityStatusEnum>();
			statusList.Add(TrackedEntityStatusEnum.Manual);
			statusList.Add(TrackedEntityStatusEnum.Washed);
			statusList.Add(TrackedEntityStatusEnum.InspectedOk);
			statusList.Add(TrackedEntityStatusEnum.InspectFail);
			statusList.Add(TrackedEntityStatusEnum.NotWashed);
			statusList.Add(TrackedEntityStatusEnum.ManualReason);

			_dataService.GetAllTrackingHistoryOperatorsByStatus(statusList, list =>
			{
				_operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
				// Re-evaluates the operator command, which stays disabled until this list exists.
				_selectOperatorCommand.RaiseCanExecuteChanged();
			}, true);
		}

		/// <summary>
		/// Turns empty id lists into null before the base runs the search.
		/// </summary>
		protected override void Search()
		{
			ResetMultiSiteLists(false);

			base.Search();
		}
		#endregion

		#region IReportCriteria

		/// <summary>
		/// The default filter starts from the start of today with no time limits. After the base
		/// call returns, the processing site is set to the user's default site, and any saved
		/// filter choice is reset.
		/// </summary>
		protected override void CreateDefaultFilter(Action<ReportWashAreaManualWashFilterDTO> callback)
		{
			// Clearing TimeFrom and TimeTo through their setters resets the picker values and
			// raises notifications; the setters return early if the values are already null.
			base.CreateDefaultFilter(filter =>
			{
				TimeFrom = null;
				TimeTo = null;

				filter.DateFrom = DateTime.Today;

				callback(filter);
			});

			// Written to Filter rather than to the callback's filter, and the list is replaced
			// directly, so IsProcessingSiteSelected has to be raised by hand.
			Filter.ProcessingSiteIds = new List<Guid>();
			Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
			RaisePropertyChanged(() => IsProcessingSiteSelected);

			ResetSavedFilter();
		}

		/// <summary>
		/// Identifies this report's filter to the base class.
		/// </summary>
		protected override ReportFilterNameEnum ReportFilterName()
		{
			return ReportFilterNameEnum.WashAreaManualWashReportFilter;
		}

		#endregion

		#region AmendSearchBeforeSave

		/// <summary>
		/// The date bounds are cleared so a saved filter holds no fixed dates, and the time bounds
		/// are copied into TimeFromTicks and TimeToTicks, the form UpdateFilterSettingsAfterLoad
		/// reads back. Both changes are made before the base save step runs.
		/// </summary>
		protected override void AmendFilterSettingsBeforeSave()
		{
			Filter.DateFrom = null;
			Filter.DateTo = null;
			Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
			Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

			base.AmendFilterSettingsBeforeSave();
		}

		/// <summary>
		/// Keeps the DateFrom and DateTo that Filter holds at this point in _timeFrom and _timeTo,
		/// so UpdateFilterSettingsAfterLoad can put them back on the loaded filter, whose dates
		/// were cleared when it was saved.
		/// </summary>
		protected override void CheckFilterSettingsBeforeLoad()
		{
			_timeFrom = Filter.DateFrom;
			_timeTo = Filter.DateTo;

			base.CheckFilterSettingsBeforeLoad();
		}

		/// <summary>
		/// Order matters: the dates are restored from _timeFrom and _timeTo before the TimeFrom and
		/// TimeTo setters overwrite those fields. Ticks become TimeSpan values in Filter and then
		/// picker values; for example, ticks saved for 08:00 become an eight-hour TimeSpan in
		/// Filter.TimeFrom, which is then converted for the picker.
		/// </summary>
		protected override void UpdateFilterSettingsAfterLoad()
		{
			DateFrom = _timeFrom;
			DateTo = _timeTo;

			Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
			Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

			TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
			TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

			base.UpdateFilterSettingsAfterLoad();
		}
		#endregion

		#region HelperClasses
		/// <summary>
		/// Identifies the four multi-select dialogs for HandleMultiSelectResponse.
		/// </summary>
		private enum MultiSelectEnum
		{
			ItemType,
			Speciality,
			ProcessingSite,
			Operator
		}

		#endregion
	}
}
