/*
 * Lets a user reorder the item lines shared by a set of packs, add header or blank lines to them,
 * and then save all the packs together. The pack list arrives through an event that is subscribed
 * on navigation. Setting Packs rebuilds the displayed PackItems from the first pack's items,
 * sorted by SortOrder. A move renumbers PackItems and copies each SortOrder into every pack by
 * matching Id, while an addition appends the same item instance to every pack and to PackItems.
 * Any change to PackItems marks the view dirty, which enables Save; saving first asks for version
 * details, then sends every pack in one request and navigates back.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

#endregion

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive false lets the region drop the instance
    /// once it is navigated away from, so each visit starts from a new instance.
    /// </summary>
    [Export(typeof(IMultiplePackItemsOrderViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]

    public sealed class MultiplePackItemsOrderViewModel : NavigationAwareViewModel, IMultiplePackItemsOrderViewModel
    {
        #region Fields
        /// <summary>
        /// Becomes true through OnPackItems_Changed; it drives CanSave and decides whether OnGoBack
        /// asks before discarding.
        /// </summary>
        bool _isDirty;

        /// <summary>
        /// Index 0 is the reference pack: its items fill PackItems, and MovePackItemUpdate matches
        /// positions against it.
        /// </summary>
        private List<PackFullDTO> _packs;
        private PackItemDTO _selectedPackItem;
        /// <summary>
        /// Holds the same PackItemDTO instances as Packs[0].Items, so changing a SortOrder here
        /// also changes that pack's item.
        /// </summary>
        private ObservableCollection<PackItemDTO> _packItems;

        /// <summary>
        /// Kept in a field so InitPackItems can detach and reattach the exact same delegate while
        /// it reloads.
        /// </summary>
        NotifyCollectionChangedEventHandler _packItemChangeHandler;

        private DelegateCommand _saveCommand;
        private DelegateCommand _moveUpItemCommand;
        private DelegateCommand _moveDownItemCommand;

        private readonly DelegateCommand _addHeaderCommand;
        private readonly DelegateCommand _addBlankCommand;


        /// <summary>
        /// Raised by RaiseVersioningRequest; the view reaches it through ConfirmVersioningRequest
        /// to show the version dialog.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;

        #endregion

        /// <summary>
        /// Version details gathered by the dialog; it is recreated on each save and read by the
        /// save callback to stamp each pack.
        /// </summary>
        private PackVersionChangeDTO packVersionChange;
        #region Constructors


        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplePackItemsOrderViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public MultiplePackItemsOrderViewModel(ISettingsService settingService)
        {
            // Created here so bindings never see null; InitPackItems refills this instance instead
            // of replacing it.
            _packItems = new ObservableCollection<PackItemDTO>();
            _packItemChangeHandler = new NotifyCollectionChangedEventHandler(OnPackItems_Changed);

            _moveUpItemCommand = new DelegateCommand(MoveUpItem, CanMoveUpItem);
            _moveDownItemCommand = new DelegateCommand(MoveDownItem, CanMoveDownItem);

            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
            _saveCommand = new DelegateCommand(SaveAndClose, CanSave);
            _addHeaderCommand = new DelegateCommand(AddHeader, CanAddHeader);

            _addBlankCommand = new DelegateCommand(AddBlank, CanAddBlank);


            // These converters are shared singleton instances, so this sets the settings service
            // for every view that uses them, not only this one.
            StockTypeToBackgroundConverter.Instance.SettingsService = settingService;
            StockTypeToForegroundConverter.Instance.SettingsService = settingService;
        }

        #endregion

        #region Properties

        public ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public ICommand MoveUpItemCommand
        {
            get { return _moveUpItemCommand; }
        }

        public ICommand MoveDownItemCommand
        {
            get { return _moveDownItemCommand; }
        }

        public ICommand AddHeaderCommand
        {
            get { return _addHeaderCommand; }
        }

        public ICommand AddBlankCommand
        {
            get { return _addBlankCommand; }
        }

        /// <summary>
        /// Runs on every add, remove or insert in PackItems once loading is done; a move fires it
        /// twice (RemoveAt, then Insert), but editing a SortOrder alone does not.
        /// </summary>
        void OnPackItems_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.IsDirty = true;
            _saveCommand.RaiseCanExecuteChanged();
        }

        public string Title
        {
            get { return "Re Order Item Contents"; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dirty.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;

                    this.RaisePropertyChanged(() => this.IsDirty);
                    // Save's enabled state depends only on this flag, so it is refreshed whenever
                    // the flag flips.
                    this._saveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// AddHeader checks this again itself, so without the permission the command does nothing
        /// even if it is invoked directly.
        /// </summary>
        private bool CanAddHeader()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddPackItemHeader);
        }

        private bool CanAddBlank()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddPackItemBlank);
        }

        #endregion

        #region Command Method Delegates

        private bool CanSave()
        {
            return this.IsDirty;
        }

        /// <summary>
        /// Only a selection is required; a move at either end of the list is handled as a no-op
        /// inside the move methods.
        /// </summary>
        private bool CanMoveUpItem()
        {
            return this.SelectedPackItem != null;
        }

        private bool CanMoveDownItem()
        {
            return this.SelectedPackItem != null;
        }

        private void SaveAndClose()
        {
            // GoBack is passed as the callback, but SavePack calls it only on the not-dirty path;
            // after a confirmed save, the back navigation comes from base.OnGoBack inside
            // SavePack.
            SavePack(() => base.GoBack());
        }

        private void MoveUpItem()
        {
            if (!CanMoveUpItem())
            {
                throw new InvalidOperationException();
            }

            bool isReOrdered = false;
            var selectedItem = this.SelectedPackItem;
            int index = PackItems.IndexOf(this.SelectedPackItem);
            // Example with four items and the selection at index 2: the item is removed and
            // reinserted at 1, then renumbering gives it SortOrder 2. At index 0 nothing moves and
            // no pack is updated.
            if (index >= 0 && (index - 1) >= 0)
            {
                selectedItem = PackItems[index];
                PackItems.RemoveAt(index);
                // This value is overwritten by the renumbering loop just below.
                selectedItem.SortOrder = index - 1;
                PackItems.Insert(index - 1, selectedItem);

                // Rewrites every line's SortOrder as its position + 1, so after any move the
                // orders run 1..n with no gaps, whatever values were loaded or added.
                for (int i = 0; i < this.PackItems.Count; i++)
                {
                    this.PackItems[i].SortOrder = i + 1;
                }

                isReOrdered = true;
            }

            // Re-selects the moved item after the remove and insert; when nothing moved it is the
            // same item, and the setter ignores it.
            this.SelectedPackItem = selectedItem;
            if (isReOrdered)
            {
                // Until this runs, only PackItems and the first pack's shared instances carry the
                // new order; this copies it to the other packs.
                MovePackItemUpdate();
            }
        }

        private void MoveDownItem()
        {
            if (!CanMoveDownItem())
            {
                throw new InvalidOperationException();
            }

            bool isReOrdered = false;
            var selectedItem = this.SelectedPackItem;
            int index = this.PackItems.IndexOf(this.SelectedPackItem);
            // Mirrors MoveUpItem: the last item (index Count - 1) cannot move down and leaves
            // everything unchanged.
            if (index >= 0 && (index + 1) < this.PackItems.Count)
            {
                selectedItem = this.PackItems[index];
                this.PackItems.RemoveAt(index);
                selectedItem.SortOrder = index + 1;
                this.PackItems.Insert(index + 1, selectedItem);

                for (int i = 0; i < this.PackItems.Count; i++)
                {
                    this.PackItems[i].SortOrder = i + 1;
                }

                isReOrdered = true;
            }

            this.SelectedPackItem = selectedItem;
            if (isReOrdered)
            {
                MovePackItemUpdate();
            }
        }



        private void AddHeader()
        {
            if (!CanAddHeader())
            {
                return;
            }

            PackItemDTO packItem = new PackItemDTO();
            packItem.Id = Guid.NewGuid();
            packItem.LineType = PackItemLineTypeEnum.Header;
            // Example: existing SortOrders 1, 2, 3 give 4, and an empty list gives 0, so the new
            // line sorts after every existing one.
            packItem.SortOrder = PackItems.Count == 0 ? 0 : PackItems.Max(x => x.SortOrder) + 1;

            var packItemCapture = packItem;
            // Unsubscribing first keeps a single subscription even when the popup is opened
            // repeatedly without a publish, so one publish adds at most one header.
            EventAggregator.GetEvent<PackItemChangedEvent>().Unsubscribe(AddHeaderToPackItemList);
            EventAggregator.GetEvent<PackItemChangedEvent>().Subscribe(AddHeaderToPackItemList);
            // AddHeaderToPackItemList handles the next PackItemChangedEvent and adds whichever
            // item that event carries.
            NavigateToView("PopupRegion", "AddEditPackItemView", null, packItemCapture);
        }

        private void AddBlank()
        {
            if (!CanAddBlank())
            {
                return;
            }

            PackItemDTO packItem = new PackItemDTO();
            packItem.Id = Guid.NewGuid();
            packItem.LineType = PackItemLineTypeEnum.Blank;
            packItem.SortOrder = PackItems.Count == 0 ? 0 : PackItems.Max(x => x.SortOrder) + 1;

            var packItemCapture = packItem;
            // Blank lines need no details, so they are added at once without a popup; adding to
            // PackItems marks the view dirty.
            AddBlankToPackItemList(packItemCapture);
        }

        /// <summary>
        /// For each displayed line, finds its position j in the first pack by Id and writes its
        /// SortOrder into Items[j] of every pack, so all packs must hold their items at the same
        /// positions as the first pack. A line missing from the first pack is skipped.
        /// </summary>
        public void MovePackItemUpdate()
        {
            for (int i = 0; i < PackItems.Count; i++)
            {
                for (int j = 0; j < Packs[0].Items.Count; j++)
                {
                    if (Packs[0].Items[j].Id == PackItems[i].Id)
                    {
                        foreach (var pack in Packs)
                        {
                            pack.Items[j].SortOrder = PackItems[i].SortOrder;
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        public PackItemDTO SelectedPackItem
        {
            get { return _selectedPackItem; }
            set
            {
                if (_selectedPackItem != value)
                {
                    _selectedPackItem = value;
                    OnSelectedPackItemChanged();
                }
            }
        }

        void OnSelectedPackItemChanged()
        {
            // Refresh command states
            _moveUpItemCommand.RaiseCanExecuteChanged();
            _moveDownItemCommand.RaiseCanExecuteChanged();
            // The add commands' CanExecute checks only permissions; this refresh makes them
            // re-read those permissions on each selection change.
            _addBlankCommand.RaiseCanExecuteChanged();
            _addHeaderCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged(() => this.SelectedPackItem);

        }

        public List<PackFullDTO> Packs
        {
            get { return _packs; }
            set
            {
                if (_packs != value)
                {
                    _packs = value;
                    this.RaisePropertyChanged(() => this.Packs);
                    // The list must hold at least one pack, because InitPackItems reads _packs[0];
                    // assigning the same list again does not reload.
                    InitPackItems();
                }
            }
        }

        void InitPackItems()
        {
            // The handler is detached during the reload so that filling the list does not mark the
            // view dirty, and it is reattached afterwards.
            _packItems.CollectionChanged -= _packItemChangeHandler;
            _packItems.Clear();

            // Example: first-pack SortOrders 3, 1, 2 are displayed in the order 1, 2, 3; items of
            // the other packs are not shown.
            foreach (var item in _packs[0].Items.OrderBy(pi => pi.SortOrder).ToList())
            {
                _packItems.Add(item);
            }
            _packItems.CollectionChanged += _packItemChangeHandler;

            // Needed because the collection instance stays the same, so the PackItems setter never
            // raises this notification.
            this.RaisePropertyChanged(() => this.PackItems);
        }

        public ObservableCollection<PackItemDTO> PackItems
        {
            get { return _packItems; }
            set
            {
                if (_packItems != value)
                {
                    _packItems = value;
                    this.RaisePropertyChanged(() => this.PackItems);
                }
            }
        }
        #endregion

        private void AddBlankToPackItemList(PackItemDTO packItem)
        {
            // The same instance goes into every pack and into PackItems, so a later SortOrder
            // change reaches all of them.
            foreach (var pack in Packs)
            {
                pack.Items.Add(packItem);
            }
            PackItems.Add(packItem);
        }

        private void AddHeaderToPackItemList(PackItemDTO packItem)
        {
            // Unsubscribes on the first publish, so this handler runs once per AddHeader.
            EventAggregator.GetEvent<PackItemChangedEvent>().Unsubscribe(AddHeaderToPackItemList);
            // A cancelled popup publishes null, and no header is added.
            if (packItem == null)
            {
                return;
            }
            foreach (var pack in Packs)
            {
                pack.Items.Add(packItem);
            }
            PackItems.Add(packItem);
        }

        #region Versioning Request and Callbacks
        /// <summary>
        /// Raises the versioning request.
        /// </summary>
        /// <param name="callback">The callback.</param>
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // Cancelling the dialog (IsCancelProcess) never calls callback, so nothing is saved
            // and the view stays open. Confirming copies the entered change details and requests a
            // new version; declining saves without a new version.
            _confirmVersioningRequest.Raise(new VersionConfirmation
            {
                Title = "Version Information",
                Content = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService)
            }, confirmation =>
            {
                if (!confirmation.IsCancelProcess)
                {
                    if (confirmation.Confirmed)
                    {
                        var relatedViewModel = confirmation.Content as VersioningViewModel;
                        packVersionChange.ChangeImplementedBy = relatedViewModel.ChangeImplementedBy;
                        packVersionChange.ChangeReason = relatedViewModel.ChangeReason;
                        packVersionChange.ChangeRequestedBy = relatedViewModel.ChangeRequestedBy;
                        packVersionChange.IsNewVersionRequired = true;
                    }
                    else
                    {
                        packVersionChange.IsNewVersionRequired = false;
                    }
                    //callback should be called to resume the save operation!
                    callback(confirmation.Confirmed);
                }
            });
        }
        #endregion

        private void SavePack(Action callback)
        {
            if (!this.IsDirty)
            {
                callback();
            }

            // A new object for each save, so details from an earlier attempt are not reused.
            this.packVersionChange = new PackVersionChangeDTO();
            RaiseVersioningRequest(newVersionRequired =>
            {
                // Clearing the selection also disables the move commands.
                this.SelectedPackItem = null;
                var request = new SavePackListRequest();
                request.Entities = new List<PackFullDTO>();
                foreach (var pack in Packs)
                {
                    // packVersionChange has just been filled by the dialog callback; the
                    // newVersionRequired argument carries the same decision.
                    if (packVersionChange.IsNewVersionRequired)
                    {
                        pack.IsNewVersionRequired = true;
                        pack.ChangeImplementedBy = packVersionChange.ChangeImplementedBy;
                        pack.ChangeReason = packVersionChange.ChangeReason;
                        pack.ChangeRequestedBy = packVersionChange.ChangeRequestedBy;
                    }
                    request.Entities.Add(pack);
                }

                // Right after dispatch, a null PackFullDTO event is published and
                // base.OnGoBack(true) navigates back, which skips this class's discard prompt.
                DataService.DispatchRequest<SavePackListRequest, PackListResponse>(request);
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                base.OnGoBack(true);
            });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Each publish of a List<PackFullDTO> event replaces Packs and reloads the displayed
            // list.
            EventAggregator.GetEvent<CompositePresentationEvent<List<PackFullDTO>>>().Subscribe(GetPacksToReOrderItems);
        }

        private void GetPacksToReOrderItems(List<PackFullDTO> packs)
        {
            Packs = packs;
        }

        /// <summary>
        /// Without changes the view goes straight back; with changes the user must confirm the
        /// discard, and declining keeps the view open.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            if (!this.IsDirty)
            {
                base.OnGoBack(true);
                return;
            }

            RaiseConfirmInteractionRequest(
                "Discard Changes",
                "Do you want to discard all changes?",
                confirmed =>
                {
                    if (confirmed)
                    {
                        base.OnGoBack(true);
                    }
                });
        }

        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return this._confirmVersioningRequest; }
        }
    }
}
