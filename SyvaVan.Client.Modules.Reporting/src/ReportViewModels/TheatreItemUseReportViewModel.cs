/*
 * Drives the theatre item use on patients report. The filter popup supplies dates and an item
 * code, Search refuses to run without an item code, and DispatchSearchRequest sends the request
 * unless the popup was cancelled. The results are item records that each hold a list of uses, and
 * BindDataSources flattens them into one TheatreItemLocalViewModel row per use before binding. A
 * SessionUserControlEvent is published with Reporting when the view activates, and with
 * SearchResults when it deactivates or a search is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(ITheatreItemUseReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatreItemUseReportViewModel : ReportSearchResultsViewModel<ReportTheatreItemUseFilterDTO, ReportTheatreItemDTO>, ITheatreItemUseReportViewModel
    {
        [ImportingConstructor]
        public TheatreItemUseReportViewModel(IAuthorizationService ass) : base(ass){}


        #region ITheatreItemUseReportViewModel Members

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // A new header object with the base title is created on every navigation, and
            // BindDataSources extends its title later.
            base.ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Item Use On Patients Report");
        }


        protected override void SetFilter()
        {
            // Clears the cancel flag so that Search proceeds when the filter comes back, unless
            // the popup's go-back sets the flag again.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "TheatreItemUseReportFilterView", null, Filter);
        }

        protected override void Search()
        {
            // A cancelled popup publishes SearchResults instead of searching, the same value
            // published on deactivation.
            if (Filter.IsCancelSearch)
            {
                EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SearchResults);
            }
            else
            {
                // A null or empty item code raises a notification and returns, so base.Search
                // never runs.
                if (string.IsNullOrEmpty(Filter.ItemCode))              // only ItemCode (no need for lotNumber currently as return a disparate (and hard to show) list of non-used items
                {
                    RaiseNotificationRequest("Please enter an Item Code", "Item Code missing");
                    return;
                }
                base.Search();
            }
        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportTheatreItemDTO>> callback)
        {
            // Checked again here: a cancelled filter sends no request and the callback is not
            // called, and SearchResults is published instead.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportTheatreItemUseRequest, ReportTheatreItemUseResponse>(new SearchReportTheatreItemUseRequest { EntityFilter = Filter }, callback);
            }
            else
            {
                EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SearchResults);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Flattens items into rows. An item with two uses gives two rows sharing its Id,
            // Description and Type, and an item with no uses gives none.
            List<TheatreItemLocalViewModel> items = new List<TheatreItemLocalViewModel>();

            foreach (ReportTheatreItemDTO i in Results)
            {
                if (i.ItemUse.Any())
                {
                    foreach (ReportTheatreItemUseDTO u in i.ItemUse)
                    {
                        items.Add(new TheatreItemLocalViewModel(i, u));
                    }
                }
            }

            BindDataSource(reportViewer, "Items", items);

            // A user-edited title is kept. Otherwise the item code is appended, so code "ABC123"
            // gives "Theatre Item Use On Patients Report for item code ABC123".
            if (!this.ReportCommonDataViewModel.ReportTitleEdited)
            {
                this.ReportCommonDataViewModel.ReportTitle =
                    this.ReportCommonDataViewModel.BaseTitle +
                    " for item code " + Filter.ItemCode;
            }

            this.ReportCommonDataViewModel.ReportTitleLine2 =
                this.ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, null, null, false);     // there are no times for this report

            // Bound after both title lines are set, so the report reads the finished header.
            List<ReportCommonDataViewModel> dataSource = new List<ReportCommonDataViewModel>();
            dataSource.Add(this.ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", dataSource);

            ReportParameter parameter = new ReportParameter("culture", base.SettingService.GetSystemSettingString(SystemSettingEnum.SystemRegionalCulture));
            reportViewer.LocalReport.SetParameters(parameter);                      // backwards compatibility, old sql scripts used to reference this parameter
        }

        public override string Title
        {
            get { return "Report Viewer - Theatre Item Use On Patients Report"; }
        }

        public override string ReportName { get { return "TheatreItemUseReport"; } }

        #endregion


        /// <summary>
        /// One report row for a single use of an item. Item-level columns read from the item record
        /// and use-level columns from the use record through read-only getters, so each value
        /// reflects the records at the time it is read.
        /// </summary>
        public sealed class TheatreItemLocalViewModel : NotificationObject
        {
            private ReportTheatreItemDTO _item;
            private ReportTheatreItemUseDTO _itemUse;

            public TheatreItemLocalViewModel(ReportTheatreItemDTO item, ReportTheatreItemUseDTO itemUse)
            {
                _item = item;
                _itemUse = itemUse;
            }


            public Guid ItemId
            {
                get { return _item.Id; }
            }

            public string Description
            {
                get { return _item.Description; }
            }

            public string Type
            {
                get { return _item.Type; }
            }


            public DateTime AddedDate
            {
                get { return _itemUse.AddedDate; }
            }

            public string AddedOperator
            {
                get { return _itemUse.AddedOperatorName; }
            }


            public string PatientRef
            {
                get { return _itemUse.PatientRef; }
            }

            public string TheatreName
            {
                get { return _itemUse.TheatreName; }
            }


            public string LotNumber
            {
                get { return _itemUse.LotNumber; }
            }

            public int Quantity
            {
                get { return _itemUse.Quantity; }
            }

            public decimal Cost
            {
                get { return _itemUse.Cost; }
            }
        }


        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Published after the base activation handling, while deactivation publishes
            // SearchResults before its base handling.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Reporting);
        }


        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SearchResults);

            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is switched on after the base focus handling and off before the base
            // lost-focus handling.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
