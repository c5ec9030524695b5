using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Dialog that records the return of a stock item from repair, decontamination or missing
    /// status. The record can only be edited, never created here, and the quantity, cost and return
    /// comment are written straight into the transfer object that gets saved.
    /// </summary>
    [Export(typeof(IReturnItemViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReturnItemViewModel : AddEditRecordViewModel<PackItemActionReturnDTO>, IReturnItemViewModel
    {
        private string _action;
        private int _maxQuantity;

        public ReturnItemViewModel()
        {
            Validator = new PackItemActionReturnValidator();
        }

        /// <summary>
        /// Gets the view Title
        /// </summary>
        public string Title
        {
            get
            {
                return "Return Stock Item";
            }
        }

        #region Properties

        /// <summary>
        /// Gets the unique code (GIAI) associated with the Pack
        /// </summary>
        public string UniqueCode
        {
            get { return Model.UniqueCode; }
        }

        /// <summary>
        /// Gets the user code associated with the Pack
        /// </summary>
        public string UserCode
        {
            get { return Model.UserCode; }
        }

        /// <summary>
        /// Gets the description of the Pack
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
        }

        /// <summary>
        /// Gets the type of action performed on the item e.g. sentForRepair, decontaminated 
        /// </summary>
        public string Action
        {
            get { return _action; }
        }

        /// <summary>
        /// Gets the reason for undergoing the action
        /// </summary>
        public string Comment
        {
            get { return Model.Reason; }
        }

        /// <summary>
        /// Gets the location the item was sent from
        /// </summary>
        public string SentLocation
        {
            get { return Model.SentLocation; }
        }

        /// <summary>
        /// Gets the maximum quantity of items that can be returned
        /// </summary>
        public int MaxQuantity
        {
            get { return _maxQuantity; }
        }

        /// <summary>
        /// Gets/sets the quantity to return
        /// </summary>
        public int Quantity
        {
            get { return Model.Quantity; }
            set
            {
                if (Model.Quantity != value)
                {
                    Model.Quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        /// <summary>
        /// Gets/sets the return comments associated with the decontamination,
        /// entered by the operator
        /// </summary>
        public string ReturnComment
        {
            get { return Model.ReturnComment; }
            set
            {
                if (Model.ReturnComment != value)
                {
                    Model.ReturnComment = value;
                    RaisePropertyChanged(() => ReturnComment);
                }
            }
        }

        /// <summary>
        /// Gets/sets the cost of the repair
        /// </summary>
        public decimal Cost
        {
            get { return Model.Cost; }
            set
            {
                if (Model.Cost != value)
                {
                    Model.Cost = value;
                    RaisePropertyChanged(() => Cost);
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Notifies the view that the record being modified is no longer active
        /// (i.e. a concurrent edit has been found).
        /// </summary>
        private void CheckForActiveRecord()
        {
            string msg = @"The data may have been updated by another operator." + Environment.NewLine;
            msg += "Please try to apply your data changes again." + Environment.NewLine + Environment.NewLine;
            msg += "This will probably require closing the current window " + Environment.NewLine;
            msg += "and opening it with the most recent data available.";

            RaiseNotificationRequest("Data Error", msg);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates a default transfer object to provide to the view for data binding.
        /// </summary>
        protected override void CreateDefaultModel()
        {
            Model = new PackItemActionReturnDTO();
        }

        /// <summary>
        /// Initializes view data
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The action text is only set for the three known types. Any other type leaves the
            // previous value, which is null on a fresh instance.
            switch (Model.Type)
            {
                case RepairServiceTypeEnum.Repair:
                    // Repair and decontaminate labels come from site settings so each site can
                    // word them its own way. "Missing" is fixed text.
                    _action = SettingService.GetStringSetting(SettingEnum.SentForRepairDescription);
                    break;
                case RepairServiceTypeEnum.Decontaminate:
                    _action = SettingService.GetStringSetting(SettingEnum.DecontaminateDescription);
                    break;
                case RepairServiceTypeEnum.Missing:
                    _action = "Missing";
                    break;
            }

            // Action has no setter, so the view is told about the change explicitly.
            RaisePropertyChanged(() => Action);
        }
        #endregion

        #region IViewModel

        /// <summary>
        /// Method invoked when navigation to the view model is requested.
        /// </summary>
        /// <param name="navigationContext">Navigation context</param>
        /// <param name="callback">Method to invoke once initialization is complete</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Get the maximum number of items that can be returned
            var maxQuantity = GetValueFromContext("MaxQuantity");

            if (!string.IsNullOrEmpty(maxQuantity))
            {
                // int.Parse throws on a non-numeric value, so whatever supplies "MaxQuantity" in
                // the navigation context has to pass a plain integer string.
                _maxQuantity = int.Parse(maxQuantity);
            }
            else
            {
                // With no "MaxQuantity" in the context, at most one item can be returned.
                _maxQuantity = 1;
            }

            // The maximum has to be set before the base navigation runs, because that call goes on
            // to load the record and initialise the view data.
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Method called to navigate to the view to add a new record
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // This view cannot be used to create new return records
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Method called to navigate the view to edit an existing record
        /// </summary>
        /// <param name="id">The record ID</param>
        /// <param name="callback">Method to invoke when navigation is complete</param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.DataService.DispatchRequest<GetItemForActionReturnRequest, ReturnItemResponse>(
              new GetItemForActionReturnRequest { EntityId = id },
              response =>
              {
                  // The model is replaced by the server copy, so any values entered before this
                  // callback are discarded.
                  Model = response.Entity;

                  // Each return starts with a quantity of one, whatever quantity the server record
                  // carries. The operator raises it up to MaxQuantity.
                  Model.Quantity = 1;

                  // An inactive record means the pack changed after this view was opened. The
                  // warning is shown, but the callback below still runs and the view stays open.
                  if (response.Entity.IsActive == false)
                  {
                      // Pack has been modified since view was opened
                      CheckForActiveRecord();
                  }

                  // Post-navigate call back
                  callback();
              });
        }

        /// <summary>
        /// Method called to return the required save permission.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            // No permission is needed to save a return.
            return PermissionEnum.NoneRequired;
        }

        /// <summary>
        /// Method called to dispatch a request to save the record.
        /// </summary>
        protected override void DispatchSaveRequest(Action<PackItemActionReturnDTO> onSaved)
        {
            this.DataService.DispatchRequest<ReturnItemRequest, ReturnItemResponse>(
              new ReturnItemRequest { Entity = Model },
              response =>
              {
                  // The reminder is shown before onSaved runs, and only when the site setting is
                  // switched on.
                  if (this.SettingService.GetBooleanSetting(SettingEnum.DisplayItemPendingDecontaminationMessage))
                  {
                      RaiseNotificationRequest("Return Stock Item", @"This item has been returned, please ensure that it has been processed before replacing the item in the tray");
                  }

                  onSaved(response.Entity);
              });
        }

        /// <summary>
        /// Called when the Cancel button is selected
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            // Notify that the dialog should be cancelled
            this.EventAggregator
                .GetEvent<CompositePresentationEvent<PackItemActionReturnDTO>>()
                .Publish(null);

            base.OnCancelButtonSelected();
        }
        #endregion
    }
}
