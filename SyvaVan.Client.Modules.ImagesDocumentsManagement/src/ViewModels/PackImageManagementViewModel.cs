/*
 * Shows a searchable list of pack image headers and lets the user filter it, view one image at
 * full size, bulk replace images, or bulk remove them. Searching runs through the
 * SearchResultsViewModel base, which calls DispatchSearchRequest with the current Filter.
 * Selection changes re-evaluate the three image commands. Filter editing, the full image and bulk
 * replacement each open a view in "PopupRegion", with the filter or decoded bitmap passed as
 * navigation context. Pack IDs can arrive through the region context and are cleared when a new
 * filter is applied.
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
    using Microsoft.Practices.Prism.Regions;

    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Util;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.Views;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// The export lets MEF resolve this class through IPackImageManagementViewModel, and KeepAlive
    /// = false lets Prism remove the instance from the region once it is navigated away from.
    /// </summary>
    [Export(typeof(IPackImageManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackImageManagementViewModel : SearchResultsViewModel<PackImageFilterDTO, PackImageHeaderDTO>,
        IPackImageManagementViewModel
    {
        private readonly DelegateCommand _filterCommand;

        private readonly DelegateCommand _replaceImageCommand;

        private readonly DelegateCommand _viewImageCommand;

        private readonly DelegateCommand _removeImageCommand;

        [ImportingConstructor]
        public PackImageManagementViewModel()
        {
            this._filterCommand = new DelegateCommand(this.ApplyFilter);

            // The can-execute predicates are re-queried only when OnSelectedResultChanged raises
            // CanExecuteChanged. The filter command has no predicate, so it is always enabled.
            this._replaceImageCommand = new DelegateCommand(this.ReplaceImage, this.CanReplaceImage);

            this._viewImageCommand = new DelegateCommand(this.ViewImage, this.CanViewImage);

            this._removeImageCommand = new DelegateCommand(this.RemoveImage, this.CanRemoveImage);
        }

        public ICommand FilterCommand => this._filterCommand;

        public ICommand ReplaceImageCommand => this._replaceImageCommand;

        public ICommand ViewImageCommand => this._viewImageCommand;

        public ICommand RemoveImageCommand => this._removeImageCommand;

        public override string Title => "Image Management";

        private void ApplyFilter()
        {
            // Opens the filter editor popup and hands it the live Filter instance as the
            // navigation context.
            this.NavigateToView(
                "PopupRegion",
                "PackImageManagementFilterView",
                null,
                this.Filter);
        }

        private bool CanViewImage()
        {
            // Viewing needs exactly one selected header, while replace and remove accept any
            // non-empty selection.
            return (this.SelectedResults != null) && (this.SelectedResults.Count() == 1);
        }

        private void ViewImage()
        {
            // Execute can still be called directly while CanExecute is false, so the predicate is
            // checked again and an invalid call throws.
            if (this.CanViewImage() == false)
            {
                throw new InvalidOperationException();
            }

            var selectedPackImageHeader = this.SelectedResults.FirstOrDefault();

            if (selectedPackImageHeader != null)
            {
                var request = new GetPackImageRequest
                                  {
                                      EntityId =
                                          selectedPackImageHeader.Id
                                  };

                // The full image is fetched by the header Id. If the response has no Entity, its
                // FailureReason is shown instead.
                this.DataService.DispatchRequest<GetPackImageRequest, GetPackImageResponse>(
                    request,
                    response =>
                        {
                            if (response.Entity != null)
                            {
                                this.ShowFullImageView(response.Entity);
                            }
                            else
                            {
                                this.RaiseNotificationRequest("Image not found", response.FailureReason);
                            }
                        });
            }
        }

        private void ShowFullImageView(PackImageDTO image)
        {
            // A null note becomes an empty string, so the "Notes" parameter always carries a
            // value.
            var parameters = new UriQuery { { "Notes", image.ImageNote != null ? image.ImageNote : string.Empty } };

            try
            {
                // If the stream cannot be decoded, the exception is caught and reported as a
                // notification instead of escaping the callback.
                var packImageSource = ImageDocumentHelper.GetBitmapImage(image.ImageStream);

                this.NavigateToView("PopupRegion", "FullImageView", parameters, packImageSource);
            }
            catch (Exception ex)
            {
                this.RaiseNotificationRequest("Image not found", ex.Message);
            }
        }

        private bool CanReplaceImage()
        {
            // Besides a non-empty selection, replacing also requires the BulkReplaceImage
            // permission.
            return (this.SelectedResults != null) && (this.SelectedResults.Count() > 0)
                                                  && this.AuthorizationService.HasPermission(
                                                      PermissionEnum.BulkReplaceImage);
        }

        private void ReplaceImage()
        {
            if (!this.CanReplaceImage())
            {
                throw new InvalidOperationException();
            }

            var parameters = new UriQuery();
            // Each selected Id is added under the same "id" key. For example, three selected
            // headers give three "id" entries in one query.
            foreach (var packImageHeader in this.SelectedResults)
            {
                parameters.Add("id", packImageHeader.Id.ToString());
            }

            this.NavigateToView("PopupRegion", "BulkUpdatePackImageView", parameters, null);
        }

        private bool CanRemoveImage()
        {
            return (this.SelectedResults != null)
                   && (this.SelectedResults.Count() > 0)
                   && this.AuthorizationService.HasPermission(PermissionEnum.BulkRemoveImage);
        }

        private void RemoveImage()
        {
            if (!this.CanRemoveImage())
            {
                throw new InvalidOperationException();
            }

            // The images are removed only after the user confirms. On cancel, the results and the
            // selection stay as they were.
            this.RaiseConfirmInteractionRequest(
                "Remove",
                "Are you sure you wish to remove the selected image(s)?",
                Confirmed =>
                    {
                        if (Confirmed)
                        {
                            this.RemoveSelectedImages();
                        }
                    });
        }

        private void RemoveSelectedImages()
        {
            // The selected Ids are copied into a list when the request is built.
            var request = new RemoveImagesFromPackRequest()
            {
                EntityIdList = this.SelectedResults.Select(x => x.Id).ToList()
            };

            this.DataService.DispatchRequest<RemoveImagesFromPackRequest, EmptyResponse>(
                request,
                response =>
                    {
                        // On failure nothing is refreshed or reported.
                        if (response.IsSuccess)
                        {
                            this.Search();
                            // After the refresh, the pack event is published with a null payload,
                            // so it names no particular pack.
                            this.EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                        }
                    });
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // All three selection-dependent commands are re-evaluated, so their enabled state
            // follows the new selection.
            this._removeImageCommand.RaiseCanExecuteChanged();
            this._replaceImageCommand.RaiseCanExecuteChanged();
            this._viewImageCommand.RaiseCanExecuteChanged();
        }

        public override bool RefreshWhenNavigatedBackToView => true;

        /// <summary>
        /// No search runs when the view first opens. Results appear after a filter change or when
        /// pack IDs come in through the region context.
        /// </summary>
        public override bool PerformInitialSearch => false;

        public override void OnFilterChanged(PackImageFilterDTO filter)
        {
            // Pack IDs are cleared so that a filter applied from the popup is not restricted to
            // the packs passed in on navigation.
            filter.PackIds = null;

            base.OnFilterChanged(filter);

            this.Search();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Only PackIds are taken from a PackImageFilterDTO region context. The other criteria
            // of the current Filter are kept, and a search follows at once.
            var packImageFilter =
                    navigationContext.NavigationService.Region.Context as PackImageFilterDTO;

            if (packImageFilter != null)
            {
                this.Filter.PackIds = packImageFilter.PackIds;

                this.Search();
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackImageHeaderDTO>> callback)
        {
            var request = new SearchBulkPackImageRequest { EntityFilter = this.Filter };

            // The typed response is passed straight to the base callback, which treats it as a
            // SearchEntityResponse of headers.
            this.DataService.DispatchRequest<SearchBulkPackImageRequest, BulkPackImageSearchResponse>(
                request,
                response => callback(response));
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Load and Unload are published in pairs as the view is activated and deactivated.
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Load);
        }
        
        protected override void OnViewDeactivated()
        {
            // Unload is published before the base deactivation runs, which is the reverse of the
            // order used on activation.
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Unload);
            
            base.OnViewDeactivated();
        }
    }
}
