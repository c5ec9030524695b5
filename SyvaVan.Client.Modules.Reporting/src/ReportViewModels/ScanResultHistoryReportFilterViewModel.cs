/*
 * Backs the filter panel of the scan result history report. Most bound properties read and write
 * straight through to the Filter DTO held by the base class, while the two time-of-day properties
 * keep their own DateTime? values and push converted TimeSpans into Filter. Three multi-select
 * dialogs (scan results, scan process areas, processing sites) share one InteractionRequest. Each
 * Show method records in _selectedItemEnum which list it opens and builds the items with the
 * current selection ticked; a confirmed answer is then routed by that field to the matching Update
 * method. The base class drives the rest through the overrides: InitViewData loads the site
 * lookup, Search turns empty lists into null, and the save and load hooks drop the dates and carry
 * the times as tick counts.
 */
using FluentValidation;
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
using SyvaVan.Common.Utils;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	/// <summary>
	/// Exported to MEF under its interface, so consumers obtain it as
	/// IScanResultHistoryReportFilterViewModel rather than as the concrete type.
	/// </summary>
	[Export(typeof(IScanResultHistoryReportFilterViewModel))]
	public sealed class ScanResultHistoryReportFilterViewModel : ReportFilterSearchViewModel<ReportScanResultHistoryFilterDTO>, IScanResultHistoryReportFilterViewModel
	{
		#region Fields
		/// <summary>
		/// Used only in InitViewData, to fetch the processing site list.
		/// </summary>
		private readonly ILookupsDataService _dataService;
		/// <summary>
		/// The three commands are created once in the constructor and never reassigned, so the
		/// command getters always return the same instances.
		/// </summary>
		private DelegateCommand _selectScanResultCommand;
		private DelegateCommand _selectScanProcessAreaCommand;
		private DelegateCommand _selectProcessingSiteCommand;
		/// <summary>
		/// Records which dialog was opened last. Each Show method sets it before raising the
		/// dialog, and HandleMultiSelectResponse reads it when the answer comes back, using
		/// whatever value it holds when the callback runs.
		/// </summary>
		private MultiSelectEnum _selectedItemEnum;
		/// <summary>
		/// One request is shared by all three dialogs and is exposed as SelectedItemRequest for the
		/// view to bind to.
		/// </summary>
		private InteractionRequest<Confirmation> _selectedItemRequest;
		/// <summary>
		/// Processing sites sorted by Description; stays null until the lookup callback started in
		/// InitViewData has run.
		/// </summary>
		private IList<ForeignKeyItem> _processingSiteList;
		/// <summary>
		/// _timeFrom and _timeTo hold the picker values, and Filter stores only their TimeSpan
		/// form. Between CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad they hold
		/// the filter's dates instead.
		/// </summary>
		private DateTime? _timeFrom;
		private DateTime? _timeTo;
		#endregion


		#region Constructors
		/// <summary>
		/// The lookup service is the only dependency, and it is supplied by MEF through this
		/// constructor.
		/// </summary>
		[ImportingConstructor]
		public ScanResultHistoryReportFilterViewModel(ILookupsDataService dataService)
		{
			_dataService = dataService;
			_selectScanResultCommand = new DelegateCommand(ShowScanResult);
			_selectScanProcessAreaCommand = new DelegateCommand(ShowScanProcessArea);
			_selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
			_selectedItemRequest = new InteractionRequest<Confirmation>();
		}
		#endregion


		#region IScanResultHistoryReportFilterViewModel Members
		public ICommand SelectScanResultCommand
		{
			get { return _selectScanResultCommand; }
		}

		public ICommand SelectScanProcessAreaCommand
		{
			get { return _selectScanProcessAreaCommand; }
		}

		public ICommand SelectProcessingSiteCommand
		{
			get { return _selectProcessingSiteCommand; }
		}

		public string Title
		{
			get { return "Scan Result History Report Filter"; }
		}

		/// <summary>
		/// Notification fires only when the value really changes; the other pass-through properties
		/// below follow the same pattern.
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
		/// Setting the picker value also rewrites Filter.TimeFrom through ConvertDateToTimeSpan, so
		/// Filter never holds the DateTime form; TimeTo works the same way.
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

		public bool NoRecordOfAutoclavingOnly
		{
			get { return Filter.NoRecordOfAutoclavingOnly; }
			set
			{
				if (Filter.NoRecordOfAutoclavingOnly != value)
				{
					Filter.NoRecordOfAutoclavingOnly = value;
					RaisePropertyChanged(() => NoRecordOfAutoclavingOnly);
				}
			}
		}

		public IInteractionRequest SelectedItemRequest
		{
			get { return _selectedItemRequest; }
		}
		#endregion


		#region Multi Select
		/// <summary>
		/// Raises the shared dialog with the list as its Content. The callback casts Content back
		/// to List&lt;SelectedItemViewModel&gt;, so the dialog must return that type. A dialog that
		/// is not confirmed changes nothing.
		/// </summary>
		private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
		{
			_selectedItemRequest.Raise(
				new Confirmation { Title = title, Content = content },
				confirmation =>
				{
					if (confirmation.Confirmed)
						HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
				});
		}

		/// <summary>
		/// Picks the target list from _selectedItemEnum; there is no default case, so any other
		/// value is ignored.
		/// </summary>
		private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
		{
			switch (_selectedItemEnum)
			{
				case MultiSelectEnum.ScanResult:
					UpdateScanResultFilter(response);
					break;
				case MultiSelectEnum.ScanProcessArea:
					UpdateScanProcessAreaFilter(response);
					break;
				case MultiSelectEnum.ProcessingSite:
					UpdateProcessingSiteFilter(response);
					break;
			}
		}

		/// <summary>
		/// Does nothing while Filter is null. With fullReset, the result and area lists go back to
		/// null, and the sites go back to just AuthorizationService.DefaultSiteLocationId.
		/// Otherwise only empty lists are replaced: a ScanResultList with Count 0 becomes null,
		/// while one with 2 entries is kept.
		/// </summary>
		private void ResetMultiSiteLists(bool fullReset)
		{
			if (Filter == null)
				return;
			if (fullReset)
			{
				Filter.ScanResultList = null;
				Filter.ScanProcessAreaList = null;
				Filter.ProcessingSiteIds = new List<Guid>();
				Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
			}
			else
			{
				if (Filter.ScanResultList != null && Filter.ScanResultList.Count == 0)
					Filter.ScanResultList = null;
				if (Filter.ScanProcessAreaList != null && Filter.ScanProcessAreaList.Count == 0)
					Filter.ScanProcessAreaList = null;
				if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
					Filter.ProcessingSiteIds = null;
			}
		}

		/// <summary>
		/// Clears one list by its field id and raises the matching Is...Selected property so
		/// bindings refresh; ids other than these three are ignored.
		/// </summary>
		protected override void ClearMultiSelection(string fieldId)
		{
			switch (fieldId)
			{
				case "ScanResults":
					Filter.ScanResultList = null;
					RaisePropertyChanged(() => IsScanResultSelected);
					break;
				case "ScanProcessAreas":
					Filter.ScanProcessAreaList = null;
					RaisePropertyChanged(() => IsScanProcessAreaSelected);
					break;
				case "ProcessingSiteIds":
					Filter.ProcessingSiteIds = null;
					RaisePropertyChanged(() => IsProcessingSiteSelected);
					break;
			}
		}

		/// <summary>
		/// Offers the three scan statuses, with the label "Warning" paired with
		/// ScanStatusEnum.ContinueWarning.
		/// </summary>
		private void ShowScanResult()
		{
			_selectedItemEnum = MultiSelectEnum.ScanResult;
			List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
			content.Add(new SelectedItemViewModel("Success", ScanStatusEnum.Success.ToString(), true));
			content.Add(new SelectedItemViewModel("Warning", ScanStatusEnum.ContinueWarning.ToString(), true));
			content.Add(new SelectedItemViewModel("Failed", ScanStatusEnum.Failed.ToString(), true));
			// Ticks the statuses already in the filter by matching Name against the enum name, the
			// same string UpdateScanResultFilter later turns back into an enum with Enum.Parse.
			if (Filter != null && Filter.ScanResultList != null)
			{
				foreach (ScanStatusEnum item in Filter.ScanResultList)
					content.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
			}
			ShowMultiSelect(content, "Select Scan Result");
		}

		/// <summary>
		/// A confirmed answer rebuilds the list from scratch out of the ticked items. Unticking all
		/// of them leaves an empty list, which IsScanResultSelected reports as false and Search
		/// later turns into null.
		/// </summary>
		private void UpdateScanResultFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.ScanResultList = new List<ScanStatusEnum>();
				foreach (SelectedItemViewModel item in response.Where(x => x.IsSelected))
					Filter.ScanResultList.Add((ScanStatusEnum)Enum.Parse(typeof(ScanStatusEnum), item.Name));
				RaisePropertyChanged(() => IsScanResultSelected);
			}
		}

		public bool IsScanResultSelected
		{
			get { return Filter.ScanResultList != null && Filter.ScanResultList.Count > 0; }
		}

		/// <summary>
		/// Only the areas added here can be chosen in the dialog; each one is labelled through
		/// GetScanProcessAreaDescription.
		/// </summary>
		private void ShowScanProcessArea()
		{
			_selectedItemEnum = MultiSelectEnum.ScanProcessArea;
			List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.None), ScanProcessAreaEnum.None.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaArrival), ScanProcessAreaEnum.WashAreaArrival.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaReturn), ScanProcessAreaEnum.WashAreaReturn.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaInspection), ScanProcessAreaEnum.WashAreaInspection.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaManualWash), ScanProcessAreaEnum.WashAreaManualWash.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaCartLoad), ScanProcessAreaEnum.WashAreaCartLoad.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaWasherLoad), ScanProcessAreaEnum.WashAreaWasherLoad.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPPacking), ScanProcessAreaEnum.IAPPacking.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPInspection), ScanProcessAreaEnum.IAPInspection.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPPackTimer), ScanProcessAreaEnum.IAPPackTimer.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPSoftPack), ScanProcessAreaEnum.IAPSoftPack.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPWorkOrder), ScanProcessAreaEnum.IAPWorkOrder.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPRejectToWashArea), ScanProcessAreaEnum.IAPRejectToWashArea.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPMultiLabelPrint), ScanProcessAreaEnum.IAPMultiLabelPrint.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPCoverPrint), ScanProcessAreaEnum.IAPCoverPrint.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPSupplierStock), ScanProcessAreaEnum.IAPSupplierStock.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPBatchRelease), ScanProcessAreaEnum.IAPBatchRelease.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaContainerInspection), ScanProcessAreaEnum.WashAreaContainerInspection.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.WashAreaQarantineHandling), ScanProcessAreaEnum.WashAreaQarantineHandling.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPOperatorUnpack), ScanProcessAreaEnum.IAPOperatorUnpack.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPAutomaticLoad), ScanProcessAreaEnum.IAPAutomaticLoad.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPAutoclaveLoad), ScanProcessAreaEnum.IAPAutoclaveLoad.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPAutoclaveUnLoad), ScanProcessAreaEnum.IAPAutoclaveUnLoad.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPPrepRouting), ScanProcessAreaEnum.IAPPrepRouting.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPAlarmTest), ScanProcessAreaEnum.IAPAlarmTest.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.IAPContainerInspection), ScanProcessAreaEnum.IAPContainerInspection.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.ISPCleaningRouting), ScanProcessAreaEnum.ISPCleaningRouting.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.ISPDespatch), ScanProcessAreaEnum.ISPDespatch.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.ISPReceiving), ScanProcessAreaEnum.ISPReceiving.ToString(), true));
			content.Add(new SelectedItemViewModel(GetScanProcessAreaDescription(ScanProcessAreaEnum.ISPReturning), ScanProcessAreaEnum.ISPReturning.ToString(), true));
			// Pre-ticks the areas already in the filter, matched by enum name as in
			// ShowScanResult.
			if (Filter != null && Filter.ScanProcessAreaList != null)
			{
				foreach (ScanProcessAreaEnum item in Filter.ScanProcessAreaList)
					content.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
			}
			ShowMultiSelect(content, "Select Scan Process Area");
		}

		private void UpdateScanProcessAreaFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.ScanProcessAreaList = new List<ScanProcessAreaEnum>();
				foreach (SelectedItemViewModel item in response.Where(x => x.IsSelected))
					Filter.ScanProcessAreaList.Add((ScanProcessAreaEnum)Enum.Parse(typeof(ScanProcessAreaEnum), item.Name));
				RaisePropertyChanged(() => IsScanProcessAreaSelected);
			}
		}

		public bool IsScanProcessAreaSelected
		{
			get { return Filter.ScanProcessAreaList != null && Filter.ScanProcessAreaList.Count > 0; }
		}

		/// <summary>
		/// Returns fixed labels for the cases listed. Every other value, None included, falls back
		/// to EnumToStringUtil.ConvertToSpacedString.
		/// </summary>
		private string GetScanProcessAreaDescription(ScanProcessAreaEnum scannedArea)
		{
			switch (scannedArea)
			{
				case ScanProcessAreaEnum.WashAreaArrival:
					return "Wash Area Arrival";
				case ScanProcessAreaEnum.WashAreaReturn:
					return "Wash Area Return";
				case ScanProcessAreaEnum.WashAreaInspection:
					return "Wash Area Inspection";
				case ScanProcessAreaEnum.WashAreaManualWash:
					return "Wash Area Manual Wash";
				case ScanProcessAreaEnum.WashAreaCartLoad:
					return "Wash Area Cart Load";
				case ScanProcessAreaEnum.WashAreaWasherLoad:
					return "Wash Area Washer Load";
				case ScanProcessAreaEnum.IAPPacking:
					return "IAP Packing";
				case ScanProcessAreaEnum.IAPInspection:
					return "IAP Inspection";
				case ScanProcessAreaEnum.IAPPackTimer:
					return "IAP Pack Timer";
				case ScanProcessAreaEnum.IAPSoftPack:
					return "IAP Soft Pack";
				case ScanProcessAreaEnum.IAPWorkOrder:
					return "IAP Work Order";
				case ScanProcessAreaEnum.IAPRejectToWashArea:
					return "IAP Reject To Wash Area";
				case ScanProcessAreaEnum.IAPMultiLabelPrint:
					return "IAP Multi Label Print";
				case ScanProcessAreaEnum.ISPPatientRecord:
					return "Theatre Patient Record";
				default:
					return EnumToStringUtil.ConvertToSpacedString(scannedArea);
			}
		}

		private void ShowProcessingSite()
		{
			// The list arrives asynchronously from InitViewData; until then no dialog is opened.
			if (_processingSiteList == null)
			{
				return;
			}
			// Set only after the null check above, so a click made before the sites load leaves
			// the previous dialog kind in place.
			_selectedItemEnum = MultiSelectEnum.ProcessingSite;
			List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();
			if (IsShowInactive)
			{
				// The site list is filled by the lookup call in InitViewData; this method opens no
				// dialog until that list is loaded.
				foreach (ForeignKeyItem site in _processingSiteList)
					content.Add(new SelectedItemViewModel(site));
			}
			else
			{
				foreach (ForeignKeyItem site in _processingSiteList)
				{
					// Inactive sites are hidden unless they are already selected, so a saved
					// choice stays visible. Example: with A active, B inactive, and C inactive but
					// in ProcessingSiteIds, the dialog lists A and C, and the loop below ticks C.
					if (site.IsActive || (Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(site.Id)))
						content.Add(new SelectedItemViewModel(site));
				}
			}
			if (Filter != null && Filter.ProcessingSiteIds != null)
			{
				foreach (SelectedItemViewModel item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
					item.IsSelected = true;
			}
			ShowMultiSelect(content, "Select Processing Site");
		}

		private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				// Replaces the ids with the ticked ones in dialog order. Ticking none gives an
				// empty list, which Search turns into null.
				Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsProcessingSiteSelected);
			}
		}

		public bool IsProcessingSiteSelected
		{
			get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
		}
		#endregion


		#region Overrides
		/// <summary>
		/// Filter is read right after the base call, so base.InitViewData must run first.
		/// </summary>
		protected override void InitViewData()
		{
			base.InitViewData();
			// The pickers are rebuilt from the spans stored in Filter, through the property
			// setters so that change notification fires.
			ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
			ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);
			// The site list is replaced as a whole when the lookup answers, sorted by Description.
			// Until then, ShowProcessingSite opens nothing.
			_dataService.GetAllProcessingSiteLocations(list => _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
		}

		/// <summary>
		/// Empty multi-select lists are set to null before the base search runs, so a cleared
		/// choice goes out as null rather than as an empty list.
		/// </summary>
		protected override void Search()
		{
			ResetMultiSiteLists(false);
			base.Search();
		}

		protected override void CreateDefaultFilter(Action<ReportScanResultHistoryFilterDTO> callback)
		{
			// TimeFrom and TimeTo are cleared through their setters inside the callback, so the
			// matching Filter time spans are cleared as well; the date range starts at the start of
			// today.
			base.CreateDefaultFilter(filter =>
			{
				TimeFrom = null;
				TimeTo = null;
				filter.DateFrom = DateTime.Today;
				callback(filter);
			});
			// Set after base.CreateDefaultFilter returns, so the site selection restarts at the
			// default site from AuthorizationService whatever the base filter held.
			Filter.ProcessingSiteIds = new List<Guid>();
			Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
			RaisePropertyChanged(() => IsProcessingSiteSelected);
			ResetSavedFilter();
		}

		protected override ReportFilterNameEnum ReportFilterName()
		{
			return ReportFilterNameEnum.ScanResultHistoryReport;
		}

		/// <summary>
		/// Clears the dates before the base save, and keeps the time spans as tick counts in
		/// TimeFromTicks and TimeToTicks. UpdateFilterSettingsAfterLoad reverses this.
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
		/// Holds Filter's current dates in _timeFrom and _timeTo before the base load runs, so that
		/// UpdateFilterSettingsAfterLoad can restore them. The fields are written directly because
		/// the TimeFrom and TimeTo setters would also overwrite Filter.TimeFrom and Filter.TimeTo.
		/// </summary>
		protected override void CheckFilterSettingsBeforeLoad()
		{
			_timeFrom = Filter.DateFrom;
			_timeTo = Filter.DateTo;
			base.CheckFilterSettingsBeforeLoad();
		}

		protected override void UpdateFilterSettingsAfterLoad()
		{
			// The dates are restored first, before the time fields are reused for the loaded
			// times; in the reverse order the held dates would be lost.
			DateFrom = _timeFrom;
			DateTo = _timeTo;
			// The spans are rebuilt from the saved ticks and then turned into picker values
			// through the setters, which convert them back into Filter.TimeFrom and Filter.TimeTo.
			Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
			Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
			TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
			TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);
			base.UpdateFilterSettingsAfterLoad();
		}
		#endregion


		#region Private Types
		/// <summary>
		/// Identifies which multi-select dialog is open; it is used only inside this class.
		/// </summary>
		enum MultiSelectEnum
		{
			ScanResult,
			ScanProcessArea,
			ProcessingSite
		}
		#endregion
	}
}
