/*
 * Backs a screen that searches the order history of one loan kit. Navigation supplies the kit id,
 * code and description. The id goes into the search filter, the code and description are kept for
 * display, and then the search runs. Each search sends a request carrying the current filter to
 * DataService and hands the reply back through the caller's callback. Activating the view
 * publishes a Normal session-control state, and deactivating it publishes InactiveSession.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Loan;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Loan;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    [Export(typeof (ILoanKitOrderHistoryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class LoanKitOrderHistoryViewModel : SearchResultsViewModel<LoanKitHistoryFilterDTO, LoanKitHistoryHeaderDTO>, ILoanKitOrderHistoryViewModel
    {
        private string _uniqueCode;
        private string _description;

        [ImportingConstructor]
        public LoanKitOrderHistoryViewModel()
        {
        }

        public string UniqueCode
        {
            get
            {
                return _uniqueCode;
            }
            set
            {
                // Change notification is raised only when the value actually differs, so assigning
                // the same code again does not trigger rebinding.
                if (_uniqueCode != value)
                {
                    _uniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }
        public override string Title
        {
            get
            { return "Loan Kit Order History"; }
        }

        /// <summary>
        /// Returns false, so the search instead runs at the end of OnNavigatedToView, after the
        /// filter has received the kit id.
        /// </summary>
        public override bool PerformInitialSearch {get { return false; }}


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LoanKitHistoryHeaderDTO>> callback)
        {
            var request = new SearchLoanKitHistoryRequest
            {
                EntityFilter = Filter
            };
            // The lambda passes the typed response directly to the callback it was given.
            DataService.DispatchRequest<SearchLoanKitHistoryRequest, SearchLoanKitHistoryResponse>(request, response => callback(response));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            var id = navigationContext.Parameters["id"];
            // A missing or blank id leaves LoanKitId unchanged, while a non-GUID string makes
            // Guid.Parse throw a FormatException.
            if (!string.IsNullOrWhiteSpace(id))
            {
                Filter.LoanKitId = Guid.Parse(id);
            }

            UniqueCode = navigationContext.Parameters["UniqueCode"];
            Description = navigationContext.Parameters["Description"];
           
            Search();
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Normal);
        }

        protected override void OnViewDeactivated()
        {
            // The InactiveSession state is published before the base deactivation logic runs,
            // which reverses the order used in OnViewActivated.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.InactiveSession);
            base.OnViewDeactivated();
        }
    }

}
