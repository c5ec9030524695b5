/*
 * Exercises the inventory popups that act on selected items or their contents, plus the item group
 * filter and the label printing service, each through its real view model. Each test gets its
 * screen from the InventoryParts base and sets StandInServer answers. It puts any input into the
 * popup region's context or the navigation query, then drives commands and events and checks the
 * requests sent and the events published. Confirmation questions, notifications and pack change
 * events are collected from the constructor on, so a test can answer a question later or count
 * what was published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.InventoryManagement.Interactivity;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.InventoryScreens
{
    /// <summary>
    /// The popups that work on the contents or the details of the selected items, the item group
    /// filter and the tag label print.
    /// </summary>
    public sealed class ContentsAndBulkTests : InventoryParts
    {
        /// <summary>
        /// Each question is kept so that a test can answer it later by calling its
        /// CallbackWithConfirmation after the command that raised it.
        /// </summary>
        private readonly List<ShowConfirmationEventArgs> _questions = new List<ShowConfirmationEventArgs>();
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Every PackFullDTO event published is kept, including null ones, which several tests
        /// expect as the single entry.
        /// </summary>
        private readonly List<PackFullDTO> _packsChanged = new List<PackFullDTO>();

        /// <summary>
        /// These are the view model types handed to the base for the screens these tests open.
        /// </summary>
        public ContentsAndBulkTests()
            : base(typeof(PackSectionGroupFilterViewModel), typeof(PackSectionGroupAddEditViewModel), typeof(AddEditPackItemViewModel), typeof(AddStockViewModel), typeof(ReplacePackDescriptionViewModel),
                   typeof(PackItemBatchAddViewModel), typeof(FilterInventoryViewModel), typeof(StockQuickRemoveViewModel))
        {
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => _questions.Add(q));
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            Parts.Events.GetEvent<CompositePresentationEvent<PackFullDTO>>().Subscribe(p => _packsChanged.Add(p));
        }

        [Fact]
        public void TheItemGroupFilterListsTheActiveGroupsInOrderAndPublishesTheTickedOnes()
        {
            var screen = (PackSectionGroupFilterViewModel)Screen<IPackSectionGroupFilterViewModel>("PackSectionGroupFilterView");
            var hips = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Hips", SortOrder = 2 };
            var knees = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Knees", SortOrder = 1 };
            // Hips has SortOrder 2 and knees has 1, but hips is answered first. The listed order
            // knees, hips therefore shows that the screen sorts by SortOrder.
            StandInServer.SetAnswer<GetPackSectionGroupLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { hips, knees } });
            PackFilterDTO published = null;
            Parts.Events.GetEvent<CompositePresentationEvent<PackFilterDTO>>().Subscribe(f => published = f);
            // The filter in the context already holds knees, so that group opens ticked.
            Parts.Regions.Regions["PopupRegion"].Context = new PackFilterDTO { PackSectionGroups = new List<Guid> { knees.Id } };
            Parts.Navigate("PopupRegion", "PackSectionGroupFilterView");

            // The group lookup asks for active records only.
            Assert.False(Sent<GetPackSectionGroupLookupListRequest>().IncludeInactiveRecords);
            Assert.Equal(new[] { knees.Id, hips.Id }, screen.GroupList.Select(g => g.Id));
            Assert.True(screen.GroupList[0].IsSelected);

            // Ticking hips as well and pressing OK publishes both ids in list order and marks the
            // filter as changed.
            screen.GroupList[1].IsSelected = true;
            screen.OKCommand.Execute(null);

            Assert.Equal(new[] { knees.Id, hips.Id }, published.PackSectionGroups);
            Assert.True(published.HasFilterChanged);
        }

        [Fact]
        public void AssigningItemGroupsListsTheGroupsInOrderWithTheItemsOwnTicked()
        {
            var screen = (PackSectionGroupAddEditViewModel)Screen<IPackSectionGroupAddEditViewModel>("PackSectionGroupAddEditView");
            var hips = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Hips", SortOrder = 2 };
            var knees = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Knees", SortOrder = 1 };
            StandInServer.SetAnswer<GetPackSectionGroupLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { hips, knees } });
            // The item holds only hips, so in the sorted list knees, hips the ticks come out
            // false, true.
            var item = new PackSectionGroupDTO { PackId = Guid.NewGuid(), PackSectionGroups = new List<Guid> { hips.Id } };
            StandInServer.SetAnswer<GetPackSectionGroupRequest>(new PackSectionGroupResponse { Entity = item });

            // The id from the query becomes the entity id of the group request.
            Parts.Navigate("PopupRegion", "PackSectionGroupAddEditView?id=" + item.PackId);

            Assert.Equal(item.PackId, Sent<GetPackSectionGroupRequest>().EntityId);
            Assert.Equal(new[] { knees.Id, hips.Id }, screen.GroupList.Select(g => g.Id));
            Assert.Equal(new[] { false, true }, screen.GroupList.Select(g => g.IsSelected));
        }

        [Fact]
        public void SavedContentsArePublishedToTheInventoryGridOnTheEventItListensOn()
        {
            // The view model is made through WithoutItsConstructor, and only its save step is run.
            // Reflection reaches the non-public PerformSaveRequest and passes a callback that does
            // nothing.
            var contents = Parts.WithoutItsConstructor<InventoryDetailViewModel>();
            var saved = new PackFullDTO { PackId = Guid.NewGuid() };
            StandInServer.SetAnswer<SavePackRequest>(new PackResponse { Entity = saved });

            // The save (which needs a permission nobody here holds) sends the pack so.
            typeof(InventoryDetailViewModel).GetMethod("PerformSaveRequest", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(contents, new object[] { new Action<PackFullDTO>(p => { }) });

            // The pack from the save answer is published once, as the same object, on the
            // PackFullDTO event.
            Assert.Same(saved, _packsChanged.Single());
        }

        [Fact]
        public void TheItemFilterOpensOnTheGridsFilterAndPublishesItWithEmptyPickListsLeftOpen()
        {
            var screen = (FilterInventoryViewModel)Screen<IFilterInventoryViewModel>("FilterInventoryView");
            // The lookups are answered empty, apart from manufacturers, so only the manufacturer
            // list has entries to check.
            AnswerEmptyLookupLists();
            var none = new ForeignKeyItem[0];
            StandInServer.SetAnswer<GetAllSiteLocationRequest>(new SiteLocationListResponse { Entities = none });
            StandInServer.SetAnswer<GetAllProcessingSiteLocationRequest>(new SiteLocationListResponse { Entities = none });
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = none });
            StandInServer.SetAnswer<GetAllTheatreItemGroupRequest>(new TheatreItemGroupListResponse { Entities = none });
            StandInServer.SetAnswer<GetAllSupplierRequest>(new SupplierListResponse { Entities = none });
            StandInServer.SetAnswer<GetTrackingStatusAreaRequest>(new TrackingStatusAreaListResponse { Entities = new TrackingStatusAreaDTO[0] });
            var zimmer = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Zimmer" };
            var aesculap = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Aesculap" };
            // The manufacturers are answered in reverse alphabetical order, and the screen lists
            // them sorted by description.
            StandInServer.SetAnswer<GetPackManufacturerLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { zimmer, aesculap } });
            PackFilterDTO published = null;
            Parts.Events.GetEvent<CompositePresentationEvent<PackFilterDTO>>().Subscribe(f => published = f);
            // The context filter becomes the screen's filter. Its SpecialityIds is an empty list
            // and its PackDetailIds holds one id.
            Parts.Regions.Regions["PopupRegion"].Context = new PackFilterDTO { Description = "Ortho", SpecialityIds = new List<Guid>(), PackDetailIds = new List<Guid> { Guid.NewGuid() } };
            Parts.Navigate("PopupRegion", "FilterInventoryView");

            Assert.Equal("Ortho", screen.Filter.Description);
            Assert.Equal(new[] { aesculap, zimmer }, screen.PackManufacturers);

            screen.SearchCommand.Execute(null);

            Assert.Same(screen.Filter, published);
            // Both lists are published as null, PackDetailIds too even though it held an id on the
            // way in. The published object is the screen's own filter.
            Assert.Null(published.SpecialityIds);
            Assert.Null(published.PackDetailIds);
            Assert.True(published.HasFilterChanged);
        }

        [Fact]
        public void EditingAContentsHeaderLoadsTheHeadersAndTheSavedLineGoesBackToTheContents()
        {
            var screen = (AddEditPackItemViewModel)Screen<IAddEditPackItemViewModel>("AddEditPackItemView");
            var header = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Retractors", IsActive = true };
            StandInServer.SetAnswer<GetPackItemHeadersRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { header } });
            PackItemDTO changed = null;
            Parts.Events.GetEvent<PackItemChangedEvent>().Subscribe(i => changed = i);
            // A header line as context makes the screen's title "Header".
            var line = new PackItemDTO { LineType = PackItemLineTypeEnum.Header, PackItemHeaderId = header.Id, Quantity = 1, SubComponents = new List<StockSubComponentHeaderDTO>() };
            Parts.Regions.Regions["PopupRegion"].Context = line;
            Parts.Navigate("PopupRegion", "AddEditPackItemView");

            // Inactive headers are not requested.
            Assert.False(Sent<GetPackItemHeadersRequest>().IncludeInactiveRecords);
            Assert.Equal(new[] { header }, screen.PackItemHeaders);
            Assert.Equal("Header", screen.Title);

            // Saving publishes a new PackItemDTO on PackItemChangedEvent with the chosen header
            // id, not the context object itself.
            screen.Save();

            Assert.Equal(header.Id, changed.PackItemHeaderId);
            Assert.NotSame(line, changed);
        }

        [Fact]
        public void QuickAddSendsTheListedStockForEveryItemAfterTheVersionQuestion()
        {
            var screen = (AddStockViewModel)Screen<IAddStockViewModel>("AddStockView");
            var packs = new[] { Guid.NewGuid(), Guid.NewGuid() };
            // Two id keys in one query give the two pack ids, which the request later carries in
            // the same order.
            Parts.Navigate("PopupRegion", "AddStockView?id=" + packs[0] + "&id=" + packs[1]);
            // The handler declines the new-version question and calls the callback. The request
            // that follows then carries IsNewVersionRequired false.
            screen.ConfirmVersioningRequest.Raised += (s, e) =>
            {
                ((Confirmation)e.Context).Confirmed = false;
                e.Callback();
            };
            var stock = new StockHeaderDTO { Id = Guid.NewGuid(), Description = "Forceps" };

            // Save is off until stock is listed. The stock comes in through StockSelectedEvent,
            // then quantity 3 of it is added to the list.
            Assert.False(screen.SaveCommand.CanExecute(null));
            Parts.Events.GetEvent<StockSelectedEvent>().Publish(stock);
            screen.Quantity = 3;
            screen.AddToListCommand.Execute(null);
            screen.SaveCommand.Execute(null);

            var sent = Sent<AddStockToPackRequest>().Entity;
            Assert.Equal(packs, sent.PackIds);
            Assert.Equal(3, sent.StockList.Single().Quantity);
            Assert.False(sent.packVersionChange.IsNewVersionRequired);
            // The save publishes one pack change, with a null pack.
            Assert.Equal(new PackFullDTO[] { null }, _packsChanged);
        }

        [Fact]
        public void QuickRemoveKeepsTheItemsOfTheAcceptedStockWhenALaterStockIsDeclined()
        {
            var screen = (StockQuickRemoveViewModel)Screen<IStockQuickRemoveViewModel>("StockQuickRemoveView");
            var ortho = new PackStockQuickUpdateDTO { Id = Guid.NewGuid(), Description = "Ortho Tray", UniqueCode = "TRAY01" };
            var eye = new PackStockQuickUpdateDTO { Id = Guid.NewGuid(), Description = "Eye Set", UniqueCode = "TRAY02" };
            Parts.Regions.Regions["PopupRegion"].Context = new List<PackStockQuickUpdateDTO> { ortho, eye };
            Parts.Navigate("PopupRegion", "StockQuickRemoveView");
            var forceps = new StockHeaderDTO { Id = Guid.NewGuid(), Description = "Forceps" };
            var scissors = new StockHeaderDTO { Id = Guid.NewGuid(), Description = "Scissors" };

            // The forceps check answers Response true and raises no question. The later Single
            // call on _questions shows that only scissors asked one.
            StandInServer.SetAnswer<CheckStockExistsInPackRequest>(new CheckStockExistsInPackResponse { Response = true });
            Parts.Events.GetEvent<StockSelectedEvent>().Publish(forceps);
            // The scissors check answers with only the eye set in PackEntityList, which raises the
            // one question. Declining it leaves scissors off the list.
            StandInServer.SetAnswer<CheckStockExistsInPackRequest>(new CheckStockExistsInPackResponse { PackEntityList = new List<Guid> { eye.Id } });
            Parts.Events.GetEvent<StockSelectedEvent>().Publish(scissors);
            _questions.Single().CallbackWithConfirmation(false);
            screen.AddToListCommand.Execute(null);

            // Only forceps is removed, and it is removed from both selected items.
            var removed = screen.RemovedStock.Single();
            Assert.Equal(forceps.Id, removed.StockId);
            Assert.Equal(new[] { ortho.Id, eye.Id }, removed.PackIdList);
        }

        [Fact]
        public void BatchBuildingListsTheItemsContentsWithTheirBatchStatusAndTheSaveWaitsForAnOperator()
        {
            var screen = (PackItemBatchAddViewModel)Screen<IPackItemBatchAddViewModel>("PackItemBatchAddView");
            OperatorRequirements asked = null;
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => asked = r);
            // Only the implant requires a batch number, and the header line is not a stock item.
            var implant = new PackItemDTO { LineType = PackItemLineTypeEnum.StockItem, IsBatchNumberRequired = true, SubComponents = new List<StockSubComponentHeaderDTO>() };
            var forceps = new PackItemDTO { LineType = PackItemLineTypeEnum.StockItem, SubComponents = new List<StockSubComponentHeaderDTO>() };
            var header = new PackItemDTO { LineType = PackItemLineTypeEnum.Header, SubComponents = new List<StockSubComponentHeaderDTO>() };
            var pack = new PackFullDTO { PackId = Guid.NewGuid(), Items = new List<PackItemDTO> { header, implant, forceps } };
            StandInServer.SetAnswer<GetPackRequest>(new PackResponse { Entity = pack });

            Parts.Navigate("PopupRegion", "PackItemBatchAddView?id=" + pack.PackId);

            Assert.Equal(pack.PackId, Sent<GetPackRequest>().EntityId);
            // The header line is left out of PackItems. Each stock line gets a batch status from
            // IsBatchNumberRequired: BatchNumberRequiredUnchecked for the implant and Unchecked
            // for forceps.
            Assert.Equal(new[] { implant, forceps }, screen.PackItems.Select(i => i.Item));
            Assert.Equal(PackItemBatchStatusEnum.BatchNumberRequiredUnchecked, implant.BatchStatus);
            Assert.Equal(PackItemBatchStatusEnum.Unchecked, forceps.BatchStatus);

            // Save sends no SavePackRequest yet. It first publishes an operator scan request
            // needing PackBuildEdit.
            screen.SaveBuildPackCommand.Execute(null);

            Assert.Empty(StandInServer.ReceivedRequests.OfType<SavePackRequest>());
            Assert.Equal(new[] { PermissionEnum.PackBuildEdit }, asked.PermissionsRequired);
        }

        /// <summary>
        /// This is shared setup for the description tests: the packs go into the popup context as a
        /// list before the view is navigated to.
        /// </summary>
        private ReplacePackDescriptionViewModel ReplaceDescriptions(params PackReplaceDescriptionDTO[] packs)
        {
            var screen = (ReplacePackDescriptionViewModel)Screen<IReplacePackDescriptionViewModel>("ReplacePackDescriptionView");
            Parts.Regions.Regions["PopupRegion"].Context = packs.ToList();
            Parts.Navigate("PopupRegion", "ReplacePackDescriptionView");
            return screen;
        }

        [Fact]
        public void ReplacingADescriptionAsksAboutItemsWithoutItThenSendsTheOthers()
        {
            var ortho = new PackReplaceDescriptionDTO { Id = Guid.NewGuid(), Description = "Ortho Tray Major" };
            var eye = new PackReplaceDescriptionDTO { Id = Guid.NewGuid(), Description = "Eye Set" };
            var screen = ReplaceDescriptions(ortho, eye);
            // The ortho description holds "Tray" and the eye one does not. The question therefore
            // counts 1 item without it, and nothing is sent until it is confirmed.
            screen.OldDescription = "Tray";
            screen.NewDescription = "Set";

            screen.OKCommand.Execute(null);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<ReplacePackDescriptionRequest>());
            Assert.Contains("1 Item does not contain Tray", (string)_questions.Single().Content);
            _questions.Single().CallbackWithConfirmation(true);

            var sent = Sent<ReplacePackDescriptionRequest>();
            // After the yes, only ortho is sent, with the old and new text, followed by one null
            // pack change.
            Assert.Equal(new[] { ortho }, sent.SelectedPacks);
            Assert.Equal("Tray", sent.OldDescription);
            Assert.Equal("Set", sent.NewDescription);
            Assert.Equal(new PackFullDTO[] { null }, _packsChanged);
        }

        [Fact]
        public void ReplacingADescriptionNoItemHoldsIsOnlyReported()
        {
            // The single description lacks "Tray", so OK only raises a notice and sends nothing.
            var screen = ReplaceDescriptions(new PackReplaceDescriptionDTO { Description = "Eye Set" });
            screen.OldDescription = "Tray";
            screen.NewDescription = "Set";

            screen.OKCommand.Execute(null);

            Assert.Equal("None of the selected Items contain Tray in the description", _notices.Single().Content);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<ReplacePackDescriptionRequest>());
        }

        [Fact]
        public void ReplacingWithAShortDescriptionAsksFirstAndALongResultIsLeftOut()
        {
            // "Tray " plus 55 x's is 60 characters. Replacing the 4-character "Tray" with the
            // 8-character "Big Tray" gives 64, over the limit of 60, so every item is excluded and
            // only a notice follows.
            var screen = ReplaceDescriptions(new PackReplaceDescriptionDTO { Description = "Tray " + new string('x', 55) });
            screen.OldDescription = "Tray";
            screen.NewDescription = "Big Tray";
            screen.OKCommand.Execute(null);
            Assert.Equal("All Items will exceed the description character limit of 60 after replacement", _notices.Single().Content);

            // "Tr" is 2 characters, under 3, so a question comes first. It stays unanswered here,
            // so still no request is sent.
            screen.OldDescription = "Tr";
            screen.OKCommand.Execute(null);
            Assert.Contains("Find description is less than 3 characters.", (string)_questions.Single().Content);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<ReplacePackDescriptionRequest>());
        }

        [Fact]
        public void TagLabelsAreFetchedShownOnScreenWithoutATagPrinterAndRecordedInTheHistory()
        {
            // The tag label is shown in DisplayTrayTagView, whose navigation parameters carry the
            // copy count as the string "2".
            var tagView = Parts.AddView("DisplayTrayTagView");
            var packs = new[] { Guid.NewGuid() };
            StandInServer.SetAnswer<GetPackTagLabelRequest>(new PackTagLabelResponse { IsSuccess = true });

            Parts.Get<IInventoryPrintService>().DisplayTagLabels(packs, 2);

            Assert.Equal(packs, Sent<GetPackTagLabelRequest>().PackIds);
            Assert.Equal("2", tagView.NavigatedTo.Single().Parameters["NumberOfCopies"]);
            // Displaying the labels also sends a print history request for the same packs, naming
            // TAG LABEL with quantity 2.
            var history = Sent<CreatePackPrintHistoryRequest>();
            Assert.Equal(packs, history.PackIds);
            Assert.Equal("TAG LABEL", history.DocumentsPrinted);
            Assert.Equal(2, history.QuantityPrinted);
        }

        [Fact]
        public void ItemActionLabelsAreShownOnScreenOneLabelAtATimeAfterTheMainLabel()
        {
            var mainLabelView = Parts.AddView("DisplayMainLabelView");
            var actionLabelView = Parts.AddView("DisplayItemActionLabelView");
            var sharpen = new ItemActionLabelDTO();
            var oil = new ItemActionLabelDTO();
            var pack = new MainLabelDataSourceDTO { PackId = Guid.NewGuid(), ItemActionLabels = new List<ItemActionLabelDTO> { sharpen, oil } };
            StandInServer.SetAnswer<GetMainLabelDataListRequest>(new MainLabelDataListResponse { Entities = new List<MainLabelDataSourceDTO> { pack } });
            // The popup region's context is read after each step to see which label is being
            // previewed.
            var popup = Parts.Regions.Regions["PopupRegion"];

            Parts.Get<IInventoryPrintService>().MultiPrintSelect(new List<Guid> { pack.PackId }, new PrintSelectOptions { MainLabel = true, ItemActionLabels = true });
            // The main label opens first, with the pack's data as context.
            Assert.Same(pack, popup.Context);
            // Each preview publishes the event of its own data as it closes.
            Parts.Events.GetEvent<CompositePresentationEvent<MainLabelDataSourceDTO>>().Publish(null);
            // Closing the main label moves on to the first item action label, and each later close
            // moves to the next one: sharpen, then oil.
            Assert.Same(sharpen, popup.Context);
            Parts.Events.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Publish(null);
            Assert.Same(oil, popup.Context);
            Parts.Events.GetEvent<CompositePresentationEvent<ItemActionLabelDTO>>().Publish(null);

            // After the last action label closes, nothing more opens: there is one main label
            // navigation and there are two action label navigations.
            Assert.Single(mainLabelView.NavigatedTo);
            Assert.Equal(2, actionLabelView.NavigatedTo.Count);
        }
    }
}
