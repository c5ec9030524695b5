/*
 * Edits the case quantity and batch reference of an existing stock item header for theatre patient
 * stock, and shows its description as the name. Editing starts when navigation passes in an item,
 * which becomes the model that the properties read and write. The save command runs the base save
 * and is enabled only while the case quantity is above zero. Cancelling publishes a null item on
 * the event aggregator after the base cancel handling.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    /// <summary>
    /// Prism removes this view model's view from its region once it is navigated away from, rather
    /// than keeping it alive.
    /// </summary>
    [Export(typeof(ITheatrePatientStockAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatrePatientStockAddEditViewModel :
        AddEditChildViewModel<StockItemHeaderDTO>, ITheatrePatientStockAddEditViewModel
    {

        readonly DelegateCommand _saveTheatreStockCommand;

        public TheatrePatientStockAddEditViewModel()
        {
            // CanSave gates the command, so the save button follows the quantity rule below.
            _saveTheatreStockCommand = new DelegateCommand(SaveTheatreStock, CanSave);
        }

        #region Public Properties

        public string Name
        {
            get { return Model.Description; }
        }

        public int Quantity
        {
            get { return Model.CaseQuantity; }

            set
            {
                if (Model.CaseQuantity != value)
                {
                    Model.CaseQuantity = value;
                    RaisePropertyChanged(() => Quantity);
                    // The quantity is the only input to CanSave, so the command must re-query it
                    // here or the button state would go stale.
                    _saveTheatreStockCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string BatchReference
        {
            get { return Model.BatchReference; }

            set
            {
                if (Model.BatchReference != value)
                {
                    Model.BatchReference = value;
                    RaisePropertyChanged(() => BatchReference);
                }
            }
        }

        #endregion Public Properties

        #region Commands

        public System.Windows.Input.ICommand SaveTheatreStockCommand
        {
            get { return _saveTheatreStockCommand; }
        }

        private void SaveTheatreStock()
        {
            // Saving goes through the base class's save path rather than duplicating it.
            SaveCommand.Execute(null);
        }

        #endregion Commands

        #region Public Override Methods

        public override bool CanSave()
        {
            // For example, a quantity of 0 disables saving and 3 enables it; negative values also
            // disable it.
            return Model.CaseQuantity > 0;
        }

        #endregion

        #region AddEditViewModelBase Methods

        protected override void CreateDefaultModel()
        {
            Model = new StockItemHeaderDTO();
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Adding is not supported, so this view can only be reached for editing.
            throw new InvalidOperationException();
        }

        protected override void OnNavigateToViewForEditing(StockItemHeaderDTO child, Action callback)
        {
            Title = "Enter Stock Details";
            Model = child;
        }

        protected override void OnGoBack(bool canContinue)
        {
            base.OnGoBack(canContinue);
        }

        protected override void OnCancelButtonSelected()
        {
            base.OnCancelButtonSelected();
            // Subscribers to this event receive null instead of a stock item when the user
            // cancels.
            EventAggregator.GetEvent<CompositePresentationEvent<StockItemHeaderDTO>>()
                .Publish(null);
        }

        #endregion AddEditViewModelBase Methods
    }
}
