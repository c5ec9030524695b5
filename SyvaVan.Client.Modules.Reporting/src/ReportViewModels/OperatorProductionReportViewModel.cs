/*
 * Builds the operator-production-by-area report. A default filter is created for today, the user's
 * default site and item counting. SetFilter opens the filter popup, and DispatchSearchRequest
 * sends the search unless the filter was cancelled. BindDataSources rewrites each result's ItemQty
 * for the chosen summary count, then binds the results, two visibility parameters and the common
 * header data to the ReportViewer. GetDataTable pivots the results into one row per operator,
 * using whatever ItemQty values the results hold when it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using Color = System.Drawing.Color;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	[Export(typeof (IOperatorProductionReportViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class OperatorProductionReportViewModel : ReportSearchResultsViewModel<ReportOperatorProductionFilterDTO, ReportOperatorProductionDTO>, IOperatorProductionReportViewModel
	{

		[ImportingConstructor]
		public OperatorProductionReportViewModel(IAuthorizationService ass)
			: base(ass)
		{
		}

		protected override DataTable GetDataTable()
		{
			// The results are materialised once, because they are filtered again for every
			// operator below.
			var results = Results.ToList();
			// Areas are deduplicated on name and ordered by their lowest display order, so each name
			// adds its columns once, as DataTable rejects duplicate names.
			var areas = Results.GroupBy(x => x.AreaName).OrderBy(g => g.Min(x => x.AreaDisplayOrder)).Select(g => g.Key).ToList();
			var dt = new DataTable("OperatorProductionDateTotals");
			var IntType = Type.GetType("System.Int32");
			var Summary = "ITEM";
			// The summary tag is ITEM unless the instrument or component count is selected. For
			// example, CompCount with area "Wash" gives the columns OPERATOR, TOTAL QUANTITY,
			// TOTAL COMP QTY, Wash QTY and Wash COMP QTY.
			switch (Filter.SummaryCount)
			{
				case ReportFilterLookupsEnum.InstCount:
					Summary = "INST";
					break;
				case ReportFilterLookupsEnum.CompCount:
					Summary = "COMP";
					break;
			}

			dt.Columns.Add("OPERATOR");
			dt.Columns.Add("TOTAL QUANTITY", IntType);
			dt.Columns.Add("TOTAL " + Summary + " QTY", IntType);

			foreach (var area in areas)
			{
				// Each area's two columns are added next to each other, so the summary column's
				// ordinal is always the quantity column's ordinal plus one.
				dt.Columns.Add(area + " QTY", IntType);
				dt.Columns.Add(area + " " + Summary + " QTY", IntType);
			}

			var colCnt = dt.Columns.Count;
			// Copy the DataRows
			foreach (string user in results.Select(x => x.OperatorName).Distinct())
			{
				var values = new object[colCnt];
				for (int i = 0; i < colCnt; i++)
				{
					// Every numeric cell starts at boxed zero so the parse-and-add below has a
					// value to read. An operator with a null name starts as "none".
					if (i == 0) values[i] = user ?? "none"; else values[i] = 0;
				}
				var totalReQty = 0;
				var totalItemQty = 0;

				// Quantities are summed per area and overall. For example, two Wash rows with
				// Quantity 3 and 4 leave 7 in Wash QTY and add 7 to the operator's total.
				foreach (var rr in results.Where(x => x.OperatorName == user))
				{
					totalReQty += rr.Quantity;
					totalItemQty += rr.ItemQty;

					values[0] = rr.OperatorName;

					// The lookup always succeeds, because every area name in the results got its
					// columns above.
					var ar1Index = dt.Columns[rr.AreaName + " QTY"].Ordinal;

					// Cells hold boxed ints, so the current sum is read back through ToString and
					// int.Parse before adding.
					values[ar1Index] = int.Parse(values[ar1Index].ToString()) + rr.Quantity;
					values[ar1Index + 1] = int.Parse(values[ar1Index + 1].ToString()) + rr.ItemQty;
				}

				// Columns 1 and 2 are the two total columns added first, filled once all of the
				// operator's rows are summed.
				values[1] = totalReQty;
				values[2] = totalItemQty;

				dt.Rows.Add(values);
			}

			return dt;
		}

		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			// Call base logic
			base.OnNavigatedToView(navigationContext, callback);

			// Customize common data for this report
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Operator Production By Area");
		}

		/// <summary>
		/// Set ReportFilter depending on Report
		/// </summary>
		protected override void SetFilter()
		{
			// Clears any earlier cancel so that DispatchSearchRequest will search unless the
			// filter view cancels again.
			Filter.IsCancelSearch = false;

			// Navigate to Filter view...base logic requires callback
			NavigateToView(RegionNames.PopupRegion, "OperatorProductionReportFilterView", null, Filter);
		}

		/// <summary>
		/// Default filter - should reflect report needs
		/// </summary>
		protected override void CreateDefaultFilter(Action<ReportOperatorProductionFilterDTO> callback)
		{
			// The report defaults are applied inside the base callback, so they override the base
			// defaults before the caller receives the filter.
			base.CreateDefaultFilter(filter =>
			{
				filter.DateFrom = DateTime.Today;
				filter.IsTimeIndependentFromDate = true;
				filter.IsTimeLinkedToDate = false;
				filter.SummaryCount = ReportFilterLookupsEnum.ItemCount;
				filter.SummaryCountIncludeMissing = false;
				filter.SummaryCountRemoveMissing = true;

				// Call the main callback
				callback(filter);
			});
			// override the default site
			Filter.ProcessingSiteIds = new List<Guid>();
			// Runs after the base call returns and replaces any site list with only the user's
			// default site.
			Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
		}

		/// <summary>
		/// Overridden so we can use this report's search request
		/// </summary>
		protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportOperatorProductionDTO>> callback)
		{
			// When the search is cancelled, no request is sent and the callback is never invoked.
			if (!Filter.IsCancelSearch)
			{
				var request = new SearchReportOperatorProductionRequest { EntityFilter = Filter };
				DataService.DispatchRequest<SearchReportOperatorProductionRequest, ReportOperatorProductionResponse>(request, callback);
			}
		}

		/// <summary>
		/// Wrap this so that we can set the summary quantities and report parameters
		/// </summary>
		public override void BindDataSources(ReportViewer reportViewer)
		{
			// The flag becomes the HideComplexityRating parameter, so ratings are hidden unless
			// the complexity rating setting is on.
			var setting = true;
			if (SettingService.GetBooleanSetting(SettingEnum.CSSDInstrumentComplexityRating))
				setting = false;

			switch (Filter.SummaryCount)
			{
				case ReportFilterLookupsEnum.InstCount:
					ReportCommonDataViewModel.StringOne = "Inst Qty";
					if (Filter.SummaryCountIncludeMissing)
					{
						foreach (var r in Results) r.ItemQty = r.InstrumentQty ?? 0;
					}
					else
					{
						// For example, InstrumentQty 10 with 2 missing gives 8 when missing items
						// are removed, and 10 when neither missing option is set.
						foreach (var r in Results) r.ItemQty = (r.InstrumentQty ?? 0) - ((Filter.SummaryCountRemoveMissing) ? (r.InstrumentMissingQty ?? 0) : 0);
					}
					break;
				case ReportFilterLookupsEnum.CompCount:
					ReportCommonDataViewModel.StringOne = "Comp Qty";
					if (Filter.SummaryCountIncludeMissing)
					{
						foreach (var r in Results) r.ItemQty = r.ComponentQty ?? 0;
					}
					else
					{
						foreach (var r in Results) r.ItemQty = (r.ComponentQty ?? 0) - ((Filter.SummaryCountRemoveMissing) ? (r.ComponentMissingQty ?? 0) : 0);
					}
					break;
				// With item counting and missing items not included, ItemQty keeps the value
				// returned by the search.
				case ReportFilterLookupsEnum.ItemCount:
				default:
					ReportCommonDataViewModel.StringOne = "Item Qty";
					if (Filter.SummaryCountIncludeMissing)
					{
						foreach (var r in Results) r.ItemQty = (r.InstrumentQty ?? 0) + (r.ComponentQty ?? 0);
					}
					break;
			}

			// Report parameters take strings, so the booleans are passed as their "True"/"False"
			// text.
			var reportParam = new ReportParameter("HideComplexityRating", setting.ToString());
			reportViewer.LocalReport.SetParameters(reportParam);
			
			// Inverted, because the parameter hides the pack SMV while the filter flag shows it.
			var reportParam2 = new ReportParameter("HidePackSMV", (!Filter.ShowPackSMV).ToString());
			reportViewer.LocalReport.SetParameters(reportParam2);

			// Default binding
			base.BindDataSource(reportViewer, "Packs", Results);

			// customize common data
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

			// The header data is bound as a one-item list so that the report can use it as a
			// dataset.
			var list = new List<ReportCommonDataViewModel>();
			list.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", list);            
		}

		#region Properties
		public override string Title { get { return "Report Viewer - Operator Production By Area Report"; } }
		public override string ReportName { get { return "OperatorProductionReport"; } }


		#endregion

		#region Fodder

		// Region Support
		protected override void OnViewDeactivated()
		{
			base.OnViewDeactivated();
		}

		protected override void OnViewGotFocus()
		{
			base.OnViewGotFocus();
			// Visibility follows focus: it is turned on after the base focus logic, and turned off
			// before the base lost-focus logic.
			SetVisibility(true);
		}

		protected override void OnViewLostFocus()
		{
			SetVisibility(false);
			base.OnViewLostFocus();
		}
		#endregion
	}
}
