/*
 * Tests the stock catalogue screens the same way each time. A test gets a screen with Screen<T>,
 * sets answers on StandInServer, and navigates Parts to the screen's view name, passing query
 * parameters or a region Context. It then acts through the screen's commands, properties or
 * published events. Checks read the requests recorded by Sent and AllSent, the Notices and
 * Questions raised, and the OperatorScans a save asks for. No operator is signed in, so a save
 * that needs a permission ends at a single operator scan. Tests therefore assert both the
 * permission asked for and that no save request was sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Modules.StockManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.StockArea;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.StockManagementArea
{
    /// <summary>
    /// The stock catalogue's screens (the Administration ribbon's Stock button). The catalogue grid
    /// itself (StockManagementViewModel: search, remove and restore) builds WPF colour converters as
    /// it is made, so under Mono its jobs are tested from the screens it opens. Nobody is signed in:
    /// saves that need a permission stop at the operator scan.
    /// </summary>
    public sealed class StockCatalogueTests : StockParts
    {
        /// <summary>
        /// Static, so one value is shared by every test in the class. It is the Id of _scalpel, the
        /// item loaded, kept or found across the tests.
        /// </summary>
        private static readonly Guid StockId = Guid.NewGuid();
        private readonly StockHeaderDTO _scalpel = new StockHeaderDTO { Id = StockId, UniqueCode = "S1", Description = "Scalpel Handle No 3" };
        /// <summary>
        /// Differs from _scalpel in Id, code and description. "Scalpel Handle 3" lacks "No", so the
        /// description test's "handle no 3" matches only _scalpel, and only if the match ignores
        /// case. The replace-in-items test uses this item as the one being replaced.
        /// </summary>
        private readonly StockHeaderDTO _oldScalpel = new StockHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "S2", Description = "Scalpel Handle 3" };

        /// <summary>
        /// The screen types these tests open are handed to StockParts. The grid view model is not
        /// among them, for the reason the class summary gives.
        /// </summary>
        public StockCatalogueTests()
            : base(typeof(FilterStockViewModel), typeof(StockAddEditViewModel), typeof(AddSubcompentViewModel), typeof(EditSubComponentViewModel), typeof(StockUpdateViewModel), typeof(StockConsolidateViewModel),
                   typeof(StockAssociatedPackViewModel), typeof(StockAssociatedPackHistoryViewModel), typeof(StockFindViewModel),
                   typeof(StockReplaceAssignedToViewModel), typeof(StockUpdateQuantityViewModel), typeof(ReplaceStockDescriptionViewModel))
        {
        }

        /// <summary>
        /// Answers the screen's version question: no new version.
        /// </summary>
        private static void NoNewVersion(IInteractionRequest request)
        {
            ((InteractionRequest<VersionConfirmation>)request).Raised += (s, e) =>
            {
                ((VersionConfirmation)e.Context).Confirmed = false;
                // Confirmed is set before Callback runs, so the screen resumes with "no new
                // version". The consolidate test sees this as
                // PackVersionChange.IsNewVersionRequired being false. The handler must be attached
                // before the save or command that raises the request.
                e.Callback();
            };
        }

        [Fact]
        public void TheFilterLoadsItsListsStartsOnActiveStockResetsToInstrumentsAndPublishesTheEditedFilter()
        {
            var filter = (FilterStockViewModel)Screen<IFilterStockViewModel>("FilterStockView");
            var instrument = new LookupHeaderDTO { Id = Guid.NewGuid(), Name = LookupNameEnum.InstrumentType, Description = "Instrument" };
            // The lookup list is answered before navigating because the filter loads its lists on
            // arrival. The only entry is an InstrumentType lookup, which the reset below picks.
            StandInServer.SetAnswer<GetStockItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { instrument } });
            StockFilterDTO published = null;
            // Captures whatever the filter publishes, so the search can be checked after it runs.
            Parts.Events.GetEvent<CompositePresentationEvent<StockFilterDTO>>().Subscribe(f => published = f);

            Parts.Navigate("PopupRegion", "FilterStockView");

            // Exactly one supplier request is sent on arrival.
            Assert.Single(AllSent<GetAllSupplierRequest>());
            Assert.True(filter.Filter.ActiveStockOnly);
            Assert.False(filter.Filter.IsLoanStock);
            // ItemTypeId starts unset. ResetFilterCommand then sets it to the instrument lookup's
            // Id, the only item type offered.
            Assert.Null(filter.ItemTypeId);
            filter.ResetFilterCommand.Execute(null);
            Assert.Equal(instrument.Id, filter.ItemTypeId);

            filter.Filter.QuickFind = "scalpel";
            filter.SearchCommand.Execute(null);

            // The edited QuickFind comes back through the
            // CompositePresentationEvent<StockFilterDTO>, with HasFilterChanged set.
            Assert.Equal("scalpel", published.QuickFind);
            Assert.True(published.HasFilterChanged);
        }

        [Fact]
        public void EditingStockLoadsItAndItsSaveOnceDescribedWaitsForAnOperatorWhoMayEditStock()
        {
            var editor = (StockAddEditViewModel)Screen<IStockAddEditViewModel>("StockAddEditView");
            // The loaded item carries one sub-component of quantity 2, checked after navigation.
            StandInServer.SetAnswer<GetStockRequest>(new StockResponse
            {
                Entity = new StockFullDTO { Id = StockId, ItemTypeId = Guid.NewGuid(), IsActive = true, SubComponents = new List<StockSubComponentDTO> { new StockSubComponentDTO { Quantity = 2 } } }
            });

            // Passing id makes the screen fetch that item and title itself "Edit". Without id, the
            // new-stock test gets "Add".
            Parts.Navigate("PopupRegion", "StockAddEditView?id=" + StockId);

            Assert.Equal(StockId, Sent<GetStockRequest>().EntityId);
            Assert.Equal("Edit Stock/Instruments", editor.Title);
            Assert.Equal(2, editor.SubComponentList.Single().Quantity);
            // A save with no Description produces no operator scan at all.
            editor.Save();
            Assert.Empty(OperatorScans);

            editor.Description = "Scalpel Handle No 3";
            // Once a description is set, the save stops at one scan asking only for EditStock. No
            // SaveStockRequest is sent.
            editor.Save();

            Assert.Empty(AllSent<SaveStockRequest>());
            Assert.Equal(new[] { PermissionEnum.EditStock }, OperatorScans.Single().PermissionsRequired);
        }

        [Fact]
        public void SavedStockIsAnnouncedToTheItemContentsAndToTheStockGridAsItsHeader()
        {
            var editor = (StockAddEditViewModel)Screen<IStockAddEditViewModel>("StockAddEditView");
            StandInServer.SetAnswer<GetStockRequest>(new StockResponse { Entity = new StockFullDTO { Id = StockId, ItemTypeId = Guid.NewGuid(), IsActive = true } });
            Parts.Navigate("PopupRegion", "StockAddEditView?id=" + StockId);
            // Lists rather than single variables, so Single below also proves each event fired
            // exactly once.
            var forContents = new List<StockFullDTO>();
            var forGrid = new List<StockHeaderDTO>();
            Parts.Events.GetEvent<StockSavedEvent>().Subscribe(s => forContents.Add(s));
            Parts.Events.GetEvent<CompositePresentationEvent<StockHeaderDTO>>().Subscribe(s => forGrid.Add(s));
            var saved = new StockFullDTO { Id = StockId, UniqueCode = "S1" };

            // The save needs an operator nobody here can be, so its answer is handed on as the
            // save's response callback hands it.
            typeof(StockAddEditViewModel).GetMethod("OnSaved", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { saved });

            // The item contents receive the very instance saved. The grid receives a
            // StockHeaderDTO with the same Id.
            Assert.Same(saved, forContents.Single());
            Assert.Equal(StockId, forGrid.Single().Id);
        }

        [Fact]
        public void NewStockGetsAUserCodeFromTheServerAndASubComponentChosenFromTheComponentsWithItsQuantity()
        {
            var editor = (StockAddEditViewModel)Screen<IStockAddEditViewModel>("StockAddEditView");
            var finder = (AddSubcompentViewModel)Screen<IAddSubComponentViewModel>("AddSubCompentView");
            var quantity = (EditSubComponentViewModel)Screen<IEditSubComponentViewModel>("EditSubCompentView");
            // IsDefault is set and Name is Instrument. The user-code requests below carry
            // LookupNameEnum.Instrument as their UserCodeType.
            var instrument = new LookupHeaderDTO { Id = Guid.NewGuid(), Name = LookupNameEnum.Instrument, Description = "Instrument", IsDefault = true };
            StandInServer.SetAnswer<GetStockItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { instrument } });
            Parts.Navigate("MainRegion", "StockAddEditView");

            Assert.Equal("Add Stock/Instruments", editor.Title);
            // No GetNextUserCodeRequest answer is set yet, so this first call produces the "not
            // able to auto allocate" notice. The second call, after the answer is set, assigns
            // INS0001.
            editor.AssignUserCodeCommand.Execute(null);
            StandInServer.SetAnswer<GetNextUserCodeRequest>(new ScanCodeResponse { IsSuccess = true, ScanCode = "INS0001" });
            editor.AssignUserCodeCommand.Execute(null);

            // Both attempts sent the same code type, so the failed one was not sent differently.
            Assert.All(AllSent<GetNextUserCodeRequest>(), r => Assert.Equal(LookupNameEnum.Instrument, r.UserCodeType));
            Assert.Equal("The System is not able to auto allocate a User Code at this time", Notices.Single().Content);
            Assert.Equal("INS0001", editor.UserCode);

            var clip = new StockHeaderDTO { Id = Guid.NewGuid(), Description = "Clip" };
            // Both answers are set before the command because searching and fetching the chosen
            // clip happen inside the chain of screens it opens.
            StandInServer.SetAnswer<SearchStockRequest>(new StockSearchResponse { Entities = new List<StockHeaderDTO> { clip } });
            StandInServer.SetAnswer<GetStockRequest>(new StockResponse { Entity = new StockFullDTO { Id = clip.Id, Description = "Clip" } });
            editor.AddSubComponentCommand.Execute(null);
            // The sub-component finder restricts its search to sub-components.
            Assert.True(Sent<SearchStockRequest>().EntityFilter.OnlySubComponents);
            // Choosing the clip and pressing OK fetches it and leads to the quantity screen.
            // Saving that screen with 3 appends one line to the editor's SubComponentList.
            finder.SelectedResult = finder.Results.Single();
            finder.OkCommand.Execute(null);
            quantity.Quantity = 3;
            quantity.Save();

            var added = editor.SubComponentList.Single();
            Assert.Equal(clip.Id, added.SubComponentId);
            Assert.Equal(3, added.Quantity);
        }

        private StockUpdateViewModel BulkUpdate()
        {
            var screen = (StockUpdateViewModel)Screen<IStockUpdateViewModel>("StockUpdateView");
            // Two id parameters select two items. The screen keeps both, in query order, as
            // StockIdList.
            Parts.Navigate("PopupRegion", "StockUpdateView?id=" + StockId + "&id=" + _oldScalpel.Id);
            return screen;
        }

        [Fact]
        public void ABulkUpdateLoadsItsListsAndItsSaveWaitsForAnOperatorWhoMayWriteStock()
        {
            var screen = BulkUpdate();

            // One case-name list request and one manufacturer list request are sent on arrival.
            Assert.Single(AllSent<GetStockItemCaseNameLookupListRequest>());
            Assert.Single(AllSent<GetPackManufacturerLookupListRequest>());
            Assert.Equal(new[] { StockId, _oldScalpel.Id }, screen.Model.StockIdList);

            screen.ManufacturerId = Guid.NewGuid();
            // With a manufacturer chosen, the save asks one operator scan for WriteStock and sends
            // no StockBulkUpdateRequest.
            screen.Save();

            Assert.Empty(AllSent<StockBulkUpdateRequest>());
            Assert.Equal(new[] { PermissionEnum.WriteStock }, OperatorScans.Single().PermissionsRequired);
        }

        [Fact]
        public void ABulkUpdateOverTheBackgroundTriggerIsConfirmedAndNeedsNoOperator()
        {
            // After Settings(1), the two-item update asks a question instead of an operator scan.
            // The question begins with the record count 2. It is left unanswered, so nothing is
            // sent.
            Settings(1);
            var screen = BulkUpdate();
            screen.ManufacturerId = Guid.NewGuid();

            screen.Save();

            Assert.StartsWith("2 records will be updated.", (string)Questions.Single().Content);
            Assert.Empty(OperatorScans);
            Assert.Empty(AllSent<StockBulkUpdateRequest>());
        }

        private StockConsolidateViewModel Consolidate()
        {
            var screen = (StockConsolidateViewModel)Screen<IStockConsolidateViewModel>("StockConsolidateView");
            // The region Context is set before navigating so the screen takes _scalpel as the item
            // to keep.
            Parts.Regions.Regions["PopupRegion"].Context = _scalpel;
            Parts.Navigate("PopupRegion", "StockConsolidateView");
            return screen;
        }

        [Fact]
        public void ConsolidatingCountsEachChosenItemsLinksAndSavesThemIntoTheKeptItem()
        {
            var screen = Consolidate();
            // The links count says 4 active items at this site. The chosen item shows this as
            // AssignedToThisSite.
            StandInServer.SetAnswer<GetStockLinksCountRequest>(new StockLinksCountResponse { Entity = new StockLinksCountDTO { ActivePackItemsCountAtThisSite = 4 } });
            // Nothing can be saved while no item to replace has been chosen.
            Assert.False(screen.CanSave());

            // Items to replace arrive through StockSelectedEvent. Each accepted one sends a
            // GetStockLinksCountRequest for its Id.
            Parts.Events.GetEvent<StockSelectedEvent>().Publish(_oldScalpel);

            Assert.Equal(_oldScalpel.Id, Sent<GetStockLinksCountRequest>().EntityId);
            Assert.Equal(4, screen.StockToReplace.Single().AssignedToThisSite);
            NoNewVersion(screen.ConfirmVersioningRequest);
            screen.Save();

            // The consolidation is sent for the kept item's Id, with the chosen item's Id as the
            // only entry in StockToReplaceList.
            var saved = Sent<StockConsolidateRequest>().Entity;
            Assert.Equal(StockId, saved.Id);
            Assert.Equal(new[] { _oldScalpel.Id }, saved.StockToReplaceList);
            Assert.False(saved.PackVersionChange.IsNewVersionRequired);
        }

        [Fact]
        public void TheKeptItemOrOneAlreadyListedIsNotAddedAgain()
        {
            var screen = Consolidate();

            // The kept item, a new item, then the same item again. Only the second publication is
            // accepted, so one links count request is sent and one list entry added.
            Parts.Events.GetEvent<StockSelectedEvent>().Publish(_scalpel);
            Parts.Events.GetEvent<StockSelectedEvent>().Publish(_oldScalpel);
            Parts.Events.GetEvent<StockSelectedEvent>().Publish(_oldScalpel);

            Assert.Single(AllSent<GetStockLinksCountRequest>());
            Assert.Single(screen.StockToReplace);
            // The two refusals raise notices in the order they were published.
            Assert.Equal(new[] { "You selected the stock item you want to keep!", "The selected stock has already been added to the list" },
                Notices.Select(n => (string)n.Content));
        }

        [Fact]
        public void TheItemsUsingAStockItemAreSearchedAtThisSiteAndAnEmptyAnswerIsReported()
        {
            Screen<IStockAssociatedPackViewModel>("StockAssociatedPackView");
            Screen<IStockAssociatedPackHistoryViewModel>("StockAssociatedPackHistoryView");
            // Both searches are answered with empty lists, so each screen reports that nothing is
            // linked.
            StandInServer.SetAnswer<SearchPackItemLookUpRequest>(new PackItemSearchResponse { Entities = new List<PackItemHeaderDTO>() });
            StandInServer.SetAnswer<SearchPackItemHistoryLookUpRequest>(new PackItemHistorySearchResponse { Entities = new List<PackItemHistoryDTO>() });

            // id, StockCode and StockName reach both screens as query parameters.
            Parts.Navigate("PopupRegion", "StockAssociatedPackView?id=" + StockId + "&StockCode=S1&StockName=Scalpel");
            Parts.Navigate("MainRegion", "StockAssociatedPackHistoryView?id=" + StockId + "&StockCode=S1&StockName=Scalpel");

            var search = Sent<SearchPackItemLookUpRequest>().EntityFilter;
            Assert.Equal(StockId, search.StockId);
            // The item search asks for NORMAL lines and includes inactive items. The quantity
            // screen below asks for ECO lines instead.
            Assert.Equal(PackItemLineTypeEnum.NORMAL, search.LineType);
            Assert.True(search.IncludeInActive);
            var history = Sent<SearchPackItemHistoryLookUpRequest>().EntityFilter;
            Assert.Equal(StockId, history.StockId);
            // The history search also covers earlier pack versions.
            Assert.True(history.IncludePreviousPackVersions);
            Assert.All(Notices, n => Assert.Equal("There are no Items linked to this Stock item at this site", n.Content));
            // The two notices have the same text, one from each screen.
            Assert.Equal(2, Notices.Count);
        }

        [Fact]
        public void ReplacingAStockItemInItsItemsFindsTheNewItemAndReplacesItInTheActiveItemsOnly()
        {
            var find = (StockFindViewModel)Screen<IStockFindViewModel>("StockFindView");
            var replace = (StockReplaceAssignedToViewModel)Screen<IStockReplaceAssignedToViewModel>("StockReplaceAssignedToView");
            ShowQuickTextEventArgs asked = null;
            // The find screen asks for its search text through ShowQuickTextEvent. The event is
            // captured so the test can answer it.
            Parts.Events.GetEvent<ShowQuickTextEvent>().Subscribe(q => asked = q);
            StandInServer.SetAnswer<SearchStockRequest>(new StockSearchResponse { Entities = new List<StockHeaderDTO> { _scalpel } });
            var active = new PackItemHeaderDTO { PackId = Guid.NewGuid(), IsActive = true, StockDescription = "Scalpel Handle 3" };
            var archived = new PackItemHeaderDTO { PackId = Guid.NewGuid(), IsActive = false, StockDescription = "Scalpel Handle 3" };
            StandInServer.SetAnswer<SearchPackItemLookUpRequest>(new PackItemSearchResponse { Entities = new List<PackItemHeaderDTO> { active, archived } });

            // ActionType=ReplaceStock and OldStockId tell the find screen that the chosen item
            // will replace the old one.
            Parts.Navigate("PopupRegion", "StockFindView?ActionType=ReplaceStock&OldStockId=" + _oldScalpel.Id);
            // Answering the quick-text question with "scalpel" starts a SearchStockRequest for
            // active stock only.
            asked.Callback(true, new QuickTextDTO { QuickText = "scalpel" });

            var search = Sent<SearchStockRequest>().EntityFilter;
            Assert.Equal("scalpel", search.QuickFind);
            Assert.True(search.ActiveStockOnly);
            find.SelectedResult = find.Results.Single();
            // OK with _scalpel chosen searches the items of the old stock item and fills the
            // replace screen.
            find.OKCommand.Execute(null);

            Assert.Equal(_oldScalpel.Id, Sent<SearchPackItemLookUpRequest>().EntityFilter.StockId);
            // One of the two items found is inactive, so ArchivedPacksFound is true. The message
            // names the new description.
            Assert.True(replace.ArchivedPacksFound);
            Assert.Contains("Replace these with 'Scalpel Handle No 3'?", replace.Message);
            NoNewVersion(replace.ConfirmVersioningRequest);
            // ReplaceActiveCommand sends only the active item's PackId, with the new and old stock
            // Ids.
            replace.ReplaceActiveCommand.Execute(null);

            var replaced = Sent<ReplaceStockBulkUpdateRequest>().Entity;
            Assert.Equal(new[] { active.PackId }, replaced.PackIds);
            Assert.Equal(StockId, replaced.NewStockId);
            Assert.Equal(_oldScalpel.Id, replaced.OldStockId);
            // No answer is set for the replace request, and the screen reports "No Items Updated,
            // please check".
            Assert.Equal("No Items Updated, please check", Notices.Single().Content);
        }

        [Fact]
        public void AStockItemCannotReplaceItself()
        {
            var find = (StockFindViewModel)Screen<IStockFindViewModel>("StockFindView");
            StandInServer.SetAnswer<SearchStockRequest>(new StockSearchResponse { Entities = new List<StockHeaderDTO> { _scalpel } });
            // OldStockId equals StockId, the Id of the only search result.
            Parts.Navigate("PopupRegion", "StockFindView?ActionType=ReplaceStock&OldStockId=" + StockId);
            // Here the search runs from SearchCommand instead of the quick-text question.
            find.SearchCommand.Execute(null);

            find.SelectedResult = find.Results.Single();
            find.OKCommand.Execute(null);

            // Choosing the old item itself raises a notice ending "with itself!", and no item
            // search is made.
            Assert.Contains("with itself!", (string)Notices.Single().Content);
            Assert.Empty(AllSent<SearchPackItemLookUpRequest>());
        }

        [Fact]
        public void AQuantityChangeIsSavedForTheChosenItemsOfTheStockItem()
        {
            var screen = (StockUpdateQuantityViewModel)Screen<IStockUpdateQuantityViewModel>("StockUpdateQuantityView");
            var active = new PackItemHeaderDTO { PackId = Guid.NewGuid(), IsActive = true };
            var archived = new PackItemHeaderDTO { PackId = Guid.NewGuid(), IsActive = false };
            StandInServer.SetAnswer<SearchPackItemLookUpRequest>(new PackItemSearchResponse { Entities = new List<PackItemHeaderDTO> { active, archived } });

            Parts.Navigate("PopupRegion", "StockUpdateQuantityView?id=" + StockId + "&StockCode=S1&StockName=Scalpel");

            // The quantity screen searches ECO lines.
            Assert.Equal(PackItemLineTypeEnum.ECO, Sent<SearchPackItemLookUpRequest>().EntityFilter.LineType);
            Assert.True(screen.ShowUpdateOption);
            // UpdateCommand starts disabled.
            Assert.False(screen.UpdateCommand.CanExecute(null));
            screen.UpdateSelected = false;
            // Turning off UpdateSelected and turning on UpdateInactiveOnly limits the update to
            // the inactive item. Only archived.PackId is sent, with quantity 3.
            screen.UpdateInactiveOnly = true;
            screen.Quantity = 3;
            NoNewVersion(screen.ConfirmVersioningRequest);
            screen.UpdateCommand.Execute(null);

            var update = Sent<StockQuantityBulkUpdateRequest>().Entity;
            Assert.Equal(StockId, update.StockId);
            Assert.Equal(3, update.Quantity);
            Assert.Equal(new[] { archived.PackId }, update.PackIds);
        }

        private ReplaceStockDescriptionViewModel ReplaceDescription(params StockHeaderDTO[] selected)
        {
            var screen = (ReplaceStockDescriptionViewModel)Screen<IReplaceStockDescriptionViewModel>("ReplaceStockDescriptionView");
            // The selected headers are handed over as a List in the region Context, set before
            // navigating.
            Parts.Regions.Regions["PopupRegion"].Context = selected.ToList();
            Parts.Navigate("PopupRegion", "ReplaceStockDescriptionView");
            return screen;
        }

        [Fact]
        public void ADescriptionIsReplacedInTheSelectedStockThatHoldsItOnceTheUserAgrees()
        {
            var screen = ReplaceDescription(_scalpel, _oldScalpel);
            screen.OldDescription = "handle no 3";
            screen.NewDescription = "Handle Number 3 ";

            screen.OKCommand.Execute(null);
            // "handle no 3" is found in _scalpel's "Scalpel Handle No 3" despite its capitals, but
            // not in "Scalpel Handle 3". The question's first line therefore counts 1 item without
            // it, and nothing is sent until the user agrees.
            Assert.Equal("1 stock item does not contain handle no 3 in the description", ((string)Questions.Single().Content).Split('\r', '\n')[0]);
            Assert.Empty(AllSent<ReplaceStockDescriptionRequest>());
            Questions.Single().CallbackWithConfirmation(true);

            var sent = Sent<ReplaceStockDescriptionRequest>();
            // The trailing space of "Handle Number 3 " is trimmed. Only _scalpel, the item that
            // holds the old text, is sent.
            Assert.Equal("Handle Number 3", sent.NewDescription);
            Assert.Equal(new[] { _scalpel }, sent.SelectedStocks);
        }

        [Fact]
        public void ADescriptionNoSelectedStockHoldsOrThatWouldGrowTooLongIsNotReplaced()
        {
            var screen = ReplaceDescription(_scalpel);
            screen.OldDescription = "Forceps";
            screen.NewDescription = "Clamp";
            // No selected item holds "Forceps", so the first notice is raised and nothing is sent.
            screen.OKCommand.Execute(null);

            screen.OldDescription = "Handle";
            // Replacing "Handle" (6 characters) in the 19-character "Scalpel Handle No 3" with 60
            // characters gives 19 - 6 + 60 = 73. That is over the 60-character limit, so the
            // second notice is raised.
            screen.NewDescription = new string('x', 60);
            screen.OKCommand.Execute(null);

            Assert.Equal(new[] { "None of the selected stock contain Forceps in the description", "All selected stock items will exceed the description character limit of 60 after replacement" },
                Notices.Select(n => (string)n.Content));
            Assert.Empty(AllSent<ReplaceStockDescriptionRequest>());
        }
    }
}
