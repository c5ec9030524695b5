/*
 * Checks the image-document print service composed with the real printing services, with empty
 * site settings so every print goes to an on-screen preview. The constructor sets the settings
 * answer before resolving the service. Each test registers the preview view it expects, calls
 * PrintChecklist or PrintPackImage, then reads the preview's navigation parameters and the popup
 * region's context.
 */
using System;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.ImagesDocuments
{
    /// <summary>
    /// The printing behind image and document assist and the image screens (print the pack's
    /// checklist, print an image): a workstation without printers shows the print on screen, in
    /// the Printing module's previews.
    /// </summary>
    public sealed class ImageDocumentsPrintTests : IDisposable
    {
        private readonly MediaScreens _screens = new MediaScreens(
            typeof(ImageDocumentsPrintService), typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
            typeof(EmbeddedPrintDisplayService), typeof(EmbeddedPrintDirectService), typeof(BarcodeService));

        private readonly IImageDocumentsPrintService _print;

        public ImageDocumentsPrintTests()
        {
            // The settings answer is set before the service is resolved, so it is in place however
            // early the settings are read.
            MediaScreens.NoSiteSettings();
            _print = _screens.Parts.Get<IImageDocumentsPrintService>();
        }

        public void Dispose()
        {
            // Clears the answers and received requests that this test left on StandInServer.
            StandInServer.Reset();
        }

        [Fact]
        public void ThePacksChecklistIsFetchedAndShownInTheChecklistPreviewAsAnAdHocRequest()
        {
            var pack = Guid.NewGuid();
            var label = new MainLabelDataSourceDTO();
            StandInServer.SetAnswer<GetMainLabelDataRequest>(new MainLabelDataResponse { IsSuccess = true, Entity = label });
            var preview = _screens.Parts.AddView("DisplayChecklistView");

            _print.PrintChecklist(pack);

            // The checklist label data is fetched by the pack's Id.
            Assert.Equal(pack, StandInServer.ReceivedRequests.OfType<GetMainLabelDataRequest>().Single().EntityId);
            var shown = Assert.Single(preview.NavigatedTo);
            Assert.Equal("True", shown.Parameters["DataInContext"]);
            Assert.Equal("AdHocRequest", shown.Parameters["RequestedBy"]);
            // The fetched label is placed in the popup region's context, which is why
            // DataInContext is passed as True.
            Assert.Same(label, _screens.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void AChecklistTheServerCannotGiveIsNotShown()
        {
            var errors = 0;
            // Counts error events, to show that a failed fetch raises none.
            _screens.Parts.Events.GetEvent<ShowRequestResponseErrorEvent>().Subscribe(e => errors++);
            StandInServer.SetAnswer<GetMainLabelDataRequest>(new MainLabelDataResponse { IsSuccess = false });
            var preview = _screens.Parts.AddView("DisplayChecklistView");

            _print.PrintChecklist(Guid.NewGuid());

            // With IsSuccess false there is no preview navigation and no error event.
            Assert.Empty(preview.NavigatedTo);
            Assert.Equal(0, errors);
        }

        [Fact]
        public void AnImageIsShownInThePackImagePreview()
        {
            var image = new PackImagePrintDTO { PackImage = new byte[] { 1, 2, 3 } };
            var preview = _screens.Parts.AddView("DisplayPackImageView");

            _print.PrintPackImage(image);

            // The image needs no fetch: the DTO itself becomes the popup context.
            Assert.Equal("True", Assert.Single(preview.NavigatedTo).Parameters["DataInContext"]);
            Assert.Same(image, _screens.Parts.Regions.Regions["PopupRegion"].Context);
        }
    }
}
