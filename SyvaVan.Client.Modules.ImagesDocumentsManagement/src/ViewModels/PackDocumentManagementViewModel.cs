/*
 * Searches pack documents and acts on the selected results: view one document, replace a batch of
 * the same type, or remove a batch. Each command has a CanExecute check that reads
 * SelectedResults. OnSelectedResultChanged re-evaluates those checks whenever the selection
 * changes. No search runs on the first visit; results appear after a filter is applied or after
 * navigation supplies pack ids. A successful removal searches again and publishes a pack change
 * event. While the view is active, it publishes which session user control to show.
 */
namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Util;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Admin;

    [Export(typeof(IPackDocumentManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackDocumentManagementViewModel : SearchResultsViewModel<PackDocumentFilterDTO, PackDocumentDTO>, IPackDocumentManagementViewModel
    {
        #region Private fields

        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _replaceDocumentCommand;
        private readonly DelegateCommand _viewDocumentCommand;
        private readonly DelegateCommand _removeDocumentCommand;

        #endregion //Private fields

        #region Constructor

        [ImportingConstructor]
        public PackDocumentManagementViewModel()
        {
            // Filtering is always enabled, so this command has no CanExecute check.
            _filterCommand = new DelegateCommand(ApplyFilter);
            _replaceDocumentCommand = new DelegateCommand(ReplaceDocument, CanReplaceDocument);
            _viewDocumentCommand = new DelegateCommand(ViewDocument, CanViewDocument);
            _removeDocumentCommand = new DelegateCommand(RemoveDocument, CanRemoveDocument);
        }

        #endregion //Constructor

        #region IPackDocumentManagementViewModel Members

        /// <summary>
        /// Gets a command for applying a filter
        /// </summary>
        public System.Windows.Input.ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        /// <summary>
        /// Gets a command for replacing the selected documents
        /// </summary>
        public System.Windows.Input.ICommand ReplaceDocumentCommand
        {
            get { return _replaceDocumentCommand; }
        }

        /// <summary>
        /// Gets a command for viewing a document
        /// </summary>
        public System.Windows.Input.ICommand ViewDocumentCommand
        {
            get { return _viewDocumentCommand; }
        }

        /// <summary>
        /// Gets a command for removing the selected documents
        /// </summary>
        public System.Windows.Input.ICommand RemoveDocumentCommand
        {
            get { return _removeDocumentCommand; }
        }

        #endregion //IPackDocumentManagementViewModel Members

        #region ViewModelBase overrides

        /// <summary>
        /// Gets the title for the view
        /// </summary>
        public override string Title
        {
            get { return "Document Management"; }
        }

        #endregion //ViewModelBase overrides

        #region Methods

        /// <summary>
        /// Applies a user entered filter
        /// </summary>
        private void ApplyFilter()
        {
            // Opens the filter popup with the current Filter as its context; the resulting search
            // starts in OnFilterChanged.
            NavigateToView(RegionNames.PopupRegion, ViewNames.PackDocumentManagementFilterView, null, Filter);
        }

        /// <summary>
        /// Determines whether the view document command can execute
        /// </summary>
        private bool CanViewDocument()
        {
            // True only for exactly one selected row, because ViewDocument opens a single
            // document.
            if (SelectedResults != null && SelectedResults.Count() == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Views a document
        /// </summary>
        private void ViewDocument()
        {
            if (!CanViewDocument())
            {
                throw new InvalidOperationException();
            }

            // The catch covers exceptions thrown while the request is being dispatched and shows
            // their message in the same notice used for a missing document.
            try
            {
                DataService.DispatchRequest<GetPackDocumentRequest, GetDocumentResponse>(new GetPackDocumentRequest()
                {
                    EntityId = SelectedResults.FirstOrDefault().Id
                }, response =>
                {
                    // The document opens only if the call succeeded and returned an entity;
                    // otherwise the code falls through to the notice below.
                    if (response.IsSuccess && response.Entity != null)
                    {
                        DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
                        return;
                    }

                    var failureReason = "Document not found";

                    // A server-supplied reason replaces the default text only when it is
                    // non-empty.
                    if (!string.IsNullOrEmpty(response.FailureReason))
                    {
                        failureReason = response.FailureReason;
                    }

                    RaiseNotificationRequest("No Associated Document", failureReason);
                });
            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Document", ex.Message);
            }

        }

        /// <summary>
        /// Allows replacement only when every selected row has the same type: Additional, IFU or
        /// Leaflet. It also requires the update permission. Example: three IFU rows give numIfu 3 =
        /// 3 and pass to the permission check. Two IFU rows and one Leaflet row match no count and
        /// return false.
        /// </summary>
        private bool CanReplaceDocument()
        {
            if (SelectedResults == null)
            {
                return false;
            }

            var numAdditionalDoc = SelectedResults.Count(x => x.DocumentType == DocumentTypeEnum.Additional);
            var numIfu = SelectedResults.Count(x => x.DocumentType == DocumentTypeEnum.IFU);
            var numLeaflet = SelectedResults.Count(x => x.DocumentType == DocumentTypeEnum.Leaflet);
            var numDocuments = SelectedResults.Count();

            // The numDocuments > 0 test matters because, with an empty selection, each count would
            // equal 0 and pass the equality checks below.
            if (SelectedResults != null && numDocuments > 0)
            {
                if (numAdditionalDoc == numDocuments ||
                    numIfu == numDocuments ||
                    numLeaflet == numDocuments)
                {
                    return AuthorizationService.HasPermission(PermissionEnum.PackDocumentManagement_Update);
                }
            }
            return false;
        }

        private void ReplaceDocument()
        {
            if (!CanReplaceDocument())
            {
                throw new InvalidOperationException();
            }

            var uriQuery = new UriQuery();

            // Each selected id is added under the same "id" key, so the bulk update view receives
            // every target.
            foreach (var doc in SelectedResults)
            {
                uriQuery.Add("id", doc.Id.ToString());
            }

            // Taking the type from the first row is sufficient because CanReplaceDocument has
            // already confirmed that all rows share it.
            uriQuery.Add("DocumentOperationDocumentType", SelectedResults.FirstOrDefault().DocumentType.ToString());

            NavigateToView(RegionNames.PopupRegion, ViewNames.BulkUpdatePackDocumentView, uriQuery);
        }

        /// <summary>
        /// Any non-empty selection of mixed types can be removed, provided the user has the remove
        /// permission.
        /// </summary>
        private bool CanRemoveDocument()
        {
            return
                SelectedResults != null &&
                SelectedResults.Count() > 0 &&
                AuthorizationService.HasPermission(PermissionEnum.PackDocumentManagement_Remove);
        }

        private void RemoveDocument()
        {
            if (!CanRemoveDocument())
            {
                throw new InvalidOperationException();
            }

            // Nothing is sent unless the user confirms; declining leaves the selection and the
            // list unchanged.
            RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected document(s)?", (Confirmed) =>
            {
                if (Confirmed)
                {
                    RemoveSelectedDocuments();
                }
            });
        }

        private void RemoveSelectedDocuments()
        {
            // The ids are taken from the selection at the moment the request is sent.
            DataService.DispatchRequest<RemoveDocumentsFromPackRequest, EmptyResponse>(new RemoveDocumentsFromPackRequest()
            {
                EntityIdList = SelectedResults.Select(x => x.Id).ToList(),
            }, response =>
            {
                if (response.IsSuccess)
                {
                    // Searching again reloads the list without the removed rows, and the null
                    // event tells pack listeners that pack data changed.
                    Search();
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                }
            });
        }

        protected override void OnSelectedResultChanged()
        {
            // The base handling runs first, so the command checks below read the new selection.
            base.OnSelectedResultChanged();

            _removeDocumentCommand.RaiseCanExecuteChanged();
            _replaceDocumentCommand.RaiseCanExecuteChanged();
            _viewDocumentCommand.RaiseCanExecuteChanged();
        }

        #endregion //Methods

        #region ViewModelBase overrides
        /// <summary>
        /// When overridden in a derived class this gets a value indicating whether the view should be refreshed when it is navigated to
        /// </summary>        
        public override bool RefreshWhenNavigatedBackToView
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether or not to perform an initial search when first navigated to.
        /// </summary>
        /// <value>The perform initial search.</value>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        /// <summary>
        /// When implemented in a derived class this will be called when the view model filter is changed.
        /// </summary>
        /// <param name="filter">The filter.</param>        
        public override void OnFilterChanged(PackDocumentFilterDTO filter)
        {
            // Clears PackIds so that a filter edited in the popup searches across all packs, not
            // only those supplied by navigation.
            filter.PackIds = null;
            base.OnFilterChanged(filter);

            Search();
        }
        /// <summary>
        /// When implemented in a derived class this will called when the view had been navigated to.
        /// </summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <param name="callback">The callback.</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // A PackDocumentFilterDTO in the region context restricts the list to those packs and
            // triggers a search; any other context type leaves the view empty, since
            // PerformInitialSearch is false.
            PackDocumentFilterDTO packDocFilter = navigationContext.NavigationService.Region.Context as PackDocumentFilterDTO;

            if (packDocFilter != null)
            {
                Filter.PackIds = packDocFilter.PackIds;
                Search();
            }
        }
        /// <summary>
        /// When be overridden in a derived class this dispatches a search data request.
        /// </summary>
        /// <param name="callback">The callback to invoke with the search response</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackDocumentDTO>> callback)
        {
            // The current Filter is sent unchanged, and the response is passed straight to the
            // base class callback, which expects a SearchEntityResponse.
            DataService.DispatchRequest<SearchPackDocumentRequest, Common.Responses.Admin.PackDocumentSearchResponse>(new SearchPackDocumentRequest()
            {
                EntityFilter = Filter
            }, response =>
            {
                callback.Invoke(response);
            });
        }

        //Called when the view has been activated
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Announces that the labelled image control should be shown while this view is active.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.LabelledImage);
        }
        //Called when the view has been deactivated
        protected override void OnViewDeactivated()
        {
            // Publishes the reset before the base deactivation runs.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.NoUserControlValue);
            base.OnViewDeactivated();
        }
        #endregion //ViewModelBase overrides
    }
}
