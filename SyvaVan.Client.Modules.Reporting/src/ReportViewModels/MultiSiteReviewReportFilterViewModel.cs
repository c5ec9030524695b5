/*
 * Backs the filter popup for the multi-site review report by editing the date bounds directly on
 * the shared Filter object and letting the user pick processing sites through a Confirmation
 * interaction request. The site list loads asynchronously in InitViewData, and the select command
 * does nothing until it arrives. Once loaded, the command builds a checklist that pre-ticks the
 * sites already in Filter.ProcessingSiteIds, and a confirmed dialog replaces that id list with the
 * ticked ids. Before a search, an empty id list becomes null. The dates are copied aside before
 * filter settings load and written back afterwards.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	[Export(typeof(IMultiSiteReviewReportFilterViewModel))]
	public sealed class MultiSiteReviewReportFilterViewModel : ReportFilterSearchViewModel<ReportMultiSiteReviewFilterDTO>,
		IMultiSiteReviewReportFilterViewModel
	{
		/// <summary>
		/// Records which picker opened the shared dialog so HandleMultiSelectResponse can route the
		/// result; ProcessingSite is the only case.
		/// </summary>
		private enum MultiSelectEnum
		{
			ProcessingSite
		}

		private readonly ILookupsDataService _dataService;
		private readonly DelegateCommand _selectProcessingSiteCommand;
		/// <summary>
		/// Set in ShowProcessingSite before the dialog is raised, and read when the confirmation
		/// callback runs.
		/// </summary>
		private MultiSelectEnum _selectedItemEnum;
		private readonly InteractionRequest<Confirmation> _selectedItemRequest;
		private IList<ForeignKeyItem> _processingSiteList;
		private DateTime? _timeFrom;
		private DateTime? _timeTo;

		[ImportingConstructor]
		public MultiSiteReviewReportFilterViewModel(ILookupsDataService dataService)
		{
			_dataService = dataService;
			_selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
			_selectedItemRequest = new InteractionRequest<Confirmation>();
		}

		public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }

		public string Title { get { return "Multi-Site Review Report Filter"; } }

		public DateTime? DateFrom {
			get
			{
				return Filter.DateFrom;
			}
			set
			{
				// Skips the change notification when the value is unchanged.
				if (Filter.DateFrom != value)
				{
					Filter.DateFrom = value;
					RaisePropertyChanged(() => DateFrom);
				}
			}
		}

		public DateTime? DateTo
		{
			get
			{
				return Filter.DateTo;
			}
			set
			{
				if (Filter.DateTo != value)
				{
					Filter.DateTo = value;
					RaisePropertyChanged(() => DateTo);
				}
			}
		}

		public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

		private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
		{
			_selectedItemRequest.Raise(new Confirmation
			{
				Title = title,
				Content = content
			}, confirmation =>
			{
				if (confirmation.Confirmed)
				{
					// The dialog hands back the same list type it was given, with IsSelected
					// toggled per item.
					var selected = (List<SelectedItemViewModel>)confirmation.Content;
					HandleMultiSelectResponse(selected);
				}
			});
		}

		private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
		{
			switch (_selectedItemEnum)
			{
				case MultiSelectEnum.ProcessingSite:
					UpdateProcessingSiteFilter(response);
					break;
			}
		}

		/// <summary>
		/// With reset true the site list is always cleared. With reset false only an empty list is
		/// normalised to null, so confirming with nothing ticked (Count 0) searches as "no site
		/// restriction".
		/// </summary>
		private void ResetMultiSiteLists(bool reset)
		{
			if (Filter == null)
			{
				return;
			}

			if (reset)
			{
				Filter.ProcessingSiteIds = null;
			}
			else
			{
				if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
				{
					Filter.ProcessingSiteIds = null;
				}
			}
		}

		protected override void ClearMultiSelection(string fieldId)
		{
			// The fieldId must match the DTO property name exactly; any other value is ignored.
			if (fieldId == "ProcessingSiteIds")
			{
				Filter.ProcessingSiteIds = null;
				RaisePropertyChanged(() => IsProcessingSiteSelected);
			}
		}

		private void ShowProcessingSite()
		{
			// The list arrives asynchronously from InitViewData; until then no dialog is opened.
			if (_processingSiteList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.ProcessingSite;

			List<SelectedItemViewModel> items = new List<SelectedItemViewModel>();
			// With IsShowInactive every site is offered. Otherwise an inactive site appears only
			// if it is already selected, so an earlier choice stays visible and can be unticked.
			if (IsShowInactive)
			{
				foreach (ForeignKeyItem item in _processingSiteList)
				{
					items.Add(new SelectedItemViewModel(item));
				}
			}
			else
			{
				foreach (ForeignKeyItem item in _processingSiteList)
				{
					if (item.IsActive || (Filter != null && Filter.ProcessingSiteIds != null
						&& Filter.ProcessingSiteIds.Contains(item.Id)))
					{
						items.Add(new SelectedItemViewModel(item));
					}
				}
			}

			// For example, with ids {3, 7} in the filter, the offered items with Id 3 or 7 start
			// ticked; an id not among the offered items is simply not shown.
			if (Filter != null && Filter.ProcessingSiteIds != null)
			{
				//sites in the filter should be set to IsSelected = true
				foreach (var item in items.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(items, "Select Processing Site");
		}

		private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				// Replaces the previous selection rather than merging with it; unticking
				// everything gives an empty list, which Search later turns into null.
				Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsProcessingSiteSelected);
			}
		}

		/// <summary>
		/// False both when the list is null and when it is empty.
		/// </summary>
		public bool IsProcessingSiteSelected { get { return (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0); } }

		protected override void InitViewData()
		{
			base.InitViewData(); 
			// Inactive records are included so the picker can also show inactive sites without
			// loading the list again.
			_dataService.GetAllProcessingSiteLocations(list =>
			{
				// Sorted by Description for display; the whole list is replaced on each load.
				_processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
			}, true);
		}

		protected override void Search()
		{
			//never quick reset
			ResetMultiSiteLists(false);
			base.Search();
		}

		protected override void CreateDefaultFilter(Action<ReportMultiSiteReviewFilterDTO> callback)
		{
			// The wrapped callback sets DateFrom to today before passing the filter on.
			base.CreateDefaultFilter((filter) =>
			{
				filter.DateFrom = DateTime.Today;
				callback.Invoke(filter);
			});
			Filter.ProcessingSiteIds = null;
			ResetSavedFilter();
		}

		protected override ReportFilterNameEnum ReportFilterName()
		{
			return ReportFilterNameEnum.MultiSiteReview;
		}

		protected override void AmendFilterSettingsBeforeSave()
		{
			base.AmendFilterSettingsBeforeSave();
		}

		protected override void CheckFilterSettingsBeforeLoad()
		{
			// Holds the current dates so UpdateFilterSettingsAfterLoad can write them back through
			// the properties, which also raises change notifications.
			_timeFrom = Filter.DateFrom;
			_timeTo = Filter.DateTo;
			base.CheckFilterSettingsBeforeLoad();
		}

		protected override void UpdateFilterSettingsAfterLoad()
		{
			DateFrom = _timeFrom;
			DateTo = _timeTo;
			base.UpdateFilterSettingsAfterLoad();
		}
	}
}
