using Microsoft.Practices.Prism;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System.Linq.Expressions;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Requests.IAP;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// View model for the <see cref="Views.IAPBatchIssueView"/>
    /// </summary>
    [Export(typeof(IIAPBatchIssueViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPBatchIssueViewModel : ViewModelWithModel<BatchIssueHistoryDTO>, IIAPBatchIssueViewModel
    {
       #region Fields

        private DelegateCommand _addBatchNumberCommand;
        private DelegateCommand _removeBatchNumberCommand;
        private DelegateCommand _editBatchNumberCommand;
        private ObservableCollection<BatchIssueHistoryDTO> _batchIssueHistory;
        private BatchIssueHistoryDTO _selectedBatch;

        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public IAPBatchIssueViewModel()
        {
            _addBatchNumberCommand = new DelegateCommand(AddBatchNumber);
            _removeBatchNumberCommand = new DelegateCommand(RemoveBatchNumber, CanRemoveBatch);
            _editBatchNumberCommand = new DelegateCommand(EditBatchNumber, CanEditBatch);
            _batchIssueHistory = new ObservableCollection<BatchIssueHistoryDTO>();
        }
        #endregion

        #region IIAPBatchIssueViewModel Members

        /// <summary>
        /// Title for the view
        /// </summary>
        public string Title
        {
            get
            {
                return "Record Batch Use";
            }
        }

        /// <summary>
        /// Command to Add Batch Number
        /// </summary>
        public ICommand AddBatchNumberCommand
        {
            get
            {
                return _addBatchNumberCommand;
            }
        }

        /// <summary>
        /// Command to Remove Batch Number
        /// </summary>
        public ICommand RemoveBatchNumberCommand
        {
            get
            {
                return _removeBatchNumberCommand;
            }
        }

        /// <summary>
        /// Command to Edit Batch Number
        /// </summary>
        public ICommand EditBatchNumberCommand
        {
            get
            {
                return _editBatchNumberCommand;
            }
        }

        /// <summary>
        /// List of Batch Issued
        /// </summary>
        public ObservableCollection<BatchIssueHistoryDTO> BatchIssuedList
        {
            get
            {
                return _batchIssueHistory;
            }
            set
            {
                // Reference comparison only; assigning a different collection with the same
                // contents still raises the change notification.
                if (_batchIssueHistory != value)
                {
                    _batchIssueHistory = value;
                    RaisePropertyChanged(() => BatchIssuedList);
                }
            }
        }

        /// <summary>
        /// Currently selected Batch
        /// </summary>
        public BatchIssueHistoryDTO SelectedBatch
        {
            get { return _selectedBatch; }
            set
            {
                if (_selectedBatch != value)
                {
                    _selectedBatch = value;
                    RaisePropertyChanged(() => SelectedBatch);
                    // Both commands depend on SelectedBatch, so buttons bound to them only enable
                    // or disable when these notifications are raised.
                    _editBatchNumberCommand.RaiseCanExecuteChanged();
                    _removeBatchNumberCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Private Methods

        private bool CanEditBatch()
        {
            return SelectedBatch != null;
        }

        private bool CanRemoveBatch()
        {
            return SelectedBatch != null;
        }

        private void AddBatchNumber()
        {
            NavigateToView(RegionNames.PopupRegion, "IAPAddBatchToStockView");
        }

        private void EditBatchNumber()
        {
            // Repeats the CanExecute check, because the command can still be invoked directly
            // while nothing is selected.
            if (!CanEditBatch())
            {
                return;
            }

            UriQuery param = new UriQuery();
            // Passing the id makes the shared popup open in edit mode for this record;
            // AddBatchNumber opens the same view without an id to create a new one.
            param.Add("id", this._selectedBatch.Id.ToString());

            NavigateToView(RegionNames.PopupRegion, "IAPAddBatchToStockView",param);
        }

        private void RemoveBatchNumber()
        {
            if (!CanRemoveBatch())
            {
                return;
            }

            string title = "Remove Batch Item";
            string message = "Are you sure you want to remove the selected item?";

            RaiseConfirmInteractionRequest(
                title,
                message,
                confirmed =>
                {
                    if (confirmed)
                    {
                        // Passes the selection as it stands when the user answers the
                        // confirmation, not when the remove command was first invoked.
                        RemoveBatchFromDatabase(_selectedBatch);
                    }
                });
        }

        private void RemoveBatchFromDatabase(BatchIssueHistoryDTO batchToRemove)
        {
            DataService.DispatchRequest<DeleteBatchIssueHistoryRequest, EmptyResponse>(
               new DeleteBatchIssueHistoryRequest { EntityId = batchToRemove.Id },
               response =>
               {
                   // This runs only after the delete request has returned, so the row leaves the
                   // list only once the server call completes. It removes whatever is selected at
                   // that moment, not necessarily the batchToRemove that was sent.
                   BatchIssuedList.Remove(_selectedBatch);
                   // Clearing the selection also re-evaluates the edit and remove commands, which
                   // disables them until another row is chosen.
                   SelectedBatch = null;
               });
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Triggered when we navigate to a ViewModel's view.
        /// <remarks>Use this method to load the view model with data</remarks>
        /// </summary>
        /// <param name="navigationContext">The context of current navigation</param>
        /// <param name="callback">callback that is to be called after load related data </param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // A fresh navigation always starts with an empty list; records only appear as they are
            // added or edited through the popup during this visit.
            BatchIssuedList.Clear();
        }

        /// <summary>
        /// Called when user has navigated away from view model's view and came back to the same view again
        /// </summary>
        /// <param name="navigationContext">The context of current navigation</param>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            //Update batch list if record was new or updated, old records do not need to be refreshed. 
            if (RegionManager.Regions[RegionNames.PopupRegion].Context != null)
            {
                // The popup region's Context carries the record the editor saved; anything that is
                // not a BatchIssueHistoryDTO is ignored and the list stays as it was.
                BatchIssueHistoryDTO batch = RegionManager.Regions[RegionNames.PopupRegion].Context as BatchIssueHistoryDTO;

                if (batch != null)
                {
                    // Records are matched by Id rather than by reference, because the popup hands
                    // back its own object; a matching Id means an edit, no match means a new
                    // record.
                    var batchFromList = BatchIssuedList.FirstOrDefault(bih => bih.Id == batch.Id);
                    if (batchFromList == null)
                    {
                        //Add the new record to the end of the list
                        BatchIssuedList.Add(batch);
                    }
                    else
                    {
                        // Replace in place at the same index, so an edited record keeps its
                        // position in the list and the selection-bound view sees a single swap
                        // rather than a reorder.
                        var index = BatchIssuedList.IndexOf(batchFromList);
                        BatchIssuedList.Remove(batchFromList);
                        BatchIssuedList.Insert(index, batch);
                    }
                }
            }
        }

        /// <summary>
        /// Called when this view model's view has been activated.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Announces this screen to the rest of the session on activation; deactivation
            // announces CommonBlank, so a listener never keeps seeing this screen as active after
            // it is left.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.IAPBatchIssueView);
        }

        /// <summary>
        /// Called when this view model's view has been deactivated.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            // Publishes before calling the base so the blank state is announced while this view
            // model is still fully active.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.CommonBlank);
            base.OnViewDeactivated();
        } 
        #endregion
    }
}
