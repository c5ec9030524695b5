using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.CrossModule.CustomValidation;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// A note contact added after an existing one was picked and unpicked, the ad-hoc print's
    /// later result pages, and a run of decontamination certificates one of which fails.
    /// </summary>
    public sealed class ContactsAndPrintingTests : IDisposable
    {
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(CrossModuleScreens.PrintParts.Concat(new[]
        {
            typeof(EmailFormatValidator), typeof(EmailWhitelistValidator), typeof(AddEditEmailContactViewModel), typeof(AdHocPrintSearchResultViewModel)
        }).ToArray());

        public void Dispose()
        {
            _screens.Dispose();
        }

        [Fact]
        public void AContactPickedThenUnpickedLeavesANewContactToAdd()
        {
            var existing = new ContactEmailDTO { Id = Guid.NewGuid(), Name = "Theatres", Email = "theatres@nhs.net" };
            StandInServer.SetAnswer<GetAllOperatorContactEmailRequest>(new OperatorContactEmailListResponse { Entities = new List<ContactEmailDTO> { existing } });
            ContactEmailDTO added = null;
            _screens.Parts.Events.GetEvent<ContactEmailChangedEvent>().Subscribe(c => added = c);
            var screen = (AddEditEmailContactViewModel)_screens.Open<IAddEditEmailContactViewModel>("AddEditEmailContactView", new UriQuery { { "IsEditing", "Add" } }, new ContactEmailDTO());
            Assert.Same(existing, screen.OperatorContactEmailList.Single());

            screen.ExistingRecordId = existing.Id;
            Assert.Equal("Theatres", screen.Name);
            screen.ExistingRecordId = null;
            screen.Name = "Ward 7";
            screen.Email = "ward7@nhs.net";
            screen.SaveCommand.Execute();

            Assert.Equal(Guid.Empty, added.Id);
            Assert.Equal("ward7@nhs.net", added.Email);
        }

        [Fact]
        public void ALastResultPageWithOnePackWaitsForTheChoiceOfIt()
        {
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() }, new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            var preview = _screens.Parts.AddView("DisplayMainLabelView");
            var print = (AdHocPrintSearchResultViewModel)_screens.Open<IAdHocPrintSearchResultViewModel>("AdHocPrintSearchResultView",
                new UriQuery { { "LabelType", ReportTypeEnum.MainLabel.ToString() }, { "Module", ModuleEnum.Recon.ToString() } });
            print.SearchText = "TRAY";
            print.LocateRecordCommand.Execute(null);

            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            print.PageNumber = 2;
            print.SearchCommand.Execute(null);

            Assert.Single(print.Results);
            Assert.Null(print.SelectedResult);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetMainLabelDataRequest>());
            Assert.Empty(preview.NavigatedTo);
            Assert.Contains(print, _screens.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ACertificateRunStoppedByAFailedCertificateIsNotResumedByALaterPrint()
        {
            var first = Guid.NewGuid();
            var last = Guid.NewGuid();
            var errors = new List<string>();
            _screens.Parts.Events.GetEvent<ShowRequestResponseErrorEvent>().Subscribe(e => errors.Add(e.Title));
            var service = _screens.Parts.Get<ICrossModulePrintService>();

            // The certificates' data cannot be loaded, so the first one printed fails.
            service.PrintDecontaminationCertificates(new List<Guid> { first, last }, new DeconPrintOptionViewModel { SelectedPrinter = "Laser 1" });
            Assert.Equal(last, CrossModuleScreens.Sent<GetPrintDecontaminationRequest>().EntityId);
            Assert.Contains("Print Error", errors);

            // Another certificate, printed later, reports that it was printed.
            _screens.Parts.Events.GetEvent<CompositePresentationEvent<PrintDecontaminationFullDTO>>().Publish(new PrintDecontaminationFullDTO());

            Assert.Equal(last, CrossModuleScreens.Sent<GetPrintDecontaminationRequest>().EntityId);
        }
    }
}
