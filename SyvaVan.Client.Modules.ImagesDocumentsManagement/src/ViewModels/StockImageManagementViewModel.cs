/*
 * Drives the stock image search results screen over StockImageHeaderDTO rows, searching through a
 * SearchBulkStockImageRequest built from the shared Filter. The selection controls three commands.
 * View fetches the full image by id and shows it in a popup, replace opens a bulk update popup
 * with the selected ids, and remove asks for confirmation, dispatches the removal, searches again
 * and publishes a string event. No search runs on load; searches start from OnNavigatedToView with
 * a StockImageFilterDTO region context or from OnFilterChanged. Activation shows the session user
 * control and deactivation hides it.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection.Emit;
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
using SyvaVan.Common.TransferObjects.Stock;

#endregion

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof (IStockImageManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockImageManagementViewModel
        : SearchResultsViewModel<StockImageFilterDTO, StockImageHeaderDTO>, IStockImageManagementViewModel
    {
        #region Private Members

        /// <summary>
        /// The commands are created once in the constructor; OnSelectedResultChanged makes them
        /// re-query their predicates after each selection change.
        /// </summary>
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _replaceImageCommand;
        private readonly DelegateCommand _viewImageCommand;
        private readonly DelegateCommand _removeImageCommand;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public StockImageManagementViewModel()
        {
            // Filter has no predicate and is always enabled, while view, replace and remove depend
            // on the selection and, for replace and remove, on a permission.
            _filterCommand = new DelegateCommand(ApplyFilter);
            _replaceImageCommand = new DelegateCommand(ReplaceImage, CanReplaceImage);
            _viewImageCommand = new DelegateCommand(ViewImage, CanViewImage);
            _removeImageCommand = new DelegateCommand(RemoveImage, CanRemoveImage);
        }

        #endregion

        #region Properties

        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public ICommand ReplaceImageCommand
        {
            get { return _replaceImageCommand; }
        }

        public ICommand ViewImageCommand
        {
            get { return _viewImageCommand; }
        }

        public ICommand RemoveImageCommand
        {
            get { return _removeImageCommand; }
        }

        public override string Title
        {
            get { return "Image Management"; }
        }

        #endregion

        #region Private Methods

        private void ApplyFilter()
        {
            // Opens the filter popup with no query and with the current Filter passed as the
            // navigation context.
            NavigateToView(RegionNames.PopupRegion, "StockImageManagementFilterView", null, Filter);
        }

        private bool CanViewImage()
        {
            // Viewing needs exactly one selected row.
            return SelectedResults != null && SelectedResults.Count() == 1;
        }

        private void ViewImage()
        {
            if (!CanViewImage())
            {
                // Guards direct calls that bypass the command's can-execute check.
                throw new InvalidOperationException();
            }

            StockImageHeaderDTO header = SelectedResults.FirstOrDefault();
            // The guard allows exactly one selected item, so this return is reached only if that
            // item is null, and it leaves without any notice.
            if (header == null) return;
            
            // The full StockImageDTO is requested by the header's Id, and the image is shown
            // inside the callback once the response arrives.
            DataService.DispatchRequest(new GetStockImageRequest {EntityId = header.Id},
                (GetStockImageResponse response) =>
                {
                    // A null Entity is handled as not found, and the response's FailureReason
                    // becomes the notice text.
                    if (response.Entity != null)
                    {
                        ShowFullImageView(response.Entity);
                    }
                    else
                    {
                        RaiseNotificationRequest("Image not found", response.FailureReason);
                    }
                });
        }

        private void ShowFullImageView(StockImageDTO image)
        {
            var query = new UriQuery();
            // A null note becomes an empty string, so the query always carries a Notes entry.
            query.Add("Notes", image.ImageNote != null ? image.ImageNote : string.Empty);
            try
            {
                // Decoding the stream and navigating share one try block, so a bad stream and a
                // navigation failure both end in the same Image not found notice.
                var imageSource = ImageDocumentHelper.GetBitmapImage(image.ImageStream);
                // The decoded image is passed as the navigation context and the notes travel in
                // the query.
                NavigateToView(RegionNames.PopupRegion, "FullImageView", query, imageSource);
            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("Image not found", ex.Message);
            }
        }

        private bool CanReplaceImage()
        {
            // Replace needs at least one selected row and the UpdateStockImage permission.
            return SelectedResults != null && SelectedResults.Count() > 0
                   && AuthorizationService.HasPermission(PermissionEnum.UpdateStockImage);
        }

        private void ReplaceImage()
        {
            if (!CanReplaceImage())
            {
                throw new InvalidOperationException();
            }

            var query = new UriQuery();
            foreach (StockImageHeaderDTO imageHeader in SelectedResults)
            {
                // Each selected image adds its own "id" entry; for example, Ids 3 and 8 give two
                // id entries, 3 then 8, for the bulk update view.
                query.Add("id", imageHeader.Id.ToString());
            }

            NavigateToView(RegionNames.PopupRegion, "BulkUpdateStockImageView",
                query, null);
        }

        private bool CanRemoveImage()
        {
            // Remove needs at least one selected row and the RemoveStockImage permission.
            return SelectedResults != null && SelectedResults.Count() > 0
                   && AuthorizationService.HasPermission(PermissionEnum.RemoveStockImage);
        }

        private void RemoveImage()
        {
            if (!CanRemoveImage())
            {
                throw new InvalidOperationException();
            }

            // Removal waits for confirmation; declining changes nothing.
            RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected image(s)?", Confirmed =>
            {
                if (Confirmed)
                {
                    RemoveSelectedImages();
                }
            });
        }

        private void RemoveSelectedImages()
        {
            // The ids are read from SelectedResults when the request is built, which happens after
            // the user confirms.
            DataService.DispatchRequest(new RemoveImagesFromStockRequest
            {
                EntityIdList = SelectedResults.Select(x => x.Id).ToList()
            }, (EmptyResponse response) =>
            {
                // Only a successful response refreshes the results and publishes a null string
                // event; a failed response is ignored here.
                if (response.IsSuccess)
                {
                    Search();
                    EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(null);
                }
            });
        }

        #endregion

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Without these calls, the buttons would keep the enabled state left over from the
            // previous selection.
            _removeImageCommand.RaiseCanExecuteChanged();
            _replaceImageCommand.RaiseCanExecuteChanged();
            _viewImageCommand.RaiseCanExecuteChanged();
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

        public override void OnFilterChanged(StockImageFilterDTO filter)
        {
            // The base handles the filter first, and StockIds on the same object is cleared
            // afterwards, before the new search runs.
            base.OnFilterChanged(filter);
            filter.StockIds = null;
            Search();
        }

        /// <summary>
        /// OnNavigatedToView
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The region context may carry stock ids; only StockIds is copied onto the existing
            // Filter, and with any other context no search starts.
            var filter = navigationContext.NavigationService.Region.Context as StockImageFilterDTO;
            if (filter != null)
            {
                base.Filter.StockIds = filter.StockIds;
                Search();
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockImageHeaderDTO>> callback)
        {
            // The typed BulkStockImageSearchResponse is handed on to the base callback as a
            // SearchEntityResponse.
            DataService.DispatchRequest(
                new SearchBulkStockImageRequest {EntityFilter = base.Filter},
                (BulkStockImageSearchResponse response) => callback.Invoke(response));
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
