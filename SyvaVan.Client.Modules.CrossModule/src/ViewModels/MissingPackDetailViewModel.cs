/*
 * Drives a Prism view that lists one pack's items beside the item action records raised against
 * them, and lets the user mark items missing, return or close records, edit records and print
 * their labels. Navigation supplies the pack id, an optional lot number and the calling function;
 * GetFullPack then fetches the pack through DataService, and GetPackItemList rebuilds both lists
 * from the response, folding matching action records into counted rows. Selecting an item clears
 * the record selection and the reverse, and each change re-evaluates the four commands. While the
 * view is active, PackItemActionReturnDTO, PackItemActionRemoveDTO and PackItemActionEditDTO
 * events are answered by reloading the whole pack.
 */
using System;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Requests.Inventory;
using System.Linq;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Modules.CrossModule.Services;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Client.Modules.CrossModule.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported through MEF under IMissingPackDetailViewModel; KeepAlive = false tells Prism to
    /// remove the view from its region once it is navigated away from.
    /// </summary>
    [Export(typeof(IMissingPackDetailViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class MissingPackDetailViewModel : EditableViewModel<PackForItemActionDTO>, IMissingPackDetailViewModel
    {
        /// <summary>
        /// Pack id read from the navigation context; every reload requests this pack again.
        /// </summary>
        private Guid _packId;

        /// <summary>
        /// Backing text for Comment, set after each load to the model's Comment3, or "none" when
        /// that is null or whitespace.
        /// </summary>
        private string _comment3;

        /// <summary>
        /// True only when the view was opened from "TouchScreenCheckList"; it disables the missing
        /// command alone, while return, edit and print stay available.
        /// </summary>
        private bool _returnOnly;

        /// <summary>
        /// Raw LotNumber navigation value; when it is not empty it overwrites the Lot of each
        /// loaded pack before that pack becomes the model.
        /// </summary>
        private string _lotNumber;

        /// <summary>
        /// Same collection instance is cleared and refilled on each reload, so bindings keep
        /// working without a PropertyChanged.
        /// </summary>
        private ObservableCollection<ItemViewModel> _packItemList;

        private ObservableCollection<RecordViewModel> _recordList;

        private DelegateCommand _missingItemCommand;

        private DelegateCommand _returnItemCommand;

        private DelegateCommand _editItemCommand;

        private DelegateCommand _printLabelCommand;

        private ItemViewModel _selectedItem;

        private RecordViewModel _selectedRecord;

        /// <summary>
        /// Raised to show the comment dialog that confirms closing a pending record; the view
        /// reaches it through MissingCommentRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _missingCommentRequest;

        /// <summary>
        /// Set by MEF property import after construction, so it is not available inside the
        /// constructor.
        /// </summary>
        [Import]
        public ICrossModulePrintService PrintService { get; set; }

        /// <summary>
        /// Each command pairs an action with a guard that reads the current selection and
        /// _returnOnly; those guards are re-queried only when OnSelectedItemOrRecordChanged raises
        /// CanExecuteChanged.
        /// </summary>
        [ImportingConstructor]
        public MissingPackDetailViewModel()
        {
            this._packItemList = new ObservableCollection<ItemViewModel>();
            this._recordList = new ObservableCollection<RecordViewModel>();
            this._missingItemCommand = new DelegateCommand(this.SetItemMissing, this.CanSetItemMissing);
            this._returnItemCommand = new DelegateCommand(this.SetItemReturned, this.CanSetItemReturn);
            this._editItemCommand = new DelegateCommand(this.EditItem, this.CanEditItem);
            this._printLabelCommand = new DelegateCommand(this.PrintLabel, this.CanPrintLabel);
            this._missingCommentRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand MissingItemCommand
        {
            get { return this._missingItemCommand; }
        }

        public ICommand ReturnItemCommand
        {
            get { return this._returnItemCommand; }
        }

        public ICommand EditItemCommand
        {
            get { return this._editItemCommand; }
        }

        public ICommand PrintLabelCommand
        {
            get { return this._printLabelCommand; }
        }

        #region VIEW PROPERTIES

        /// <summary>
        /// Read-only; GetFullPack writes _comment3 directly and then raises PropertyChanged for
        /// this property itself.
        /// </summary>
        public string Comment
        {
            get
            {
                return this._comment3;
            }
        }

        /// <summary>
        /// GetPackItemList clears and refills the existing collection rather than assigning here,
        /// so this setter only matters if the collection is replaced from outside.
        /// </summary>
        public ObservableCollection<ItemViewModel> PackItemList
        {
            get
            {
                return this._packItemList;
            }
            set
            {
                if (this._packItemList != value)
                {
                    this._packItemList = value;
                    RaisePropertyChanged(() => this.PackItemList);
                }
            }
        }

        /// <summary>
        /// Selecting an item clears SelectedRecord so that at most one of the two is set; the
        /// nested setter does not bounce back because it assigns null, and both setters re-evaluate
        /// the commands, so a switch raises CanExecuteChanged twice.
        /// </summary>
        public ItemViewModel SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                if (this._selectedItem != value)
                {
                    this._selectedItem = value;
                    RaisePropertyChanged(() => this.SelectedItem);

                    if (this._selectedItem != null)
                    {
                        this.SelectedRecord = null;
                    }

                    this.OnSelectedItemOrRecordChanged();
                }
            }
        }

        public ObservableCollection<RecordViewModel> RecordList
        {
            get
            {
                return this._recordList;
            }
            set
            {
                if (this._recordList != value)
                {
                    this._recordList = value;
                    RaisePropertyChanged(() => this.RecordList);
                }
            }
        }

        /// <summary>
        /// Mirror of SelectedItem: a non-null record clears the item selection, and assigning null
        /// leaves the item selection alone.
        /// </summary>
        public RecordViewModel SelectedRecord
        {
            get
            {
                return this._selectedRecord;
            }
            set
            {
                if (this._selectedRecord != value)
                {
                    this._selectedRecord = value;
                    RaisePropertyChanged(() => this.SelectedRecord);

                    if (this._selectedRecord != null)
                    {
                        this.SelectedItem = null;
                    }

                    this.OnSelectedItemOrRecordChanged();
                }
            }
        }
        #endregion

        #region COMMAND

        /// <summary>
        /// Needs a selected item with at least one unit still present and is refused in return-only
        /// mode; for example quantity 4 with 4 missing gives ActualQuantity 0, so the command is
        /// disabled.
        /// </summary>
        private bool CanSetItemMissing()
        {
            return SelectedItem != null && SelectedItem.ActualQuantity > 0 && !this._returnOnly;
        }

        private void SetItemMissing()
        {
            // Guard repeats CanExecute so a direct call with no valid selection throws instead of
            // navigating.
            if(!this.CanSetItemMissing())
            {
                throw new InvalidOperationException();
            }

            // Lot comes from the loaded model, which already carries the navigation LotNumber when
            // one was given.
            UriQuery query = new UriQuery
            {
                {"id", this.SelectedItem.Id.ToString()},
                {"LotNumber", this.Model.Lot.ToString()}
            };

            NavigateToView("PopupRegion", "RemoveItemView", query);
        }

        /// <summary>
        /// Return, edit and print all need only a selected record; the record's type decides later
        /// what return actually does.
        /// </summary>
        private bool CanSetItemReturn()
        {
            return this.SelectedRecord != null;
        }

        /// <summary>
        /// Pending records are closed through the confirmation dialog without leaving the view; any
        /// other record opens ReturnItemView limited to the row's Quantity.
        /// </summary>
        private void SetItemReturned()
        {
            if (!CanSetItemReturn())
            {
                throw new InvalidOperationException();
            }

            if (this.SelectedRecord.Type == RepairServiceTypeEnum.Pending)
            {
                this.SetPendingItemReturned();
                return;
            }

            // For a merged row, id is the first folded action record's id and MaxQuantity its
            // count, e.g. three identical records give MaxQuantity 3.
            UriQuery query = new UriQuery
            {
                {"id", this.SelectedRecord.Id.ToString()},
                {"MaxQuantity", this.SelectedRecord.Quantity.ToString()}
            };

            NavigateToView("PopupRegion", "ReturnItemView", query);
        }

        /// <summary>
        /// Asks for confirmation and an optional comment, then sends ClosePendingItemActionRequest
        /// for the selected record.
        /// </summary>
        private void SetPendingItemReturned()
        {
            MissingCommentChildWindowParameters commentOptions = new MissingCommentChildWindowParameters
            {
                LabelText = "Please confirm you want to close this pending action record.",
                CommentLabelText = "Comment (optional)",
                Comment = string.Empty
            };

            // The callback runs after the dialog closes, so SelectedRecord is read at confirmation
            // time, not when the dialog was raised.
            this._missingCommentRequest.Raise(new Confirmation { Title = "Close Pending Item Action record", Content = commentOptions }, c =>
            {
                if (c.Confirmed)
                {
                    // The dialog hands back its Content, so it is cast again to read the comment
                    // the user typed.
                    commentOptions = (MissingCommentChildWindowParameters)c.Content;

                    this.DataService.DispatchRequest<ClosePendingItemActionRequest, EmptyResponse>(
                        new ClosePendingItemActionRequest { Id = this.SelectedRecord.Id, Comment = commentOptions.Comment }, 
                        response =>
                    {
                        // Publishes null rather than a DTO; while the view is active
                        // OnItemReturned receives it and reloads the pack, which shows the closed
                        // record's new state.
                        EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionReturnDTO>>().Publish(null);
                    });
                }
            });
        }

        /// <summary>
        /// Label printing is available for any selected record, whatever its type.
        /// </summary>
        private bool CanPrintLabel()
        {
            return this.SelectedRecord != null;
        }

        private void PrintLabel()
        {
            if (!CanPrintLabel())
            {
                throw new InvalidOperationException();
            }

            // For a merged row this prints for the id of the first action record folded into it.
            this.PrintService.PrintItemActionLabel(this.SelectedRecord.Id);
        }

        private bool CanEditItem()
        {
            return this.SelectedRecord != null;
        }

        /// <summary>
        /// Subscribes EditResponse before opening EditItemView so the next PackItemActionEditDTO is
        /// caught; EditResponse unsubscribes itself, so each edit handles one reply.
        /// </summary>
        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            this.EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionEditDTO>>().Subscribe(this.EditResponse);

            UriQuery query = new UriQuery { { "id", this.SelectedRecord.Id.ToString() } };

            NavigateToView("PopupRegion", "EditItemView", query);
        }

        /// <summary>
        /// Patches the matching row's reason and location in place; the OnItemEdited subscription
        /// made on activation also reloads the whole pack for the same event.
        /// </summary>
        private void EditResponse(PackItemActionEditDTO entity)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionEditDTO>>().Unsubscribe(this.EditResponse);

            RecordViewModel rvm = this.RecordList.FirstOrDefault(r => r.Id == entity.Id);
            rvm.RecordReason = entity.Reason;
            rvm.Location = entity.RepairServiceLocationName;
            
        }
        #endregion

        /// <summary>
        /// Requests the pack by _packId and, in the response callback, applies the lot override,
        /// stores the model, refreshes Comment and rebuilds both lists.
        /// </summary>
        private void GetFullPack()
        {
            this.DataService.DispatchRequest<PackForItemActionRequest, PackForItemActionResponse>(new PackForItemActionRequest { EntityId = this._packId }, response =>
            {
                if (!string.IsNullOrEmpty(_lotNumber))
                {
                    // Int32.Parse throws FormatException when the LotNumber value is not an
                    // integer.
                    response.Entity.Lot = Int32.Parse(_lotNumber);
                }

                // Model has to be assigned before Comment3 is read and before GetPackItemList,
                // which walks Model.Items.
                this.Model = response.Entity;

                if (!string.IsNullOrWhiteSpace(Model.Comment3))
                {
                    _comment3 = Model.Comment3;
                }
                else
                {
                    _comment3 = "none";
                }

                RaisePropertyChanged(() => this.Comment);

                this.GetPackItemList();
            });
        }

        /// <summary>
        /// Rebuilds PackItemList with one row per pack item and RecordList with one row per group
        /// of matching action records, counting pending records per item along the way.
        /// </summary>
        private void GetPackItemList()
        {
            this.PackItemList.Clear();
            this.RecordList.Clear();

            // Items are ordered by their SortOrder and then renumbered from 1, so gaps close up;
            // sort orders 10, 20 and 40 are shown as 1, 2 and 3.
            List<PackItemDTO> items = new List<PackItemDTO>(Model.Items.OrderBy(x => x.SortOrder));
            int sortOrder = 0;
            foreach (PackItemDTO item in items)
            {
                ItemViewModel vm = new ItemViewModel(item.Id);

                vm.SortOrder = ++sortOrder;
                vm.Description = item.StockDescription;
                vm.GIAI = item.GIAI;
                vm.UniqueCode = item.StockCode;
                vm.UserCode = item.StockUserCode;
                vm.ItemType = item.StockItemTypeDescription;
                vm.SerialNumber = item.StockSerialNumber;

                // Each row is new, so MissingQuantity stays 0 when the item has no missing
                // quantity.
                if (item.MissingQuantity.HasValue)
                {
                    vm.MissingQuantity = (int) item.MissingQuantity.Value;
                }
                vm.Quantity = (int) item.Quantity;
                // Worked example: Quantity 5 with MissingQuantity 2 gives ActualQuantity 3, which
                // CanSetItemMissing needs above zero.
                vm.ActualQuantity = vm.Quantity - vm.MissingQuantity;

                this.PackItemList.Add(vm);

                // Counts every pending action record of this item one by one, whether or not it is
                // folded into an existing row.
                int pendingQuantity = 0;
                // A null or empty record list adds no rows and leaves PendingQuantity at 0.
                if (item.ItemActionRecords != null && item.ItemActionRecords.Count > 0)
                {
                    foreach (PackItemActionRecordDTO actionRecord in item.ItemActionRecords)
                    {
                        if (actionRecord.ItemActionType == RepairServiceTypeEnum.Pending)
                        {
                            pendingQuantity++;
                        }
                        bool itemIncreased = false;
                        // Scans all rows built so far, including rows from earlier items, so
                        // matching records of different pack items can land in one row.
                        foreach (RecordViewModel record in this.RecordList)
                        {
                            // && binds tighter than ||, so GIAI matches when both are null or when
                            // the item's GIAI equals the row's RecordGIAI, which turns null into
                            // empty; rows without a StockId never absorb records.
                            if ((item.GIAI == null && record.GIAI == null || item.GIAI == record.RecordGIAI)
                                && record.StockId.HasValue)
                            {
                                // A record joins a row only with the same stock id, action type,
                                // reason and location; the first such row gains one and the scan
                                // stops.
                                if (item.StockId.HasValue && record.StockId.Value == item.StockId.Value && record.Type == actionRecord.ItemActionType && record.RecordReason == actionRecord.Reason && record.Location == actionRecord.Location)
                                {
                                    itemIncreased = true;
                                    record.Quantity += 1;
                                    break;
                                }
                            }
                        }

                        // No row matched, so a new row starts at quantity 1 under this action
                        // record's id, the id that return, edit and print later use.
                        if(!itemIncreased)
                        {
                            RecordViewModel recordVm = new RecordViewModel(actionRecord.Id)
                            {
                                GIAI = item.GIAI,
                                RecordDescription = item.StockDescription,
                                StockItemType = item.StockItemTypeDescription,
                                StockSerialNumber = item.StockSerialNumber,
                                StockUniqueCode = item.StockCode,
                                StockUserCode = item.StockUserCode,
                                RecordReason = actionRecord.Reason,
                                StockId = item.StockId,
                                Type = actionRecord.ItemActionType,
                                Quantity = 1,
                                Location = actionRecord.Location,
                                RecordSentDate = actionRecord.SentDate
                            };

                            // Repair and outside-repair texts come from settings; missing, pending
                            // and unknown types get fixed text.
                            switch (actionRecord.ItemActionType)
                            {
                                case RepairServiceTypeEnum.Repair:
                                    recordVm.RecordActionText = this.SettingService.GetStringSetting(SettingEnum.REPAIR_SERVICE_DESCRIPTION);
                                    break;
                                case RepairServiceTypeEnum.OutsideRepair:
                                    recordVm.RecordActionText = this.SettingService.GetStringSetting(SettingEnum.OUTSIDEREPAIR_SERVICE_DESCRIPTION);
                                    break;
                                case RepairServiceTypeEnum.Missing:
                                    recordVm.RecordActionText = "Item Missing";
                                    break;
                                case RepairServiceTypeEnum.Pending:
                                    recordVm.RecordActionText = "Pending Action";
                                    break;
                                default:
                                    recordVm.RecordActionText = "Undefined Action";
                                    break;
                            }

                            this.RecordList.Add(recordVm);
                        }
                    }
                }
                // Assigned once after all of the item's records have been counted.
                vm.PendingQuantity = pendingQuantity;
            }
        }
        
        /// <summary>
        /// Prism DelegateCommand does not requery on its own, so every selection change raises
        /// CanExecuteChanged on all four commands.
        /// </summary>
        private void OnSelectedItemOrRecordChanged()
        {
            this._missingItemCommand.RaiseCanExecuteChanged();
            this._returnItemCommand.RaiseCanExecuteChanged();
            this._editItemCommand.RaiseCanExecuteChanged();
            this._printLabelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reads the pack id, the calling function and the lot number from navigation, decides
        /// return-only mode, sets the title and starts loading the pack.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this._packId = this.GetIdFromContext(navigationContext).Value;
            string fromFunction = this.GetValueFromContext("FromFunction");
            this._lotNumber = this.GetValueFromContext("LotNumber");

            // Only this exact value turns return-only mode on; any other or missing value turns it
            // off, since the same instance may be navigated to again.
            if (fromFunction == "TouchScreenCheckList")
            {
                this._returnOnly = true;
            }
            else
            {
                this._returnOnly = false;
            }

            this.Title = "Item Action";

            this.GetFullPack();
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Reloads on any return event, including the null published after closing a pending
        /// record.
        /// </summary>
        private void OnItemReturned(PackItemActionReturnDTO e)
        {
            GetFullPack();
        }

        /// <summary>
        /// Reloads so the item's missing and actual quantities and the new records show.
        /// </summary>
        private void OnItemRemoved(PackItemActionRemoveDTO e)
        {
            GetFullPack();
        }

        private void OnItemEdited(PackItemActionEditDTO e)
        {
            GetFullPack();
        }

        /// <summary>
        /// Keeps the session from logging out while the screen is shown and subscribes the three
        /// reload handlers; OnViewDeactivated removes the same handlers.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            
            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.PreventLogOut);
            this.EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionReturnDTO>>().Subscribe(this.OnItemReturned);

            EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionRemoveDTO>>().Subscribe(this.OnItemRemoved);

            EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionEditDTO>>().Subscribe(this.OnItemEdited);
        }

        /// <summary>
        /// Unsubscribes the reload handlers, publishes the current model as a PackForItemActionDTO
        /// and a null PackFullDTO for listening views, then allows the session to time out again.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionReturnDTO>>().Unsubscribe(this.OnItemReturned);

            EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionRemoveDTO>>().Unsubscribe(this.OnItemRemoved);

            EventAggregator.GetEvent<CompositePresentationEvent<PackItemActionEditDTO>>().Unsubscribe(this.OnItemEdited);

            EventAggregator.GetEvent<CompositePresentationEvent<PackForItemActionDTO>>().Publish(this.Model);

            this.EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);

            this.EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.AllowTimeOut);

            base.OnViewDeactivated();
        }

        /// <summary>
        /// Left empty because the model only ever comes from the server in GetFullPack.
        /// </summary>
        protected override void CreateDefaultModel()
        {
        }

        /// <summary>
        /// Nothing is saved from this screen; every change goes through popups or requests of its
        /// own.
        /// </summary>
        public override bool CanSave()
        {
            return false;
        }

        /// <summary>
        /// Save is never enabled here because CanSave returns false, so a call is treated as a
        /// misuse.
        /// </summary>
        public override void Save()
        {
            throw new InvalidOperationException("This screen shouldn't be doing this");
        }

        /// <summary>
        /// Exposed for the view to bind the interaction trigger that shows the comment dialog.
        /// </summary>
        public IInteractionRequest MissingCommentRequest
        {
            get
            {
                return this._missingCommentRequest;
            }
        }

        #region ITEM VIEWMODEL
        /// <summary>
        /// One row per pack item; every setter raises PropertyChanged only when the value really
        /// changes.
        /// </summary>
        public sealed class ItemViewModel : NotificationObject
        {
            private int sortOrder;

            private readonly Guid id;

            private string description;

            private string gIAI;

            private string uniqueCode;

            private string userCode;

            private string itemType;

            private string serialNumber;

            private int quantity;

            private int actualQuantity;

            private int missingQuantity;

            private int pendingQuantity;

            /// <summary>
            /// The item id is fixed at construction and is what SetItemMissing passes to
            /// RemoveItemView.
            /// </summary>
            public ItemViewModel(Guid Id)
            {
                this.id = Id;
            }

            public Guid Id
            {
                get
                {
                    return this.id;
                }
            }

            public int SortOrder 
            { 
                get
                {
                    return this.sortOrder;
                }
                set
                {
                    if(this.sortOrder != value)
                    {
                        this.sortOrder = value;
                        RaisePropertyChanged(() => this.SortOrder);
                    }
                }
            }

            public string Description
            {
                get
                {
                    return this.description;
                }
                set
                {
                    if (this.description != value)
                    {
                        this.description = value;
                        RaisePropertyChanged(() => this.Description);
                    }
                }
            }

            public string GIAI
            {
                get
                {
                    return this.gIAI;
                }
                set
                {
                    if (this.gIAI != value)
                    {
                        this.gIAI = value;
                        RaisePropertyChanged(() => this.GIAI);
                    }
                }
            }

            public string UniqueCode
            {
                get
                {
                    return this.uniqueCode;
                }
                set
                {
                    if (this.uniqueCode != value)
                    {
                        this.uniqueCode = value;
                        RaisePropertyChanged(() => this.UniqueCode);
                    }
                }
            }

            public string UserCode
            {
                get
                {
                    return this.userCode;
                }
                set
                {
                    if (this.userCode != value)
                    {
                        this.userCode = value;
                        RaisePropertyChanged(() => this.UserCode);
                    }
                }
            }

            public string ItemType
            {
                get
                {
                    return this.itemType;
                }
                set
                {
                    if (this.itemType != value)
                    {
                        this.itemType = value;
                        RaisePropertyChanged(() => this.ItemType);
                    }
                }
            }

            public string SerialNumber
            {
                get
                {
                    return this.serialNumber;
                }
                set
                {
                    if (this.serialNumber != value)
                    {
                        this.serialNumber = value;
                        RaisePropertyChanged(() => this.SerialNumber);
                    }
                }
            }

            public int Quantity
            {
                get
                {
                    return this.quantity;
                }
                set
                {
                    if (this.quantity != value)
                    {
                        this.quantity = value;
                        RaisePropertyChanged(() => this.Quantity);
                    }
                }
            }

            /// <summary>
            /// Set by GetPackItemList as Quantity minus MissingQuantity; it is not recomputed when
            /// either of those changes later.
            /// </summary>
            public int ActualQuantity
            {
                get
                {
                    return this.actualQuantity;
                }
                set
                {
                    if (this.actualQuantity != value)
                    {
                        this.actualQuantity = value;
                        RaisePropertyChanged(() => this.ActualQuantity);
                    }
                }
            }

            public int MissingQuantity
            {
                get
                {
                    return this.missingQuantity;
                }
                set
                {
                    if (this.missingQuantity != value)
                    {
                        this.missingQuantity = value;
                        RaisePropertyChanged(() => this.MissingQuantity);
                    }
                }
            }

            /// <summary>
            /// Number of pending action records on this item, filled after its records are scanned.
            /// </summary>
            public int PendingQuantity
            {
                get
                {
                    return this.pendingQuantity;
                }
                set
                {
                    if (this.pendingQuantity != value)
                    {
                        this.pendingQuantity = value;
                        RaisePropertyChanged(() => this.PendingQuantity);
                    }
                }
            }
        }
        #endregion

        #region RECORD VIEWMODEL
        /// <summary>
        /// One row per group of matching action records; Quantity counts how many records were
        /// folded into it.
        /// </summary>
        public sealed class RecordViewModel : NotificationObject
        {
            private Guid id;

            private string itemID;

            private string gIAI;

            private string description;

            private string actionText;

            private string reason;

            private RepairServiceTypeEnum type;

            private int quantity;

            private Guid? stockId;

            private string stockUniqueCode;

            private string stockUserCode;

            private string stockItemType;

            private string stockSerialNumber;

            private string location;

            private DateTime sentDate;

            /// <summary>
            /// Takes the id of the first action record in its group.
            /// </summary>
            public RecordViewModel(Guid Id)
            {
                this.id = Id;
            }

            public Guid Id
            {
                get
                {
                    return this.id;
                }
                set
                {
                    if (this.id != value)
                    {
                        this.id = value;
                        RaisePropertyChanged(() => this.Id);
                    }
                }
            }

            public string ItemId
            {
                get
                {
                    return this.itemID;
                }
                set
                {
                    if (this.itemID != value)
                    {
                        this.itemID = value;
                        RaisePropertyChanged(() => this.ItemId);
                    }
                }
            }

            /// <summary>
            /// Null-safe view of GIAI, which GetPackItemList compares against the item's GIAI when
            /// merging records.
            /// </summary>
            public string RecordGIAI
            {
                get
                {
                    return String.IsNullOrEmpty(this.gIAI) ? String.Empty : this.gIAI;
                }
            }

            /// <summary>
            /// Raises RecordGIAI as well, because that property is derived from the same field.
            /// </summary>
            public string GIAI
            {
                get
                {
                    return this.gIAI;
                }
                set
                {
                    if (this.gIAI != value)
                    {
                        this.gIAI = value;
                        RaisePropertyChanged(() => this.GIAI);
                        RaisePropertyChanged(() => this.RecordGIAI);
                    }
                }
            }

            /// <summary>
            /// This getter and the following Record and Stock getters turn null or empty into an
            /// empty string for display.
            /// </summary>
            public string RecordDescription
            {
                get
                {
                    return String.IsNullOrEmpty(this.description) ? string.Empty : this.description;
                }
                set
                {
                    if (this.description != value)
                    {
                        this.description = value;
                        RaisePropertyChanged(() => this.RecordDescription);
                    }
                }
            }

            public string StockUniqueCode
            {
                get
                {
                    return String.IsNullOrEmpty(this.stockUniqueCode) ? String.Empty : this.stockUniqueCode;
                }
                set
                {
                    if (this.stockUniqueCode != value)
                    {
                        this.stockUniqueCode = value;
                        RaisePropertyChanged(() => this.StockUniqueCode);
                    }
                }
            }

            public string StockUserCode
            {
                get
                {
                    return String.IsNullOrEmpty(this.stockUserCode) ? string.Empty : this.stockUserCode;
                }

                set 
                {
                    if(this.stockUserCode != value)
                    {
                        this.stockUserCode = value;
                        RaisePropertyChanged(() => this.StockUserCode);
                    }
                }
            }

            public string StockItemType
            {
                get
                {
                    return String.IsNullOrEmpty(this.stockItemType) ? string.Empty : this.stockItemType;
                }

                set
                {
                    if (this.stockItemType != value)
                    {
                        this.stockItemType = value;
                        RaisePropertyChanged(() => this.StockItemType);
                    }
                }
            }

            public string StockSerialNumber
            {
                get
                {
                    return String.IsNullOrEmpty(this.stockSerialNumber) ? string.Empty : this.stockSerialNumber;
                }

                set
                {
                    if (this.stockSerialNumber != value)
                    {
                        this.stockSerialNumber = value;
                        RaisePropertyChanged(() => this.StockSerialNumber);
                    }
                }
            }

            public string RecordActionText
            {
                get
                {
                    return String.IsNullOrEmpty(this.actionText) ? string.Empty : this.actionText;
                }
                set
                {
                    if (this.actionText != value)
                    {
                        this.actionText = value;
                        RaisePropertyChanged(() => this.RecordActionText);
                    }
                }
            }

            /// <summary>
            /// Null-safe view of Location, raised together with Location by its setter.
            /// </summary>
            public string RecordLocation
            {
                get
                {
                    return String.IsNullOrEmpty(this.location) ? string.Empty : this.location;
                }
            }

            /// <summary>
            /// Returns the raw value, which GetPackItemList compares with the action record's
            /// location when merging.
            /// </summary>
            public string Location
            {
                get
                {
                    return this.location;
                }
                set
                {
                    if (this.location != value)
                    {
                        this.location = value;
                        RaisePropertyChanged(() => this.Location);
                        RaisePropertyChanged(() => this.RecordLocation);      
                    }
                }
            }

            /// <summary>
            /// Merging compares this coalesced value against the action record's raw reason;
            /// EditResponse also writes it after an edit.
            /// </summary>
            public string RecordReason
            {
                get
                {
                    return String.IsNullOrEmpty(this.reason) ? string.Empty : this.reason;
                }
                set
                {
                    if (this.reason != value)
                    {
                        this.reason = value;
                        RaisePropertyChanged(() => this.RecordReason);
                    }
                }
            }

            public DateTime RecordSentDate
            {
                get {
                    return this.sentDate;
                }
                set 
                {
                    if(this.sentDate != value)
                    {
                        this.sentDate = value;
                        RaisePropertyChanged(() => this.RecordSentDate);
                    }
                }
            }

            public Guid? StockId
            {
                get 
                {
                    return this.stockId;
                }
                set
                {
                    if (this.stockId != value)
                    {
                        this.stockId = value;
                        RaisePropertyChanged(() => this.StockId);
                    }
                }
            }

            public RepairServiceTypeEnum Type
            {
                get
                {
                    return this.type;
                }
                set
                {
                    if (this.type != value)
                    {
                        this.type = value;
                        RaisePropertyChanged(() => this.Type);
                    }
                }
            }

            /// <summary>
            /// Starts at 1 and grows by one for each further matching record; SetItemReturned sends
            /// it as MaxQuantity.
            /// </summary>
            public int Quantity
            {
                get
                {
                    return this.quantity;
                }
                set
                {
                    if (this.quantity != value)
                    {
                        this.quantity = value;
                        RaisePropertyChanged(() => this.Quantity);
                    }
                }
            }
        }
        #endregion
    }
}
