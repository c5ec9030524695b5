/*
 * Loads the history of a single pack as search results. When the view is navigated to, it reads
 * the pack id, lot number and sign-off date from the navigation context and keeps them in fields.
 * Each search copies these fields into the filter and sends a GetTheatrePackHistoryRequest through
 * the data service. Navigation must therefore come before any search. RegionMemberLifetime with
 * KeepAlive false makes Prism drop the view from its region once it is navigated away from.
 */
using System;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    [Export(typeof(ITheatrePackHistoryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatrePackHistoryViewModel : SearchResultsViewModel<TheatrePackHistoryFilterDTO, ReportPackHistoryDTO>, ITheatrePackHistoryViewModel
    {
        /// <summary>
        /// Stays null until navigation supplies an id.
        /// </summary>
        private Guid? _packId;
        private int _lotNumber;
        private DateTime _signOffDate;

        [ImportingConstructor]
        public TheatrePackHistoryViewModel()
        {
            
        }

        public override string Title { get { return "Item History"; } }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packId = GetIdFromContext(navigationContext);
            var strLotNumber = GetValueFromContext("LotNumber");
            // int.Parse throws if the value is not an integer string; "42" becomes 42.
            _lotNumber = int.Parse(strLotNumber);
            var strDate = GetValueFromContext("Date");
            // DateTime.Parse reads the text in the current culture's format.
            _signOffDate = DateTime.Parse(strDate);
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultFilter(Action<TheatrePackHistoryFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackHistoryDTO>> callback)
        {
            // Reading .Value throws InvalidOperationException if navigation gave no id.
            Filter.PackId = _packId.Value;
            Filter.LotNumber = _lotNumber;
            Filter.SignOffDate = _signOffDate;
            // The filter is sent as the request's EntityFilter, and the callback gets the results.
            DataService.DispatchRequest<GetTheatrePackHistoryRequest, ReportPackHistoryResponse>(new GetTheatrePackHistoryRequest { EntityFilter = Filter }, callback);
        }

    }
}
