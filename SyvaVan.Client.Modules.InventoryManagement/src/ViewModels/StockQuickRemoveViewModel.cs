/*
 * Lets the user build a list of stock items to take out of a set of packs, each with a quantity or
 * "remove all", and sends that list as one quick-remove request. The packs come in through the
 * popup region's context when the view is navigated to. While the view is active, a stock picked
 * in the search popup arrives through StockSelectedEvent and is checked against those packs on the
 * server. AddToList then turns the current selection into a fixed RemovedStockViewModel row. Save
 * can ask for confirmation, always opens a versioning dialog, and builds the request and report
 * rows from the list. When the server responds, it navigates back, opens a report and tells pack
 * screens to refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IStockQuickRemoveViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockQuickRemoveViewModel : EditableViewModel<StockQuickRemoveDTO>, IStockQuickRemoveViewModel
    {
        #region Backing Fields

        /// <summary>
        /// Opens the stock search popup; it has no CanExecute, so it is always enabled.
        /// </summary>
        private DelegateCommand _stockCommand;
        /// <summary>
        /// Enabled by CanAddToList, so the Quantity, IsRemoveAll and selection changes must each
        /// call RaiseCanExecuteChanged on it.
        /// </summary>
        private DelegateCommand _addToListCommand;
        /// <summary>
        /// Enabled only while a row in RemovedStock is selected, which the SelectedRemovedStock
        /// setter signals.
        /// </summary>
        private DelegateCommand _removeFromListCommand;
        /// <summary>
        /// Exposed through ConfirmVersioningRequest so the view can show the versioning dialog;
        /// RaiseVersioningRequest is the only place that raises it.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        /// <summary>
        /// Created new at the start of each save, filled in by the versioning dialog callback, then
        /// attached to the model that is sent.
        /// </summary>
        private PackVersionChangeDTO packVersionChange;

        /// <summary>
        /// Stock accepted by SelectedStockValidator but not yet added to the list; null means
        /// nothing is pending, which disables AddToList and skips the pending-stock question in
        /// Save.
        /// </summary>
        private StockHeaderDTO _selectedStock { get; set; }
        /// <summary>
        /// Packs this screen works on, taken from the popup region's context; both the validator
        /// and the report rows look up packs here by Id.
        /// </summary>
        private IList<PackStockQuickUpdateDTO> _packList { get; set; }
    
        private int _quantity;
        private bool _isRemoveAll;

        /// <summary>
        /// Ids of the packs the pending stock will be removed from; AddToList passes this same list
        /// into the new row and then clears the field.
        /// </summary>
        private List<Guid> _selectedPackList { get; set; }

        /// <summary>
        /// Collects one report row for each pair of stock and pack during a save; InitViewData
        /// resets it.
        /// </summary>
        private ReportStockMultiLinksDTO _reportLinksDTO { get; set; }

        # endregion

        #region Properties

        /// <summary>
        /// Filled in by MEF after construction, so it is not yet set inside the constructor.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// MEF creates the view model through this parameterless constructor; the commands and the
        /// list exist before any binding or event can reach them.
        /// </summary>
        [ImportingConstructor]
        public StockQuickRemoveViewModel()
        {
            _stockCommand = new DelegateCommand(SelectStock);
            _addToListCommand = new DelegateCommand(AddToList, CanAddToList);
            _removeFromListCommand = new DelegateCommand(RemoveFromList, CanRemoveFromList);
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
            // Created here so the duplicate check in SelectedStockValidator never reads a null
            // collection.
            _removedStock = new ObservableCollection<RemovedStockViewModel>();
        }

        #endregion // Constructors

        #region Stock Command

        public ICommand StockCommand
        {
            get
            {
                return _stockCommand;
            }
        }

        #endregion // Stock Command

        #region Add To List Command

        public ICommand AddToListCommand
        {
            get { return _addToListCommand; }
        }

        #endregion // Add To List Command

        #region Remove From List Command

        public ICommand RemoveFromListCommand
        {
            get { return _removeFromListCommand; }
        }

        #endregion // Remove From List Command

        #region Stock Property

        /// <summary>
        /// Empty when nothing is pending; AddToList and the validator raise change notification for
        /// it because it is computed.
        /// </summary>
        public string StockDescription
        {
            get
            {
                return _selectedStock != null ? _selectedStock.Description : string.Empty;
            }
        }

        #endregion // Stock Property

        #region Quantity Property

        /// <summary>
        /// The setter raises AddToList's CanExecute because CanAddToList reads _quantity.
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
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

        #endregion // Quantity Property

        #region Is Remove All Property

        /// <summary>
        /// When true, the row's quantity is ignored and StockWithQuantity sends int.MaxValue
        /// instead.
        /// </summary>
        public bool IsRemoveAll
        {
            get { return _isRemoveAll; }
            set
            {
                if (_isRemoveAll != value)
                {
                    _isRemoveAll = value;
                    RaisePropertyChanged(() => IsRemoveAll);
                    _addToListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion // Is Remove All Property

        #region Removed Stock Property

        private ObservableCollection<RemovedStockViewModel> _removedStock { get; set; }
        public ObservableCollection<RemovedStockViewModel> RemovedStock
        {
            get { return _removedStock; }
            set
            {
                if (_removedStock != value)
                {
                    _removedStock = value;
                    RaisePropertyChanged(() => RemovedStock);
                }
            }
        }

        #endregion // Removed Stock Property

        #region Stock Label Property

        /// <summary>
        /// Computed from the list, so AddToList and RemoveFromList must raise its change after they
        /// change RemovedStock.
        /// </summary>
        public string StockLabel
        {
            get
            {
                return (_removedStock != null && _removedStock.Any()) ? "Select More" + Environment.NewLine + "Stock" : "Select Stock";
            }
        }

        #endregion // Stock Label Property

        #region Selected Removed Stock Property

        private RemovedStockViewModel _selectedRemovedStock;
        public RemovedStockViewModel SelectedRemovedStock
        {
            get { return _selectedRemovedStock; }
            set
            {
                if (_selectedRemovedStock != value)
                {
                    _selectedRemovedStock = value;
                    RaisePropertyChanged(() => SelectedRemovedStock);
                    _removeFromListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion  // Selected Removed Stock Property

        #region Method: SelectStock

        /// <summary>
        /// The chosen stock does not come back from this call; it arrives later through
        /// StockSelectedEvent and is handled by SelectedStockValidator.
        /// </summary>
        private void SelectStock()
        {
            // Passes the query value "True" as text under ExcludeSubComponents; no model object is
            // handed to the popup.
            NavigateToView(
                "PopupRegion",
                "StockSearchResultView",
                new UriQuery { { "ExcludeSubComponents", true.ToString() } },
                null);
        }

        #endregion // Method: SelectStock

        #region Method: SelectStockValidator

        /// <summary>
        /// Accepts a picked stock as the pending selection only if it is not already in the list
        /// and at least one pack contains it, checked by the server. If _packList is empty, nothing
        /// is selected. Results come back in the asynchronous response callback, so _selectedStock
        /// may change well after the event.
        /// </summary>
        private void SelectedStockValidator(StockHeaderDTO stockToRemove)
        {
           if (stockToRemove != null)
           {
               //Checks whether the selected stock has already been added to the list
               var stock = _removedStock.FirstOrDefault(x => x.StockId == stockToRemove.Id);

               // Rows are matched by stock Id, so the same stock can appear only once in the list.
               if (stock != null)
               {
                   RaiseNotificationRequest("Stock already added to list", string.Format("{0} has already been added to the list", stockToRemove.Description));
                   return;
               }

               //Check if there are items and check whether the selected pivotal stock exists in the items selected
               if (_packList.Count > 0)
               {
                  // Sends every pack Id together with the picked stock's Id; the response's
                  // PackEntityList is read below as the ids of packs that lack the stock.
                  DataService.DispatchRequest<CheckStockExistsInPackRequest, CheckStockExistsInPackResponse>(
                    new CheckStockExistsInPackRequest
                    { 
                        PackEntityList = _packList.Select(x => x.Id).ToList(),
                        EntityToReplaceId = stockToRemove.Id
                    }, response =>
                     {
                     // When the response flag is true, every pack in _packList becomes the
                     // selection, with no per-pack filtering.
                     if (response.Response) //If select one item contains the stock
                     {
                         _selectedStock = new StockHeaderDTO();
                         _selectedStock = stockToRemove;
                         _selectedPackList = new List<Guid>();
                         _selectedPackList = _packList.Select(x => x.Id).ToList();
                         RaisePropertyChanged(() => StockDescription);
                         _addToListCommand.RaiseCanExecuteChanged();
                     }
                     else
                     {
                         int packListCount = _packList.Count;
                         int responseListCount = response.PackEntityList.Count;
                         // Example: 5 packs and 5 ids in the response means no pack has the stock,
                         // so only a notice is shown and nothing is selected.
                         if (packListCount == responseListCount)
                         {
                             //None of the items contain the selected Stock
                             RaiseNotificationRequest("Stock not in Item(s)", string.Format("None of the selected Items contain {0}", stockToRemove.Description));
                         }
                         else
                         {
                             // The valid packs are collected here and only become _selectedPackList
                             // if the user accepts; on decline both _selectedStock and
                             // _selectedPackList stay as they were.
                             var validPackList = new List<Guid>();
                             // Builds the confirmation text: a header, up to 20 pack lines, an
                             // optional note about the limit, and the count of valid packs.
                             StringBuilder builder = new StringBuilder();
                             builder.Append("Tray Set(s) ");

                             // Counts every pack that lacks the stock, but only the first
                             // invalidPacksToShow of them are written into the message.
                             int invalidPackCount = 0;
                             int invalidPacksToShow = 20;

                             foreach (var pack in _packList)
                             {
                                 // FirstOrDefault on Guid gives Guid.Empty when the pack is not in
                                 // the response, so a pack that is not listed counts as valid.
                                 var invalidPack = response.PackEntityList.Where(x => x == pack.Id).FirstOrDefault();
                                 if (invalidPack != Guid.Empty)
                                 {
                                     if (invalidPackCount<invalidPacksToShow)
                                     {
                                     builder.Append(Environment.NewLine);
                                     builder.Append(pack.UniqueCode + " - " + pack.Description);
                                     }
                                     invalidPackCount++;
                                 }
                                 else
                                 {
                                     // Packs not named in the response make up the selection if
                                     // the user confirms.
                                     validPackList.Add(pack.Id);
                                 }
                             }
                             // Example: 25 packs lack the stock, so 20 are listed, the count
                             // reaches 25, and this note reports responseListCount as the total.
                             if (invalidPackCount >= invalidPacksToShow)
                             {
                                 builder.Append(Environment.NewLine);
                                 builder.Append(Environment.NewLine);
                                 builder.Append("*******Only listing the first 20 items.  " + responseListCount.ToString() + " did not contain the selected stock *******");
                             }
                             builder.Append(Environment.NewLine);
                             builder.Append(Environment.NewLine);
                             builder.Append("Do not contain " + stockToRemove.Description + " (" + stockToRemove.UniqueCode + ")");
                             builder.Append(Environment.NewLine);
                             builder.Append(Environment.NewLine);
                             // Example: 8 packs with 3 listed in the response gives "5 valid
                             // Items".
                             builder.Append("Please add to the list if you want to remove or reduce the content on the " + (packListCount-responseListCount).ToString() + " valid Items?");
                             builder.Append(Environment.NewLine);
                             //Display tray set with warning -> asking the user if they want to add it to the list even though it pops up with a warning message
                             RaiseConfirmInteractionRequest("Remove", builder.ToString(),  confirmRemove =>
                                 {
                                     // On decline nothing changes, so any earlier pending stock
                                     // and pack list stay as they were.
                                     if (confirmRemove)
                                     {
                                         _selectedStock = new StockHeaderDTO();
                                         _selectedStock = stockToRemove;
                                         _selectedPackList = validPackList;
                                         RaisePropertyChanged(() => StockDescription);
                                         _addToListCommand.RaiseCanExecuteChanged();
                                     }
                                 });
                         }
                     }
                 });

               }
           }
        }
        #endregion // Method: SelectStockValidator

        #region Method: AddToList
        
        /// <summary>
        /// Needs a pending stock and either a quantity of zero or more or the remove-all flag; a
        /// negative quantity is allowed only with remove-all.
        /// </summary>
        private bool CanAddToList()
        {
            return _selectedStock != null && (_quantity >= 0 || _isRemoveAll);
        }

        /// <summary>
        /// Snapshots the pending selection into a fixed row, then clears it and puts Quantity back
        /// to 1 and IsRemoveAll back to false through their setters, so their notifications and
        /// command updates also fire.
        /// </summary>
        private void AddToList()
        {
            // Guards against calls made directly rather than through the command.
            if (!CanAddToList()) throw new InvalidOperationException();

            // The row keeps the same _selectedPackList instance; the field is only set to null
            // afterwards, not cleared, so the row's list is not affected.
            RemovedStockViewModel viewModel = new RemovedStockViewModel(_selectedStock, _quantity, _isRemoveAll, _selectedPackList);
            RemovedStock.Add(viewModel);

            _selectedStock = null;
            _selectedPackList = null;
            Quantity = 1;
            IsRemoveAll = false;

            RaisePropertyChanged(() => StockDescription);
            RaisePropertyChanged(() => StockLabel);

            _addToListCommand.RaiseCanExecuteChanged();
            // The list changed, so the save command's state, which depends on CanSave, must be
            // refreshed.
            SaveCommandCanExecuteChanged();
        }

        #endregion // Method: AddToList

        #region Method: RemoveFromList
        
        private bool CanRemoveFromList()
        {
            return SelectedRemovedStock != null;
        }

        /// <summary>
        /// Removing the 'stock' from the 'list' section
        /// </summary>
        private void RemoveFromList()
        {
            // Guards against calls made directly rather than through the command.
            if (!CanRemoveFromList()) throw new InvalidOperationException();

            // Remove uses RemovedStockViewModel.Equals, so it removes the first row with the same
            // stock Id.
            RemovedStock.Remove(SelectedRemovedStock);

            RaisePropertyChanged(() => StockLabel);
            SaveCommandCanExecuteChanged();
        }

        #endregion // Method: RemoveFromList

        #region Versioning

        // Sets dto consumed in versioning
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // The dialog's content is a VersioningViewModel built over an empty PackFullDTO; its
            // answers are copied into packVersionChange, which must already exist.
            _confirmVersioningRequest.Raise(new VersionConfirmation { Title = "Version Information",
                Content = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService, true) },
                confirmation =>
                {
                    //If they have cancelled, skip this chunk, DO NOT UPDATE
                    if (confirmation.IsCancelProcess == false)
                    {
                        // Confirmed copies who made, why and who asked for the change and requests
                        // a new version; declined only marks that no new version is needed.
                        if (confirmation.Confirmed)
                        {
                            var notification = confirmation.Content as VersioningViewModel;
                            packVersionChange.ChangeImplementedBy = notification.ChangeImplementedBy;
                            packVersionChange.ChangeReason = notification.ChangeReason;
                            packVersionChange.ChangeRequestedBy = notification.ChangeRequestedBy;
                            packVersionChange.IsNewVersionRequired = true;

                        }
                        else
                        {
                            packVersionChange.IsNewVersionRequired = false;
                        }
                        // Runs for both confirm and decline, so the save goes ahead either way;
                        // only a cancelled dialog stops it.
                        callback.Invoke(confirmation.Confirmed);
                    }
                });
        }

        /// <summary>
        /// Bound by the view so it can show the versioning dialog when it is raised.
        /// </summary>
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        #endregion // Versioning

        #region Method: SaveRemovedStock
        
        /// <summary>
        /// Runs in this order: versioning dialog, then building the model and report rows, then the
        /// server request, then navigation and the report. Everything after the dialog is inside
        /// its callback.
        /// </summary>
        private void SaveRemovedStock()
        {
            // Create your versioned dto
            packVersionChange = new PackVersionChangeDTO();

            // The flag the callback receives is not read here; the choice travels to the server in
            // packVersionChange.IsNewVersionRequired.
            RaiseVersioningRequest(newVersionRequired =>
            {
                // A fresh model on each save, so data from an earlier attempt is not sent again.
                CreateDefaultModel();
                Model.PackIds = new List<Guid>();
                Model.packVersionChange = packVersionChange;
                Model.StockList = new List<StockWithQuantityDTO>();

                foreach (RemovedStockViewModel removeStock in _removedStock)
                {
                    // One stock entry per row, with remove-all sent as int.MaxValue.
                    Model.StockList.Add(removeStock.StockWithQuantity());
                    //Need to set the INDIVIDUAL PACKS
                    foreach (var pack in removeStock.PackIdList)
                    {
                        // PackIds holds each pack only once, even when several rows name the same
                        // pack.
                        if (!Model.PackIds.Contains(pack))
                        {
                            Model.PackIds.Add(pack);
                        }
                        // Pack ids in a row were taken from _packList by the validator, so First
                        // finds them as long as _packList has not been replaced since.
                        var packDTO = _packList.First(x => x.Id == pack);

                        var reportPackStockDTO = new StockWithPacksDTO()
                        {
                            Id = removeStock.StockId,
                            StockItemType = removeStock.ItemType,
                            StockDescription = removeStock.Description,
                            StockUniqueCode = removeStock.UniqueCode,
                            StockUserCode = removeStock.UserCode,
                            PackId = packDTO.Id,
                            PackDescription = packDTO.Description,
                            PackItemType = packDTO.PackItemType,
                            PackSpeciality = packDTO.Speciality,
                            PackGIAI = packDTO.GIAI,
                            PackUniqueCode = packDTO.UniqueCode,
                            PackUserCode = packDTO.UserCode
                        };
                        // One report row for each pair of stock and pack, so a stock in three
                        // packs adds three rows.
                        _reportLinksDTO.OldStockWithPacks.Add(reportPackStockDTO);
                    }
                }

                // The follow-up steps run only in the response callback, after the server has
                // answered.
                DataService.DispatchRequest<StockQuickRemoveRequest, StockQuickRemoveResponse>(
                    new StockQuickRemoveRequest
                    {
                        Entity = Model
                    },
                    response =>
                    {
                        //Navigate back to view
                        GoBack();
                        //Generate the view
                        GenerateStockLinksReport();
                        //Trigger pack details screen to refresh
                        EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                    });
            });
        }

        #endregion // Method: SaveRemovedStock

        #region Method: GenerateStockLinksReport

        private void GenerateStockLinksReport()
        {
            // Passes the collected rows to the report view as its navigation parameter.
            var viewModel = new ReportStockMultiLinksDTO()
            {
                OldStockWithPacks = _reportLinksDTO.OldStockWithPacks
            };
            NavigateToView(
                "PopupRegion",
                "StockMultiLinksReportView",
                null,
                viewModel);
        }

        #endregion // Method: GenerateStockLinksReport

        #region Overrides of ViewModelBase

        /// <summary>
        /// Reads the pack list from the PopupRegion context before the base navigation logic runs;
        /// the `as` cast gives null if the context holds another type.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _packList = RegionManager.Regions["PopupRegion"].Context as IList<PackStockQuickUpdateDTO>;

            Title = "Quick Remove Stock Item Contents";

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Clears the pending selection, starts an empty report collection and sets the quantity
        /// inputs to their defaults.
        /// </summary>
        protected override void InitViewData()
        {
            _selectedStock = null;
            _selectedPackList = null;

            _reportLinksDTO = new ReportStockMultiLinksDTO();
            _reportLinksDTO.OldStockWithPacks = new List<StockWithPacksDTO>();

            Quantity = 1;
            IsRemoveAll = false;
        }

        /// <summary>
        /// Used by SaveRemovedStock to start each request from an empty model.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new StockQuickRemoveDTO();
        }

        /// <summary>
        /// Save is possible only when the list has at least one row; a pending stock that has not
        /// been added does not count.
        /// </summary>
        public override bool CanSave()
        {
            return _removedStock != null && _removedStock.Any();
        }

        /// <summary>
        /// A pending stock is not part of the list and would not be saved, so the user is asked
        /// first; saving goes ahead only if they confirm.
        /// </summary>
        public override void Save()
        {
            if (!CanSave()) return;

            if (_selectedStock != null)
            {
                string messageText = "You have selected stock that has not been added to the list";
                messageText += Environment.NewLine + Environment.NewLine;
                messageText += "Are you sure you want to Save?";

                RaiseConfirmInteractionRequest("Confirm Save", messageText, confirmed =>
                {
                    if (confirmed)
                    {
                        SaveRemovedStock();
                    }
                });
            }
            else
            {
                SaveRemovedStock();
            }
        }

        /// <summary>
        /// The subscription is paired with the Unsubscribe in OnViewDeactivated, so picked stock is
        /// handled only while this view is active.
        /// </summary>
        protected override void OnViewActivated()
        {
            EventAggregator.GetEvent<StockSelectedEvent>().Subscribe(SelectedStockValidator);

            base.OnViewActivated();
        }

        /// <summary>
        /// Emptying the list means a view that becomes active again starts with no rows; the
        /// pending stock and quantity fields are reset elsewhere.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            RemovedStock.Clear();
            EventAggregator.GetEvent<StockSelectedEvent>().Unsubscribe(SelectedStockValidator);

            base.OnViewDeactivated();
        }

        #endregion // Overrides of ViewModelBase

        /// <summary>
        /// Fixed row for one stock to remove: the stock header, quantity, remove-all flag and the
        /// pack ids it applies to, with no setters. Equality and hash use the stock Id only.
        /// </summary>
        public sealed class RemovedStockViewModel : NotificationObject
        {
            #region Backing Fields

            private readonly StockHeaderDTO _model;
            private readonly List<Guid> _packList;
            private int _quantity;
            private bool _isRemoveAll;

            #endregion // Backing Fields

            #region Constructor

            /// <summary>
            /// Stores the pack list as passed in, without copying it.
            /// </summary>
            public RemovedStockViewModel(StockHeaderDTO model, int quantity, bool isRemoveAll, List<Guid> packList)
            {
                _model = model;
                _quantity = quantity;
                _isRemoveAll = isRemoveAll;
                _packList = packList; 
            }

            #endregion // Constructor

            #region Description Property

            public string Description
            {
                get { return _model.Description; }
            }

            #endregion // Description Property

            #region Quantity Property

            public int Quantity
            {
                get { return _quantity; }
            }

            #endregion // Quantity Property

            #region Is Remove All Property

            public bool IsRemoveAll
            {
                get { return _isRemoveAll; }
            }

            #endregion // Is Remove All Property

            #region StockId Property

            public Guid StockId
            {
                get { return _model.Id; }
            }

            #endregion StockId Property

            #region Stock Item Type Property

            public string ItemType
            {
                get { return _model.ItemType; }
            }

            #endregion

            #region Stock Unique Code Property

            public string UniqueCode
            {
                get { return _model.UniqueCode; }
            }

            #endregion

            #region Stock User Code Property

            public string UserCode
            {
                get { return _model.UserCode; }
            }

            #endregion

            #region Pack Id Property

            public List<Guid> PackIdList
            {
                get { return _packList; }
            }

            #endregion PackId Property

            #region Qty To Remove Property

            /// <summary>
            /// Display text: "All" when remove-all is set, otherwise the number, for example "3".
            /// </summary>
            public string QtyToRemove
            {
                get
                {
                    if (_isRemoveAll) return "All";
                    else return _quantity.ToString();
                }
            }

            #endregion Qty To Remove Property

            #region Stock With Quantity Method

            /// <summary>
            /// Uses int.MaxValue in place of a count for remove-all; for example a row with
            /// quantity 2 and remove-all set sends int.MaxValue.
            /// </summary>
            public StockWithQuantityDTO StockWithQuantity()
            {
                return new StockWithQuantityDTO
                {
                    Id = _model.Id,
                    Quantity = _isRemoveAll ? int.MaxValue : _quantity
                };
            }

            #endregion // Stock With Quantity Method

            #region Method: Equals

            /// <summary>
            /// Two rows are equal when their stock Ids match, whatever their quantity or packs.
            /// </summary>
            public override bool Equals(object obj)
            {
                var removedStockViewModel = obj as RemovedStockViewModel;
                return removedStockViewModel != null && _model.Id.Equals(removedStockViewModel._model.Id);
            }

            #endregion // Method: Equals

            #region Method: GetHashCode

            /// <summary>
            /// Hashes the same stock Id that Equals compares, so equal rows share a hash.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }

            #endregion // Method: GetHashCode
        }
    }
}
