/*
 * Covers the pack comment search and edit screens and the ad-hoc print search for checklists, main
 * labels and tray tags. Each flow primes the SearchPackRequest answer through Found, opens a
 * search screen, sets the search text and locates. One hit acts at once, several hits wait for a
 * choice, and none raises a notice. Preview views are registered beforehand, so the navigation to
 * them and the PopupRegion context they receive can be checked. Tray tags add a print-options
 * confirmation, answered through a handler on the InteractionRequest's Raised event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Edit a pack's comments, and print an ad-hoc checklist, label or tray tag from the common
    /// ribbon (the printers here are the workstation's defaults: none, so the screen preview).
    /// </summary>
    public sealed class PackCommentsAndPrintTests : IDisposable
    {
        /// <summary>
        /// The shared print parts are joined with the three search and edit view models into one
        /// array for the harness.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(CrossModuleScreens.PrintParts.Concat(new[]
        {
            typeof(PackCommentEditSearchResultViewModel), typeof(PackCommentEditViewModel), typeof(AdHocPrintSearchResultViewModel)
        }).ToArray());

        /// <summary>
        /// The pack returned as the single search hit in most tests.
        /// </summary>
        private readonly PackHeaderDTO _pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY0001", Lot = 4 };

        public void Dispose()
        {
            _screens.Dispose();
        }

        /// <summary>
        /// Primes every later SearchPackRequest with the given packs. Calling it with no arguments
        /// produces an empty list, which is how the no-result case is made.
        /// </summary>
        private void Found(params PackHeaderDTO[] packs)
        {
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = packs.ToList() });
        }

        [Fact]
        public void ASingleFoundPackOpensItsCommentsForEditing()
        {
            Found(_pack);
            var edit = _screens.Parts.AddView("PackCommentEditView");
            var search = (PackCommentEditSearchResultViewModel)_screens.Open<IPackCommentEditSearchResultViewModel>("PackCommentEditSearchResultView");

            search.SearchText = "TRAY0001";
            // Locating sends the text as the QuickFind filter; with exactly one hit the search
            // navigates straight to the edit view.
            search.LocateRecordCommand.Execute(null);

            Assert.Equal("TRAY0001", CrossModuleScreens.Sent<SearchPackRequest>().EntityFilter.QuickFind);
            // The edit view receives the pack's header Id, as a string, in its "id" parameter.
            Assert.Equal(_pack.Id.ToString(), edit.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void SeveralFoundPacksWaitForAChoiceAndNoneFoundIsReported()
        {
            // Two hits: nothing opens, and editing stays disabled until one is selected.
            Found(_pack, new PackHeaderDTO { Id = Guid.NewGuid() });
            var edit = _screens.Parts.AddView("PackCommentEditView");
            var search = (PackCommentEditSearchResultViewModel)_screens.Open<IPackCommentEditSearchResultViewModel>("PackCommentEditSearchResultView");
            search.SearchText = "TRAY";
            search.LocateRecordCommand.Execute(null);
            Assert.Empty(edit.NavigatedTo);
            Assert.False(search.EditCommentCommand.CanExecute(null));

            // The answer is primed with no packs and the same text is located again. The empty
            // result raises one notice titled "Search".
            Found();
            search.LocateRecordCommand.Execute(null);
            Assert.Equal("Search", _screens.Notices.Single().Title);
        }

        [Fact]
        public void TheCommentsShowByLineAndSavingThemNeedsAnOperatorWhoMayEditPacks()
        {
            // The comments arrive out of order with indexes 2, 0 and 1, and the middle one has no
            // text. The screen must place them by Index, so index 0 fills Comment1Text and index 2
            // fills Comment3Text.
            var comments = new PackCommentListDTO
            {
                Id = _pack.Id,
                PackComments = new List<PackCommentDTO> { new PackCommentDTO { Index = 2, Text = "third" }, new PackCommentDTO { Index = 0, Text = "first" }, new PackCommentDTO { Index = 1 } }
            };
            StandInServer.SetAnswer<GetPackCommentListRequest>(new PackCommentListResponse { Entity = comments });

            var screen = (PackCommentEditViewModel)_screens.Open<IPackCommentEditViewModel>("PackCommentEditView", new UriQuery { { "id", _pack.Id.ToString() } });

            Assert.Equal(_pack.Id, CrossModuleScreens.Sent<GetPackCommentListRequest>().EntityId);
            Assert.Equal("first", screen.Comment1Text);
            Assert.Equal("third", screen.Comment3Text);
            // Nothing has been edited yet, so saving is not allowed.
            Assert.False(screen.CanSave());

            // After an edit, saving asks for an operator scan requiring EDIT_PACK.
            screen.Comment2Text = "second";
            screen.SaveCommand.Execute();

            Assert.Equal(new[] { PermissionEnum.EDIT_PACK }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
            // While that scan is unanswered, no SavePackCommentListRequest is sent.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SavePackCommentListRequest>());
        }

        /// <summary>
        /// Opens the print search with the label type and Recon as the module, then locates
        /// "TRAY0001" against the given packs. With a single pack this already starts printing.
        /// </summary>
        private AdHocPrintSearchResultViewModel OpenPrint(ReportTypeEnum labelType, params PackHeaderDTO[] found)
        {
            Found(found);
            var print = (AdHocPrintSearchResultViewModel)_screens.Open<IAdHocPrintSearchResultViewModel>("AdHocPrintSearchResultView",
                new UriQuery { { "LabelType", labelType.ToString() }, { "Module", ModuleEnum.Recon.ToString() } });
            print.SearchText = "TRAY0001";
            print.LocateRecordCommand.Execute(null);
            return print;
        }

        [Fact]
        public void AnAdHocChecklistOfTheOnePackFoundIsPreviewedOnScreen()
        {
            var label = new MainLabelDataSourceDTO { UniqueCode = "TRAY0001" };
            // Label data is answered successfully. With no printer set, the checklist goes to the
            // screen preview.
            StandInServer.SetAnswer<GetMainLabelDataRequest>(new MainLabelDataResponse { IsSuccess = true, Entity = label });
            var preview = _screens.Parts.AddView("DisplayChecklistView");

            var print = OpenPrint(ReportTypeEnum.CheckList, _pack);

            // The button text follows the label type.
            Assert.Equal("Print Checklist", print.ButtonLabel);
            // Ad-hoc print searches also try the text as a lot number.
            Assert.True(CrossModuleScreens.Sent<SearchPackRequest>().EntityFilter.QuickFindCheckForLotNumber);
            Assert.Equal(_pack.Id, CrossModuleScreens.Sent<GetMainLabelDataRequest>().EntityId);
            var shown = preview.NavigatedTo.Single();
            // The preview is told it was requested by "AdHocRequest", and the label data object
            // itself becomes the PopupRegion context.
            Assert.Equal("AdHocRequest", shown.Parameters["RequestedBy"]);
            Assert.Same(label, _screens.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void AnAdHocLabelIsPreviewedAndSeveralPacksWaitForAChoice()
        {
            StandInServer.SetAnswer<GetMainLabelDataRequest>(new MainLabelDataResponse { IsSuccess = true, Entity = new MainLabelDataSourceDTO() });
            var preview = _screens.Parts.AddView("DisplayMainLabelView");

            // Two hits hold back printing and disable PrintCommand until a result is chosen.
            var print = OpenPrint(ReportTypeEnum.MainLabel, _pack, new PackHeaderDTO { Id = Guid.NewGuid() });
            Assert.Equal("Print Labels", print.ButtonLabel);
            Assert.Empty(preview.NavigatedTo);
            Assert.False(print.PrintCommand.CanExecute(null));

            // Choosing the first result, the shared pack, lets printing fetch that pack's label
            // data and preview it.
            print.SelectedResult = print.Results[0];
            print.PrintCommand.Execute(null);

            Assert.Equal(_pack.Id, CrossModuleScreens.Sent<GetMainLabelDataRequest>().EntityId);
            Assert.Single(preview.NavigatedTo);
        }

        [Fact]
        public void ATrayTagAsksForThePrintOptionsAndPrintsNothingWhenTheyAreCancelled()
        {
            // Unlike OpenPrint, no Module is passed in the query.
            var print = (AdHocPrintSearchResultViewModel)_screens.Open<IAdHocPrintSearchResultViewModel>("AdHocPrintSearchResultView",
                new UriQuery { { "LabelType", ReportTypeEnum.TrayTagLabel.ToString() } });
            Assert.Equal("Print Tray Tag", print.ButtonLabel);
            // The handler records the confirmation and calls back without setting Confirmed, which
            // the screen must treat as cancelled.
            Confirmation asked = null;
            ((InteractionRequest<Confirmation>)print.PrintOptionsRequest).Raised += (s, e) =>
            {
                asked = (Confirmation)e.Context;
                e.Callback();
            };
            // The answer is primed after opening and before locating, so the single hit is what
            // raises the options request.
            Found(_pack);
            print.SearchText = "TRAY0001";
            print.LocateRecordCommand.Execute(null);

            Assert.Equal("Select Print Options", asked.Title);
            // Cancelled, so no tag label is requested and the search screen stays in PopupRegion.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetPackTagLabelRequest>());
            Assert.Contains(print, _screens.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void AConfirmedTrayTagForTheScreenIsPreviewed()
        {
            var tags = new List<PackTagLabelDTO> { new PackTagLabelDTO() };
            StandInServer.SetAnswer<GetPackTagLabelRequest>(new PackTagLabelResponse { IsSuccess = true, Entities = tags });
            var preview = _screens.Parts.AddView("DisplayTrayTagView");
            var print = (AdHocPrintSearchResultViewModel)_screens.Open<IAdHocPrintSearchResultViewModel>("AdHocPrintSearchResultView",
                new UriQuery { { "LabelType", ReportTypeEnum.TrayTagLabel.ToString() } });
            ((InteractionRequest<Confirmation>)print.PrintOptionsRequest).Raised += (s, e) =>
            {
                var confirmation = (Confirmation)e.Context;
                ((SyvaVan.Client.Modules.CrossModule.Interactivity.SelectPrintOptionParams)confirmation.Content).SelectedPrinter = "Screen";
                // "Screen" is chosen as the printer and the dialog is confirmed before calling
                // back.
                confirmation.Confirmed = true;
                e.Callback();
            };
            Found(_pack);
            print.SearchText = "TRAY0001";
            print.LocateRecordCommand.Execute(null);

            // The tag request carries only the chosen pack's Id, and the returned tag list becomes
            // the preview's PopupRegion context.
            Assert.Equal(new[] { _pack.Id }, CrossModuleScreens.Sent<GetPackTagLabelRequest>().PackIds);
            Assert.Single(preview.NavigatedTo);
            Assert.Same(tags, _screens.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void AnAdHocPrintNeedsALabelType()
        {
            // Opening without a LabelType in the query must throw; any exception type satisfies
            // the check.
            Assert.ThrowsAny<Exception>(() => _screens.Open<IAdHocPrintSearchResultViewModel>("AdHocPrintSearchResultView"));
        }

        [Fact]
        public void ALastResultPageWithOnePackWaitsForTheChoiceOfIt()
        {
            // The first page holds two packs out of a total of three.
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() }, new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            var preview = _screens.Parts.AddView("DisplayMainLabelView");
            var print = (AdHocPrintSearchResultViewModel)_screens.Open<IAdHocPrintSearchResultViewModel>("AdHocPrintSearchResultView",
                new UriQuery { { "LabelType", ReportTypeEnum.MainLabel.ToString() }, { "Module", ModuleEnum.Recon.ToString() } });
            print.SearchText = "TRAY";
            print.LocateRecordCommand.Execute(null);

            // Page 2 holds the remaining pack. Because the total exceeds what this page shows, the
            // lone result is not treated as a unique hit.
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            print.PageNumber = 2;
            print.SearchCommand.Execute(null);

            Assert.Single(print.Results);
            // The result stays unselected, no label data is fetched, nothing is previewed and the
            // search remains open.
            Assert.Null(print.SelectedResult);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetMainLabelDataRequest>());
            Assert.Empty(preview.NavigatedTo);
            Assert.Contains(print, _screens.Parts.ViewsIn("PopupRegion"));
        }
    }
}
