/*
 * Shows stock video search results and acts on the selected rows: view one video, replace or
 * remove several, or open a filter popup. No search runs on first load. Searches start when a
 * filter comes back from the popup, when navigation supplies a filter carrying stock ids, and
 * after a successful removal; the view also asks to be refreshed when navigated back to. Replace
 * and remove also need permissions. While active, the view shows the session user control, and it
 * hides it on leaving.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Util;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;

    [Export(typeof(IStockVideoManagementViewModel)), Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockVideoManagementViewModel : SearchResultsViewModel<StockVideoFilterDTO, StockVideoDTO>, IStockVideoManagementViewModel
    {
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _replaceVideoCommand;
        private readonly DelegateCommand _viewVideoCommand;
        private readonly DelegateCommand _removeVideoCommand;
        

        [ImportingConstructor]
        public StockVideoManagementViewModel()
        {
            // Filter has no can-execute and is always enabled; the other three depend on the
            // selection.
            _filterCommand = new DelegateCommand(this.ApplyFilter);
            _replaceVideoCommand = new DelegateCommand(this.ReplaceVideo, this.CanReplaceVideo);
            _viewVideoCommand = new DelegateCommand(this.ViewVideo, this.CanViewVideo);
            _removeVideoCommand = new DelegateCommand(this.RemoveVideo, this.CanRemoveVideo);
        }

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }
        public ICommand ReplaceVideoCommand
        {
            get { return _replaceVideoCommand; }
        }
        public ICommand ViewVideoCommand
        {
            get { return _viewVideoCommand; }
        }
        public ICommand RemoveVideoCommand
        {
            get { return _removeVideoCommand; }
        }

        public override string Title
        {
            get { return "Video Management"; }
        }

        private void ApplyFilter()
        {
            // The current filter is passed as the popup's context, so the popup opens with the
            // present criteria.
            NavigateToView("PopupRegion", "StockVideoManagementFilterView", null, Filter);
        }
        
        private bool CanViewVideo()
        {
            // Viewing needs exactly one selected row, while replace and remove accept any number
            // above zero.
            return SelectedResults != null && SelectedResults.Count() == 1;
        }

        private void ViewVideo()
        {
            if (CanViewVideo() == false)
            {
                throw new InvalidOperationException();
            }

            try
            {
                StockVideoDTO video = SelectedResults.FirstOrDefault();

                // External videos are refused while the AllowExternalMediaSources setting is off.
                if (video.IsExternal && !SettingService.GetBooleanSetting(SettingEnum.AllowExternalMediaSources))
                {
                    this.RaiseNotificationRequest("External Media", " External media source is not allowed.");
                    return;
                }

                // A non-empty ExternalUrl is opened in preference to VideoName.
                DocumentHelper.OpenVideo( string.IsNullOrEmpty(video.ExternalUrl) ? video.VideoName : video.ExternalUrl, video.IsExternal, video.Title, video.VideoType );
            }
            catch (Exception ex)
            {
                // Any failure while opening is shown to the user with the exception message rather
                // than propagated.
                this.RaiseNotificationRequest("No Associated Video", ex.Message);
            }
        }

        private bool CanReplaceVideo()
        {
            return SelectedResults != null && SelectedResults.Count() > 0
                && AuthorizationService.HasPermission(PermissionEnum.CanReplaceStockVideo);
        }

        private void ReplaceVideo()
        {
            if (CanReplaceVideo() == false)
            {
                throw new InvalidOperationException();
            }

            UriQuery queryElements = new UriQuery();
            foreach (var video in SelectedResults)
            {
                // One "id" entry is added per selected video, so selecting two videos gives a
                // query with two id values for the bulk update popup.
                queryElements.Add("id", video.Id.ToString());
            }

            NavigateToView("PopupRegion", "BulkUpdateStockVideoView", queryElements, null);
        }

        private bool CanRemoveVideo()
        {
            return SelectedResults != null && SelectedResults.Count() > 0
                && AuthorizationService.HasPermission(PermissionEnum.CanRemoveStockVideo);
        }

        private void RemoveVideo()
        {
            if (CanRemoveVideo() == false)
            {
                throw new InvalidOperationException();
            }

            // Removal proceeds only if the user confirms the prompt.
            this.RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected video(s)?", (bool Confirmed) =>
            {
                if (Confirmed)
                {
                    RemoveSelectedVideos();
                }
            });
        }

        private void RemoveSelectedVideos()
        {
            DataService.DispatchRequest(new RemoveVideosFromStockRequest { 
                EntityIdList = SelectedResults.Select(x => x.Id).ToList() }
                , (EmptyResponse response) =>
            {
                // On success the results are refreshed and a null string is published on the
                // shared string event. A failed response leaves the list as it is.
                if (response.IsSuccess)
                {
                    this.Search();
                    EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(null);
                }
            });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // All three command states are re-evaluated whenever the selection changes, since each
            // can-execute reads SelectedResults.
            _removeVideoCommand.RaiseCanExecuteChanged();
            _replaceVideoCommand.RaiseCanExecuteChanged();
            _viewVideoCommand.RaiseCanExecuteChanged();
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }

        public override bool PerformInitialSearch
        {
            get
            {
                return false;
            }
        }

        public override void OnFilterChanged(StockVideoFilterDTO filter)
        {
            // Stock ids from a navigation filter are cleared, so criteria from the popup are not
            // limited to those stocks. A search then runs immediately.
            filter.StockIds = null;
            base.OnFilterChanged(filter);
            this.Search();
        }

        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Only StockIds are taken from a filter passed as the region context, and other
            // criteria in it are ignored. Nothing is searched when no such filter is passed.
            StockVideoFilterDTO filter = navigationContext.NavigationService.Region.Context as StockVideoFilterDTO;
            if (filter != null)
            {
                base.Filter.StockIds = filter.StockIds;
                this.Search();
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockVideoDTO>> callback)
        {
            // Wraps the current filter in a search request and hands the response straight back to
            // the base callback.
            DataService.DispatchRequest(new SearchStockVideoRequest
            {
                EntityFilter = Filter
            },
            (StockVideoSearchResponse response) =>
            {
                callback(response);
            });
        }

        protected override void  OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Show);
        }

        protected override void OnViewDeactivated()
        {
            // Hides the session user control before the base deactivation, mirroring the show in
            // OnViewActivated.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Hide);
            base.OnViewDeactivated();
        }       
    }
}
