/*
 * Drives the pack image, document and video management screens and the two pack bulk-update
 * screens through _screens, with StandInServer recording each request and giving the answer set
 * for it. A search test sets its answers first, opens a screen with a filter naming _packs, and
 * checks that the search request carried exactly those pack ids and that the answered entities
 * became the results. Selecting one result and executing a view command sends a get request for
 * that Id, and the test expects a single notice built from the answer. The bulk-update tests pass
 * ids through MediaScreens.Ids and expect the update to raise one operator scan instead of sending
 * a bulk request. Dispose resets StandInServer so answers and recorded requests do not carry into
 * the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.ImagesDocuments
{
    /// <summary>
    /// The pack image, document and video management popups that Inventory management (018) opens
    /// with the chosen packs in the region's context, and their bulk-update popups. Nobody is
    /// signed in, so replace, remove and the bulk save stop at their permission.
    /// </summary>
    public sealed class PackMediaManagementTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own _screens set
        /// up with these six view model types.
        /// </summary>
        private readonly MediaScreens _screens = new MediaScreens(
            typeof(PackImageManagementViewModel), typeof(PackImageManagementFilterViewModel),
            typeof(PackDocumentManagementViewModel), typeof(BulkUpdatePackDocumentViewModel),
            typeof(PackVideoManagementViewModel), typeof(BulkUpdatePackVideoViewModel));

        /// <summary>
        /// Two distinct ids, so the sequence checks on PackIds show that the whole list arrives in
        /// order, not just one element of it.
        /// </summary>
        private readonly List<Guid> _packs = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };

        /// <summary>
        /// xUnit calls Dispose after every test, and the Single and Empty checks on
        /// ReceivedRequests rely on starting from a reset server.
        /// </summary>
        public void Dispose()
        {
            StandInServer.Reset();
        }

        /// <summary>
        /// A get answer with only a FailureReason should produce one notice with the fixed title
        /// "Image not found" and the server's reason as its content.
        /// </summary>
        [Fact]
        public void PackImagesAreSearchedForThePacksGivenAndAnImageNotFoundIsSaid()
        {
            var image = new PackImageHeaderDTO { Id = Guid.NewGuid() };
            // The search answer is set before Open because opening the screen already sends the
            // search, as the Single check just after it shows.
            StandInServer.SetAnswer<SearchBulkPackImageRequest>(new BulkPackImageSearchResponse { Entities = new[] { image }, TotalNumberOfRecords = 1 });
            // No entity comes back, only a reason, so the screen has to treat the image as not
            // found.
            StandInServer.SetAnswer<GetPackImageRequest>(new GetPackImageResponse { FailureReason = "Image removed" });

            // The filter is the context the screen opens with, and its PackIds become the search
            // filter.
            var screen = _screens.Open<IPackImageManagementViewModel, PackImageManagementViewModel>("PackImageManagementView", new PackImageFilterDTO { PackIds = _packs });

            // Single also proves that opening sends exactly one search.
            Assert.Equal(_packs, StandInServer.ReceivedRequests.OfType<SearchBulkPackImageRequest>().Single().EntityFilter.PackIds);
            Assert.Equal(new[] { image }, screen.Results);

            // The view command acts on the current selection, so exactly one result is selected
            // before it runs.
            screen.SetSelectedResults(new object[] { image });
            screen.ViewImageCommand.Execute(null);

            Assert.Equal(image.Id, StandInServer.ReceivedRequests.OfType<GetPackImageRequest>().Single().EntityId);
            // Assert.Single checks that exactly one notice was raised and also returns that notice
            // for the title and content checks.
            var notice = Assert.Single(_screens.Notices);
            Assert.Equal("Image not found", notice.Title);
            Assert.Equal("Image removed", notice.Content);
            // Replacing and removing need BulkReplaceImage / BulkRemoveImage, which nobody holds.
            Assert.False(screen.ReplaceImageCommand.CanExecute(null));
            Assert.False(screen.RemoveImageCommand.CanExecute(null));
        }

        /// <summary>
        /// The filter popup is a separate part, and a search started from it must drop the pack ids
        /// the screen was opened with.
        /// </summary>
        [Fact]
        public void AFilterFromTheFilterPopupSearchesAllPacksWithTheUsersCriteria()
        {
            var screen = _screens.Open<IPackImageManagementViewModel, PackImageManagementViewModel>("PackImageManagementView", new PackImageFilterDTO { PackIds = _packs });
            // The concrete type gives access to ImageName and SearchCommand, and AddView exports
            // this instance under the view name so that FilterCommand's navigation reaches this
            // same object.
            var filterPopup = _screens.Parts.AddView("PackImageManagementFilterView", (PackImageManagementFilterViewModel)_screens.Parts.Get<IPackImageManagementFilterViewModel>());

            screen.FilterCommand.Execute(null);
            // FilterCommand is expected to place the popup in PopupRegion.
            Assert.Contains(filterPopup, _screens.Parts.ViewsIn("PopupRegion"));
            filterPopup.ImageName = "tray.jpg";
            filterPopup.SearchCommand.Execute(null);

            // Last, because opening the screen already sent one search and the popup's search
            // comes after it.
            var search = StandInServer.ReceivedRequests.OfType<SearchBulkPackImageRequest>().Last().EntityFilter;
            Assert.Equal("tray.jpg", search.ImageName);
            // Null rather than _packs: a search from the popup spans all packs.
            Assert.Null(search.PackIds);
        }

        [Fact]
        public void PackDocumentsAreSearchedForThePacksGivenAndAMissingDocumentIsSaid()
        {
            var ifu = new PackDocumentDTO { Id = Guid.NewGuid(), DocumentType = DocumentTypeEnum.IFU };
            StandInServer.SetAnswer<SearchPackDocumentRequest>(new PackDocumentSearchResponse { Entities = new[] { ifu }, TotalNumberOfRecords = 1 });
            // IsSuccess is true and there is no FailureReason, so the notice content cannot come
            // from the answer.
            StandInServer.SetAnswer<GetPackDocumentRequest>(new GetDocumentResponse { IsSuccess = true });

            var screen = _screens.Open<IPackDocumentManagementViewModel, PackDocumentManagementViewModel>("PackDocumentManagementView", new PackDocumentFilterDTO { PackIds = _packs });
            Assert.Equal(_packs, StandInServer.ReceivedRequests.OfType<SearchPackDocumentRequest>().Single().EntityFilter.PackIds);

            screen.SetSelectedResults(new object[] { ifu });
            screen.ViewDocumentCommand.Execute(null);

            Assert.Equal(ifu.Id, StandInServer.ReceivedRequests.OfType<GetPackDocumentRequest>().Single().EntityId);
            // A success without the document counts as not found, in the default words.
            Assert.Equal("Document not found", Assert.Single(_screens.Notices).Content);
            Assert.False(screen.ReplaceDocumentCommand.CanExecute(null));
            Assert.False(screen.RemoveDocumentCommand.CanExecute(null));
        }

        /// <summary>
        /// Opening with a null context must send nothing, and a selection of two documents must
        /// disable viewing.
        /// </summary>
        [Fact]
        public void WithoutPacksInItsContextNothingIsSearchedAndViewingNeedsExactlyOneDocument()
        {
            var screen = _screens.Open<IPackDocumentManagementViewModel, PackDocumentManagementViewModel>("PackDocumentManagementView", null);

            // Empty checks every request type, so nothing at all may be sent on an open without
            // packs.
            Assert.Empty(StandInServer.ReceivedRequests);
            screen.SetSelectedResults(new object[] { new PackDocumentDTO(), new PackDocumentDTO() });
            Assert.False(screen.ViewDocumentCommand.CanExecute(null));
            // CanExecute returning false does not stop a direct Execute, and the command is
            // expected to throw when the selection is not exactly one.
            Assert.Throws<InvalidOperationException>(() => screen.ViewDocumentCommand.Execute(null));
        }

        /// <summary>
        /// The document ids and the type arrive as navigation parameters; IsDefault enables the
        /// update, and with nobody signed in it raises a scan for ItemDocumentBulkUpdate and sends
        /// nothing.
        /// </summary>
        [Fact]
        public void BulkDocumentUpdateTakesTheDocumentsAndTypeAndAsksForAnOperatorWithTheBulkUpdatePermission()
        {
            // Two ids, so the PackDocumentIds check covers a list rather than a single value.
            var docs = new[] { Guid.NewGuid(), Guid.NewGuid() };

            // After the ids come a parameter name and a value, and the screen turns them into the
            // DocumentTypeEnum checked below.
            var update = _screens.Open<IBulkUpdatePackDocumentViewModel, BulkUpdatePackDocumentViewModel>("BulkUpdatePackDocumentView", null,
                MediaScreens.Ids(docs, "DocumentOperationDocumentType", "IFU"));

            Assert.Equal(docs, update.Model.PackDocumentIds);
            Assert.Equal(DocumentTypeEnum.IFU, update.DocumentType);
            // Nothing typed and no default chosen: nothing to update.
            Assert.False(update.UpdateCommand.CanExecute(null));

            // IsDefault alone is enough input to enable the update.
            update.IsDefault = true;
            update.UpdateCommand.Execute(null);

            // Exactly one scan request is expected, and it names only ItemDocumentBulkUpdate.
            Assert.Equal(new[] { PermissionEnum.ItemDocumentBulkUpdate }, Assert.Single(_screens.Scans).PermissionsRequired);
            // The bulk request stays unsent until an operator is scanned.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<BulkUpdatePackDocumentRequest>());
        }

        /// <summary>
        /// With no site settings, viewing an external video should give a single "External Media"
        /// notice, and replace and remove stay off.
        /// </summary>
        [Fact]
        public void PackVideosAreSearchedForThePacksGivenAndAnExternalVideoIsRefusedWhenExternalMediaIsOff()
        {
            // IsExternal together with an ExternalUrl is the case that the external-media setting
            // governs.
            var external = new PackVideoDTO { Id = Guid.NewGuid(), IsExternal = true, ExternalUrl = "http://videos.invalid/tray" };
            StandInServer.SetAnswer<SearchPackVideoRequest>(new PackVideoSearchResponse { Entities = new[] { external }, TotalNumberOfRecords = 1 });
            // Called before Open, so the screen finds no site settings when it loads.
            MediaScreens.NoSiteSettings();

            var screen = _screens.Open<IPackVideoManagementViewModel, PackVideoManagementViewModel>("PackVideoManagementView", new PackVideoFilterDTO { PackIds = _packs });
            Assert.Equal(_packs, StandInServer.ReceivedRequests.OfType<SearchPackVideoRequest>().Single().EntityFilter.PackIds);

            screen.SetSelectedResults(new object[] { external });
            screen.ViewVideoCommand.Execute(null);

            Assert.Equal("External Media", Assert.Single(_screens.Notices).Title);
            Assert.False(screen.ReplaceVideoCommand.CanExecute(null));
            Assert.False(screen.RemoveVideoCommand.CanExecute(null));
        }

        /// <summary>
        /// A link alone leaves the update off and a title must be added as well; the update then
        /// asks for an ItemDocumentBulkUpdate scan and no BulkUpdatePackVideoRequest is sent.
        /// </summary>
        [Fact]
        public void BulkVideoUpdateWithALinkNeedsATitleThenAsksForAnOperator()
        {
            var videos = new[] { Guid.NewGuid() };
            // Ids gets only the id list, because the video screen needs no extra parameter.
            var update = _screens.Open<IBulkUpdatePackVideoViewModel, BulkUpdatePackVideoViewModel>("BulkUpdatePackVideoView", null, MediaScreens.Ids(videos));

            Assert.Equal(videos, update.Model.PackVideoIds);
            // Nothing has been entered yet, so there is nothing to update.
            Assert.False(update.UpdateCommand.CanExecute(null));

            update.ExternalUrl = "http://videos.invalid/tray";
            // A link without a title still keeps the update off.
            Assert.False(update.UpdateCommand.CanExecute(null));
            update.VideoTitle = "Tray assembly";
            update.UpdateCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.ItemDocumentBulkUpdate }, Assert.Single(_screens.Scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<BulkUpdatePackVideoRequest>());
        }

        /// <summary>
        /// The command must raise CanExecuteChanged when a later edit disables it, not just return
        /// false when asked.
        /// </summary>
        [Fact]
        public void BulkVideoUpdateTurnsOffWhenALinkWithoutATitleFollowsAnEdit()
        {
            var update = _screens.Open<IBulkUpdatePackVideoViewModel, BulkUpdatePackVideoViewModel>("BulkUpdatePackVideoView", null, MediaScreens.Ids(new[] { Guid.NewGuid() }));
            var enabled = update.UpdateCommand.CanExecute(null);
            // After this line, enabled changes only through CanExecuteChanged, so a notification
            // that never comes leaves the old value and the assertions fail.
            update.UpdateCommand.CanExecuteChanged += (s, e) => enabled = update.UpdateCommand.CanExecute(null);
            // IsDefault turns the command on first, as it does for the document bulk update.
            update.IsDefault = true;
            Assert.True(enabled);

            // A link with no title must turn the command off again and raise the event.
            update.ExternalUrl = "http://videos.invalid/tray";

            Assert.False(enabled);
        }
    }
}
