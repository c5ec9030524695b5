/*
 * Lists stock documents found by a search and lets the user open, replace or remove the selected
 * ones. DispatchSearchRequest sends the current Filter as a SearchStockDocumentRequest. Because
 * PerformInitialSearch is false, a search runs only when navigation supplies a filter in the
 * region context, or when the filter popup reports a new filter through OnFilterChanged. Each
 * selection change re-evaluates the three selection-based commands, and their Can methods are
 * checked again inside the execute methods. Filtering and replacement open popups in PopupRegion
 * by view name. Removal asks for confirmation, sends the request, then searches again.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using log4net;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels
{
    [Export(typeof(IStockDocumentManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockDocumentManagementViewModel : SearchResultsViewModel<StockDocumentFilterDTO, StockDocumentDTO>, IStockDocumentManagementViewModel
    {
        #region Fields
        /// <summary>
        /// The filter command has no can-execute check, so it is always enabled.
        /// </summary>
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _replaceDocumentCommand;
        private readonly DelegateCommand _viewDocumentCommand;
        private readonly DelegateCommand _removeDocumentCommand;
        #endregion

        #region Constructor

        [ImportingConstructor]
        public StockDocumentManagementViewModel()
            : base()
        {
            this._filterCommand = new DelegateCommand(this.ApplyFilter);
            this._replaceDocumentCommand = new DelegateCommand(this.ReplaceDocument, this.CanReplaceDocument);
            this._viewDocumentCommand = new DelegateCommand(this.ViewDocument, this.CanViewDocument);
            this._removeDocumentCommand = new DelegateCommand(this.RemoveDocument, this.CanRemoveDocument);
        }
        #endregion

        #region Callers
        public ICommand FilterCommand
        {
            get { return this._filterCommand; }
        }
        public ICommand ReplaceDocumentCommand
        {
            get { return this._replaceDocumentCommand; }
        }
        public ICommand ViewDocumentCommand
        {
            get { return this._viewDocumentCommand; }
        }
        public ICommand RemoveDocumentCommand
        {
            get { return this._removeDocumentCommand; }
        }
        #endregion

        #region SearchViewModel
        public override string Title
        {
            get { return "Document Management"; }
        }
        /// <summary>
        /// Passes the live Filter object as the popup's navigation context, so the popup edits the
        /// current filter values.
        /// </summary>
        private void ApplyFilter()
        {
            this.NavigateToView("PopupRegion", "StockDocumentManagementFilterView", null, this.Filter);
        }

        /// <summary>
        /// Opening a document requires exactly one selected result.
        /// </summary>
        private bool CanViewDocument()
        {
            return (this.SelectedResults != null && this.SelectedResults.Count() == 1);
        }

        /// <summary>
        /// The selected document's Id is sent to the server, and the returned file stream and name
        /// are handed to DocumentHelper. When the response fails or carries no entity, the server's
        /// FailureReason is shown if it has one, and "Document not found" otherwise. Exceptions
        /// raised while dispatching are reported with the same caption.
        /// </summary>
        private void ViewDocument()
        {
            if (!this.CanViewDocument())
            {
                throw new InvalidOperationException();
            }

            try
            {
                this.DataService.DispatchRequest<GetStockDocumentRequest, GetDocumentResponse>(new GetStockDocumentRequest { EntityId = this.SelectedResults.FirstOrDefault().Id },
                    (response) =>
                    {
                        if (response.IsSuccess && response.Entity != null)
                        {
                            DocumentHelper.OpenDocument(response.Entity.FileStream, response.Entity.FileName);
                        }
                        else
                        {
                            string message = "Document not found";
                            if (!string.IsNullOrEmpty(response.FailureReason))
                                message = response.FailureReason;
                            RaiseNotificationRequest("No Associated Document", message);
                        }
                    });
            }
            catch (Exception ex)
            {
                RaiseNotificationRequest("No Associated Document", ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the selection is non-empty, every item has the same type (all
        /// Procedure, all Spd, or all Sop) and the user holds UpdateStockDocument. For example, two
        /// Sop items and one Spd item give counts of 2 and 1 against a total of 3. No count equals
        /// the total, so the result is false. A selection of any other type also returns false.
        /// </summary>
        private bool CanReplaceDocument()
        {
            if (this.SelectedResults == null)
            {
                return false;
            }
            int sop = this.SelectedResults.Count(x => x.DocumentType == DocumentTypeEnum.Procedure);
            int spd = this.SelectedResults.Count(x => x.DocumentType == DocumentTypeEnum.Spd);
            int procedure = this.SelectedResults.Count(x => x.DocumentType == DocumentTypeEnum.Sop);

            int total = this.SelectedResults.Count();
            if (this.SelectedResults != null && total > 0)
            {
                if ((sop == total || spd == total || procedure == total) && this.AuthorizationService.HasPermission(PermissionEnum.UpdateStockDocument))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one "id" query entry per selected item, so three selected documents give three id
        /// parameters. The document type is taken from the first item alone, which holds for the
        /// whole selection because CanReplaceDocument required all types to match.
        /// </summary>
        private void ReplaceDocument()
        {
            if (!this.CanReplaceDocument())
            {
                throw new InvalidOperationException();
            }
            UriQuery uriQuery = new UriQuery();
            foreach (var item in this.SelectedResults)
            {
                uriQuery.Add("id", item.Id.ToString());
            }
            uriQuery.Add("DocumentOperationDocumentType", this.SelectedResults.FirstOrDefault().DocumentType.ToString());
            this.NavigateToView("PopupRegion", "BulkUpdateStockDocumentView", uriQuery, null);
        }

        /// <summary>
        /// Removal needs at least one selected document and the RemoveStockDocument permission.
        /// </summary>
        private bool CanRemoveDocument()
        {
            return (this.SelectedResults != null && this.SelectedResults.Count() > 0 && this.AuthorizationService.HasPermission(PermissionEnum.RemoveStockDocument));
        }

        /// <summary>
        /// Nothing is sent until the user confirms. Declining leaves the selection and results
        /// untouched.
        /// </summary>
        private void RemoveDocument()
        {
            if (!this.CanRemoveDocument())
            {
                throw new InvalidOperationException();
            }
            this.RaiseConfirmInteractionRequest("Remove", "Are you sure you wish to remove the selected document(s)?",
                    (bool Confirmed) =>
                    {
                        if (Confirmed)
                        {
                            this.RemoveSelectedDocuments();
                        }
                    });
        }

        /// <summary>
        /// SelectedResults is read when this runs, after confirmation, not when the command fired.
        /// On success the list is searched again and a string event is published with a null
        /// payload. On failure nothing is shown to the user.
        /// </summary>
        private void RemoveSelectedDocuments()
        {
            this.DataService.DispatchRequest<RemoveDocumentsFromStockRequest, EmptyResponse>(new RemoveDocumentsFromStockRequest { EntityIdList = this.SelectedResults.Select(x => x.Id).ToList() },
                            (response) =>
                            {
                                if (response.IsSuccess)
                                {
                                    this.Search();
                                    this.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(null);
                                }
                            });
        }

        /// <summary>
        /// Without these calls the bound buttons would keep the enabled state they had for the
        /// previous selection.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            this._removeDocumentCommand.RaiseCanExecuteChanged();
            this._replaceDocumentCommand.RaiseCanExecuteChanged();
            this._viewDocumentCommand.RaiseCanExecuteChanged();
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
            get { return false; }
        }

        /// <summary>
        /// Clears StockIds on the incoming filter before the base applies it. After filtering, the
        /// search is therefore no longer limited to the stock ids taken from navigation.
        /// </summary>
        public override void OnFilterChanged(StockDocumentFilterDTO filter)
        {
            filter.StockIds = null;
            base.OnFilterChanged(filter);
            this.Search();
        }

        /// <summary>
        /// Only StockIds is copied from a StockDocumentFilterDTO found in the region context, and
        /// the other filter fields keep their current values. If the context holds no such filter,
        /// no search runs.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            StockDocumentFilterDTO filter = navigationContext.NavigationService.Region.Context as StockDocumentFilterDTO;
            if (filter != null)
            {
                this.Filter.StockIds = filter.StockIds;
                this.Search();
            }
        }

        /// <summary>
        /// Sends the current Filter and passes the StockDocumentSearchResponse to the base callback
        /// as its search response.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockDocumentDTO>> callback)
        {
            this.DataService.DispatchRequest<SearchStockDocumentRequest, StockDocumentSearchResponse>(new SearchStockDocumentRequest { EntityFilter = this.Filter },
                (response) =>
                {
                    callback(response);
                });
        }

        /// <summary>
        /// Publishes SessionUserControlEnum.Image after the base activation.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.Image);
        }

        /// <summary>
        /// Publishes None before the base deactivation, the reverse of the order used on
        /// activation.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.None);
            base.OnViewDeactivated();
        }
        #endregion
    }
}
