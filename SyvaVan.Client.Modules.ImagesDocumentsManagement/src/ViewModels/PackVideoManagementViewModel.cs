/*
 * Drives the pack video search results screen, where searches go through DispatchSearchRequest,
 * which wraps the shared Filter in a SearchPackVideoRequest, and the view, replace and remove
 * commands act on SelectedResults. No search runs on load; one starts when the view is reached
 * with a PackVideoFilterDTO region context carrying pack ids, or when OnFilterChanged receives a
 * filter. Filter and replace open popup views, while remove asks for confirmation, calls the data
 * service, searches again and publishes a pack event. Activation and deactivation show and hide
 * the session user control.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

#endregion

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IPackVideoManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackVideoManagementViewModel
        :
        SearchResultsViewModel<PackVideoFilterDTO, PackVideoDTO>,
        IPackVideoManagementViewModel
    {
        #region Private Members

        /// <summary>
        /// The commands are built once in the constructor; their enabled state is refreshed from
        /// OnSelectedResultChanged, because a Prism DelegateCommand does not re-query its predicate
        /// on its own.
        /// </summary>
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _replaceVideoCommand;
        private readonly DelegateCommand _viewVideoCommand;
        private readonly DelegateCommand _removeVideoCommand;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public PackVideoManagementViewModel()
        {
            // Filter has no can-execute predicate, so it is always enabled; the other three depend
            // on the selection and, for replace and remove, also on a permission.
            _filterCommand = new DelegateCommand(ApplyFilter);
            _replaceVideoCommand = new DelegateCommand(ReplaceVideo, CanReplaceVideo);
            _viewVideoCommand = new DelegateCommand(ViewVideo, CanViewVideo);
            _removeVideoCommand = new DelegateCommand(RemoveVideo, CanRemoveVideo);
        }

        #endregion

        #region Properties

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

        #endregion

        #region Private Methods

        private void ApplyFilter()
        {
            // Opens the filter popup with no query and with the current Filter passed as the
            // navigation context.
            NavigateToView(RegionNames.PopupRegion, "PackVideoManagementFilterView", null, Filter);
        }

        private bool CanViewVideo()
        {
            // Viewing works on exactly one selection, so with zero or several rows selected the
            // command is disabled.
            return SelectedResults != null && SelectedResults.Count() == 1;
        }
        

        private void ViewVideo()
        {
            // Guards direct calls that bypass the command's can-execute check.
            if (!CanViewVideo())
            {
                throw new InvalidOperationException();
            }
            try
            {
                
                // The guard above ensures there is exactly one selected item, so FirstOrDefault
                // returns that item.
                PackVideoDTO packVideoDto = SelectedResults.FirstOrDefault();
                // An external video opens only when the AllowExternalMedia setting is true;
                // otherwise the user sees a notice and nothing opens.
                if (packVideoDto.IsExternal && !SettingService.GetBooleanSetting(SettingEnum.AllowExternalMedia))
                {
                    this.RaiseNotificationRequest("External Media", " External media source is not allowed.");
                    return;
                }

                // The source is ExternalUrl when it has text, otherwise VideoName; for example, an
                // empty ExternalUrl with VideoName "intro.mp4" opens "intro.mp4".
                DocumentHelper.OpenVideo(
                    (string.IsNullOrEmpty(packVideoDto.ExternalUrl)) ? packVideoDto.VideoName : packVideoDto.ExternalUrl
                    , packVideoDto.IsExternal
                    , packVideoDto.Title, packVideoDto.VideoType);
            }
            catch (Exception ex)
            {
                // Any exception from the setting lookup or from opening the video becomes a
                // notification instead of escaping from the command.
                RaiseNotificationRequest("No Associated Video", ex.Message);
                return;
            }
        }

        private bool CanReplaceVideo()
        {
            // Replace needs at least one selected row and the UpdatePackVideo permission, and both
            // are checked again each time the command re-evaluates.
            return SelectedResults != null && SelectedResults.Count() > 0
                   && AuthorizationService.HasPermission(PermissionEnum.UpdatePackVideo);
        }

        private void ReplaceVideo()
        {
            if (!CanReplaceVideo())
            {
                throw new InvalidOperationException();
            }

            // Each selected video adds its own "id" entry; for example, two selected videos with
            // Ids 4 and 9 produce two id entries, 4 then 9, which are passed to the bulk update
            // view.
            var query = new UriQuery();
            foreach (PackVideoDTO header in SelectedResults)
            {
                query.Add("id", header.Id.ToString());
            }

            NavigateToView(RegionNames.PopupRegion, "BulkUpdatePackVideoView",
                query, null);
        }

        private bool CanRemoveVideo()
        {
            // Remove needs at least one selected row and the RemovePackVideo permission.
            return SelectedResults != null && SelectedResults.Count() > 0
                   && AuthorizationService.HasPermission(PermissionEnum.RemovePackVideo);
        }

        private void RemoveVideo()
        {
            if (!CanRemoveVideo())
            {
                throw new InvalidOperationException();
            }

            // Removal waits for the user's answer; declining leaves both the selection and the
            // data untouched.
            RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected video(s)?", Confirmed =>
            {
                if (Confirmed)
                {
                    RemoveSelectedVideos();
                }
            });
        }

        private void RemoveSelectedVideos()
        {
            // The ids are read from SelectedResults when the request is built, which happens after
            // the user confirms.
            DataService.DispatchRequest(new RemoveVideosFromPackRequest
            {
                EntityIdList = SelectedResults.Select(x => x.Id).ToList()
            }, (EmptyResponse response) =>
            {
                // Only a successful response refreshes the results and publishes a null
                // PackFullDTO event to other subscribers; a failed response is ignored here.
                if (response.IsSuccess)
                {
                    Search();
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                }
            });
        }

        #endregion

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without these calls, the buttons would keep the enabled state left over from the
            // previous selection.
            _removeVideoCommand.RaiseCanExecuteChanged();
            _replaceVideoCommand.RaiseCanExecuteChanged();
            _viewVideoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Is the search result view refreshed whenever we navigate back to it? Or is it cached.
        /// </summary>
        /// <value>
        /// <c>True</c> if [refresh when navigated back to view]; otherwise, <c>false</c>.
        /// </value>
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        /// <summary>
        /// Should the view navigate to the search view automatically when it loads
        /// </summary>
        /// <value>
        ///   <c>true</c> if [perform initial search]; otherwise, <c>false</c>.
        /// </value>
        public override bool PerformInitialSearch
        {
            // No search runs at load; results appear only after OnNavigatedToView receives a
            // filter or OnFilterChanged runs.
            get { return false; }
        }

        public override void OnFilterChanged(PackVideoFilterDTO filter)
        {
            // PackIds is cleared before the base sees the filter, so a search started from the
            // filter popup is not limited to the packs supplied at navigation.
            filter.PackIds = null;
            base.OnFilterChanged(filter);
            Search();
        }

        /// <summary>
        /// OnNavigatedToView
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The region context may carry pack ids; only PackIds is copied onto the existing
            // Filter, and with any other context no search starts.
            var filter = navigationContext.NavigationService.Region.Context as PackVideoFilterDTO;
            if (filter != null)
            {
                base.Filter.PackIds = filter.PackIds;
                Search();
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackVideoDTO>> callback)
        {
            // The typed PackVideoSearchResponse is handed on to the base callback as a
            // SearchEntityResponse.
            DataService.DispatchRequest(
                new SearchPackVideoRequest { EntityFilter = Filter },
                (PackVideoSearchResponse response) => callback.Invoke(response));
        }

        /// <summary>
        /// Publishes the SessionUserControlEvent to show the user control.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // The user control is shown only after the base activation has finished.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ShowUserControl);
        }

        /// <summary>
        /// Publishes the SessionUserControlEvent to hide the user control.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // The hide event is published before the base deactivation, which is the reverse of
            // the order used on activation.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.HideUserControl);
            base.OnViewDeactivated();
        }

    }
}
