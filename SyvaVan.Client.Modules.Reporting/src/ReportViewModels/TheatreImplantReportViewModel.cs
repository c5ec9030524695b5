/*
 * Runs a filtered search for theatre implant packs and shows the results as a report. SetFilter
 * clears the cancel flag and opens the filter view in the popup region. DispatchSearchRequest then
 * sends the search request, or publishes a collapse event if the filter was cancelled.
 * BindDataSources flattens the results into one row per pack item, each row made by the nested row
 * class. It also binds the shared title data. The view lifecycle overrides publish matching expand
 * and collapse events and switch visibility on focus changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	[Export(typeof(ITheatreImplantReportViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class TheatreImplantReportViewModel : ReportSearchResultsViewModel<ReportTheatreImplantFilterDTO, ReportTheatreImplantPackDTO>,
		ITheatreImplantReportViewModel
	{
		[ImportingConstructor]
		public TheatreImplantReportViewModel(IAuthorizationService ass)
			: base(ass)
		{ }

		/// <summary>
		/// Unlike the stock links view, the title data is created after the base navigation call,
		/// not before it.
		/// </summary>
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			base.OnNavigatedToView(navigationContext, callback);
			this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Implant");
		}

		/// <summary>
		/// Clearing the flag first means a cancel from an earlier run does not carry over and
		/// suppress this search.
		/// </summary>
		protected override void SetFilter()
		{
			Filter.IsCancelSearch = false;
			NavigateToView("PopupRegion", "TheatreImplantReportFilterView", null, Filter);
		}

		/// <summary>
		/// When the search is cancelled, no request is sent and callback is not invoked in this
		/// method; only the collapse event is raised.
		/// </summary>
		protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportTheatreImplantPackDTO>> callback)
		{
			if (!Filter.IsCancelSearch)
			{
				DataService.DispatchRequest<SearchReportTheatreImplantRequest, ReportTheatreImplantResponse>
					(new SearchReportTheatreImplantRequest { EntityFilter = Filter }, callback);
			}
			else
				EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.EntityCollapsed);
		}

		/// <summary>
		/// Each pack with items gives one row per item. A pack with no items still gets one
		/// placeholder row, so every pack appears in the report. For example, packs with 3 and 0
		/// items give 4 rows.
		/// </summary>
		public override void BindDataSources(ReportViewer reportViewer)
		{
			var list = new List<TheatreImplantLocalViewModel>();

			foreach (var pack in Results)
			{
				if (pack.Items.Any())
				{
					foreach (var packItem in pack.Items)
						list.Add(new TheatreImplantLocalViewModel(pack, packItem));
				}
				else
					list.Add(new TheatreImplantLocalViewModel(pack, new ReportTheatreImplantPackItemDTO
					{
						StockDescription = "NO ITEMS ASSIGNED"
					}));
			}

			this.BindDataSource(reportViewer, "Packs", list);

			// The creation range and then the sign-off range are both passed to the same title
			// object before it is bound below.
			this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.CreateDateFrom, this.Filter.CreateDateTo, this.Filter.CreateTimeFrom, this.Filter.CreateTimeTo, false);
			this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.SignOffDateFrom, this.Filter.SignOffDateTo, this.Filter.SignOffTimeFrom, this.Filter.SignOffTimeTo, false);

			var reportCommonDataList = new List<ReportCommonDataViewModel>();

			reportCommonDataList.Add(this.ReportCommonDataViewModel);

			this.BindDataSource(reportViewer, "ReportData", reportCommonDataList);
		}

		public override string Title
		{
			get { return "Report Viewer - Theatre Implant Report"; }
		}

		public override string ReportName
		{
			get { return "TheatreImplantReport"; }
		}

		protected override void OnViewActivated()
		{
			base.OnViewActivated();
			// Pairs with the collapse published in OnViewDeactivated.
			EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.EntityExpanded);
		}

		protected override void OnViewDeactivated()
		{
			// The collapse is published before the base deactivation runs, which mirrors the order
			// in OnViewActivated.
			EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.EntityCollapsed);
			base.OnViewDeactivated();
		}

		protected override void OnViewGotFocus()
		{
			base.OnViewGotFocus();
			// SetVisibility is set true after the base focus logic and set false before it on
			// focus loss.
			SetVisibility(true);
		}

		protected override void OnViewLostFocus()
		{
			SetVisibility(false);
			base.OnViewLostFocus();
		}

		/// <summary>
		/// One report row, built from a pack and one of its items. Pack-level properties repeat on
		/// every row of the same pack, while item-level ones come from _packItem.
		/// </summary>
		public sealed class TheatreImplantLocalViewModel : NotificationObject
		{
			private ReportTheatreImplantPackDTO _pack;
			private ReportTheatreImplantPackItemDTO _packItem;

			public TheatreImplantLocalViewModel(ReportTheatreImplantPackDTO pack, ReportTheatreImplantPackItemDTO packItem)
			{
				this._pack = pack;
				this._packItem = packItem;
			}

			#region Properties

			public DateTime CreationDate
			{
				get { return _pack.CreationDate; }
			}

			public string TheatreName
			{
				get { return _pack.TheatreName; }
			}

			public string PatientRecordNumber
			{
				get { return _pack.PatientRecordNumber; }
			}

			public string PatientRef
			{
				get { return _pack.PatientRef; }
			}

			public Guid PatientItemId
			{
				// Returns the pack's Id, not an item id, so all rows of one pack share this value.
				get { return _pack.Id; }
			}

			public string PackUniqueCode
			{
				get { return _pack.UniqueCode; }
			}

			public string PackUserCode
			{
				get { return _pack.UserCode; }
			}

			public string PackGIAI
			{
				get { return _pack.GIAI; }
			}

			public string PackDescription
			{
				get { return _pack.Description; }
			}

			public string PackSpeciality
			{
				get { return _pack.Speciality; }
			}

			public string PackItemTypeName
			{
				get { return _pack.PackItemTypeName; }
			}

			public int SortOrder
			{
				// Item-level properties start here and, for a placeholder row, return the defaults
				// of an otherwise empty item.
				get { return _packItem.SortOrder; }
			}

			public PackItemLineTypeEnum LineType
			{
				get { return _packItem.LineType; }
			}

			public string PackItemGIAI
			{
				get { return _packItem.PackItemGIAI; }
			}

			public string PackItemBatch
			{
				get { return _packItem.BatchNumber; }
			}

			public long Quantity
			{
				get { return _packItem.Quantity; }
			}

			public string StockUserCode
			{
				get { return _packItem.StockUserCode; }
			}

			public string StockUniqueCode
			{
				get { return _packItem.StockUniqueCode; }
			}

			public string StockItemType
			{
				get { return _packItem.StockItemType; }
			}

			public string StockDescription
			{
				get { return _packItem.StockDescription; }
			}

			#endregion
		}
	}
}
