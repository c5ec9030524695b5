/*
 * Backs an SLA filter screen, reading and writing a filter object held by the base class. Scalar
 * properties pass straight through to that filter. InitViewData builds two small local lists and
 * asks the lookups service for four more, which are cached when their callbacks run. Each Show
 * method builds selectable items from a cached list, marks the ones already in the filter, records
 * which picker is open in _selectedItemEnum and raises an interaction request. A confirmed reply
 * is routed by that field to the matching Update method, which writes the chosen ids back to the
 * filter; Search then turns empty lists into null, and the filter can be saved to or removed from
 * an XML file.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Compliance;
using SyvaVan.Common.Enums;
using System.IO;
using System.Xml.Serialization;

namespace SyvaVan.Client.Modules.Compliance.ViewModels
{
    /// <summary>
    /// MEF exports this class under the interface, so importers get this implementation through the
    /// container.
    /// </summary>
    [Export(typeof(IComplianceFilterViewModel))]
    public class ComplianceFilterViewModel : EditFilterSearchViewModel<CompliancePackFilterDTO>, IComplianceFilterViewModel
    {
        #region Private variable
        /// <summary>
        /// Supplies the four remote lookup lists that InitViewData requests.
        /// </summary>
        private readonly ILookupsDataService _dataService;
		private DelegateCommand _selectSpecialityCommand;
		private DelegateCommand _selectTransferPointCommand;
		private DelegateCommand _selectPositionTreeCommand;
		private readonly DelegateCommand _suppressScanAutoEnter;
		private DelegateCommand _selectPriorityCommand;
		private DelegateCommand _selectItemTypeCommand;
		private DelegateCommand _saveFilterCommand;
		private DelegateCommand _resetSavedFilterCommand;
		/// <summary>
		/// Shared by the Show and Handle methods: each Show method sets it before raising its
		/// request, so a confirmed reply is routed to whichever picker was opened last.
		/// </summary>
		private MultiSelectEnum _selectedItemEnum;
		private readonly InteractionRequest<Confirmation> _selectedItemRequest;
		private readonly InteractionRequest<Confirmation> _treeViewRequest;

		/// <summary>
		/// These caches stay null until their lookup callback runs, and each Show method returns
		/// without opening a dialog while its cache is still null; _priorityList is filled locally
		/// instead.
		/// </summary>
		private IEnumerable<ForeignKeyItem> _transferPointList;//cache the all Transfer point
		private IEnumerable<LookupHeaderDTO> _specialityList;
		private IEnumerable<TrackingStatusAreaDTO> _packStatusArea;
		private IList<PackPriorityEnum> _priorityList;
		private IList<LookupHeaderDTO> _itemTypeList;
		#endregion

		public string Title => "SLA Filter";

		#region select commands, the properties
		public ICommand SelectTransferPointCommand => _selectTransferPointCommand;
		public ICommand SelectSpecialityCommand => _selectSpecialityCommand;
		public ICommand SelectPositionTreeCommand => _selectPositionTreeCommand;
		public ICommand SelectItemTypeCommand => _selectItemTypeCommand;
		public ICommand SuppressScanAutoEnter => _suppressScanAutoEnter;
		public ICommand SelectPriorityCommand => _selectPriorityCommand;
		public ICommand SaveFilterCommand => _saveFilterCommand;
		public ICommand ResetSavedFilterCommand => _resetSavedFilterCommand;

		private bool _isHiddenTransferPointPacks;
		/// <summary>
		/// Read-only flag set from the transfer-point lookup callback, which raises its change
		/// notification by hand because there is no setter.
		/// </summary>
		public bool IsHiddenTransferPointPacks => _isHiddenTransferPointPacks;

		#endregion

		#region Filter Properties
		/// <summary>
		/// Like the other filter properties below, this writes through to Filter and raises a
		/// change notification only when the new value differs, so assigning the same value is
		/// silent.
		/// </summary>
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
		public bool? IsPaused
		{
			get { return Filter.IsPaused; }
			set
			{
				if (Filter.IsPaused != value)
				{
					Filter.IsPaused = value;
					RaisePropertyChanged(() => IsPaused);
				}
			}
		}
		public bool IncludeHiddenTransferPointPacks
		{
			get { return Filter.IncludeHiddenTransferPointPacks; }
			set
			{
				if (Filter.IncludeHiddenTransferPointPacks != value)
				{
					Filter.IncludeHiddenTransferPointPacks = value;
					RaisePropertyChanged(() => IncludeHiddenTransferPointPacks);
				}
			}
		}

		public bool OrderDisplayWithPriorityFirst
		{
			get { return Filter.OrderDisplayWithPriorityFirst; }
			set
			{
				if (Filter.OrderDisplayWithPriorityFirst != value)
				{
					Filter.OrderDisplayWithPriorityFirst = value;
					RaisePropertyChanged(() => OrderDisplayWithPriorityFirst);
				}
			}
		}

		public DateTime? BreachDateFrom
		{
			get { return Filter.BreachDateFrom; }
			set
			{
				if (Filter.BreachDateFrom != value)
				{
					Filter.BreachDateFrom = value;
					RaisePropertyChanged(() => BreachDateFrom);
				}
			}
		}
		public DateTime? BreachDateTo
		{
			get { return Filter.BreachDateTo; }
			set
			{
				if (Filter.BreachDateTo != value)
				{
					Filter.BreachDateTo = value;
					RaisePropertyChanged(() => BreachDateTo);
				}
			}
		}
		public DateTime? LastScannedDateFrom
		{
			get { return Filter.LastScannedDateFrom; }
			set
			{
				if (Filter.LastScannedDateFrom != value)
				{
					Filter.LastScannedDateFrom = value;
					RaisePropertyChanged(() => LastScannedDateFrom);
				}
			}
		}
		public DateTime? LastScannedDateTo
		{
			get { return Filter.LastScannedDateTo; }
			set
			{
				if (Filter.LastScannedDateTo != value)
				{
					Filter.LastScannedDateTo = value;
					RaisePropertyChanged(() => LastScannedDateTo);
				}
			}
		}

		/// <summary>
		/// Surfaces the filter's PageSize under a display name; CreateDefaultFilter seeds it from
		/// the minimum-records system setting.
		/// </summary>
		public int MaximumRecordsPerPage
		{
			get { return Filter.PageSize; }
			set
			{
				if (Filter.PageSize != value)
				{
					Filter.PageSize = value;
					RaisePropertyChanged(() => MaximumRecordsPerPage);
				}
			}
		}
		private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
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

		#endregion

		#region Init view data
		/// <summary>
		/// MEF calls this constructor and injects the lookups service. The commands and both
		/// interaction requests are created here, before any list data exists.
		/// </summary>
		[ImportingConstructor]
		public ComplianceFilterViewModel(ILookupsDataService dataService)
		{
			_dataService = dataService;

			_selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
			_selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
			_selectPositionTreeCommand = new DelegateCommand(ShowPositionTree);
			_selectPriorityCommand = new DelegateCommand(ShowPriority);
			_selectItemTypeCommand = new DelegateCommand(ShowItemType);

			// Executing this command runs an empty method, so it has no effect.
			_suppressScanAutoEnter = new DelegateCommand(DoNothing);
			_saveFilterCommand = new DelegateCommand(SaveFilter);
			_resetSavedFilterCommand = new DelegateCommand(ResetSavedFilter);
			_selectedItemRequest = new InteractionRequest<Confirmation>();
			_treeViewRequest = new InteractionRequest<Confirmation>();
		}

		/// <summary>
		/// Calls the base first, then fills local lists and issues the remote requests. The
		/// callbacks may run after this method returns, so the caches can still be null right after
		/// it.
		/// </summary>
		protected override void InitViewData()
		{
			base.InitViewData();

			#region Get data from local
			// The null checks keep repeated InitViewData calls from adding the same entries twice;
			// the remote lists are re-requested on every call and replaced when their callbacks
			// arrive.
			if (_descriptionFilterList == null)
			{
				_descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
				_descriptionFilterList.Add(ReportFilterTypeEnum.All);
				_descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
				_descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
			}

			if (_priorityList == null)
			{
				_priorityList = new List<PackPriorityEnum>();
				_priorityList.Add(PackPriorityEnum.Blue);
				_priorityList.Add(PackPriorityEnum.Red);
				_priorityList.Add(PackPriorityEnum.Amber);
			}
			#endregion

			#region Get data from remote source
			//get the Speciality
			_dataService.GetAllPackSpecialities(list =>
			{
				_specialityList = new ObservableCollection<LookupHeaderDTO>(list);
			}, false);

			//get the PackStatusArea
			_dataService.GetTrackingStatusAreaList(list =>
			{
				_packStatusArea = new List<TrackingStatusAreaDTO>(list);
			});

			//Combined PackItemTypeList table
			_dataService.GetAllCombinedPackItemTypes(list =>
			{
				_itemTypeList = new List<LookupHeaderDTO>(list);
			}, true);

			//get the Transfer Point 
			_dataService.GetAllTransferSLA(list =>
			{
				// Hidden transfer points come in the list too, so the pick-list can show them; the
				// list is sorted by description for display.
				_transferPointList = new List<ForeignKeyItemWithCode>(list.OrderBy(y => y.Description));
				// true.ToString() is "True", so the flag is set when any transfer point's Code
				// string equals "True"; for example, codes "False","True" give true.
				_isHiddenTransferPointPacks = list.Any(x => x.Code == true.ToString());
				RaisePropertyChanged(() => IsHiddenTransferPointPacks);
			}, false);

			#endregion
		}
        #endregion


        #region Interaction request Methods
        private void DoNothing()
		{
		}

		public IInteractionRequest SelectedItemRequest => _selectedItemRequest;

		/// <summary>
		/// Opens the shared multi-select dialog. When it is confirmed, the reply's Content is cast
		/// back to the item list and handed on; a cancelled dialog leaves the filter untouched.
		/// </summary>
		private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
		{
			_selectedItemRequest.Raise(new Confirmation { Title = title, Content = content },
				confirmation =>
				{
					if (confirmation.Confirmed)
					{
						HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
					}
				});
		}

		/// <summary>
		/// Position replies come back through the tree-view request instead, so that case does
		/// nothing here.
		/// </summary>
		private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
		{
			switch (_selectedItemEnum)
			{
				case MultiSelectEnum.Speciality:
					UpdateSpecialityFilter(response);
					break;
				case MultiSelectEnum.TransferPoint:
					UpdateTransferPointFilter(response);
					break;
				case MultiSelectEnum.Priority:
					UpdatePriorityFilter(response);
					break;
				case MultiSelectEnum.ItemType:
					UpdateItemTypeFilter(response);
					break;
				case MultiSelectEnum.Position:
					break;
			}
		}

		/// <summary>
		/// With fullReset, the speciality, transfer point, position and priority lists are cleared
		/// to null. Otherwise each of those lists, plus the item-type ids, becomes null only if it
		/// is empty; for example, deselecting every speciality leaves an empty list, which becomes
		/// null here before the search.
		/// </summary>
		private void ResetMultiSiteLists(bool fullReset)
		{
			// Nothing is normalized until a filter has been created.
			if (Filter == null)
				return;

			if (fullReset)
			{
				//on view reset
				Filter.SpecialityIds = null;
				Filter.TransferPointIds = null;
				Filter.PositionDescriptions = null;
				Filter.PriorityList = null;
			}

			else
			{
				//on Execution Pack Search
				if (Filter.SpecialityIds?.Count == 0)
                {
					Filter.SpecialityIds = null;
				}
					
				if (Filter.TransferPointIds?.Count == 0)
				{
					Filter.TransferPointIds = null;
				}
					
				if (Filter.PositionDescriptions?.Count == 0)
				{
					Filter.PositionDescriptions = null;
				}
					
				if (Filter.PriorityList?.Count == 0)
				{
					Filter.PriorityList = null;
				}
					
				if (Filter.PackItemTypeIds != null && !Filter.PackItemTypeIds.Any())
				{
					Filter.PackItemTypeIds = null;
				}
					
			}
		}
		#endregion

		#region TreeView
		public IInteractionRequest TreeViewRequest => _treeViewRequest;

		/// <summary>
		/// Same confirm-and-route pattern as ShowMultiSelect, but it uses the tree-view request and
		/// the hierarchical item type.
		/// </summary>
		private void ShowTreeView(List<SelectedItemTreeViewModel> content, string title)
		{
			_treeViewRequest.Raise(new Confirmation { Title = title, Content = content },
				confirmation =>
				{
					if (confirmation.Confirmed)
					{
						HandleTreeViewResponse((List<SelectedItemTreeViewModel>)confirmation.Content);
					}
				});
		}

		/// <summary>
		/// Only acts if the last picker opened was the position tree.
		/// </summary>
		private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
		{
			if (_selectedItemEnum == MultiSelectEnum.Position)
			{
				UpdatePositionTreeFilter(response);
			}
		}
		#endregion


		#region Methods Filter

		private void ShowSpeciality()
		{
			// The lists arrive asynchronously from InitViewData; until then no dialog is opened.
			if (_specialityList == null)
			{
				return;
			}

			// Must be set before the dialog is raised so that the confirmed reply reaches
			// UpdateSpecialityFilter.
			_selectedItemEnum = MultiSelectEnum.Speciality;

			var selectedItemViewModels = new List<SelectedItemViewModel>();
			foreach (LookupHeaderDTO lu in _specialityList)
			{
				selectedItemViewModels.Add(new SelectedItemViewModel(lu));
			}

			// Pre-ticks items whose Id is already in the filter, so the dialog opens showing the
			// current selection.
			if (Filter != null && Filter.SpecialityIds != null)
			{
				foreach (SelectedItemViewModel item in selectedItemViewModels.Where(x => Filter.SpecialityIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}


			ShowMultiSelect(selectedItemViewModels, "Select Speciality");
		}

		private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				// Replaces the ids with a fresh list of the ticked items; if none are ticked the
				// list is empty, and Search later turns it into null.
				Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsSpecialitySelected);
			}
		}

		/// <summary>
		/// True only when at least one speciality id is stored; Update raises its notification
		/// after each change.
		/// </summary>
		public bool IsSpecialitySelected
		{
			get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
		}
		#endregion

		#region Methods Transfer Point 
		private void ShowTransferPoint()
		{
			if (_transferPointList == null)
			{
				return;
			}

			_selectedItemEnum = MultiSelectEnum.TransferPoint;

			var selectedItemViewModels = new List<SelectedItemViewModel>();
			// The cache holds ForeignKeyItemWithCode entries sorted by description, so the dialog
			// lists them in that order.
			foreach (ForeignKeyItem lu in _transferPointList)
			{
				selectedItemViewModels.Add(new SelectedItemViewModel(lu));
			}

			if (Filter != null && Filter.TransferPointIds != null)
			{
				foreach (SelectedItemViewModel item in selectedItemViewModels.Where(x => Filter.TransferPointIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectedItemViewModels, "Select Transfer Point");
		}


		private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsTransferPointSelected);
			}
		}
		public bool IsTransferPointSelected
		{
			get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
		}
		#endregion

		#region Current position filter methods
		/// <summary>
		/// Builds a two-level tree with one parent per status area and one child per status
		/// description, all unticked, then restores ticks from the filter.
		/// </summary>
		private void ShowPositionTree()
		{
			if (_packStatusArea == null)
			{
				return;
			}

			_selectedItemEnum = MultiSelectEnum.Position;

			var selectedItemViewModels = new List<SelectedItemTreeViewModel>();

			//convert child tree structure
			foreach (TrackingStatusAreaDTO area in _packStatusArea)
			{
				SelectedItemTreeViewModel parenModel = new SelectedItemTreeViewModel();
				List<SelectedItemTreeViewModel> childrenModels = new List<SelectedItemTreeViewModel>();

				foreach (string s in area.StatusDescList)
				{
					SelectedItemTreeViewModel childModel = new SelectedItemTreeViewModel
					{
						Description = s,
						IsSelected = false
					};

					childrenModels.Add(childModel);
				}

				parenModel.Description = area.AreaDescription;
				parenModel.IsSelected = false;
				parenModel.Children = childrenModels;

				selectedItemViewModels.Add(parenModel);
			}

			if (Filter != null && Filter.PositionDescriptions != null)
			{
				foreach (var parentItem in selectedItemViewModels)
				{
					// Children are matched against the filter by description text. A parent is
					// ticked only when every child is ticked: with 3 children and 2 stored
					// descriptions it stays unticked, with all 3 it is ticked, and a parent with
					// no children is ticked because 0 equals 0.
					foreach (var childItem in parentItem.Children.Where(x => Filter.PositionDescriptions.Contains(x.Description)))
					{
						childItem.IsSelected = true;
					}

					if (parentItem.Children.Count() == parentItem.Children.Where(x => x.IsSelected).Count())
						parentItem.IsSelected = true;
				}
			}
			ShowTreeView(selectedItemViewModels, "Select Current Position");
		}

		/// <summary>
		/// Only ticked child descriptions are stored, in tree order; a parent's own tick is not
		/// saved, so it is worked out again from its children the next time the tree opens.
		/// </summary>
		private void UpdatePositionTreeFilter(List<SelectedItemTreeViewModel> response)
		{
			if (response != null)
			{
				Filter.PositionDescriptions = new List<string>();
				foreach (var parentItem in response)
				{
					foreach (var childItem in parentItem.Children)
					{
						if (childItem.IsSelected)
							Filter.PositionDescriptions.Add(childItem.Description);
					}
				}
				RaisePropertyChanged(() => IsPositionSelected);
			}
		}

		public bool IsPositionSelected
		{
			get { return Filter.PositionDescriptions != null && Filter.PositionDescriptions.Count > 0; }
		}
		#endregion

		private void ShowItemType()
		{
			if (_itemTypeList == null)
			{
				return;
			}

			_selectedItemEnum = MultiSelectEnum.ItemType;

			var selectedItemViewModels = new List<SelectedItemViewModel>();
			foreach (LookupHeaderDTO lu in _itemTypeList)
			{
				selectedItemViewModels.Add(new SelectedItemViewModel(lu));
			}

			if (Filter != null && Filter.PackItemTypeIds != null)
			{
				foreach (SelectedItemViewModel item in selectedItemViewModels.Where(x => Filter.PackItemTypeIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}
			ShowMultiSelect(selectedItemViewModels, "Select Item Type");
		}

		private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.PackItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsItemTypeSelected);
			}
		}

		public bool IsItemTypeSelected
		{
			get { return Filter.PackItemTypeIds != null && Filter.PackItemTypeIds.Any(); }
		}
		#region Priority filter methods
		/// <summary>
		/// Items are built from the local priority list, using each enum's name for both arguments.
		/// </summary>
		private void ShowPriority()
		{
			_selectedItemEnum = MultiSelectEnum.Priority;

			var selectedItemViewModels = new List<SelectedItemViewModel>();
			foreach (PackPriorityEnum lu in _priorityList)
			{
				selectedItemViewModels.Add(new SelectedItemViewModel(lu.ToString(), lu.ToString(), true));
			}


			if (Filter != null && Filter.PriorityList != null)
			{
				foreach (var priority in Filter.PriorityList)
				{
					// Stored priorities are matched to items by enum name, for example
					// PackPriorityEnum.Red to the item named "Red".
					selectedItemViewModels.FirstOrDefault(x => x.Name == priority.ToString()).IsSelected = true;
				}
			}
			ShowMultiSelect(selectedItemViewModels, "Select Priority");
		}

		private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.PriorityList = new List<PackPriorityEnum>();
				foreach (var x in response.Where(x => x.IsSelected))
				{
					// Turns the ticked item's name back into the enum, so "Amber" becomes
					// PackPriorityEnum.Amber; this works because ShowPriority named each item with
					// ToString().
					Filter.PriorityList.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), x.Name));
				}
				RaisePropertyChanged(() => IsPrioritySelected);
			}
		}

		public bool IsPrioritySelected
		{
			get { return Filter.PriorityList != null && Filter.PriorityList.Count > 0; }
		}
		#endregion
		#region Filter Save and Reset

		private void SaveFilter()
		{
			SerializeSaveFilterData();
		}

		/// <summary>
		/// Appends the fixed file name, with a backslash separator, to the folder path from
		/// GetCoreFilePath.
		/// </summary>
		private string GetFilePath()
		{
			return GetCoreFilePath() + "\\SLAFilterData.xml";
		}

		/// <summary>
		/// Saves a clone of the current filter as XML, with the four date-range fields cleared, so
		/// a loaded filter carries no breach or last-scanned dates. The serializer is built for the
		/// runtime type of Filter.
		/// </summary>
		private void SerializeSaveFilterData()
		{
			var tempFilter = new CompliancePackFilterDTO();

			tempFilter = CloneFilter();

			XmlSerializer x = new XmlSerializer(Filter.GetType());

			tempFilter.BreachDateFrom = null;
			tempFilter.BreachDateTo = null;
			tempFilter.LastScannedDateFrom = null;
			tempFilter.LastScannedDateTo = null;


			string path = GetFilePath();

			// If no folder path is available, nothing is saved and no notification is raised.
			if (string.IsNullOrEmpty(path))
				return;

			try
			{
				// Makes sure the target folder exists before the first write; later saves skip
				// this because the file is already there.
				if (!File.Exists(path))
					new FileInfo(path).Directory.Create();

				// CreateText overwrites any earlier saved filter.
				using (StreamWriter sw = File.CreateText(path))
				{
					x.Serialize(sw, tempFilter);
				}

				RaiseNotificationRequest("SLA Filter", "Filter settings has been saved. ");
			}
			catch (Exception ex)
			{
				string s = "This filter could not be saved" + Environment.NewLine + Environment.NewLine;
				s += ex.Message;
				RaiseNotificationRequest("Error on Save", s);
			}
		}

		/// <summary>
		/// Replaces the current filter with a default one first, then deletes the saved file; the
		/// removal notice appears only if a file existed.
		/// </summary>
		private void ResetSavedFilter()
		{
			CreateDefaultFilter(filter => Filter = filter);
			RemoveSaveFilterData();
		}

		private void RemoveSaveFilterData()
		{
			string path = GetFilePath();

			if (string.IsNullOrEmpty(path))
				return;

			try
			{
				if (File.Exists(path))
				{
					File.Delete(path);
					RaiseNotificationRequest("SLA Filter", "Filter settings has been removed. ");
				}
			}
			catch (Exception ex)
			{
				string s = "This filter could not be removed" + Environment.NewLine + Environment.NewLine;
				s += ex.Message;
				RaiseNotificationRequest("Error on Removal", s);
			}
		}
		#endregion

		/// <summary>
		/// Empty selection lists are turned into null before the base search runs.
		/// </summary>
		protected override void Search()
		{
			ResetMultiSiteLists(false);
			base.Search();
		}

		#region Paging
		/// <summary>
		/// The lower paging limit comes from the system setting, the same value CreateDefaultFilter
		/// uses for the starting page size.
		/// </summary>
		protected override int MinimumRecordsPerPage => SettingService.GetSystemSetting<int>(SystemSettingEnum.MinimumRecordsPerPage);

		/// <summary>
		/// Wraps the caller's callback so every default filter gets PageSize set from the
		/// minimum-records setting before it is passed on.
		/// </summary>
		protected override void CreateDefaultFilter(Action<CompliancePackFilterDTO> callback)
		{
			base.CreateDefaultFilter(filter =>
			{
				filter.PageSize = SettingService.GetSystemSetting<int>(SystemSettingEnum.MinimumRecordsPerPage);
				callback(filter);
			});

			// Clones whatever Filter holds once the base call returns; if the base invokes the
			// callback synchronously, this is the new default filter.
			OriginalFilter = (CompliancePackFilterDTO)Filter.Clone();    // used for filter change detection
		}
		/// <summary>
		/// Changes to IncludeHiddenTransferPointPacks are reported as skippable to the base change
		/// check; every other property name is decided by the base.
		/// </summary>
		protected override bool IsSkipFilterChangeCheck(string filterPropertyName)
		{
			if (filterPropertyName == "IncludeHiddenTransferPointPacks")
			{
				return true;
			}
			return base.IsSkipFilterChangeCheck(filterPropertyName);
		}
		#endregion

		/// <summary>
		/// Says which picker is open, so the shared confirmation handlers know which filter list a
		/// reply updates.
		/// </summary>
		private enum MultiSelectEnum
		{
			Speciality,
			TransferPoint,
			Position,
			Priority,
			ItemType
		} 
	}
}
