/*
 * Lets the user merge other stock items into one stock item that is kept, and sends that merge to
 * the server either as a normal save or as a background process. The kept item comes from the
 * region context when the view is navigated to. Items to replace arrive through StockSelectedEvent
 * while the view is active, after the search popup opened by StockCommand. Each one is wrapped in
 * StockToReplaceViewModel together with its pack link counts fetched from the server. Save first
 * shows a versioning dialog, then fills the model with the kept Id, the version details and the
 * replaced Ids before handing over to the base save flow, whose overrides below choose between the
 * background route and the direct request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false lets Prism remove the view from its
    /// region once it is deactivated, so every visit gets a fresh instance.
    /// </summary>
    [Export(typeof(IStockConsolidateViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockConsolidateViewModel : AddEditViewModel<StockConsolidateDTO>, IStockConsolidateViewModel
    {
        private readonly DelegateCommand _stockCommand;
        private readonly DelegateCommand _removeFromListCommand;
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        /// <summary>
        /// Set from the region context in OnNavigatedToView and read by StockCode,
        /// StockDescription, SelectedStockHandler and Save; it stays null until navigation happens.
        /// </summary>
        private StockHeaderDTO _stockToKeep { get; set; }
        private ObservableCollection<StockToReplaceViewModel> _stockToReplace { get; set; }
        /// <summary>
        /// Recreated at the start of every Save and filled in by the versioning dialog's callback,
        /// which writes to it without a null check, so it must exist before RaiseVersioningRequest
        /// runs.
        /// </summary>
        private PackVersionChangeDTO packVersionChange = null;

        private StockToReplaceViewModel _selectedStockToReplace;

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        [Import]
        protected IBackgroundProcessService BackgroundProcessService { get; set; }

        /// <summary>
        /// The only possible constructor, required for MEF use
        /// </summary>
        [ImportingConstructor]
        public StockConsolidateViewModel()
        {
            this._stockCommand = new DelegateCommand(this.SelectStock);
            // Remove is enabled only while a row is selected; the SelectedStockToReplace setter
            // re-queries this.
            this._removeFromListCommand = new DelegateCommand(this.RemoveFromList, this.CanRemoveFromList);
            this._confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }

        #region Commands

        public System.Windows.Input.ICommand StockCommand
        {
            get { return this._stockCommand; }
        }

        public System.Windows.Input.ICommand RemoveFromListCommand
        {
            get { return this._removeFromListCommand; }
        }

        #endregion

        #region Properties

        public bool IsMultiSite
        {
            get { return this.AuthorizationService.IsMultiSite; }
        }

        /// <summary>
        /// Both header properties fall back to an empty string until a stock to keep has been
        /// supplied, and InitViewData raises their change notifications once it has.
        /// </summary>
        public string StockDescription
        {
            get
            {
                return this._stockToKeep != null ? this._stockToKeep.Description : string.Empty ;
            }
        }

        public string StockCode
        {
            get
            {
                return this._stockToKeep != null ? this._stockToKeep.UniqueCode : string.Empty;
            }
        }

        public ObservableCollection<StockToReplaceViewModel> StockToReplace
        {
            get { return this._stockToReplace; }
            set
            {
                if (this._stockToReplace != value)
                {
                    this._stockToReplace = value;
                    base.RaisePropertyChanged(() => this.StockToReplace);
                }
            }
        }

        public StockToReplaceViewModel SelectedStockToReplace
        {
            get { return _selectedStockToReplace; }
            set
            {
                if (this._selectedStockToReplace != value)
                {
                    this._selectedStockToReplace = value;
                    base.RaisePropertyChanged(() => this.SelectedStockToReplace);
                    // The remove command's enabled state depends on the selection, so it is
                    // re-evaluated on every change.
                    this._removeFromListCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ArchiveStock
        {
            get { return base.Model.ArchiveStock; }
            set
            {
                if (base.Model.ArchiveStock != value)
                {
                    base.Model.ArchiveStock = value;
                    base.RaisePropertyChanged(() => this.ArchiveStock);
                }
            }
        }

        public bool IncludeArchivedPacks
        {
            get { return base.Model.IncludeArchivedPacks; }
            set
            {
                if (base.Model.IncludeArchivedPacks != value)
                {
                    base.Model.IncludeArchivedPacks = value;
                    base.RaisePropertyChanged(() => this.IncludeArchivedPacks);
                }
            }
        }

        public bool IncludeAllSites
        {
            get { return base.Model.IncludeAllSites; }
            set
            {
                if (base.Model.IncludeAllSites != value)
                {
                    base.Model.IncludeAllSites = value;
                    base.RaisePropertyChanged(() => this.IncludeAllSites);
                }
            }
        }

        #endregion

        #region Private methods

        private void SelectStock()
        {
            // Opens the search popup; the choice comes back later through StockSelectedEvent to
            // SelectedStockHandler, and only while the view is active.
            base.NavigateToView("PopupRegion", "StockSearchResultView", null, null);
        }

        private void SelectedStockHandler(StockHeaderDTO stock)
        {
            // A null selection is ignored; otherwise the kept item and the items already in the
            // list are rejected with a notification, so each Id appears at most once and never
            // matches the kept item.
            if (stock != null)
            {
                // compare to the current stock
                if (this._stockToKeep.Id == stock.Id)
                {
                    base.RaiseNotificationRequest("Selected Existing Stock", "You selected the stock item you want to keep!");
                }
                else if (this.StockToReplace.Any(x => x.Id == stock.Id))
                {
                    base.RaiseNotificationRequest("Selected Existing Stock", "The selected stock has already been added to the list");
                }
                else
                {
                    this.AddStockToReplace(stock);
                }
            }
        }

        private void AddStockToReplace(StockHeaderDTO stock)
        {
            // The row is added only in the asynchronous reply, so a stock picked twice before the
            // first reply arrives passes the duplicate check both times.
            base.DataService.DispatchRequest(new GetStockLinksCountRequest() { EntityId = stock.Id }, (StockLinksCountResponse response) =>
            {
                this.StockToReplace.Add(new StockToReplaceViewModel(stock, response.Entity));

                // Adding a row can turn CanSave from false to true, so the save command is
                // re-queried.
                base.SaveCommandCanExecuteChanged();
            });
        }

        private bool CanRemoveFromList()
        {
            return this.SelectedStockToReplace != null;
        }

        private void RemoveFromList()
        {
            // Guards direct calls; the command itself is disabled in this state.
            if (!CanRemoveFromList())
                throw new InvalidOperationException();

            this.StockToReplace.Remove(this.SelectedStockToReplace);
            // Removing the last row makes CanSave false again.
            base.SaveCommandCanExecuteChanged();
        }

        #endregion

        #region private methods

        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // The dialog content is a VersioningViewModel over a new, empty PackFullDTO; its
            // change details are copied back into packVersionChange when the dialog closes.
            this._confirmVersioningRequest.Raise(new VersionConfirmation
            {
                Title = "Version Information",
                Content = new VersioningViewModel(new PackFullDTO(), base.SettingService, base.AuthorizationService, true),
            },
            confirmation =>
            {
                // A cancelled dialog ends here without calling the callback, so nothing is saved.
                if (!confirmation.IsCancelProcess)
                {
                    if (confirmation.Confirmed)
                    {
                        VersioningViewModel vm = confirmation.Content as VersioningViewModel;
                        packVersionChange.ChangeImplementedBy = vm.ChangeImplementedBy;
                        packVersionChange.ChangeReason = vm.ChangeReason;
                        packVersionChange.ChangeRequestedBy = vm.ChangeRequestedBy;
                        packVersionChange.IsNewVersionRequired = true;
                    }
                    else
                    {
                        // Declining still runs the callback with false, so the save goes ahead
                        // without a new version; for example, choosing No leaves
                        // IsNewVersionRequired false and base.Save still runs.
                        packVersionChange.IsNewVersionRequired = false;
                    }
                    callback(confirmation.Confirmed);
                }
            });
        }

        #endregion

        #region AddEditViewModel overridden methods

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The kept stock must be read before the base navigation runs, because InitViewData
            // raises StockCode and StockDescription from it.
            this._stockToKeep = base.GetDataFromRegionContext<StockHeaderDTO>();
            base.Title = "Consolidate Stock Items";
            this.CreateDefaultModel();
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            base.RaisePropertyChanged(() => this.StockCode);
            base.RaisePropertyChanged(() => this.StockDescription);
            // Each initialisation starts with an empty list.
            this.StockToReplace = new ObservableCollection<StockToReplaceViewModel>();
            base.InitViewData();
        }

        protected override void CreateDefaultModel()
        {
            base.Model = new StockConsolidateDTO();
        }

        /// <summary>
        /// Call when the save button is pressed
        /// </summary>
        /// <returns>
        /// True if current changes can be saved otherwise, false.
        /// </returns>
        public override bool CanSave()
        {
            return this._stockToReplace != null && this._stockToReplace.Any();
        }

        public override void Save()
        {
            // With no rows to replace, nothing is asked and nothing is sent.
            if (CanSave() == false) return;

            // A fresh DTO per attempt keeps version details from an earlier dialog from being
            // carried over.
            packVersionChange = new PackVersionChangeDTO();
            RaiseVersioningRequest(
            newVersionRequired =>
            {
                // The model is filled only after the dialog closes, so its Id, version change and
                // Id list reflect the rows present at that moment.
                base.Model.Id = this._stockToKeep.Id;
                base.Model.PackVersionChange = packVersionChange;
                // The callback's flag is not read here; the decision travels in
                // packVersionChange.IsNewVersionRequired instead.
                base.Model.StockToReplaceList = new List<Guid>(this._stockToReplace.Select(x => x.Id));

                base.Save();
            });
        }

        protected override void DispatchSaveRequest(Action<StockConsolidateDTO> onSaved)
        {
            // The direct, non-background save path: the whole model is sent and the returned
            // entity is passed to onSaved.
            base.DataService.DispatchRequest(new StockConsolidateRequest()
            {
                Entity = base.Model
            },
            (StockConsolidateResponse response) =>
            {
                onSaved(response.Entity);
            });
        }

        protected override void OnViewActivated()
        {
            // Subscribing only while active ties stock selections to the visible consolidation
            // view.
            base.EventAggregator.GetEvent<StockSelectedEvent>().Subscribe(this.SelectedStockHandler);
            base.OnViewActivated();
        }

        protected override void OnViewDeactivated()
        {
            // The list is cleared and the handler unsubscribed, so a later activation starts
            // without rows and stops reacting to searches made elsewhere.
            this.StockToReplace.Clear();
            base.EventAggregator.GetEvent<StockSelectedEvent>().Unsubscribe(this.SelectedStockHandler);
            base.OnViewDeactivated();
            // Publishes null on the shared string event after the base deactivation has run.
            base.EventAggregator.GetEvent<CompositePresentationEvent<string>>().Publish(null);
        }

        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return this._confirmVersioningRequest; }
        }

        /// <summary>
        /// The count summed depends on the two options, one counter per row; for example, with
        /// IncludeAllSites set and IncludeArchivedPacks cleared, rows with 3 active packs here plus
        /// 2 elsewhere and 4 plus 0 give QuantityToUpdate 9.
        /// </summary>
        protected override bool IsBackgroundProcess()
        {
            if (base.Model.IncludeAllSites)
            {
                if (base.Model.IncludeArchivedPacks)
                {
                    base.QuantityToUpdate = _stockToReplace.Select(x => x.AllTotalAssigned).Sum();
                }
                else
                {
                    base.QuantityToUpdate = _stockToReplace.Select(x => x.ActiveTotalAssigned).Sum();
                }
            }
            else
            {
                if (base.Model.IncludeArchivedPacks)
                {
                    base.QuantityToUpdate = _stockToReplace.Select(x => x.AllAtThisSite).Sum();
                }
                else
                {
                    base.QuantityToUpdate = _stockToReplace.Select(x => x.AssignedToThisSite).Sum();
                }
            }

            // The process type and quantity are stored on the base so that
            // ConfirmBackgroundProcess and the service calls use the same values.
            base.BackgroundProcess = BackgroundProcessEnum.StockConsolidate;

            // The background service decides from the type and quantity whether the threshold is
            // exceeded.
            return BackgroundProcessService.IsBackgroundProcessOverTrigger(base.BackgroundProcess, base.QuantityToUpdate);
        }

        protected override void ConfirmBackgroundProcess()
        {
            string msg = BackgroundProcessService.GetConfimationMessage(base.QuantityToUpdate);

            // Declining the dialog starts nothing.
            base.RaiseConfirmInteractionRequest("Update changes", msg,
                confirmed =>
                {
                    if (confirmed)
                    {
                        // Subscribing happens before the process is started, so progress
                        // notifications from the start onward can be received.
                        base.SubscribeToBackgroundProcess();
                        BackgroundProcessService.StartBackgroundProcess(base.BackgroundProcess, base.QuantityToUpdate);
                    }
                });
        }

        protected override void BackgroundProcessSaveUpdate(Guid backgroundProcessId)
        {
            // The base handling runs first, then the model is sent one-way with the process Id, so
            // no response is awaited here.
            base.BackgroundProcessSaveUpdate(backgroundProcessId);
            base.DataService.DispatchRequestOneWay(new StockConsolidateBackgroundRequest()
            {
                ContextBackgroundProcessId = backgroundProcessId,
                RequestDTO = base.Model
            });
        }

        protected override void AfterBackgroundProcessingCompleted()
        {
            // On completion the current model is passed to OnSaved, not an entity returned from
            // the server.
            OnSaved(Model);
        }

        #endregion

        #region private classes

        /// <summary>
        /// Read-only row wrapper pairing a stock header with its link counts; every count property
        /// reads straight from the counts DTO, so the counts are fixed as fetched when the row was
        /// added.
        /// </summary>
        public sealed class StockToReplaceViewModel : NotificationObject
        {
            private StockHeaderDTO _stock = null;
            private StockLinksCountDTO _count = null;

            public StockToReplaceViewModel(StockHeaderDTO stock, StockLinksCountDTO count)
                : base() 
            {
                this._stock = stock;
                this._count = count;
            }

            public StockHeaderDTO Stock
            {
                get { return this._stock; }
            }

            public Guid Id
            {
                get { return this._stock.Id; }
            }

            public string UniqueCode
            {
                get { return this._stock.UniqueCode; }
            }

            public string Description
            {
                get { return this._stock.Description; }
            }

            /// <summary>
            /// Active pack items at this site only; used when neither IncludeAllSites nor
            /// IncludeArchivedPacks is set.
            /// </summary>
            public int AssignedToThisSite 
            {
                get { return this._count.ActivePackItemsCountAtThisSite; }
            }
            
            public int AssignedToOtherSites 
            {
                get { return this._count.ActivePackItemsCountAtOtherSites; }
            }

            /// <summary>
            /// Returns the same counter as AllAtThisSite.
            /// </summary>
            public int AllAssignedToThisSite
            {
                get { return this._count.AllPackItemsCountAtThisSite; }
            }
            
            /// <summary>
            /// Active pack items at this site plus other sites, e.g. 3 + 2 gives 5.
            /// </summary>
            public int ActiveTotalAssigned
            {
                get { return this._count.ActivePackItemsCountAtOtherSites + this._count.ActivePackItemsCountAtThisSite; }
            }
            
            /// <summary>
            /// Every pack item across all sites, archived packs included; used when both options
            /// are set.
            /// </summary>
            public int AllTotalAssigned
            {
                get { return this._count.AllPackItemsCountAtOtherSites + this._count.AllPackItemsCountAtThisSite; }
            }
            
            public int AllAtThisSite
            {
                get { return this._count.AllPackItemsCountAtThisSite; }
            }
        }

        #endregion
    }
}
