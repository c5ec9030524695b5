/*
 * Loads one booking into Model with GetBookingRequest and edits it in memory. Sets are kept in
 * Packs, along with AddedPacks and RemovedPacks change lists, so that SaveBookingRequest can send
 * what changed. The pack look-up, loan kit order and preference popups send their results back
 * through event aggregator events. Each handler subscribes just before navigating and unsubscribes
 * as the first thing it does when called. A pending swap is kept in _packToSwap across that round
 * trip. Every command's can-execute depends on Model or on a selection, so RaiseCommandsChanged
 * runs after a load and whenever a selection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Loan;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// One booking, opened by id from the bookings grid: approve or decline it, add, swap or remove
    /// its sets (a pack chosen in the pack look-up) and its loan kit orders (made in LoanKit's order
    /// screen), open its consultant preferences and its clusters in their own screens, then save it
    /// with SaveBookingRequest.
    /// </summary>
    [Export(typeof(IBookingDetailsViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class BookingDetailsViewModel : AddEditRecordViewModel<BookingFullDTO>, IBookingDetailsViewModel
    {
        /// <summary>
        /// The commands are held as DelegateCommand rather than ICommand so that
        /// RaiseCommandsChanged can call RaiseCanExecuteChanged on them. The public properties
        /// expose them only as ICommand.
        /// </summary>
        private readonly DelegateCommand _declineBookingCommand;
        private readonly DelegateCommand _approveBookingCommand;
        private readonly DelegateCommand _addExtraSetFromInventoryCommand;
        private readonly DelegateCommand _addLoanKitOrderCommand;
        private readonly DelegateCommand _removeSetCommand;
        private readonly DelegateCommand _swapFromInventoryCommand;
        private readonly DelegateCommand _swapForLoanKitOrderCommand;
        private readonly DelegateCommand _removeLoanKitOrderCommand;
        private readonly DelegateCommand _changePreferenceCommand;
        private readonly DelegateCommand _manageProcedureExtrasCommand;
        private PackCalendarItemDTO _selectedPack;
        private LoanKitHeaderDTO _selectedLoanKit;
        /// <summary>
        /// This is the set to take off the booking when a popup returns its result; null means the
        /// result is only added. ChoosePack and SwapForLoanKitOrder set it, and an AddLoanKitOrder
        /// call clears it.
        /// </summary>
        private PackCalendarItemDTO _packToSwap;

        public BookingDetailsViewModel()
        {
            // Approve and decline are each disabled while the booking already has that status.
            // Every command that needs Model stays disabled until the booking has loaded.
            _declineBookingCommand = new DelegateCommand(() => SetStatus(BookingStatusEnum.Declined), () => Model != null && Model.BookingStatus != BookingStatusEnum.Declined);
            _approveBookingCommand = new DelegateCommand(() => SetStatus(BookingStatusEnum.Approved), () => Model != null && Model.BookingStatus != BookingStatusEnum.Approved);
            _addExtraSetFromInventoryCommand = new DelegateCommand(() => ChoosePack(null), () => Model != null);
            _addLoanKitOrderCommand = new DelegateCommand(() => OrderLoanKit("AddLoanKitOrder"), () => Model != null);
            // The set commands depend on SelectedPack and the remove loan kit command depends on
            // SelectedLoanKit, which is why both setters re-query the commands.
            _removeSetCommand = new DelegateCommand(RemoveSet, () => SelectedPack != null);
            _swapFromInventoryCommand = new DelegateCommand(() => ChoosePack(SelectedPack), () => SelectedPack != null);
            _swapForLoanKitOrderCommand = new DelegateCommand(SwapForLoanKitOrder, () => SelectedPack != null);
            _removeLoanKitOrderCommand = new DelegateCommand(RemoveLoanKitOrder, () => SelectedLoanKit != null);
            _changePreferenceCommand = new DelegateCommand(ChangePreference, () => Model != null);
            // The procedure extras popup gets only the booking id, passed as a query value, not
            // the model.
            _manageProcedureExtrasCommand = new DelegateCommand(() => NavigateToView(RegionNames.PopupRegion, "BookingProcedureExtraManageView", new UriQuery { { "id", Model.Id.ToString() } }), () => Model != null);
        }

        public ICommand DeclineBookingCommand { get { return _declineBookingCommand; } }
        public ICommand ApproveBookingCommand { get { return _approveBookingCommand; } }
        public ICommand AddExtraSetFromInventoryCommand { get { return _addExtraSetFromInventoryCommand; } }
        public ICommand AddLoanKitOrderCommand { get { return _addLoanKitOrderCommand; } }
        public ICommand RemoveSetCommand { get { return _removeSetCommand; } }
        public ICommand SwapFromInventoryCommand { get { return _swapFromInventoryCommand; } }
        public ICommand SwapForLoanKitOrderCommand { get { return _swapForLoanKitOrderCommand; } }
        public ICommand RemoveLoanKitOrderCommand { get { return _removeLoanKitOrderCommand; } }
        public ICommand ChangePreferenceCommand { get { return _changePreferenceCommand; } }
        public ICommand ManageProcedureExtrasCommand { get { return _manageProcedureExtrasCommand; } }

        public override string Title
        {
            get { return "Booking Details"; }
        }

        public PackCalendarItemDTO SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                _selectedPack = value;
                RaisePropertyChanged(() => SelectedPack);
                // A selection change can enable or disable any of the ten commands, so all of them
                // are re-queried.
                RaiseCommandsChanged();
            }
        }

        public LoanKitHeaderDTO SelectedLoanKit
        {
            get { return _selectedLoanKit; }
            set
            {
                _selectedLoanKit = value;
                RaisePropertyChanged(() => SelectedLoanKit);
                RaiseCommandsChanged();
            }
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Replaces Model with the booking the server returns, then re-evaluates the commands
            // before calling the callback. OnLoanKitOrdered calls this too, to read the booking
            // again after an order is added.
            DataService.DispatchRequest<GetBookingRequest, GetBookingResponse>(new GetBookingRequest { EntityId = id }, response =>
            {
                Model = response.Entity;
                RaiseCommandsChanged();
                callback();
            });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Approving and declining need a separate permission, BookingDetailsApproveDecline,
            // which SetStatus asks for.
            return PermissionEnum.BookingDetailsUpdate;
        }

        protected override void DispatchSaveRequest(Action<BookingFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveBookingRequest, SaveBookingResponse>(new SaveBookingRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        /// <summary>
        /// Approving or declining takes an operator with the approve/decline permission; the
        /// booking is saved at once with its new status.
        /// </summary>
        private void SetStatus(BookingStatusEnum status)
        {
            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
            {
                PermissionsRequired = new[] { PermissionEnum.BookingDetailsApproveDecline },
                Callback = authorised =>
                {
                    // When authorised is false, the status stays as it was and nothing is saved.
                    if (authorised)
                    {
                        // The status before the change is kept in OriginalBookingStatus, so the
                        // saved booking carries both the old and new status, for example Declined
                        // and then Approved.
                        Model.OriginalBookingStatus = Model.BookingStatus;
                        Model.BookingStatus = status;
                        Save();
                    }
                }
            });
        }

        /// <summary>
        /// Opens the pack look-up; the pack chosen there is added to the booking, in place of
        /// packToSwap when one is given.
        /// </summary>
        private void ChoosePack(PackCalendarItemDTO packToSwap)
        {
            // This is stored before navigating because OnPackChosen runs later, when the look-up
            // publishes its result.
            _packToSwap = packToSwap;
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(OnPackChosen);
            var query = new UriQuery();
            query.Add("FromFunction", "BookingDetails");
            // Only trackable packs are offered here (IsTrackable = true), whereas the autoclave
            // locate look-ups leave IsTrackable null.
            NavigateToView(RegionNames.PopupRegion, ViewNames.ScanPackLookUpView, query, new ScanPackLookUpFilterDTO { IsTrackable = true });
        }

        private void OnPackChosen(ScanPackLookUpResultDTO pack)
        {
            // Unsubscribing first means a later look-up result meant for another screen is not
            // added here. A null result, where no pack was chosen, leaves the booking unchanged.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(OnPackChosen);
            if (pack == null)
            {
                return;
            }

            // In a swap the old set goes first, through MovePack, which also clears SelectedPack.
            if (_packToSwap != null)
            {
                MovePack(_packToSwap);
            }

            // The new set goes into both Packs and AddedPacks. Because it is in AddedPacks,
            // MovePack can drop it without listing it for removal if it is taken off again before
            // saving.
            var added = new PackCalendarItemDTO { PackId = pack.Id, UniqueCode = pack.UniqueCode };
            Model.Packs.Add(added);
            Model.AddedPacks.Add(added);
            // Raising the change on Model makes views bound through Model read the lists again.
            RaisePropertyChanged(() => Model);
        }

        private void RemoveSet()
        {
            MovePack(SelectedPack);
            RaisePropertyChanged(() => Model);
        }

        /// <summary>
        /// Takes a pack off the booking: one added in this edit is simply dropped, one the booking
        /// had is listed for removal.
        /// </summary>
        private void MovePack(PackCalendarItemDTO pack)
        {
            Model.Packs.Remove(pack);
            // Remove returns false when the pack was not added during this edit, so only sets the
            // booking already had go into RemovedPacks. For example, a set that is added and then
            // removed leaves all three lists as they were.
            if (!Model.AddedPacks.Remove(pack))
            {
                Model.RemovedPacks.Add(pack);
            }

            // Clearing the selection goes through the setter, which also re-queries the commands.
            SelectedPack = null;
        }

        private void SwapForLoanKitOrder()
        {
            // The selected set is remembered so that OnLoanKitOrdered can take it off once the
            // order is saved.
            _packToSwap = SelectedPack;
            OrderLoanKit("SwapForLoanKitOrder");
        }

        /// <summary>
        /// LoanKit's order screen makes the order for this booking; once it is saved the set it
        /// replaces (if any) leaves the booking and the booking is read again.
        /// </summary>
        private void OrderLoanKit(string reason)
        {
            // Adding clears any swap left over from an earlier call, so a plain add never removes
            // a set.
            if (reason == "AddLoanKitOrder")
            {
                _packToSwap = null;
            }

            EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Subscribe(OnLoanKitOrdered);
            var query = new UriQuery();
            query.Add("FromFunction", "BookingDetails");
            query.Add("BookingId", Model.Id.ToString());
            // The reason becomes a query key whose value is the text "True", for example
            // SwapForLoanKitOrder=True.
            query.Add(reason, true.ToString());
            NavigateToView(RegionNames.PopupRegion, "LoanKitOrderAddView", query);
        }

        private void OnLoanKitOrdered(bool saved)
        {
            EventAggregator.GetEvent<LoanKitOrderAddedEvent>().Unsubscribe(OnLoanKitOrdered);
            // If the order popup closes without saving, nothing on the booking changes.
            if (!saved)
            {
                return;
            }

            // A swap removes the old set and saves at once. A plain add instead reads the booking
            // again from the server.
            if (_packToSwap != null)
            {
                MovePack(_packToSwap);
                Save(false);
                return;
            }

            OnNavigateToViewForEditing(Model.Id, () => { });
        }

        /// <summary>
        /// The booking's consultant preferences are listed in the change preference screen; the ids
        /// it keeps on OK become the booking's.
        /// </summary>
        private void ChangePreference()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<List<Guid>>>().Subscribe(OnPreferencesChanged);
            NavigateToView(RegionNames.PopupRegion, "BookingDetailsChangePreferenceView", null, Model.ConsultantPreferenceIds);
        }

        private void OnPreferencesChanged(List<Guid> preferenceIds)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<List<Guid>>>().Unsubscribe(OnPreferencesChanged);
            // The returned list replaces the booking's whole preference list; preferences have no
            // change list.
            Model.ConsultantPreferenceIds = preferenceIds;
        }

        private void RemoveLoanKitOrder()
        {
            // Unlike MovePack, there is no added list to check here, so every removed order goes
            // into LoanKitsToRemove.
            Model.LoanKits.Remove(SelectedLoanKit);
            Model.LoanKitsToRemove.Add(SelectedLoanKit);
            // The selection is cleared only after the two lines above have used it, and clearing
            // it disables the remove command.
            SelectedLoanKit = null;
            RaisePropertyChanged(() => Model);
        }

        private void RaiseCommandsChanged()
        {
            // This array must list every command field. A command left out would keep a stale
            // enabled state after a load or a selection change.
            foreach (var command in new[] { _declineBookingCommand, _approveBookingCommand, _addExtraSetFromInventoryCommand, _addLoanKitOrderCommand, _removeSetCommand, _swapFromInventoryCommand, _swapForLoanKitOrderCommand, _removeLoanKitOrderCommand, _changePreferenceCommand, _manageProcedureExtrasCommand })
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
