/*
 * Lets a user reorder the items of one kind of tracked equipment and save that display order. On
 * navigation the "FromFunction" value picks the equipment kind and the title, and the server's
 * display order is loaded into Model. SetDisplay builds a sorted, renumbered Items list from it
 * and watches that list for changes. The move commands shift the selected item one place, renumber
 * every item and copy the new numbers back into Model.Items. Save sends Model and clears the dirty
 * flag, and leaving with unsaved moves asks for confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    [Export(typeof(IDisplayOrderViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]

    public sealed class DisplayOrderViewModel : EditableViewModel<DisplayOrderDTO>, IDisplayOrderViewModel
    {
        /// <summary>
        /// Set when Items changes through the CollectionChanged handler and cleared after a
        /// successful save; it gates both CanSave and the discard prompt in OnGoBack.
        /// </summary>
        private bool _isDirty;
        ObservableCollection<DisplayOrderItemDTO> _items;
        DisplayOrderItemDTO _selectedItem;
        /// <summary>
        /// The multi-selection handed over by the view through SetSelectedItems; its first element
        /// becomes the item the move commands act on.
        /// </summary>
        IEnumerable<DisplayOrderItemDTO> _selectedItems;
        DelegateCommand _moveUpCommand;
        DelegateCommand _moveDownCommand;
        [ImportingConstructor]
        public DisplayOrderViewModel()
        {

            _moveUpCommand = new DelegateCommand(MoveUp, CanMoveUp);
            _moveDownCommand = new DelegateCommand(MoveDown, CanMoveDown);
            // Keeping the handler in a field gives SetDisplay one delegate instance to attach to
            // each collection it builds.
            _packItemChangeHandler = OnPackItems_Changed;
        }
        NotifyCollectionChangedEventHandler _packItemChangeHandler;
        public ICommand MoveUpCommand
        {
            get { return _moveUpCommand; }
        }
        public ICommand MoveDownCommand
        {
            get { return _moveDownCommand; }
        }
        /// <summary>
        /// Fires on the remove and insert that each move performs, so a successful move marks the
        /// view dirty and re-evaluates the save command; renumbering DisplayOrder changes item
        /// properties only and does not raise this event.
        /// </summary>
        private void OnPackItems_Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
          
            IsDirty = true;
            SaveCommandCanExecuteChanged();
        }
        public ObservableCollection<DisplayOrderItemDTO> Items
        {
            get { return _items; }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged(() => Items);
                }
            }
        }
        /// <summary>
        /// The selected item.
        /// </summary>
        public DisplayOrderItemDTO SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    OnSelectedItemChanged();
                }
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                    SaveCommandCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Both move commands depend on the selection, so their CanExecute is re-queried here;
        /// SelectedPackItems also calls this after writing the field directly.
        /// </summary>
        private void OnSelectedItemChanged()
        {
            _moveUpCommand.RaiseCanExecuteChanged();
            _moveDownCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => SelectedItem);
        }


        /// <summary>
        /// Only a selection is required; an item already at the top is handled inside MoveUp as a
        /// no-op rather than by disabling the command.
        /// </summary>
        bool CanMoveUp()
        {
            return SelectedItem != null;
        }

        void MoveUp()
        {
            if (!CanMoveUp())
                throw new InvalidOperationException();
            bool isMoved = false;
            DisplayOrderItemDTO selectedItem = SelectedItem;
            int selectedIndex = Items.IndexOf(SelectedItem);

            // Example with A(1), B(2), C(3) and C selected: the index is 2, so C is removed and
            // reinserted at 1, giving A, C, B, and the loop renumbers them 1, 2, 3. With A
            // selected the index is 0, nothing moves and MoveItemUpdate is skipped.
            if (selectedIndex >= 0 && selectedIndex - 1 >= 0)
            {
                selectedItem = Items[selectedIndex];
                Items.RemoveAt(selectedIndex);
                selectedItem.DisplayOrder = selectedIndex - 1;
                Items.Insert(selectedIndex - 1, selectedItem);
                // Renumbering from 1 after every move keeps each item's DisplayOrder equal to its
                // position plus one.
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].DisplayOrder = i + 1;
                }

                isMoved = true;
            }

            // Keeps the moved item selected; when it is already the selection, the setter's
            // equality check makes this a no-op.
            SelectedItem = selectedItem;
            if (isMoved)
            {
                MoveItemUpdate();
            }
        }

        bool CanMoveDown()
        {
            return SelectedItem != null;
        }

        void MoveDown()
        {
            if (!CanMoveDown())
                throw new InvalidOperationException();

            bool isMoved = false;
            DisplayOrderItemDTO selectedItem = SelectedItem;
            int selectedIndex = Items.IndexOf(SelectedItem);

            // This mirrors MoveUp: the last item, at index Count - 1, fails this check and stays
            // where it is.
            if (selectedIndex >= 0 && selectedIndex + 1 < Items.Count)
            {
                selectedItem = Items[selectedIndex];
                Items.RemoveAt(selectedIndex);
                selectedItem.DisplayOrder = selectedIndex+1;
                Items.Insert(selectedIndex + 1, selectedItem);
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].DisplayOrder = i + 1;
                }
                
                isMoved = true;
            }

            SelectedItem = selectedItem;
            if (isMoved)
            {
                MoveItemUpdate();
            }
        }

        /// <summary>
        /// Save sends Model, not Items, so the new order reaches the server only through this copy.
        /// Each item in Items is matched to Model.Items by Id with a nested scan. Ids absent from
        /// Model.Items are skipped, and for a duplicate id only the first match is updated.
        /// </summary>
        public void MoveItemUpdate()
        {
            for(int moveIndex=0;moveIndex<Items.Count;moveIndex++)
            {
                for(int index=0;index<Model.Items.Count;index++)
                {
                    if(Model.Items[index].Id == Items[moveIndex].Id)
                    {
                        Model.Items[index].DisplayOrder = Items[moveIndex].DisplayOrder;
                        break;
                    }
                }
            }
        }

        private void SetDisplay()
        {
            if (Model == null)
                return;

            // Items are sorted by their stored DisplayOrder and then renumbered densely from 1:
            // stored values 5, 2, 9 become 1, 2, 3 in that order. Ties keep their Model order
            // because OrderBy is stable.
            Items = new ObservableCollection<DisplayOrderItemDTO>(Model.Items.OrderBy(x => x.DisplayOrder));
            var i = 1;
            foreach (var item in Items)
            {
                
                    item.DisplayOrder = i;
                    i++;
               
            }
            RaisePropertyChanged(() => Items);
            // The handler is attached only after the collection is built and renumbered, so
            // loading never marks the view dirty.
            _items.CollectionChanged += _packItemChangeHandler;
        }
        public void SetSelectedItems(IEnumerable selection)
        {
            // Cast throws InvalidCastException when the selection holds anything other than
            // DisplayOrderItemDTO.
            SelectedPackItems = selection.Cast<DisplayOrderItemDTO>();
        }
        public IEnumerable<DisplayOrderItemDTO> SelectedPackItems
        {
            get
            {
                return _selectedItems ?? Enumerable.Empty<DisplayOrderItemDTO>();
            }
            set
            {
                if (_selectedItems != value)
                {
                    _selectedItems = value;
                    // The field is written directly instead of through SelectedItem, so
                    // OnSelectedItemChanged is called below to raise the notifications.
                    if (_selectedItems.Any())
                    {
                        _selectedItem = _selectedItems.FirstOrDefault();
                    }
                    else
                    {
                        _selectedItem = null;
                    }
                    OnSelectedItemChanged();
                }
            }
        }
        private void GetDisplayOrder(TrackedEntityTypeEnum function)
        {
            // The response arrives through the callback, which replaces Model and rebuilds the
            // list; until then Items keeps whatever it held before.
            DataService.DispatchRequest<GetDisplayOrderRequest, DisplayOrderResponse>(new GetDisplayOrderRequest
            {
                FunctionType = function
            },
                response =>
                {
                    Model = response.DisplayOrder;
                    SetDisplay();
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Enum.Parse throws when "FromFunction" is not a member name of TrackedEntityTypeEnum.
            // A member not listed below leaves the title unset and loads nothing.
            var functionType = (TrackedEntityTypeEnum)Enum.Parse(typeof(TrackedEntityTypeEnum), GetValueFromContext("FromFunction"));
            switch (functionType)
            {
                case TrackedEntityTypeEnum.Autoclave:
                    Title = "Autoclave Display Order";
                    GetDisplayOrder(TrackedEntityTypeEnum.Autoclave);
                    break;

                case TrackedEntityTypeEnum.AutoclaveTrolley:
                    Title = "Autoclave Trolley Display Order";
                    GetDisplayOrder(TrackedEntityTypeEnum.AutoclaveTrolley);
                    break;
                case TrackedEntityTypeEnum.StorageCabinet:
                    Title = "Storage Cabinet Display Order";
                    GetDisplayOrder(TrackedEntityTypeEnum.StorageCabinet);
                    break;
                case TrackedEntityTypeEnum.Washer:
                    Title = "Washer Display Order";
                    GetDisplayOrder(TrackedEntityTypeEnum.Washer);
                    break;
                case TrackedEntityTypeEnum.WasherCart:
                    Title = "Washer Cart Display Order";
                    GetDisplayOrder(TrackedEntityTypeEnum.WasherCart);
                    break;
            }
            base.OnNavigatedToView(navigationContext, callback);
        }

        public override bool CanSave()
        {
            // Both conditions must hold: an unchanged order or a missing DisplayOrderAddEdit
            // permission disables saving.
            return IsDirty && AuthorizationService.HasPermission(PermissionEnum.DisplayOrderAddEdit);
        }

        public override void Save()
        {
            DataService.DispatchRequest<SaveDisplayOrderRequest, EmptyResponse>(new SaveDisplayOrderRequest
            {
                DisplayOrder = this.Model
            }, response =>
            {
                // IsDirty is cleared before GoBack, so OnGoBack navigates away without the discard
                // prompt.
                IsDirty = false;
                GoBack();
            });
        }


        protected override void OnGoBack(bool canContinue)
        {
            // With unsaved moves the user must confirm; declining leaves the view open with its
            // changes intact.
            if (IsDirty)
            {
                this.RaiseConfirmInteractionRequest("Discard Changes", "Do you want to discard all changes?", confirmed =>
                {
                    if (confirmed)
                    {
                        base.OnGoBack(true);
                    }
                });
            }
            else
            {
                base.OnGoBack(true);
            }
        }

        protected override void CreateDefaultModel()
        {
            Model = new DisplayOrderDTO();
        }
    }
}
