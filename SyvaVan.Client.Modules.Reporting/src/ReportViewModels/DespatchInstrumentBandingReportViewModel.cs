/*
 * Drives a despatch instrument banding report for a report viewer. On navigation it creates fresh
 * common report data. The default filter starts today and uses the user's default site, and the
 * filter opens in a popup; a search request goes out only when the popup was not cancelled.
 * BindDataSources binds the raw rows as "Packs". It then fetches the default site's band settings,
 * groups the rows into per-band totals bound as "Bands", and binds a one-row "ReportData" source
 * holding labels and the title line. Grouping, band labels and the label text all follow
 * Filter.BandBy, and binding writes to the ReportCommonDataViewModel that OnNavigatedToView
 * creates.
 */
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System;
using SyvaVan.Common.Requests.Requests;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels {
    /// <summary>
    /// Defines the DespatchInstrumentBandingReportViewModel for DespatchInstrumentBandingReportViewModel
    /// </summary>
    [Export(typeof(IDespatchInstrumentBandingReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DespatchInstrumentBandingReportViewModel : ReportSearchResultsViewModel<ReportDespatchInstrumentBandingFilterDTO, ReportDespatchInstrumentBandingDTO>, IDespatchInstrumentBandingReportViewModel {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DespatchInstrumentBandingReportViewModel"/> class.
        /// </summary>
        /// <param name="ass">The ass.</param>
        [ImportingConstructor]
        public DespatchInstrumentBandingReportViewModel(IAuthorizationService ass)
            : base(ass) {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called when [initialise view model].
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <param name="callback">The callback.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback) {
            // The base navigation runs first, then focus is requested and a new common data object
            // replaces any earlier one, so QuantityOne, StringOne and the title line set by a
            // previous binding do not carry over.
            base.OnNavigatedToView(navigationContext, callback);

            this.IsFocused = true;

            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch - Instrument Banding");
        }

        /// <summary>
        /// Summons the filter.
        /// </summary>
        protected override void SetFilter() {
            // The cancel flag is cleared before the popup opens, because DispatchSearchRequest
            // skips the request while it is set; without the reset, one cancelled popup would
            // block every later search.
            this.Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "DespatchInstrumentBandingReportFilterView", null, this.Filter);
        }

        /// <summary>
        /// Creates the default filter.
        /// </summary>
        /// <param name="callback">The callback.</param>
        protected override void CreateDefaultFilter(Action<ReportDespatchInstrumentBandingFilterDTO> callback) {
            // The lambda fills in the date defaults and then hands the filter on to the caller's
            // callback; the site list below is set on this.Filter after the base call returns, not
            // inside the lambda.
            base.CreateDefaultFilter((filter) => {
                // The default date range starts at the start of today, with time handled apart from
                // the date.
                filter.DateFrom = DateTime.Today;
                // IsTimeLinkedToDate is passed to SetDateTimeTitle when the title line is built,
                // so these two flags shape how the default range is described.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });

            // Set default site location
            this.Filter.ProcessingSiteIds = new List<Guid>();
            // The list is replaced rather than appended to, so the default filter holds exactly
            // one processing site: the user's default site location.
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// Dispatches the search request unless the search was cancelled.
        /// </summary>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<Common.TransferObjects.Report.ReportDespatchInstrumentBandingDTO>> callback) {

            // When the popup was cancelled, nothing is sent and the callback is never invoked.
            if (!this.Filter.IsCancelSearch) {
                // The requesting site is overwritten with the default site on every search,
                // whatever ProcessingSiteIds holds.
                this.Filter.RequestingSiteId = this.AuthorizationService.DefaultSiteLocationId;

                // The filter object itself is sent as the entity filter, and the response is
                // handed to the supplied callback.
                this.DataService.DispatchRequest<SearchReportDespatchInstrumentBandingRequest, ReportDespatchInstrumentBandingResponse>(new SearchReportDespatchInstrumentBandingRequest() {
                    EntityFilter = this.Filter,
                }, callback);
            }
        }

        /// <summary>
        /// Search results has been refreshed data repainted, loading indicator has gone now.
        /// </summary>
        /// <param name="reportViewer">Report viewer - allowing datasources to be set prior to repaint</param>
        public override void BindDataSources(ReportViewer reportViewer) {
            // The unfiltered result rows are bound first under the data source name "Packs".
            base.BindDataSource(reportViewer, "Packs", this.Results);

            // Band settings are looked up for the user's default site location, not for the sites
            // chosen in the filter.
            var bandRequest = new SearchInstrumentBandingRequest {
                EntityFilter = new InstrumentBandingSettingFilterDTO {
                    SiteLocationId = this.AuthorizationService.DefaultSiteLocationId
                }
            };


            // QuantityOne is reset to zero here and is not otherwise set by this method.
            this.ReportCommonDataViewModel.QuantityOne = 0;

            // Get Bands for site
            // Data source 2 binding - instrumentBand
            var bands = this.DataService.DispatchRequest<SearchInstrumentBandingRequest, ReportInstrumentBandingSearchResponse>(bandRequest)
                .Entities.OrderBy(b => b.From).ToList();

            // This call passes no callback and reads the response directly. Its bands are sorted
            // ascending by From, so each band's upper limit is the next band's From; one summary
            // is built per band.
            var despatchInstrumentBandingSummaryDTOList = new List<ReportDespatchInstrumentBandingSummaryDTO>();
            for (int i = 0; i < bands.Count; i++) {
                var currentBand = bands[i];
                // Next Band is null when on last band
                InstrumentBandingSettingHeaderDTO nextBand = null;
                // Only the final index has no following band; the null nextBand marks the
                // open-ended top band.
                if (bands.Count -1 != i) {
                    nextBand = bands[i + 1];
                }

                var reportDespatchInstrumentBandingSummaryDTO = new ReportDespatchInstrumentBandingSummaryDTO();

                // Set The name of the band to display - Considering that the value entered from is inclusive
                if (nextBand == null) {
                    // The top band has no upper limit, so its label is open-ended; with bands from
                    // 1, 5 and 10 this gives "10 or more".
                    reportDespatchInstrumentBandingSummaryDTO.BandName = currentBand.From + " or more";
                }
                else {
                    // A band covers From up to but not including the next band's From, so the
                    // label shows next From minus one; bands from 1, 5 and 10 give "1 to 4" and "5
                    // to 9".
                    reportDespatchInstrumentBandingSummaryDTO.BandName = currentBand.From + " to " + (nextBand.From - 1);
                }

                // Quantity counts the matching rows, and ItemQty, ComponentQty and InstrumentQty
                // sum those fields over the same rows. For example, with BandBy 1 and band 5 to 9,
                // rows with InstrumentQty 3, 6, 9 and 12 yield Quantity 2 and InstrumentQty 15.
                // Rows below the lowest From fall in no band, and two bands with equal From give
                // the lower one an empty range.
                if (nextBand != null) {
                    switch (this.Filter.BandBy) {
                        // BandBy 1 groups rows by their InstrumentQty.
                        case 1:
                            //InstrumentQty
                            reportDespatchInstrumentBandingSummaryDTO.Quantity = this.Results.Where(item => item.InstrumentQty >= currentBand.From && item.InstrumentQty < nextBand.From).Count();
                            reportDespatchInstrumentBandingSummaryDTO.ItemQty = (int)this.Results.Where(item => item.InstrumentQty >= currentBand.From && item.InstrumentQty < nextBand.From).Sum(item => item.PackItemCount);
                            reportDespatchInstrumentBandingSummaryDTO.ComponentQty = this.Results.Where(item => item.InstrumentQty >= currentBand.From && item.InstrumentQty < nextBand.From).Sum(item => item.ComponentQty);
                            reportDespatchInstrumentBandingSummaryDTO.InstrumentQty = this.Results.Where(item => item.InstrumentQty >= currentBand.From && item.InstrumentQty < nextBand.From).Sum(item => item.InstrumentQty);
                            break;
                        // BandBy 2 groups rows by their ComponentQty.
                        case 2:
                            //ComponentQty
                            reportDespatchInstrumentBandingSummaryDTO.Quantity = this.Results.Where(item => item.ComponentQty >= currentBand.From && item.ComponentQty < nextBand.From).Count();
                            reportDespatchInstrumentBandingSummaryDTO.ItemQty = (int)this.Results.Where(item => item.ComponentQty >= currentBand.From && item.ComponentQty < nextBand.From).Sum(item => item.PackItemCount);
                            reportDespatchInstrumentBandingSummaryDTO.ComponentQty = this.Results.Where(item => item.ComponentQty >= currentBand.From && item.ComponentQty < nextBand.From).Sum(item => item.ComponentQty);
                            reportDespatchInstrumentBandingSummaryDTO.InstrumentQty = this.Results.Where(item => item.ComponentQty >= currentBand.From && item.ComponentQty < nextBand.From).Sum(item => item.InstrumentQty);
                            break;
                        // The default branch covers 0 and any other BandBy value, grouping rows by
                        // PackItemCount.
                        default:
                            // 0 is content - PackItemCount
                            reportDespatchInstrumentBandingSummaryDTO.Quantity = this.Results.Where(item => item.PackItemCount >= currentBand.From && item.PackItemCount < nextBand.From).Count();
                            reportDespatchInstrumentBandingSummaryDTO.ItemQty = (int)this.Results.Where(item => item.PackItemCount >= currentBand.From && item.PackItemCount < nextBand.From).Sum(item => item.PackItemCount);
                            reportDespatchInstrumentBandingSummaryDTO.ComponentQty = this.Results.Where(item => item.PackItemCount >= currentBand.From && item.PackItemCount < nextBand.From).Sum(item => item.ComponentQty);
                            reportDespatchInstrumentBandingSummaryDTO.InstrumentQty = this.Results.Where(item => item.PackItemCount >= currentBand.From && item.PackItemCount < nextBand.From).Sum(item => item.InstrumentQty);
                            break;
                    }
                }
                else {
                    // Last Band - no upper limit
                    switch (this.Filter.BandBy) {
                        // The top band has only a lower bound, so every row at or above the
                        // highest From is counted here; BandBy selects the field exactly as in the
                        // bounded branch.
                        case 1:
                            //InstrumentQty
                            reportDespatchInstrumentBandingSummaryDTO.Quantity = this.Results.Where(item => item.InstrumentQty >= currentBand.From).Count();
                            reportDespatchInstrumentBandingSummaryDTO.ItemQty = (int)this.Results.Where(item => item.InstrumentQty >= currentBand.From).Sum(item => item.PackItemCount);
                            reportDespatchInstrumentBandingSummaryDTO.ComponentQty = this.Results.Where(item => item.InstrumentQty >= currentBand.From).Sum(item => item.ComponentQty);
                            reportDespatchInstrumentBandingSummaryDTO.InstrumentQty = this.Results.Where(item => item.InstrumentQty >= currentBand.From).Sum(item => item.InstrumentQty);
                            break;
                        case 2:
                            //ComponentQty
                            reportDespatchInstrumentBandingSummaryDTO.Quantity = this.Results.Where(item => item.ComponentQty >= currentBand.From).Count();
                            reportDespatchInstrumentBandingSummaryDTO.ItemQty = (int)this.Results.Where(item => item.ComponentQty >= currentBand.From).Sum(item => item.PackItemCount);
                            reportDespatchInstrumentBandingSummaryDTO.ComponentQty = this.Results.Where(item => item.ComponentQty >= currentBand.From ).Sum(item => item.ComponentQty);
                            reportDespatchInstrumentBandingSummaryDTO.InstrumentQty = this.Results.Where(item => item.ComponentQty >= currentBand.From).Sum(item => item.InstrumentQty);
                            break;
                        default:
                            // 0 is content - PackItemCount
                            reportDespatchInstrumentBandingSummaryDTO.Quantity = this.Results.Where(item => item.PackItemCount >= currentBand.From).Count();
                            reportDespatchInstrumentBandingSummaryDTO.ItemQty = (int)this.Results.Where(item => item.PackItemCount >= currentBand.From).Sum(item => item.PackItemCount);
                            reportDespatchInstrumentBandingSummaryDTO.ComponentQty = this.Results.Where(item => item.PackItemCount >= currentBand.From).Sum(item => item.ComponentQty);
                            reportDespatchInstrumentBandingSummaryDTO.InstrumentQty = this.Results.Where(item => item.PackItemCount >= currentBand.From).Sum(item => item.InstrumentQty);
                            break;
                    }
                }
                // Every band adds a summary, including bands with no matching rows, so the list
                // keeps the ascending band order; no band settings means an empty "Bands" source.
                despatchInstrumentBandingSummaryDTOList.Add(reportDespatchInstrumentBandingSummaryDTO);
            }

            // Data source 3 binding - DespatchInstrumentBandingSummaries
            base.BindDataSource(reportViewer, "Bands", despatchInstrumentBandingSummaryDTOList);

            // The label uses the same BandBy mapping as the grouping above, so the text names the
            // field the rows were grouped by, with anything other than 1 or 2 reported as content
            // quantity.
            switch (this.Filter.BandBy) {
                case 1://InstrumentQty
                    ReportCommonDataViewModel.StringOne = "Instrument Qty";
                    break;

                case 2://ComponentQty
                    ReportCommonDataViewModel.StringOne = "Component Qty";
                    break;

                default://PackItemCount
                    ReportCommonDataViewModel.StringOne = "Content Qty";
                    break;
            }

            // The report parameter is the inverse of ShowDetails, passed as the text "True" or
            // "False" produced by bool.ToString.
            var hideDetails = !(this.Filter.ShowDetails);
            var rp = new ReportParameter("HideDetails", hideDetails.ToString());
            reportViewer.LocalReport.SetParameters(rp);

            // Binding Data Source 1 Binding   
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);
            // The title line built from the filter's dates, times and the linked-time flag is set
            // before the common data is wrapped in a one-item list and bound as "ReportData".
            var commonList = new List<ReportCommonDataViewModel>();
            commonList.Add(ReportCommonDataViewModel);
            base.BindDataSource(reportViewer, "ReportData", commonList);

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the title.
        /// </summary>
        public override string Title {
            get {
                // The title is fixed text and does not change with the filter or the results.
                return "Report Viewer - Despatch - Instrument Banding Report";
            }
        }

        /// <summary>
        /// Gets the name of the report.
        /// </summary>
        /// <value>
        /// The name of the report.
        /// </value>
        public override string ReportName {
            get {
                // The report name is a fixed value, independent of the filter.
                return "DespatchInstrumentBandingReport";
            }
        }

        #region Focus Management

        /// <summary>
        /// Called when [view deactivated].
        /// </summary>
        protected override void OnViewDeactivated() {
            // Deactivation only forwards to the base view model.
            base.OnViewDeactivated();
        }


        /// <summary>
        /// Called when [view got focus].
        /// </summary>
        protected override void OnViewGotFocus() {
            // The base focus handling runs before the menu bar items are shown; on losing focus
            // the order is reversed.
            base.OnViewGotFocus();

            // Enable Corresponding Menu Bar Items
            base.SetVisibility(true);
        }


        /// <summary>
        /// Called when [view lost focus].
        /// </summary>
        protected override void OnViewLostFocus() {
            // Disable Menu Items
            base.SetVisibility(false);

            // Menu items are hidden before the base focus-loss handling runs, the reverse of the
            // order used when focus is gained.
            base.OnViewLostFocus();
        }

        #endregion

        #endregion
    }
}
