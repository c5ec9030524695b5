using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.ImagesDocuments
{
    /// <summary>
    /// The pack image, document and video management popups that Inventory management (018) opens
    /// with the chosen packs in the region's context, and their bulk-update popups, through the
    /// real view models and the server stand-in. Nobody is signed in, so replace, remove and the
    /// bulk save stop at their permission.
    /// </summary>
    public sealed class PackMediaManagementTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        private readonly List<OperatorRequirements> _scans = new List<OperatorRequirements>();
        private readonly List<Guid> _packs = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };

        public PackMediaManagementTests()
        {
            StandInServer.Reset();
            _parts = new ClientParts(new[]
            {
                typeof(PackImageManagementViewModel), typeof(PackImageManagementFilterViewModel),
                typeof(PackDocumentManagementViewModel), typeof(BulkUpdatePackDocumentViewModel),
                typeof(PackVideoManagementViewModel), typeof(BulkUpdatePackVideoViewModel),
                typeof(InventoryManagementDataService), typeof(LookupsDataService), typeof(MediaUploader)
            });
            // The shell's popup region is an ItemsControl: every popup opened stays active.
            _parts.Regions.Regions.Add(new AllActiveRegion { Name = "PopupRegion" });
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            _parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _scans.Add(r));
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        private T Open<T>(string viewName, object context, UriQuery query = null)
        {
            var screen = _parts.AddView(viewName, _parts.Get<T>());
            _parts.Regions.Regions["PopupRegion"].Context = context;
            _parts.Navigate("PopupRegion", viewName + (query != null ? query.ToString() : string.Empty));
            return screen;
        }

        [Fact]
        public void PackImagesAreSearchedForThePacksGivenAndAnImageNotFoundIsSaid()
        {
            var image = new PackImageHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchBulkPackImageRequest>(new BulkPackImageSearchResponse { Entities = new[] { image }, TotalNumberOfRecords = 1 });
            StandInServer.SetAnswer<GetPackImageRequest>(new GetPackImageResponse { FailureReason = "Image removed" });

            var screen = (PackImageManagementViewModel)Open<IPackImageManagementViewModel>("PackImageManagementView", new PackImageFilterDTO { PackIds = _packs });

            Assert.Equal(_packs, StandInServer.ReceivedRequests.OfType<SearchBulkPackImageRequest>().Single().EntityFilter.PackIds);
            Assert.Equal(new[] { image }, screen.Results);

            screen.SetSelectedResults(new object[] { image });
            screen.ViewImageCommand.Execute(null);

            Assert.Equal(image.Id, StandInServer.ReceivedRequests.OfType<GetPackImageRequest>().Single().EntityId);
            var notice = Assert.Single(_notices);
            Assert.Equal("Image not found", notice.Title);
            Assert.Equal("Image removed", notice.Content);
            // Replacing and removing need BulkReplaceImage / BulkRemoveImage, which nobody holds.
            Assert.False(screen.ReplaceImageCommand.CanExecute(null));
            Assert.False(screen.RemoveImageCommand.CanExecute(null));
        }

        [Fact]
        public void AFilterFromTheFilterPopupSearchesAllPacksWithTheUsersCriteria()
        {
            var screen = (PackImageManagementViewModel)Open<IPackImageManagementViewModel>("PackImageManagementView", new PackImageFilterDTO { PackIds = _packs });
            var filterPopup = _parts.AddView("PackImageManagementFilterView", (PackImageManagementFilterViewModel)_parts.Get<IPackImageManagementFilterViewModel>());

            screen.FilterCommand.Execute(null);
            Assert.Contains(filterPopup, _parts.ViewsIn("PopupRegion"));
            filterPopup.ImageName = "tray.jpg";
            filterPopup.SearchCommand.Execute(null);

            var search = StandInServer.ReceivedRequests.OfType<SearchBulkPackImageRequest>().Last().EntityFilter;
            Assert.Equal("tray.jpg", search.ImageName);
            Assert.Null(search.PackIds);
        }

        [Fact]
        public void PackDocumentsAreSearchedForThePacksGivenAndAMissingDocumentIsSaid()
        {
            var ifu = new PackDocumentDTO { Id = Guid.NewGuid(), DocumentType = DocumentTypeEnum.IFU };
            StandInServer.SetAnswer<SearchPackDocumentRequest>(new PackDocumentSearchResponse { Entities = new[] { ifu }, TotalNumberOfRecords = 1 });
            StandInServer.SetAnswer<GetPackDocumentRequest>(new GetDocumentResponse { IsSuccess = true });

            var screen = (PackDocumentManagementViewModel)Open<IPackDocumentManagementViewModel>("PackDocumentManagementView", new PackDocumentFilterDTO { PackIds = _packs });
            Assert.Equal(_packs, StandInServer.ReceivedRequests.OfType<SearchPackDocumentRequest>().Single().EntityFilter.PackIds);

            screen.SetSelectedResults(new object[] { ifu });
            screen.ViewDocumentCommand.Execute(null);

            Assert.Equal(ifu.Id, StandInServer.ReceivedRequests.OfType<GetPackDocumentRequest>().Single().EntityId);
            Assert.Equal("Document not found", Assert.Single(_notices).Content);
            Assert.False(screen.ReplaceDocumentCommand.CanExecute(null));
            Assert.False(screen.RemoveDocumentCommand.CanExecute(null));
        }

        [Fact]
        public void ViewingADocumentNeedsExactlyOneSelected()
        {
            var screen = (PackDocumentManagementViewModel)Open<IPackDocumentManagementViewModel>("PackDocumentManagementView", null);

            Assert.Empty(StandInServer.ReceivedRequests);
            screen.SetSelectedResults(new object[] { new PackDocumentDTO(), new PackDocumentDTO() });
            Assert.False(screen.ViewDocumentCommand.CanExecute(null));
            Assert.Throws<InvalidOperationException>(() => screen.ViewDocumentCommand.Execute(null));
        }

        [Fact]
        public void BulkDocumentUpdateTakesTheDocumentsAndTypeAndAsksForAnOperatorWithTheBulkUpdatePermission()
        {
            var docs = new[] { Guid.NewGuid(), Guid.NewGuid() };
            var query = new UriQuery { { "id", docs[0].ToString() }, { "id", docs[1].ToString() }, { "DocumentOperationDocumentType", "IFU" } };

            var update = (BulkUpdatePackDocumentViewModel)Open<IBulkUpdatePackDocumentViewModel>("BulkUpdatePackDocumentView", null, query);

            Assert.Equal(docs, update.Model.PackDocumentIds);
            Assert.Equal(DocumentTypeEnum.IFU, update.DocumentType);
            // Nothing typed and no default chosen: nothing to update.
            Assert.False(update.UpdateCommand.CanExecute(null));

            update.IsDefault = true;
            update.UpdateCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.ItemDocumentBulkUpdate }, Assert.Single(_scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<BulkUpdatePackDocumentRequest>());
        }

        [Fact]
        public void PackVideosAreSearchedForThePacksGivenAndAnExternalVideoIsRefusedWhenExternalMediaIsOff()
        {
            var external = new PackVideoDTO { Id = Guid.NewGuid(), IsExternal = true, ExternalUrl = "http://videos.invalid/tray" };
            StandInServer.SetAnswer<SearchPackVideoRequest>(new PackVideoSearchResponse { Entities = new[] { external }, TotalNumberOfRecords = 1 });
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>(), SystemSettings = new List<SystemSettingDTO>() }
            });

            var screen = (PackVideoManagementViewModel)Open<IPackVideoManagementViewModel>("PackVideoManagementView", new PackVideoFilterDTO { PackIds = _packs });
            Assert.Equal(_packs, StandInServer.ReceivedRequests.OfType<SearchPackVideoRequest>().Single().EntityFilter.PackIds);

            screen.SetSelectedResults(new object[] { external });
            screen.ViewVideoCommand.Execute(null);

            var notice = Assert.Single(_notices);
            Assert.Equal("External Media", notice.Title);
            Assert.False(screen.ReplaceVideoCommand.CanExecute(null));
            Assert.False(screen.RemoveVideoCommand.CanExecute(null));
        }

        [Fact]
        public void BulkVideoUpdateWithALinkNeedsATitleThenAsksForAnOperator()
        {
            var videos = new[] { Guid.NewGuid() };
            var update = (BulkUpdatePackVideoViewModel)Open<IBulkUpdatePackVideoViewModel>("BulkUpdatePackVideoView", null, new UriQuery { { "id", videos[0].ToString() } });

            Assert.Equal(videos, update.Model.PackVideoIds);
            Assert.False(update.UpdateCommand.CanExecute(null));

            update.ExternalUrl = "http://videos.invalid/tray";
            Assert.False(update.UpdateCommand.CanExecute(null));
            update.VideoTitle = "Tray assembly";
            update.UpdateCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.ItemDocumentBulkUpdate }, Assert.Single(_scans).PermissionsRequired);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<BulkUpdatePackVideoRequest>());
        }
    }
}
