/*
 * Lets the user swap one stock item for another across a list of packs passed in through the popup
 * region's context. OnNavigatedToView reads that pack list, and InitViewData resets both stock
 * selections to empty placeholders. The old- and new-stock commands open the same search popup,
 * and the StockSelectedEvent result is routed by a flag set just before opening it. Picking old
 * stock asks the server which packs hold it and may shrink the pack list. OK opens a versioning
 * dialog, dispatches the replace request and, on response, opens a report and publishes a refresh
 * event.
 */
#region



using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Report;

#endregion

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false makes Prism drop this instance from its region on navigation away, so each
    /// visit starts with new state and a new pack list.
    /// </summary>
    [Export(typeof(IReplaceStockViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReplaceStockViewModel : NavigationAwareViewModel, IReplaceStockViewModel
    {
        private readonly DelegateCommand _oldStockCommand;
        private readonly DelegateCommand _newStockCommand;
        private readonly DelegateCommand _okCommand;
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;

        /// <summary>
        /// Created anew on each OK before the versioning dialog is raised, because the dialog's
        /// callback writes into it and the replace request then sends it.
        /// </summary>
        private PackVersionChangeDTO packVersionChange;

        /// <summary>
        /// Sent as Quantity in the replace request; the old-stock and preserve fields below go out
        /// as ReplaceQuantity and PreserveQuantity.
        /// </summary>
        private int _quantity;
        private int _oldStockQuantity;
        /// <summary>
        /// Set from the server's maximumStock whenever an old stock is accepted.
        /// </summary>
        private int _maxQuantity;
        private bool _preserveOldQty;

        /// <summary>
        /// Both commands open the same search view and the selection event does not say which one
        /// it answers, so this flag picks the handler.
        /// </summary>
        private bool _isSelectingOldStock;

        /// <summary>
        /// Taken from the popup region's context, and replaced by the subset of packs that hold the
        /// old stock if the user accepts a partial replacement.
        /// </summary>
        private IList<PackStockQuickUpdateDTO> SelectedPackList { get; set; }

        [ImportingConstructor]
        public ReplaceStockViewModel()
        {
            _oldStockCommand = new DelegateCommand(OldStock);
            _newStockCommand = new DelegateCommand(NewStock);
            // The OK command stays disabled until CanExecuteOk passes; the setters and handlers
            // below call RaiseCanExecuteChanged so the button re-evaluates.
            _okCommand = new DelegateCommand(ExecuteOK, CanExecuteOk);
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }

        public string Title
        {
            get { return "Quick Replace Item Contents"; }
        }

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        private StockHeaderDTO SelectedOldStock { get; set; }

        private StockHeaderDTO SelectedNewStock { get; set; }

        public ICommand OldStockCommand
        {
            get { return _oldStockCommand; }
        }

        public ICommand NewStockCommand
        {
            get { return _newStockCommand; }
        }

        public ICommand OKCommand
        {
            get { return _okCommand; }
        }

        /// <summary>
        /// Reads and writes through SelectedOldStock, so InitViewData must assign a placeholder
        /// before the view binds; the setter changes that DTO's Description in place.
        /// </summary>
        public string OldStockDescription
        {
            get { return SelectedOldStock.Description; }
            set
            {
                if (SelectedOldStock.Description != value)
                {
                    SelectedOldStock.Description = value;
                    RaisePropertyChanged(() => OldStockDescription);
                }
            }
        }

        public string NewStockDescription
        {
            get { return SelectedNewStock.Description; }
            set
            {
                if (SelectedNewStock.Description != value)
                {
                    SelectedNewStock.Description = value;
                    RaisePropertyChanged(() => NewStockDescription);
                }
            }
        }

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged(() => Quantity);
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int OldStockQuantity
        {
            get { return _oldStockQuantity; }
            set
            {
                if (_oldStockQuantity != value)
                {
                    _oldStockQuantity = value;
                    RaisePropertyChanged(() => OldStockQuantity);
                    _okCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int MaxQuantity
        {
            get { return _maxQuantity; }
            set
            {
                if (_maxQuantity != value)
                {
                    _maxQuantity = value;
                    RaisePropertyChanged(() => MaxQuantity);
                }
            }
        }

        public bool PreserveOldQty
        {
            get { return _preserveOldQty; }
            set
            {
                if (_preserveOldQty != value)
                {
                    _preserveOldQty = value;
                    RaisePropertyChanged(() => PreserveOldQty);
                }
            }
        }

        /// <summary>
        /// IncludeOldStock is passed only here, so old stock can be chosen as the item to replace
        /// but is not offered for the new one.
        /// </summary>
        private void OldStock()
        {
            _isSelectingOldStock = true;

            NavigateToView("PopupRegion", "StockSearchResultView", new UriQuery
            {
                { "ExcludeSubComponents", bool.TrueString },
                { "IncludeOldStock", bool.TrueString }
            });
        }

        /// <summary>
        /// Does nothing when no stock was picked or the pack list is empty. If the server confirms
        /// that every pack holds the stock, it is accepted at once. Otherwise
        /// response.PackEntityList names the packs that lack it. Example: 30 packs with 25 lacking
        /// lists 20 of them, adds the capped-list footer and offers to go on with the other 5. If
        /// all 30 lack it, only a notice is shown and the earlier selection stays.
        /// </summary>
        private void SelectedOldStockHandler(StockHeaderDTO stockToReplace)
        {
            if (stockToReplace != null && SelectedPackList.Count > 0)
            {
                DataService.DispatchRequest<CheckStockExistsInPackRequest, CheckStockExistsInPackResponse>(
                    new CheckStockExistsInPackRequest
                    {
                        PackEntityList = SelectedPackList.Select(x => x.Id).ToList(),
                        EntityToReplaceId = stockToReplace.Id,
                    },
                    response =>
                    {
                        if (response.Response)
                        {
                            SelectedOldStock = stockToReplace;
                            MaxQuantity = response.maximumStock;
                            _okCommand.RaiseCanExecuteChanged();
                            RaisePropertyChanged(() => OldStockDescription);
                        }
                        else
                        {
                            IList<PackStockQuickUpdateDTO> PackContainingStockList = new List<PackStockQuickUpdateDTO>();
                            var messageBuilder = new System.Text.StringBuilder();
                            messageBuilder.Append("Tray Set(s) ");
                            var count = 0;
                            var maxCount = 20;
                            foreach (var p in SelectedPackList)
                            {
                                // FirstOrDefault gives Guid.Empty when the pack's Id is absent
                                // from the server's list, which means this pack does hold the
                                // stock.
                                var re = response.PackEntityList.Where(x => x == p.Id).FirstOrDefault();
                                if (re == Guid.Empty)
                                {
                                    PackContainingStockList.Add(p);
                                }
                                else
                                {
                                    // Only the first 20 lacking packs are named, but count keeps
                                    // rising so the footer check below can tell the list was
                                    // capped.
                                    if (count < maxCount)
                                    {
                                        messageBuilder.Append(Environment.NewLine);
                                        messageBuilder.Append(p.UniqueCode + " - " + p.Description);
                                    }
                                    count++;
                                }
                            }
                            if (PackContainingStockList.Count == 0)
                            {
                                RaiseNotificationRequest("Stock not in Item(s)",
                                    string.Format(
                                        "None of the selected Items contain {0}",
                                        stockToReplace.Description));
                                return;
                            }
                            else
                            {
                                if (count >= maxCount)
                                {
                                    messageBuilder.Append(Environment.NewLine);
                                    messageBuilder.Append(Environment.NewLine);
                                    // The footer's figure is the server's count of packs lacking
                                    // the stock, not the number named above.
                                    messageBuilder.Append("*******Only listing the first 20 items.  " + response.PackEntityList.Count.ToString() + " did not contain the selected stock *******");
                                }
                                messageBuilder.Append(Environment.NewLine);
                                messageBuilder.Append(Environment.NewLine);
                                messageBuilder.Append("Do not contain " + stockToReplace.Description + " (" + stockToReplace.UniqueCode + ")");
                                messageBuilder.Append(Environment.NewLine);
                                messageBuilder.Append(Environment.NewLine);
                                messageBuilder.Append("Do you wish to replace the content for the remaining " + PackContainingStockList.Count.ToString() + " items?");
                                messageBuilder.Append(Environment.NewLine);
                                // Only a yes narrows SelectedPackList and accepts the old stock; a
                                // no leaves the previous selection and pack list untouched.
                                RaiseConfirmInteractionRequest("Remove", messageBuilder.ToString(),
                                (c) =>
                                {
                                    if (c)
                                    {
                                        SelectedPackList = PackContainingStockList;
                                        SelectedOldStock = stockToReplace;
                                        MaxQuantity = response.maximumStock;
                                        _okCommand.RaiseCanExecuteChanged();
                                        RaisePropertyChanged(() => OldStockDescription);
                                    }
                                });
                            }

                        }
                    });
            }
        }

        private void SelectedStockHandler(StockHeaderDTO selectedStock)
        {
            if (selectedStock != null)
            {
                if (_isSelectingOldStock)
                {
                    SelectedOldStockHandler(selectedStock);
                }
                else
                {
                    SelectedNewStockHandler(selectedStock);
                }
            }
        }

        private void NewStock()
        {
            _isSelectingOldStock = false;

            NavigateToView("PopupRegion", "StockSearchResultView", new UriQuery
            {
                { "ExcludeSubComponents", bool.TrueString }
            });
        }

        /// <summary>
        /// Stock flagged as old stock is ignored here, so a new selection can never be an old
        /// stock.
        /// </summary>
        private void SelectedNewStockHandler(StockHeaderDTO newStock)
        {
            if (newStock != null && !newStock.IsOldStock)
            {
                SelectedNewStock = newStock;
                _okCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => NewStockDescription);
            }
        }

        /// <summary>
        /// InitViewData sets both placeholder descriptions to empty, so OK stays off until both
        /// stocks have been picked.
        /// </summary>
        private bool CanExecuteOk()
        {
            return !String.IsNullOrEmpty(OldStockDescription) && !String.IsNullOrEmpty(NewStockDescription);
        }

        private void ExecuteOK()
        {
            if (!CanExecuteOk())
            {
                return;
            }

            // Must exist before RaiseVersioningRequest, whose callback fills it in.
            packVersionChange = new PackVersionChangeDTO();

            // Runs whether the dialog was confirmed or declined, but not if it was cancelled. A
            // decline still replaces the stock, with IsNewVersionRequired set to false.
            RaiseVersioningRequest(newVersionRequired =>
                {
                    // The view is left before the request is sent; the report popup opens only
                    // once the server answers.
                    GoBackCommand.Execute(null);
                    DataService.DispatchRequest<ReplaceStockFromPacksRequest, EmptyResponse>(
                        new ReplaceStockFromPacksRequest
                        {
                            OldStockId = SelectedOldStock.Id,
                            NewStockId = SelectedNewStock.Id,
                            PackIdList = SelectedPackList.Select(x => x.Id).ToList(),
                            Quantity = Quantity,
                            PackVersionChange = packVersionChange,
                            ReplaceQuantity = OldStockQuantity,
                            PreserveQuantity = PreserveOldQty
                        },
                        response =>
                        {
                            GenerateStockLinksReport();
                            // A null payload on the PackFullDTO event is published so listeners
                            // can reload pack data.
                            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                        });
                });
        }

        /// <summary>
        /// Shows a VersioningViewModel built over an empty PackFullDTO with the version update
        /// forced. Confirming copies the three change fields and marks a new version as required.
        /// Declining clears that flag. Cancelling skips the callback, so nothing is sent.
        /// </summary>
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            _confirmVersioningRequest.Raise(
                new VersionConfirmation
                {
                    Title = "Version Information",
                    Content = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService, forceVersionUpdate: true)
                }, (confirmation) =>
                {
                    if (!confirmation.IsCancelProcess)
                    {
                        if (confirmation.Confirmed)
                        {
                            var viewModel = confirmation.Content as VersioningViewModel;
                            packVersionChange.ChangeImplementedBy = viewModel.ChangeImplementedBy;
                            packVersionChange.ChangeReason = viewModel.ChangeReason;
                            packVersionChange.ChangeRequestedBy = viewModel.ChangeRequestedBy;
                            packVersionChange.IsNewVersionRequired = true;
                        }
                        else
                        {
                            packVersionChange.IsNewVersionRequired = false;
                        }
                        callback(confirmation.Confirmed);
                    }
                });
        }

        #region Report

        /// <summary>
        /// ToList takes a copy of the pack list for the report, so later changes to
        /// SelectedPackList do not change it.
        /// </summary>
        private void GenerateStockLinksReport()
        {
            var report = new ReportStockLinksDTO();
            report.OldStock = this.SelectedOldStock;
            report.NewStock = this.SelectedNewStock;
            report.PackList = SelectedPackList.ToList();

            NavigateToView("PopupRegion", "StockLinksReportView", null, report);
        }

        #endregion

        /// <summary>
        /// The pack list is read from the popup region's context before the base navigation runs,
        /// so whatever opens this view must set that context first.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            SelectedPackList = RegionManager.Regions["PopupRegion"].Context as IList<PackStockQuickUpdateDTO>;

            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Empty placeholder DTOs keep the description properties from dereferencing null before
        /// any stock is chosen.
        /// </summary>
        protected override void InitViewData()
        {
            SelectedOldStock = new StockHeaderDTO();
            SelectedNewStock = new StockHeaderDTO();

            OldStockDescription = string.Empty;
            NewStockDescription = string.Empty;
            Quantity = 1;
            OldStockQuantity = 1;
            MaxQuantity = 1;
            PreserveOldQty = false;
        }

        /// <summary>
        /// The handler is subscribed only while the view is active, and OnViewDeactivated removes
        /// it, so search results meant for other views do not reach this one.
        /// </summary>
        protected override void OnViewActivated()
        {
            EventAggregator.GetEvent<StockSelectedEvent>().Subscribe(SelectedStockHandler);
            base.OnViewActivated();
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<StockSelectedEvent>().Unsubscribe(SelectedStockHandler);
            base.OnViewDeactivated();
        }

        #region Version Confirmation

        /// <summary>
        /// Raised by RaiseVersioningRequest; the view's interaction trigger listens on it to show
        /// the version dialog.
        /// </summary>
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        #endregion
    }
}
