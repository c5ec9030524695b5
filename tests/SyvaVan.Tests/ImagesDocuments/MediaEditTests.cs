/*
 * Opens the pack and stock-item media popups through MediaScreens. Their navigation queries are
 * built by MediaScreens.Ids: one id value per item, then the IsEditing pair. Edit-mode tests set
 * the search answer before opening, then check the sent filter, the newest-first ordering and the
 * read-only state before picking an entry. Add-mode tests check that assigning waits for a file
 * name or a titled link. Assigning then raises an operator scan for the needed permission, while
 * the save request stays unsent. Notices and scans are read from the lists MediaScreens collects.
 */
using System;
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
    /// The popups that edit one pack's (018) or one stock item's (003) documents and videos: opened
    /// with IsEditing they list the item's media and pick one; opened to add they take a file or a
    /// link for every item given. Nobody is signed in, so they are read-only when editing and the
    /// add stops at the operator scan for its permission. The stand-in answers at once, before the
    /// screen's InitViewData clears the selection (the real server answers later), so the tests
    /// pick the listed document or video as the user does.
    /// </summary>
    public sealed class MediaEditTests : IDisposable
    {
        /// <summary>
        /// The four popups under test. MediaScreens adds the data services and uploader that they
        /// import.
        /// </summary>
        private readonly MediaScreens _screens = new MediaScreens(
            typeof(AllDocumentTypesTypesAddEditViewModel), typeof(VideoEditViewModel),
            typeof(StockDocumentAddEditViewModel), typeof(StockVideoEditViewModel));

        /// <summary>
        /// One item Id per test instance, expected back as the PackId or StockId of the search
        /// filter.
        /// </summary>
        private readonly Guid _item = Guid.NewGuid();

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void EditingAPacksDocumentsListsThemNewestFirstReadOnlyAndShowsTheOnePicked()
        {
            var newer = new PackDocumentDTO { Id = Guid.NewGuid(), LastUpdateDate = DateTime.Today, OriginalDocumentName = "Notes.pdf" };
            var tray = new PackDocumentDTO
            {
                Id = Guid.NewGuid(), LastUpdateDate = DateTime.Today.AddDays(-3), IsChecklist = true,
                OriginalDocumentName = "Tray.pptx", DocumentType = DocumentTypeEnum.Item
            };
            // The answer lists the older document first, so the order asserted on PackDocuments
            // shows the screen sorting by LastUpdateDate.
            StandInServer.SetAnswer<SearchPackDocumentRequest>(new PackDocumentSearchResponse { Entities = new[] { tray, newer } });

            // No region context is given, and the query carries the item's id and then
            // IsEditing=True.
            var screen = _screens.Open<IAllDocumentTypesAddEditViewModel, AllDocumentTypesTypesAddEditViewModel>("AllDocumentTypesAddEditView", null,
                MediaScreens.Ids(new[] { _item }, "IsEditing", "True"));

            Assert.Equal(_item, StandInServer.ReceivedRequests.OfType<SearchPackDocumentRequest>().Single().EntityFilter.PackId);
            // Today's document comes before the one from three days ago: newest first.
            Assert.Equal(new[] { newer, tray }, screen.PackDocuments);
            Assert.True(screen.IsViewOnly);

            screen.SelectedDocument = tray;

            // Picking the document loads its Id into the Model.
            Assert.Equal(tray.Id, screen.Model.DocumentID);
            // No title: the file's name stands for it.
            Assert.Equal("Tray.pptx", screen.DocumentTitle);
            // A PowerPoint file cannot be a checklist: the flag read from the server is cleared.
            Assert.False(screen.IsChecklist);
            // The popup is read-only, so update and remove stay disabled even with a document
            // selected.
            Assert.False(screen.UpdateDocumentCommand.CanExecute(null));
            Assert.False(screen.RemoveDocumentCommand.CanExecute(null));

            // Viewing fetches the document by its Id. No answer is set for that fetch, and the
            // test expects a No Associated Document notice.
            screen.ViewDocumentCommand.Execute(null);
            Assert.Equal(tray.Id, StandInServer.ReceivedRequests.OfType<GetPackDocumentRequest>().Single().EntityId);
            Assert.Equal("No Associated Document", Assert.Single(_screens.Notices).Title);
        }

        [Fact]
        public void APackDocumentSearchTheServerFailsIsReported()
        {
            // The response carries only a FailureReason, which the assertions expect as the
            // content of a notice titled Error.
            StandInServer.SetAnswer<SearchPackDocumentRequest>(new PackDocumentSearchResponse { FailureReason = "Search failed" });

            _screens.Open<IAllDocumentTypesAddEditViewModel, AllDocumentTypesTypesAddEditViewModel>("AllDocumentTypesAddEditView", null,
                MediaScreens.Ids(new[] { _item }, "IsEditing", "True"));

            var notice = Assert.Single(_screens.Notices);
            Assert.Equal("Error", notice.Title);
            Assert.Equal("Search failed", notice.Content);
        }

        [Fact]
        public void AddingADocumentToPacksNeedsAFileThenAsksForAnOperatorWhoMayAssignDocuments()
        {
            var screen = _screens.Open<IAllDocumentTypesAddEditViewModel, AllDocumentTypesTypesAddEditViewModel>("AllDocumentTypesAddEditView", null,
                MediaScreens.Ids(new[] { _item, Guid.NewGuid() }, "IsEditing", "False"));

            // Adding sends no search, and assigning is disabled until a file name is set.
            Assert.Empty(StandInServer.ReceivedRequests);
            Assert.False(screen.AssignDocumentCommand.CanExecute(null));

            screen.DocumentName = "Tray.pdf";
            screen.AssignDocumentCommand.Execute(null);

            // Assigning raises one operator scan that requires AssignDocument, and no save request
            // goes out while the scan is unanswered.
            Assert.Equal(new[] { PermissionEnum.AssignDocument }, Assert.Single(_screens.Scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveDocumentToTrayRequest>());
        }

        [Fact]
        public void EditingAPacksVideosListsThemNewestFirstAndShowsThemReadOnly()
        {
            // Answered older first, expected newest first.
            var older = new PackVideoDTO { Id = Guid.NewGuid(), LastUpdateDate = DateTime.Today.AddDays(-1) };
            var newest = new PackVideoDTO { Id = Guid.NewGuid(), LastUpdateDate = DateTime.Today };
            StandInServer.SetAnswer<SearchPackVideoRequest>(new PackVideoSearchResponse { Entities = new[] { older, newest } });

            // IsEditing in lower case still opens edit mode, as the search request and the
            // read-only state show.
            var screen = _screens.Open<IVideoAddEditViewModel, VideoEditViewModel>("VideoAddEditView", null, MediaScreens.Ids(new[] { _item }, "IsEditing", "true"));

            Assert.Equal(_item, StandInServer.ReceivedRequests.OfType<SearchPackVideoRequest>().Single().EntityFilter.PackId);
            Assert.Equal(new[] { newest, older }, screen.PackVideos);
            Assert.True(screen.IsViewOnly);
            screen.SelectedVideo = older;
            // Viewing stays enabled in read-only mode, while update and remove do not.
            Assert.True(screen.ViewVideoCommand.CanExecute(null));
            Assert.False(screen.UpdateVideoCommand.CanExecute(null));
            Assert.False(screen.RemoveVideoCommand.CanExecute(null));
        }

        [Fact]
        public void AddingAVideoLinkToAPackWithAnEmptiedTitleIsRefusedThenAsksForAnOperatorWhoMayAddVideos()
        {
            var screen = _screens.Open<IVideoAddEditViewModel, VideoEditViewModel>("VideoAddEditView", null, MediaScreens.Ids(new[] { _item }, "IsEditing", "false"));
            screen.ExternalUrl = "http://videos.invalid/tray";
            // The title is emptied after the link is set, so the first attempt gives an Error
            // notice and no scan.
            screen.VideoTitle = string.Empty;

            screen.AssignVideoCommand.Execute(null);

            var notice = Assert.Single(_screens.Notices);
            Assert.Equal("Error", notice.Title);
            Assert.Contains("Title is required, if external URL", (string)notice.Content);
            Assert.Empty(_screens.Scans);

            // Once a title is given, the same command goes on to the operator scan for
            // AddItemVideo.
            screen.VideoTitle = "Tray assembly";
            screen.AssignVideoCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.AddItemVideo }, Assert.Single(_screens.Scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<AddVideoToTrayRequest>());
        }

        [Fact]
        public void EditingAStockItemsDocumentsListsThemNewestFirstReadOnly()
        {
            var newer = new StockDocumentDTO { Id = Guid.NewGuid(), LastUpdateDate = DateTime.Today, Title = "Care" };
            var older = new StockDocumentDTO { Id = Guid.NewGuid(), LastUpdateDate = DateTime.Today.AddDays(-1), Title = "IFU" };
            // The answer lists IFU before Care, and the screen is expected to list Care first, as
            // it is newer.
            StandInServer.SetAnswer<SearchStockDocumentRequest>(new StockDocumentSearchResponse { Entities = new[] { older, newer } });

            var screen = _screens.Open<IStockDocumentAddEditViewModel, StockDocumentAddEditViewModel>("StockDocumentAddEditView", null, MediaScreens.Ids(new[] { _item }, "IsEditing", "True"));

            Assert.Equal(_item, StandInServer.ReceivedRequests.OfType<SearchStockDocumentRequest>().Single().EntityFilter.StockId);
            Assert.Equal(new[] { newer, older }, screen.StockDocuments);
            Assert.True(screen.IsViewOnly);
            screen.SelectedDocument = older;
            // A stock document shows its own Title.
            Assert.Equal("IFU", screen.DocumentTitle);
        }

        [Fact]
        public void EditingAStockItemsDocumentTurnsViewOff()
        {
            var document = new StockDocumentDTO { Id = Guid.NewGuid(), Title = "IFU" };
            StandInServer.SetAnswer<SearchStockDocumentRequest>(new StockDocumentSearchResponse { Entities = new[] { document } });
            var screen = _screens.Open<IStockDocumentAddEditViewModel, StockDocumentAddEditViewModel>("StockDocumentAddEditView", null, MediaScreens.Ids(new[] { _item }, "IsEditing", "True"));
            screen.SelectedDocument = document;
            // A bound button asks CanExecute again when the command says it may have changed.
            var enabled = screen.ViewDocumentCommand.CanExecute(null);
            // enabled is read once before the handler is attached, so Assert.True checks the state
            // straight after selection.
            screen.ViewDocumentCommand.CanExecuteChanged += (s, e) => enabled = screen.ViewDocumentCommand.CanExecute(null);
            Assert.True(enabled);

            // Changing the notes must raise CanExecuteChanged with viewing now disabled. Without
            // that event, enabled would stay true and the assertion below would fail.
            screen.DocumentNotes = "Revised";

            Assert.False(enabled);
        }

        [Fact]
        public void AddingADocumentToAStockItemNeedsAFileThenAsksForAnOperatorWhoMayCreateStockDocuments()
        {
            // Ids gets no extra pairs, so IsEditing is absent and the popup opens to add.
            var add = _screens.Open<IStockDocumentAddEditViewModel, StockDocumentAddEditViewModel>("StockDocumentAddEditView", null, MediaScreens.Ids(new[] { _item }));
            Assert.False(add.AssignDocumentCommand.CanExecute(null));
            add.DocumentName = "Care.pdf";
            add.AssignDocumentCommand.Execute(null);

            // Assigning asks for CreateStockDocument and sends no SaveDocumentToStockRequest.
            Assert.Equal(new[] { PermissionEnum.CreateStockDocument }, Assert.Single(_screens.Scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveDocumentToStockRequest>());
        }

        [Fact]
        public void EditingAStockItemsVideosListsThemReadOnly()
        {
            var video = new StockVideoDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchStockVideoRequest>(new StockVideoSearchResponse { Entities = new[] { video } });

            var screen = _screens.Open<IStockVideoAddEditViewModel, StockVideoEditViewModel>("StockVideoAddEditView", null, MediaScreens.Ids(new[] { _item }, "IsEditing", "True"));

            Assert.Equal(_item, StandInServer.ReceivedRequests.OfType<SearchStockVideoRequest>().Single().EntityFilter.StockId);
            // The single answered video is listed as it is.
            Assert.Equal(new[] { video }, screen.StockVideos);
            Assert.True(screen.IsViewOnly);
        }

        [Fact]
        public void EditingAStockItemsVideoTurnsViewOff()
        {
            var video = new StockVideoDTO { Id = Guid.NewGuid(), Title = "Drill care" };
            StandInServer.SetAnswer<SearchStockVideoRequest>(new StockVideoSearchResponse { Entities = new[] { video } });
            var screen = _screens.Open<IStockVideoAddEditViewModel, StockVideoEditViewModel>("StockVideoAddEditView", null, MediaScreens.Ids(new[] { _item }, "IsEditing", "True"));
            screen.SelectedVideo = video;
            var enabled = screen.ViewVideoCommand.CanExecute(null);
            screen.ViewVideoCommand.CanExecuteChanged += (s, e) => enabled = screen.ViewVideoCommand.CanExecute(null);
            Assert.True(enabled);

            // As with documents, editing the notes must fire CanExecuteChanged and leave viewing
            // disabled.
            screen.VideoNotes = "Revised";

            Assert.False(enabled);
        }

        [Fact]
        public void AddingAVideoLinkToAStockItemWithAnEmptiedTitleIsRefusedThenAsksForAnOperator()
        {
            var add = _screens.Open<IStockVideoAddEditViewModel, StockVideoEditViewModel>("StockVideoAddEditView", null, MediaScreens.Ids(new[] { _item }));
            add.ExternalUrl = "http://videos.invalid/drill";
            add.VideoTitle = string.Empty;
            add.AssignVideoCommand.Execute(null);
            Assert.Contains("Title is required, if external URL", (string)Assert.Single(_screens.Notices).Content);

            add.VideoTitle = "Drill care";
            add.AssignVideoCommand.Execute(null);
            // A link on a stock item asks for PackImagesVideosAdd, unlike the AddItemVideo
            // permission the pack popup requires.
            Assert.Equal(new[] { PermissionEnum.PackImagesVideosAdd }, Assert.Single(_screens.Scans).PermissionsRequired);
        }
    }
}
