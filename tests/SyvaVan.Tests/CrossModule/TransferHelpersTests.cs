/*
 * Exercises the active despatch trolley screen, the trolley reset search and the transfer point
 * picker, each composed by CrossModuleJobs. Each screen is opened through its interface and cast
 * to its view model so its state can be read. The active trolley and transfer point tests check
 * requests and selections straight after Open, so their answers must be set before the screen
 * opens. The assertions read the requests sent, the confirmations and notices collected by _jobs,
 * and the navigation recorded on registered views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Transfer and despatch helpers: active despatch trolleys, trolley reset and choosing a
    /// transfer point. (The off-site inventory's view model sets WPF converters when built, so it
    /// does not run under Mono.)
    /// </summary>
    public sealed class TransferHelpersTests : IDisposable
    {
        /// <summary>
        /// The three view models under test. _jobs is built for each test instance and disposed
        /// after that test.
        /// </summary>
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(
            typeof(ActiveDespatchTrolleyViewModel), typeof(TrolleyResetSearchViewModel), typeof(SelectTransferPointViewModel));

        public void Dispose()
        {
            _jobs.Dispose();
        }

        [Fact]
        public void ActiveDespatchTrolleysAreFetchedAndTheFirstShowsItsPacks()
        {
            var pack = new ActiveMachinePackDTO { UniqueCode = "TRAY1", Quantity = 2 };
            // One trolley holding one pack with a quantity of 2. TotalNumberOfRecords is 1 to
            // match the single entity.
            StandInServer.SetAnswer<GetActiveDespatchTrolleyRequest>(new ActiveDespatchTrolleyResponse
            {
                Entities = new List<ActiveDespatchTrolleyDTO> { new ActiveDespatchTrolleyDTO { UniqueCode = "TROL1", Packs = new List<ActiveMachinePackDTO> { pack } } },
                TotalNumberOfRecords = 1
            });

            var screen = (ActiveDespatchTrolleyViewModel)_jobs.Open<IActiveDespatchTrolleyViewModel>("ActiveDespatchTrolleyView");

            // No transfer point or module was given when opening, so both filter fields are sent
            // as null.
            var filter = CrossModuleJobs.Sent<GetActiveDespatchTrolleyRequest>().EntityFilter;
            Assert.Null(filter.CurrentTransferPointId);
            Assert.Null(filter.ActiveModule);
            // The only trolley is selected on opening, and its pack is listed with its UniqueCode
            // shown as the Barcode.
            Assert.Equal("TROL1", screen.SelectedResult.UniqueCode);
            Assert.Equal("TRAY1", screen.Packs.Single().Barcode);
            Assert.True(screen.ShowAssignedLocation);
        }

        [Fact]
        public void AFoundTrolleyIsCheckedAndResetToEmptyOnceConfirmed()
        {
            // The ContentCount of 4 reappears below in the confirmation text.
            var trolley = new TrolleyResetDTO { Id = Guid.NewGuid(), ContentCount = 4 };
            StandInServer.SetAnswer<SearchTrolleyResetRequest>(new TrolleyResetSearchResponse { Entities = new List<TrolleyResetDTO> { trolley }, TotalNumberOfRecords = 1 });
            // Answers for the check and the reset are set up front. The reset answer is only used
            // once the confirmation is accepted.
            StandInServer.SetAnswer<ResetTrolleyCheckRequest>(new TrolleyResetCheckResponse { IsSuccess = true, Trolley = trolley });
            StandInServer.SetAnswer<ResetTrolleyToEmptyRequest>(new EmptyResponse { IsSuccess = true });
            var screen = (TrolleyResetSearchViewModel)_jobs.Open<ITrolleyResetSearchViewModel>("TrolleyResetSearchView");

            screen.SearchText = "TROL1";
            screen.LocateRecordCommand.Execute(null);
            screen.SelectedResult = screen.Results.Single();
            screen.SelectTrolleyCommand.Execute(null);

            // The reset search sends IsEmptyByContent as true.
            var filter = CrossModuleJobs.Sent<SearchTrolleyResetRequest>().EntityFilter;
            Assert.True(filter.IsEmptyByContent);
            Assert.Equal(trolley.Id, CrossModuleJobs.Sent<ResetTrolleyCheckRequest>().TrolleyId);
            // Selecting the trolley sends the check and, because the check succeeds, raises one
            // confirmation. The reset request is not sent until that confirmation is answered.
            var question = _jobs.Confirmations.Single();
            Assert.Contains("Content Count: 4", question.Content.ToString());
            // The trolley was given no location, so the text reads None.
            Assert.Contains("Current Location: None", question.Content.ToString());
            Assert.Empty(StandInServer.ReceivedRequests.OfType<ResetTrolleyToEmptyRequest>());

            // Answering true sends ResetTrolleyToEmptyRequest for the same trolley Id and raises
            // the Trolley Reset notice.
            question.CallbackWithConfirmation(true);
            Assert.Equal(trolley.Id, CrossModuleJobs.Sent<ResetTrolleyToEmptyRequest>().TrolleyId);
            Assert.Equal("Trolley Reset", _jobs.Notices.Single().Title);
        }

        [Fact]
        public void ATrolleyThatCannotBeResetIsReportedWithoutAsking()
        {
            var trolley = new TrolleyResetDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchTrolleyResetRequest>(new TrolleyResetSearchResponse { Entities = new List<TrolleyResetDTO> { trolley }, TotalNumberOfRecords = 1 });
            // IsSuccess false on the check is the failing case.
            StandInServer.SetAnswer<ResetTrolleyCheckRequest>(new TrolleyResetCheckResponse { IsSuccess = false, Trolley = trolley });
            var screen = (TrolleyResetSearchViewModel)_jobs.Open<ITrolleyResetSearchViewModel>("TrolleyResetSearchView");
            screen.SearchText = "TROL1";
            screen.LocateRecordCommand.Execute(null);
            screen.SelectedResult = screen.Results.Single();

            screen.SelectTrolleyCommand.Execute(null);

            // A failed check raises a Request Failure notice instead of a confirmation, and no
            // reset request is sent.
            Assert.Empty(_jobs.Confirmations);
            Assert.Equal("Request Failure", _jobs.Notices.Single().Title);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<ResetTrolleyToEmptyRequest>());
        }

        [Fact]
        public void TheFirstTransferPointOfTheSiteIsOfferedAndTheChoiceGoesOnToTheReturns()
        {
            var east = new ForeignKeyItem(Guid.NewGuid(), "East", true);
            // The answer lists West and then East. The assertion below expects East's Id as the
            // chosen TransferPointId.
            StandInServer.SetAnswer<GetAllTransferPointByDefaultSiteRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "West", true), east } });
            var returns = _jobs.Parts.AddView("ReturnPackView");
            // The query marks this as a transfer point selection for wash-room returns. The
            // returns view registered above is where OK navigates.
            var screen = (SelectTransferPointViewModel)_jobs.Open<ISelectTransferPointViewModel>("SelectTransferPointView", new UriQuery { { "SelectionType", "TransferPoint" }, { "FunctionType", "WashRoomReturns" } });

            Assert.Equal(east.Id, screen.TransferPointId);
            screen.OKCommand.Execute(null);

            // The selection type from the query, and the chosen point's name and Id, are passed on
            // as navigation parameters.
            var chosen = returns.NavigatedTo.Single().Parameters;
            Assert.Equal("TransferPoint", chosen["SelectionType"]);
            Assert.Equal("East", chosen["TPName"]);
            Assert.Equal(east.Id.ToString(), chosen["id"]);
            // Choosing all transfer points is not offered for this selection.
            Assert.False(screen.CanSelectAllTransferPoints);
        }

        [Fact]
        public void ADespatchTransferThatRecordsTheRequestNeedsARequestor()
        {
            // Turns on MANIFEST_CreateExportRequest, which the assertions link to
            // RecordTransferRequest being true for DespatchTransfer.
            _jobs.Settings(SettingEnum.MANIFEST_CreateExportRequest);
            StandInServer.SetAnswer<GetAllTransferPointByDefaultSiteRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "East", true) } });
            var screen = (SelectTransferPointViewModel)_jobs.Open<ISelectTransferPointViewModel>("SelectTransferPointView", new UriQuery { { "FunctionType", "DespatchTransfer" } });

            Assert.True(screen.RecordTransferRequest);
            // OK stays disabled until a requestor is entered, and setting a name then enables it.
            Assert.False(screen.OKCommand.CanExecute(null));
            screen.Requestor = "Sister Jones";
            Assert.True(screen.OKCommand.CanExecute(null));
        }

        [Fact]
        public void ATrolleyResetSearchFindingNothingIsReported()
        {
            // No answer is set for the search in this test, yet the notice must still name the
            // searched text.
            var screen = (TrolleyResetSearchViewModel)_jobs.Open<ITrolleyResetSearchViewModel>("TrolleyResetSearchView");
            screen.SearchText = "TROL9";

            screen.LocateRecordCommand.Execute(null);

            Assert.Contains("TROL9", _jobs.Notices.Single().Content.ToString());
        }
    }
}
