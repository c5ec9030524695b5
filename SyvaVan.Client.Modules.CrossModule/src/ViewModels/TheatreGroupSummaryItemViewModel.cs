/*
 * Lists the items of one theatre item group, shown as a popup. On navigation the group id is read
 * from the navigation context. Every search copies that id into the filter, sends a
 * GetTheatreGroupSummaryItemRequest, hands the response to the base callback, and then selects the
 * first result if there is one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(ITheatreGroupSummaryItemViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreGroupSummaryItemViewModel : SearchResultsViewModel<TheatreGroupSummaryItemFilterDTO, TheatreGroupSummaryItemDTO>, ITheatreGroupSummaryItemViewModel
    {

        /// <summary>
        /// Holds Guid.Empty when the navigation context carries no id.
        /// </summary>
        private Guid _theatreItemGroupId { get; set; }

        [ImportingConstructor]
        public TheatreGroupSummaryItemViewModel()
        {
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            _theatreItemGroupId = GetIdFromContext(navigationContext).GetValueOrDefault();

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<TheatreGroupSummaryItemDTO>> callback)
        {
            // Written on each dispatch so that every search, paging included, stays scoped to this
            // group.
            this.Filter.TheatreItemGroupId = _theatreItemGroupId;

            this.DataService.DispatchRequest<GetTheatreGroupSummaryItemRequest, TheatreGroupSummaryItemResponse>(
                new GetTheatreGroupSummaryItemRequest
                {
                    EntityFilter = this.Filter
                },
                response =>
                {
                    callback(response);

                    // Checked after the callback has run; when Results is empty the selection is
                    // left unchanged.
                    if (this.Results.Count > 0)
                    {
                        this.SelectedResult = this.Results[0];
                    }


                });
        }

        public override string Title
        {
            get { return "View Items"; }
        }
    }
}
