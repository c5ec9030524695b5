/*
 * Shows the stock links report from data passed in on navigation, with no search step.
 * OnNavigatedToView sets the report's title data and reads the model from the region context. It
 * then hands control to the base class, which can later call BindDataSources. That method feeds
 * the model's old-stock list and a one-entry list of common title data to the viewer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.Events;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
	[Export(typeof(IStockMultiLinksReportViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class StockMultiLinksReportViewModel : ReportViewModel<ReportStockMultiLinksDTO>,
		IStockMultiLinksReportViewModel
	{
		#region Constructors

		[ImportingConstructor]
		public StockMultiLinksReportViewModel(IAuthorizationService ass)
			: base(ass)
		{ }

		#endregion

		#region INavigation

		/// <summary>
		/// The title data and Model are set before the base call, so they already exist if the base
		/// navigation logic goes on to bind the report.
		/// </summary>
		public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
		{
			this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Links Report");

			Model = GetDataFromRegionContext<ReportStockMultiLinksDTO>();

			base.OnNavigatedToView(navigationContext, callback);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Model is read here without a null check, so it must have been set by OnNavigatedToView
		/// before the viewer asks for data.
		/// </summary>
		public override void BindDataSources(ReportViewer reportViewer)
		{
			BindDataSource(reportViewer, "OldStockWithPacks", Model.OldStockWithPacks);

			// The common data is a single object, but it is bound as a data source, so it is
			// wrapped in a one-item list.
			var reportCommonDataList = new List<ReportCommonDataViewModel>();

			reportCommonDataList.Add(this.ReportCommonDataViewModel);

			this.BindDataSource(reportViewer, "ReportData", reportCommonDataList);
		}

		#endregion

		#region Overridden Methods

		public override string Title
		{
			get { return "Report Viewer - Stock Links Report"; }
		}

		public override string ReportName
		{
			get { return "StockMultiLinksReport"; }
		}

		#endregion

		#region IViewLifeCycle

		/// <summary>
		/// Only forwards to the base class.
		/// </summary>
		protected override void OnViewDeactivated()
		{
			base.OnViewDeactivated();
		}

		#endregion
	}
}
