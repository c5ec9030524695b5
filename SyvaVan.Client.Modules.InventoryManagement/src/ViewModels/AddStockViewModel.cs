/*
 * Collects stock items and quantities for one or more packs and submits them in a single add-stock
 * request. The pack ids come from the navigation context. Stock is picked in a search popup opened
 * by StockCommand, and the pick comes back through StockSelectedEvent while the view is active.
 * AddToList then pairs the pick with the current quantity as an AddedStockViewModel entry. Saving
 * asks for confirmation if a picked stock has not been added, then shows a versioning dialog whose
 * answer is written into packVersionChange before the request is built and dispatched; after the
 * response a PackFullDTO event is published with null and the view navigates back.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Collections.ObjectModel;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Requests;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IAddStockViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AddStockViewModel : EditableViewModel<StockQuickAddDTO>, IAddStockViewModel
    {
        private DelegateCommand _stockCommand;
        private DelegateCommand _addToListCommand;
        private DelegateCommand _removeFromListCommand;
        /// <summary>
        /// Raised by RaiseVersioningRequest to show the versioning dialog; the view binds to it
        /// through ConfirmVersioningRequest.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        private StockHeaderDTO _selectedStock { get; set; }
        private int _quantity;
        /// <summary>
        /// Entries waiting to be saved. Save is only allowed while this holds at least one entry,
        /// and it is emptied when the view is deactivated.
        /// </summary>
        private ObservableCollection<AddedStockViewModel> _addedStock { get; set; }        
        private AddedStockViewModel _selectedAddedStock;
        /// <summary>
        /// Created fresh by SaveAddedStock before the versioning dialog opens. The dialog callback
        /// fills it and the same instance is then attached to the model, so it must exist before
        /// RaiseVersioningRequest runs.
        /// </summary>
        private PackVersionChangeDTO packVersionChange;
        /// <summary>
        /// Pack ids read from the navigation context in OnNavigatedToView; each save sends a copy
        /// of all of them.
        /// </summary>
        private IList<Guid> _packIDList { get; set; }

        [ImportingConstructor]
        public AddStockViewModel()
        {
            // StockCommand has no can-execute check, so the search popup can be opened at any
            // time.
            _stockCommand = new DelegateCommand(SelectStock);
            _addToListCommand = new DelegateCommand(AddToList, CanAddToList);
            _removeFromListCommand = new DelegateCommand(RemoveFromList, CanRemoveFromList);
            _addedStock = new ObservableCollection<AddedStockViewModel>();         
        }

        public ICommand StockCommand { get { return _stockCommand; } }
        public ICommand AddToListCommand { get { return _addToListCommand; } }
        public ICommand RemoveFromListCommand { get { return _removeFromListCommand; } }

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        public string StockDescription
        {
            get
            {
                if (_selectedStock != null)
                {
                    return _selectedStock.Description;
                }

                return string.Empty;
            }
        }

        public int Quantity
        {
            get
            {
                return _quantity;
            }

            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged(() => Quantity);
                    _addToListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<AddedStockViewModel> AddedStock
        {
            get
            {
                return _addedStock;
            }

            set
            {
                if (_addedStock != value)
                {
                    _addedStock = value;
                    RaisePropertyChanged(() => AddedStock);
                }
            }
        }

        public string StockLabel
        {
            get
            {
                // With an empty list the label is "Select Stock"; after one AddToList it reads
                // "Select More" and "Stock" on two lines.
                if (_addedStock != null && _addedStock.Any())
                {
                    return "Select More" + Environment.NewLine + "Stock";
                }

                return "Select Stock";
            }
        }

        public AddedStockViewModel SelectedAddedStock
        {
            get
            {
                return _selectedAddedStock;
            }
            set
            {
                if (_selectedAddedStock != value)
                {
                    _selectedAddedStock = value;
                    RaisePropertyChanged(() => SelectedAddedStock);
                    _removeFromListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #region Commands

        private void SelectStock()
        {
            UriQuery query = new UriQuery();
            // The search view receives ExcludeSubComponents as the string "True" in the query.
            query.Add("ExcludeSubComponents", true.ToString());

            NavigateToView("PopupRegion", "StockSearchResultView", query);
        }

        private void SelectedStockHandler(StockHeaderDTO selectedStock)
        {
            // A null selection is ignored, so the previous pick and its description stay in place.
            if (selectedStock != null)
            {
                _selectedStock = new StockHeaderDTO();
                _selectedStock = selectedStock;
                RaisePropertyChanged(() => StockDescription);
                _addToListCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Zero passes this check, so an entry with quantity 0 can be added. A negative quantity
        /// keeps the command disabled, as does having no stock picked.
        /// </summary>
        private bool CanAddToList()
        {
            return _selectedStock != null && _quantity >= 0;
        }

        private void AddToList()
        {
            if (!CanAddToList())
            { throw new InvalidOperationException(); }

            // The same stock can be added more than once; no check against existing entries is
            // made here.
            AddedStockViewModel addedStock = new AddedStockViewModel(_selectedStock, _quantity);
            AddedStock.Add(addedStock);

            // Clears the pick and resets the quantity to 1 for the next entry. _quantity is
            // written directly rather than through the setter, so the change notifications below
            // are raised by hand.
            _selectedStock = null;
            _quantity = 1;
            RaisePropertyChanged(() => Quantity);
            RaisePropertyChanged(() => StockDescription);
            RaisePropertyChanged(() => StockLabel);

            _addToListCommand.RaiseCanExecuteChanged();
            // Re-evaluates the base save command so that CanSave, which needs a non-empty list, is
            // checked again.
            SaveCommandCanExecuteChanged();
        }

        private bool CanRemoveFromList()
        {
            return SelectedAddedStock != null;
        }

        private void RemoveFromList()
        {
            if (!CanRemoveFromList())
            { throw new InvalidOperationException(); }

            // Remove matches entries with AddedStockViewModel.Equals, which compares only the
            // stock Id. If the same stock was added twice, the first entry with that Id is
            // removed.
            AddedStock.Remove(SelectedAddedStock);
            SaveCommandCanExecuteChanged();
        }

        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // The dialog is given an empty PackFullDTO rather than one of the target packs.
            PackFullDTO pack = new PackFullDTO();
            _confirmVersioningRequest.Raise(
                new VersionConfirmation
                {
                    Title = "Version Information",
                    Content = new VersioningViewModel(pack, SettingService, AuthorizationService, true),
                },
                (VersionConfirmation confirmation) =>
                {
                    // A cancelled dialog ends here without calling back, so nothing is saved.
                    // Confirming copies the entered change details and marks a new version as
                    // required; declining marks it as not required.
                    if (!confirmation.IsCancelProcess)
                    {
                        if (confirmation.Confirmed)
                        {
                            var confirmationContentView = confirmation.Content as VersioningViewModel;
                            packVersionChange.ChangeImplementedBy = confirmationContentView.ChangeImplementedBy;
                            packVersionChange.ChangeReason = confirmationContentView.ChangeReason;
                            packVersionChange.ChangeRequestedBy = confirmationContentView.ChangeRequestedBy;
                            packVersionChange.IsNewVersionRequired = true;
                        }
                        else
                        {
                            packVersionChange.IsNewVersionRequired = false;
                        }
                        // This runs for both confirm and decline, so saving goes ahead either way
                        // and only IsNewVersionRequired differs.
                        callback(confirmation.Confirmed);
                    }
                });
        }

        private void SaveAddedStock()
        {
            // A new instance per save, so details entered in an earlier dialog are not carried
            // over.
            packVersionChange = new PackVersionChangeDTO();
            RaiseVersioningRequest(newVersionRequired =>
            {
                // The model is rebuilt inside the callback, so each dispatched request starts from
                // an empty StockQuickAddDTO.
                CreateDefaultModel();
                Model.PackIds = _packIDList.ToList();

                Model.packVersionChange = packVersionChange;
                Model.StockList = new List<StockWithQuantityDTO>();
                // Each entry becomes a stock Id and quantity pair, in the order added. Repeated
                // entries for the same stock are sent separately.
                foreach (var stock in _addedStock)
                {
                    Model.StockList.Add(stock.StockWithQuantity());
                }

                //Pass the List of stocks to backend and save.
                DataService.DispatchRequest<AddStockToPackRequest, AddStockToPackResponse>(
                    new AddStockToPackRequest {Entity = Model},
                    response =>
                    {
                        // Publishes null rather than a pack, then navigates back; the response
                        // content is not read.
                        EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);

                        GoBack();
                    });
            });
        }
        #endregion Commands

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packIDList = GetMultipleIdsFromContext(navigationContext);

            Title = "Quick Add Item Contents";

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            Quantity = 1;
            RaisePropertyChanged(() => StockLabel);
        }

        protected override void CreateDefaultModel()
        {
            Model = new StockQuickAddDTO();     
        }

        /// <summary>
        /// Only list entries count here; a picked stock that was never added does not enable
        /// saving.
        /// </summary>
        public override bool CanSave()
        {
          return (_addedStock != null && _addedStock.Any());
        }

        public override void Save()
        {
            if (!CanSave())
            { return; }

            // A stock picked but not yet added to the list is not saved. The user must confirm,
            // and declining leaves the view as it is.
            if (_selectedStock != null)
            {
                var message = "You have selected stock that has not been added to the list";
                message += Environment.NewLine + Environment.NewLine;
                message += "Are you sure you want to Save?";

                RaiseConfirmInteractionRequest("Confirm Save", message, confirmed =>
                {
                    if (confirmed)
                    {
                        SaveAddedStock();
                    }
                });
            }
            else
            {
                SaveAddedStock();
            }
        }

        protected override void OnViewActivated()
        {
            EventAggregator.GetEvent<StockSelectedEvent>().Subscribe(SelectedStockHandler);
            base.OnViewActivated();
        }
        protected override void OnViewDeactivated()
        {
            // Unsaved entries are dropped when the view is deactivated. The unsubscribe pairs with
            // the subscribe in OnViewActivated, so selections are only handled while the view is
            // active.
            AddedStock.Clear();
            EventAggregator.GetEvent<StockSelectedEvent>().Unsubscribe(SelectedStockHandler);
            base.OnViewDeactivated();
        }

        public IInteractionRequest ConfirmVersioningRequest { get { return this._confirmVersioningRequest; } }

        /// <summary>
        /// One row in the added list: a picked stock header with a quantity, neither of which can
        /// change after construction.
        /// </summary>
        public sealed class AddedStockViewModel : NotificationObject
        {
            private readonly StockHeaderDTO _model;
            private int _quantity;

            public AddedStockViewModel(StockHeaderDTO model, int quantity)
            {
                _model = model;
                _quantity = quantity;
            }

            public string Description
            {
                get { return _model.Description; }
            }

            public int Quantity
            {
                get { return _quantity; }
            }

            public StockWithQuantityDTO StockWithQuantity()
            {
                var sq = new StockWithQuantityDTO() { Id = this._model.Id, Quantity = this._quantity };
                return sq;
            }

            /// <summary>
            /// Equality and hash code use only the stock Id, so two entries for the same stock with
            /// different quantities compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as AddedStockViewModel;

                if (other != null)
                {
                    return _model.Id.Equals(other._model.Id);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }
    }
}
