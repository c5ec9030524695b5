/*
 * Runs the same flow as the pack tests for stock items: each test sets answers on StandInServer,
 * opens a stock screen through _screens with a filter naming _stock, checks that the search
 * carried those StockIds, then selects one result and views it. A missing stock document gives the
 * title "No Associated Document" with the server's FailureReason as content. The stock bulk-update
 * screens ask for an operator with AdminEditStockItem, not the bulk-update permission the pack
 * screens use, and send no bulk request without one. Dispose resets StandInServer after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.ImagesDocuments
{
    /// <summary>
    /// The stock image, document and video management popups that Stock management (003) opens
    /// with the chosen stock items in the region's context, and the stock bulk-update popups.
    /// </summary>
    public sealed class StockMediaManagementTests : IDisposable
    {
        /// <summary>
        /// Five view model types, one for each screen opened below; no filter popup is listed.
        /// </summary>
        private readonly MediaScreens _screens = new MediaScreens(
            typeof(StockImageManagementViewModel), typeof(StockDocumentManagementViewModel), typeof(BulkUpdateStockDocumentViewModel),
            typeof(StockVideoManagementViewModel), typeof(BulkUpdateStockVideoViewModel));

        /// <summary>
        /// A single stock id, which the bulk video tests also reuse as their list of video ids.
        /// </summary>
        private readonly List<Guid> _stock = new List<Guid> { Guid.NewGuid() };

        /// <summary>
        /// Clears answers and recorded requests so the Single and Empty checks in the next test see
        /// only that test's traffic.
        /// </summary>
        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// Opening sends one search with the stock ids, viewing the selected image sends a get by
        /// its Id, and the FailureReason becomes the notice content.
        /// </summary>
        [Fact]
        public void StockImagesAreSearchedForTheItemsGivenAndAnImageNotFoundIsSaid()
        {
            var image = new StockImageHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchBulkStockImageRequest>(new BulkStockImageSearchResponse { Entities = new[] { image }, TotalNumberOfRecords = 1 });
            StandInServer.SetAnswer<GetStockImageRequest>(new GetStockImageResponse { FailureReason = "Image removed" });

            // The StockImageFilterDTO is the opening context, and its StockIds must reach the
            // search filter unchanged.
            var screen = _screens.Open<IStockImageManagementViewModel, StockImageManagementViewModel>("StockImageManagementView", new StockImageFilterDTO { StockIds = _stock });

            Assert.Equal(_stock, StandInServer.ReceivedRequests.OfType<SearchBulkStockImageRequest>().Single().EntityFilter.StockIds);
            Assert.Equal(new[] { image }, screen.Results);
            screen.SetSelectedResults(new object[] { image });
            screen.ViewImageCommand.Execute(null);

            Assert.Equal(image.Id, StandInServer.ReceivedRequests.OfType<GetStockImageRequest>().Single().EntityId);
            Assert.Equal("Image removed", Assert.Single(_screens.Notices).Content);
            Assert.False(screen.ReplaceImageCommand.CanExecute(null));
            Assert.False(screen.RemoveImageCommand.CanExecute(null));
        }

        /// <summary>
        /// The server's FailureReason is shown as content under the title "No Associated Document".
        /// </summary>
        [Fact]
        public void StockDocumentsAreSearchedForTheItemsGivenAndTheServersReasonIsShownForAMissingDocument()
        {
            var sop = new StockDocumentDTO { Id = Guid.NewGuid(), DocumentType = DocumentTypeEnum.Sop };
            StandInServer.SetAnswer<SearchStockDocumentRequest>(new StockDocumentSearchResponse { Entities = new[] { sop }, TotalNumberOfRecords = 1 });
            // Unlike the pack case that succeeds without a document, this answer carries a
            // FailureReason, so the content comes from the server.
            StandInServer.SetAnswer<GetStockDocumentRequest>(new GetDocumentResponse { FailureReason = "File missing on the server" });

            var screen = _screens.Open<IStockDocumentManagementViewModel, StockDocumentManagementViewModel>("StockDocumentManagementView", new StockDocumentFilterDTO { StockIds = _stock });
            Assert.Equal(_stock, StandInServer.ReceivedRequests.OfType<SearchStockDocumentRequest>().Single().EntityFilter.StockIds);

            screen.SetSelectedResults(new object[] { sop });
            screen.ViewDocumentCommand.Execute(null);

            Assert.Equal(sop.Id, StandInServer.ReceivedRequests.OfType<GetStockDocumentRequest>().Single().EntityId);
            var notice = Assert.Single(_screens.Notices);
            Assert.Equal("No Associated Document", notice.Title);
            Assert.Equal("File missing on the server", notice.Content);
            Assert.False(screen.ReplaceDocumentCommand.CanExecute(null));
            Assert.False(screen.RemoveDocumentCommand.CanExecute(null));
        }

        /// <summary>
        /// As with pack videos, when there are no site settings an external video gives one
        /// "External Media" notice and replace and remove stay off.
        /// </summary>
        [Fact]
        public void StockVideosAreSearchedForTheItemsGivenAndAnExternalVideoIsRefusedWhenExternalSourcesAreOff()
        {
            var external = new StockVideoDTO { Id = Guid.NewGuid(), IsExternal = true, ExternalUrl = "http://videos.invalid/drill" };
            StandInServer.SetAnswer<SearchStockVideoRequest>(new StockVideoSearchResponse { Entities = new[] { external }, TotalNumberOfRecords = 1 });
            // Called before Open, so the setting is absent when the screen loads.
            MediaScreens.NoSiteSettings();

            var screen = _screens.Open<IStockVideoManagementViewModel, StockVideoManagementViewModel>("StockVideoManagementView", new StockVideoFilterDTO { StockIds = _stock });
            Assert.Equal(_stock, StandInServer.ReceivedRequests.OfType<SearchStockVideoRequest>().Single().EntityFilter.StockIds);

            screen.SetSelectedResults(new object[] { external });
            screen.ViewVideoCommand.Execute(null);

            Assert.Equal("External Media", Assert.Single(_screens.Notices).Title);
            Assert.False(screen.ReplaceVideoCommand.CanExecute(null));
            Assert.False(screen.RemoveVideoCommand.CanExecute(null));
        }

        /// <summary>
        /// A document type alone does not enable the update; typed Notes do, and the update then
        /// raises a scan for AdminEditStockItem.
        /// </summary>
        [Fact]
        public void BulkStockDocumentUpdateNeedsMoreThanATypeThenAsksForAnOperatorWhoMayEditStock()
        {
            var docs = new[] { Guid.NewGuid(), Guid.NewGuid() };

            // The extra parameter pair becomes DocumentType Sop, which is checked below.
            var update = _screens.Open<IBulkUpdateStockDocumentViewModel, BulkUpdateStockDocumentViewModel>("BulkUpdateStockDocumentView", null,
                MediaScreens.Ids(docs, "DocumentOperationDocumentType", "Sop"));

            Assert.Equal(docs, update.Model.StockDocumentIds);
            Assert.Equal(DocumentTypeEnum.Sop, update.DocumentType);
            // The type is already set from the parameters, yet there is still nothing to update.
            Assert.False(update.UpdateCommand.CanExecute(null));

            // Notes are enough to enable the update, where the pack test used IsDefault.
            update.Notes = "Revised";
            update.UpdateCommand.Execute(null);

            // Stock document updates need AdminEditStockItem, not ItemDocumentBulkUpdate.
            Assert.Equal(new[] { PermissionEnum.AdminEditStockItem }, Assert.Single(_screens.Scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<BulkUpdateStockDocumentRequest>());
        }

        /// <summary>
        /// Follows the same link-then-title rule as pack videos, with AdminEditStockItem as the
        /// permission asked for.
        /// </summary>
        [Fact]
        public void BulkStockVideoUpdateWithALinkNeedsATitleThenAsksForAnOperator()
        {
            // _stock is reused here as the list of video ids.
            var update = _screens.Open<IBulkUpdateStockVideoViewModel, BulkUpdateStockVideoViewModel>("BulkUpdateStockVideoView", null, MediaScreens.Ids(_stock));

            Assert.Equal(_stock, update.Model.StockVideoIds);
            Assert.False(update.UpdateCommand.CanExecute(null));

            update.ExternalUrl = "http://videos.invalid/drill";
            // A link without a title keeps the update off.
            Assert.False(update.UpdateCommand.CanExecute(null));
            update.VideoTitle = "Drill care";
            update.UpdateCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.AdminEditStockItem }, Assert.Single(_screens.Scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<BulkUpdateStockVideoRequest>());
        }

        /// <summary>
        /// Notes enable the command; adding a link with no title must disable it and raise
        /// CanExecuteChanged.
        /// </summary>
        [Fact]
        public void BulkStockVideoUpdateTurnsOffWhenALinkWithoutATitleFollowsAnEdit()
        {
            var update = _screens.Open<IBulkUpdateStockVideoViewModel, BulkUpdateStockVideoViewModel>("BulkUpdateStockVideoView", null, MediaScreens.Ids(_stock));
            var enabled = update.UpdateCommand.CanExecute(null);
            // From here on, enabled changes only through CanExecuteChanged.
            update.UpdateCommand.CanExecuteChanged += (s, e) => enabled = update.UpdateCommand.CanExecute(null);
            update.Notes = "Revised";
            Assert.True(enabled);

            update.ExternalUrl = "http://videos.invalid/drill";

            Assert.False(enabled);
        }
    }
}
