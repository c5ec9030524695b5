/*
 * Lists the inventory items linked to one theatre stock group and returns to the previous view
 * when the group has none. Navigation supplies the group id and a description. These are stored
 * before the base navigation handler runs. When a search is dispatched, the stored id and the
 * include-inactive flag are written onto the shared filter before the request is sent.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Because KeepAlive is false, Prism drops this view from its region once the user navigates
    /// away, so each visit builds a fresh instance.
    /// </summary>
    [Export(typeof(ITheatreItemGroupAssignedItemsViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreItemGroupAssignedItemsViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>,
        ITheatreItemGroupAssignedItemsViewModel
    {
        private Guid theatreItemGroupId;
        private string descriptionLabel;

        [ImportingConstructor]
        public TheatreItemGroupAssignedItemsViewModel()
        {
           
        }

        public override string Title
        {
            get { return "Theatre Stock Group Assigned Items"; }
        }

        public string DescriptionLabel
        {
            get { return descriptionLabel; }
            set
            {
                if (descriptionLabel != value)
                {
                    descriptionLabel = value;
                RaisePropertyChanged(() => DescriptionLabel); 
                }
              
            }
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<InventoryGridDTO>> callback)
        {
            // These two values are written onto the filter on every dispatch, so any other value
            // set on them between searches is replaced.
            Filter.TheatreItemGroupId = theatreItemGroupId;
            Filter.IncludeInactive = true;

            DataService.DispatchRequest<SearchInventoryGridViewRequest, InventoryGridSearchResponse>(new SearchInventoryGridViewRequest
            {
                EntityFilter = Filter
            }, response =>
            {
                // The results go to the caller first. The view then leaves when the count is zero.
                // An empty group still shows an empty grid before the notice appears and the view
                // navigates back.
                callback(response);
                if (response.Entities.Count == 0)
                {
                    RaiseNotificationRequest(DescriptionLabel, "There are no Items linked to this Theatre Stock Group at this site");
                    GoBack();
                }
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // If the context gives no id, the search runs with Guid.Empty instead of failing.
            theatreItemGroupId = GetIdFromContext(navigationContext) ?? Guid.Empty;
            // The description from navigation is used as the title of the notice shown when the
            // group has no items.
            DescriptionLabel = "Theatre Stock Group: " + navigationContext.Parameters["TheatreStockGroupDescription"];
            base.OnNavigatedToView(navigationContext, callback);
        }
    }
}
