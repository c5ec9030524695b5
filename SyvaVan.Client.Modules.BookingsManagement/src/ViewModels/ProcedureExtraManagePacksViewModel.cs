/*
 * Edits one procedure extra record, shown to users as a procedure cluster: its description, an
 * optional parent or booking supplier, and a list of preferred packs, each with its own list of
 * alternative packs. Navigation either creates a blank model or loads a record by id, and can turn
 * a loaded record straight into an unsaved copy. The add buttons open a pack search popup in
 * PopupRegion. The chosen packs come back through PackProcedureExtraSearchEvent while the view is
 * active, and _addType routes them. Every edit sets _isDirty, which gates saving, and Save first
 * offers to strip alternatives that are also preferred before handing over to the base save.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.BookingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;

#endregion

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under IProcedureExtraManagePacksViewModel; KeepAlive = false tells Prism to
    /// remove the view from its region when it is navigated away from.
    /// </summary>
    [Export(typeof (IProcedureExtraManagePacksViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ProcedureExtraManagePacksViewModel
        : AddEditRecordViewModel<ProcedureExtraFullDTO>, IProcedureExtraManagePacksViewModel
    {
        private readonly IBookingsManagementDataService _bookingsManagementDataService;
        private readonly ILookupsDataService _lookupsDataService;
        private readonly DelegateCommand _addPreferredPackCommand;
        private readonly DelegateCommand _removePreferredPackCommand;
        private readonly DelegateCommand _addAlternativePackCommand;
        private readonly DelegateCommand _removeAlternativePackCommand;
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _duplicateCommand;
        private readonly DelegateCommand _resyncBookingEngineCommand;
        private DelegateCommand<string> _clearCommand;
        /// <summary>
        /// Remembers which add button opened the search popup, so OnPacksSelected knows whether
        /// returned packs become new preferred packs or alternatives of SelectedPreferredPack;
        /// starting another add overwrites it.
        /// </summary>
        private ConsultantPreferenceRequestTypeEnum _addType;
        /// <summary>
        /// Working collection bound to the preferred grid; it is written back into
        /// Model.PreferredPacks only in DispatchSaveRequest.
        /// </summary>
        private ObservableCollection<ProcedureExtraPreferredPackDTO> _preferredPacks;
        private ObservableCollection<ForeignKeyItem> _parentProcedureExtras;
        private ObservableCollection<LookupHeaderDTO> _bookingSuppliers;
        private ProcedureExtraPreferredPackDTO _selectedPreferredPack;
        private ProcedureExtraPackDTO _selectedAlternativePack;
        /// <summary>
        /// Set by the Description, parent and supplier setters and by every add or remove handler,
        /// and reset only in OnNavigatedToView; CanSave and Cancel read it.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Taken from the IsDuplicating navigation value; when true, a record loaded for editing is
        /// converted into a copy as soon as it arrives.
        /// </summary>
        private bool _isDuplicate;

        #region Constructor

        [ImportingConstructor]
        public ProcedureExtraManagePacksViewModel(
            IProcedureExtraDescriptionValidator procedureExtraDescriptionValidator,
            IBookingsManagementDataService bookingsManagementDataService,
            ILookupsDataService lookupsDataService
            )
        {
            _bookingsManagementDataService = bookingsManagementDataService;
            _lookupsDataService = lookupsDataService;

            // Each command pairs its action with a CanExecute check; every guarded action checks
            // again and throws InvalidOperationException if it runs while not allowed.
            _addPreferredPackCommand = new DelegateCommand(AddPreferredPack, CanAddPreferredPack);

            _removePreferredPackCommand = new DelegateCommand(RemovePreferredPack, CanRemovePreferredPack);

            _addAlternativePackCommand = new DelegateCommand(AddAlternativePack, CanAddAlternativePack);

            _removeAlternativePackCommand = new DelegateCommand(RemoveAlternativePack, CanRemoveAlternativePack);

            _cancelCommand = new DelegateCommand(Cancel);

            _duplicateCommand = new DelegateCommand(Duplicate, CanDuplicate);

            _resyncBookingEngineCommand = new DelegateCommand(ResyncBookingEngine, CanResyncBookingEngine);

            _clearCommand = new DelegateCommand<string>(ClearSelection);

            // The description validator is passed into ProcedureExtraValidator rather than used
            // directly.
            Validator = new ProcedureExtraValidator(procedureExtraDescriptionValidator);
        }

        #endregion

        #region Properties

        public bool HasChildProcedureExtras
        {
            get { return Model.HasChildProcedureExtras; }
            set
            {
                if (Model.HasChildProcedureExtras != value)
                {
                    Model.HasChildProcedureExtras = value;

                    // The flag feeds CanSelectParent, so both derived flags are announced again
                    // for the bindings.
                    RaisePropertyChanged(() => HasChildProcedureExtras);
                    RaisePropertyChanged(() => CanSelectParent);
                    RaisePropertyChanged(() => CanSelectSupplier);
                }
            }
        }

        /// <summary>
        /// A parent can be chosen only when no supplier is set, and either the record has no
        /// children or it is still new. For example, a saved record with children gives false, a
        /// new record with children and no supplier gives true, and any supplier gives false.
        /// </summary>
        public bool CanSelectParent
        {
            get { return ((Model.HasChildProcedureExtras == false) || (Model.Id == Guid.Empty)) && (Model.BookingSupplierId == null); }
        }

        /// <summary>
        /// A parent and a supplier exclude each other: once a parent is set, the supplier picker is
        /// disabled, and CanSelectParent is false while a supplier is set.
        /// </summary>
        public bool CanSelectSupplier
        {
            get { return Model.ParentProcedureExtraId == null; }
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    _isDirty = true;

                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public ProcedureExtraPreferredPackDTO SelectedPreferredPack
        {
            get { return _selectedPreferredPack; }
            set
            {
                if (_selectedPreferredPack != value)
                {
                    _selectedPreferredPack = value;

                    RaisePropertyChanged(() => SelectedPreferredPack);
                }

                // Runs even when the value did not change, so assigning the same item again still
                // clears the alternative selection and refreshes the commands;
                // OnAddAlternativePacks and RemoveAlternativePack rely on this.
                OnPreferredPackSelected();
            }
        }

        public ProcedureExtraPackDTO SelectedAlternativePack
        {
            get { return _selectedAlternativePack; }
            set
            {
                if (_selectedAlternativePack != value)
                {
                    _selectedAlternativePack = value;

                    RaisePropertyChanged(() => SelectedAlternativePack);
                }

                // Runs on every assignment so the two remove commands re-evaluate, since removing
                // a preferred pack is blocked while an alternative is selected.
                OnAlternativePackSelected();
            }
        }

        public Guid? ParentProcedureExtraId
        {
            get { return Model.ParentProcedureExtraId; }
            set
            {
                if (Model.ParentProcedureExtraId != value)
                {
                    Model.ParentProcedureExtraId = value;
                    _isDirty = true;

                    RaisePropertyChanged(() => ParentProcedureExtraId);
                    // Parent and supplier lock each other out, so both derived flags must be
                    // raised on each change.
                    RaisePropertyChanged(() => CanSelectParent);
                    RaisePropertyChanged(() => CanSelectSupplier);
                }
            }
        }

        public Guid? BookingSupplierId
        {
            get { return Model.BookingSupplierId; }
            set
            {
                if (Model.BookingSupplierId != value)
                {
                    Model.BookingSupplierId = value;
                    _isDirty = true;

                    RaisePropertyChanged(() => BookingSupplierId);
                    // Same mutual lock as ParentProcedureExtraId, seen from the supplier side.
                    RaisePropertyChanged(() => CanSelectParent);
                    RaisePropertyChanged(() => CanSelectSupplier);
                }
            }
        }

        public ObservableCollection<ProcedureExtraPreferredPackDTO> PreferredPacks
        {
            get { return _preferredPacks; }
            set
            {
                if (_preferredPacks != value)
                {
                    _preferredPacks = value;

                    RaisePropertyChanged(() => PreferredPacks);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> ParentProcedureExtras
        {
            get { return _parentProcedureExtras; }
            set
            {
                if (_parentProcedureExtras != value)
                {
                    _parentProcedureExtras = value;

                    RaisePropertyChanged(() => ParentProcedureExtras);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> BookingSuppliers
        {
            get { return _bookingSuppliers; }
            set
            {
                if (_bookingSuppliers != value)
                {
                    _bookingSuppliers = value;

                    RaisePropertyChanged(() => BookingSuppliers);
                }
            }
        }

        public ICommand ClearCommand
        {
            get { return _clearCommand; }
        }

        /// <summary>
        /// The command parameter names which picker to clear; any other string does nothing.
        /// Clearing goes through the properties, so the dirty flag and the CanSelect notifications
        /// fire as for a normal edit.
        /// </summary>
        private void ClearSelection(string obj)
        {
            switch (obj)
            {
                case "ParentProcedureExtra":
                    ParentProcedureExtraId = null;
                    return;
                case "BookingSupplier":
                    BookingSupplierId = null;
                    return;
            }
        }

        #endregion

        #region Add Preferred Pack Command

        public ICommand AddPreferredPackCommand
        {
            get { return _addPreferredPackCommand; }
        }

        public bool CanAddPreferredPack()
        {
            // Allowed whenever the user holds the save permission; no selection is needed.
            return AuthorizationService.HasPermission(GetSavePermission());
        }

        private void AddPreferredPack()
        {
            if (!CanAddPreferredPack())
            {
                throw new InvalidOperationException();
            }

            _addType = ConsultantPreferenceRequestTypeEnum.New;

            // Every currently preferred pack id is sent to the search view, each under the
            // repeated key "id".
            var query = new UriQuery();

            foreach (ProcedureExtraPreferredPackDTO pp in PreferredPacks)
            {
                query.Add("id", pp.Pack.Id.ToString());
            }

            NavigateToView("PopupRegion", "ProcedureExtraSearchPackView", query);
        }

        /// <summary>
        /// Adds each returned pack as a new preferred pack with an empty alternative list, skipping
        /// ids already present. Because the check runs after each Add, repeats within the batch are
        /// skipped too: with A already preferred, a batch of [A, B, A] adds only B.
        /// </summary>
        private void OnAddPreferredPacks(IList<ProcedureExtraPackDTO> packs)
        {
            foreach (ProcedureExtraPackDTO pack in packs)
            {
                // Don't allow the same pack to be added twice
                if (PreferredPacks.Any(x => x.Pack.Id == pack.Id)) continue;

                var record = new ProcedureExtraPreferredPackDTO
                    {
                        Pack = pack,
                        AlternativePacks = new List<ProcedureExtraPackDTO>()
                    };

                PreferredPacks.Add(record);

                // Each added pack is selected in turn, so the last pack added ends up selected and
                // the alternative selection is cleared.
                SelectedPreferredPack = record;

                _isDirty = true;

                SaveCommandCanExecuteChanged();
            }
        }

        /// <summary>
        /// Remove Preferred Pack Command
        /// </summary>
        public ICommand RemovePreferredPackCommand
        {
            get { return _removePreferredPackCommand; }
        }

        public bool CanRemovePreferredPack()
        {
            // Requiring no selected alternative keeps the two remove buttons from acting on the
            // same selection at once.
            return SelectedPreferredPack != null
                && SelectedAlternativePack == null
                && AuthorizationService.HasPermission(GetSavePermission());
        }

        private void RemovePreferredPack()
        {
            if (!CanRemovePreferredPack())
            {
                throw new InvalidOperationException();
            }

            // Removal happens only in the confirm callback, and it removes whatever
            // SelectedPreferredPack holds at that moment.
            RaiseConfirmInteractionRequest(
                "Remove Preferred Item",
                "Are you sure you want to remove this item?",
                "Yes",
                "Cancel",
                confirm =>
                    {
                        if (confirm)
                        {
                            PreferredPacks.Remove(SelectedPreferredPack);

                            // Clearing the selection refreshes the remove and add-alternative
                            // commands through OnPreferredPackSelected.
                            SelectedPreferredPack = null;

                            _isDirty = true;

                            SaveCommandCanExecuteChanged();
                        }
                    });
        }

        #endregion

        #region Add Alternative Pack Command

        public ICommand AddAlternativePackCommand
        {
            get { return _addAlternativePackCommand; }
        }

        public bool CanAddAlternativePack()
        {
            // Alternatives always belong to a preferred pack, so one must be selected.
            return SelectedPreferredPack != null
                && AuthorizationService.HasPermission(GetSavePermission());
        }

        private void AddAlternativePack()
        {
            if (!CanAddAlternativePack())
            {
                throw new InvalidOperationException();
            }

            _addType = ConsultantPreferenceRequestTypeEnum.Alternative;

            var query = new UriQuery();

            // The selected preferred pack's own id goes first, followed by the ids of its current
            // alternatives.
            query.Add("id", SelectedPreferredPack.Pack.Id.ToString());

            foreach (ProcedureExtraPackDTO ap in SelectedPreferredPack.AlternativePacks)
            {
                query.Add("id", ap.Id.ToString());
            }

            NavigateToView("PopupRegion", "ProcedureExtraSearchPackView", query);
        }

        /// <summary>
        /// Appends returned packs to SelectedPreferredPack's alternatives, skipping ids already in
        /// that list. Duplicates are checked only within that one list; an alternative that is also
        /// another preferred pack gets through here and is handled in Save.
        /// </summary>
        private void OnAddAlternativePacks(IList<ProcedureExtraPackDTO> packs)
        {
            foreach (ProcedureExtraPackDTO pack in packs)
            {
                // Don't allow the same pack to be added twice
                if (SelectedPreferredPack.AlternativePacks.Any(x => x.Id == pack.Id))
                {
                    continue;
                }

                SelectedPreferredPack.AlternativePacks.Add(pack);

                _isDirty = true;

                SaveCommandCanExecuteChanged();
            }

            // The alternative list is changed in place, so the selection is set to null and back.
            // This raises PropertyChanged twice so bindings read the list again, and it clears
            // SelectedAlternativePack.
            var selected = SelectedPreferredPack;
            SelectedPreferredPack = null;
            SelectedPreferredPack = selected;
        }

        /// <summary>
        /// Remove Alternative Pack Command
        /// </summary>
        public ICommand RemoveAlternativePackCommand
        {
            get { return _removeAlternativePackCommand; }
        }

        public bool CanRemoveAlternativePack()
        {
            // The preferred pack is not checked here because an alternative can only be selected
            // within a selected preferred pack.
            return SelectedAlternativePack != null
                && AuthorizationService.HasPermission(GetSavePermission());
        }

        private void RemoveAlternativePack()
        {
            if (!CanRemoveAlternativePack())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest(
                "Remove Alternative Item",
                "Are you sure you want to remove this item?",
                "Yes",
                "Cancel",
                confirm =>
                    {
                        if (confirm)
                        {
                            // Removes from the selected preferred pack's list, then clears the
                            // alternative selection, which refreshes both remove commands.
                            SelectedPreferredPack.AlternativePacks.Remove(SelectedAlternativePack);

                            SelectedAlternativePack = null;

                            _isDirty = true;

                            SaveCommandCanExecuteChanged();

                            // Same null-and-reselect step as in OnAddAlternativePacks, so bindings
                            // read the changed list again.
                            var selected = SelectedPreferredPack;
                            SelectedPreferredPack = null;
                            SelectedPreferredPack = selected;
                        }
                    });
        }

        #endregion

        #region Resync Booking Engine Command

        public ICommand ResyncBookingEngineCommand
        {
            get { return _resyncBookingEngineCommand; }
        }

        /// <summary>
        /// Uses the visibility admin permission rather than the add or edit permission used by
        /// GetSavePermission.
        /// </summary>
        public bool IsResyncBookingEngineVisible
        {
            get { return AuthorizationService.HasPermission(PermissionEnum.ProcedureExtraVisibilityAdmin); }
        }

        private bool CanResyncBookingEngine()
        {
            // Only needs a model; the id is sent as it stands.
            return (Model != null)
                   && AuthorizationService.HasPermission(PermissionEnum.ProcedureExtraVisibilityAdmin);
        }

        private void ResyncBookingEngine()
        {
            if (!CanResyncBookingEngine())
            {
                throw new InvalidOperationException();
            }

            var request = new ResyncBookingProcedureExtraRequest
                {
                    ProcedureExtraId = Model.Id
                };

            // The response carries no data, and its arrival only triggers the confirmation
            // notification.
            DataService.DispatchRequest<ResyncBookingProcedureExtraRequest, EmptyResponse>
                (request, response =>
                              {
                                  RaiseNotificationRequest("Resync Procedure Cluster", "The procedure cluster has sent an update message to the bookings engine");
                              });
        }

        #endregion

        #region Cancel Command

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        private void Cancel()
        {
            // Asks for confirmation only when there are unsaved edits; otherwise it goes back at
            // once.
            if (_isDirty)
            {
                RaiseConfirmInteractionRequest(
                    "Cancel",
                    "Are you sure?  You will not apply these changes?",
                    c =>
                        {
                            if (c)
                            {
                                GoBack();
                            }

                        });
            }
            else
            {
                GoBack();
            }
        }

        #endregion

        #region Duplicate Command

        public ICommand DuplicateCommand
        {
            get { return _duplicateCommand; }
        }

        public bool CanDuplicate()
        {
            // Only a record that already has an id can be duplicated. After
            // DuplicateProcedureExtra sets Model.Id to Guid.Empty this becomes false, which is why
            // that method raises CanExecuteChanged.
            return (Model != null) && (Model.Id != Guid.Empty)
                   && AuthorizationService.HasPermission(GetSavePermission());
        }

        private void Duplicate()
        {
            if (!CanDuplicate())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest(
                "Duplicate Procedure Cluster",
                "Are you sure you want to duplicate this existing record?",
                "Yes",
                "Cancel",
                confirm =>
                    {
                        if (confirm)
                        {
                            DuplicateProcedureExtra();
                        }
                    });
        }

        /// <summary>
        /// Turns the loaded model into an unsaved copy in place by clearing the record id, the
        /// description and every preferred pack id. Nothing is sent to the server until the user
        /// saves.
        /// </summary>
        private void DuplicateProcedureExtra()
        {
            if (Model == null)
            {
                return;
            }
            Title = "Duplicate Existing Procedure Cluster";
            // Goes through the Description setter, so a record that had a description becomes
            // dirty here, which lets CanSave pass.
            Description = String.Empty;
            Model.Id = Guid.Empty;

            foreach (ProcedureExtraPreferredPackDTO pp in Model.PreferredPacks)
            {
                pp.Id = Guid.Empty;
            }

            // PreferredPacks is a separate collection and can hold packs that are not in
            // Model.PreferredPacks, so its ids are cleared as well.
            foreach (ProcedureExtraPreferredPackDTO pp in PreferredPacks)
            {
                pp.Id = Guid.Empty;
            }

            _duplicateCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Search Dialog Closed Methods

        /// <summary>
        /// A null list is ignored; otherwise _addType, set by the button that opened the search,
        /// decides the target.
        /// </summary>
        private void OnPacksSelected(IList<ProcedureExtraPackDTO> packs)
        {
            if (packs != null)
            {
                switch (_addType)
                {
                    case ConsultantPreferenceRequestTypeEnum.New:
                        OnAddPreferredPacks(packs);
                        break;
                    case ConsultantPreferenceRequestTypeEnum.Alternative:
                        OnAddAlternativePacks(packs);
                        break;
                }
            }
        }

        #endregion

        #region Data Grid Selected Methods

        /// <summary>
        /// The remove and add-alternative commands depend on the preferred selection. Clearing the
        /// alternative selection ensures an alternative of one pack is never left selected under
        /// another.
        /// </summary>
        private void OnPreferredPackSelected()
        {
            _removePreferredPackCommand.RaiseCanExecuteChanged();
            _addAlternativePackCommand.RaiseCanExecuteChanged();

            SelectedAlternativePack = null;
        }

        /// <summary>
        /// The remove-preferred command is refreshed too, because it is disabled whenever an
        /// alternative is selected.
        /// </summary>
        private void OnAlternativePackSelected()
        {
            _removeAlternativePackCommand.RaiseCanExecuteChanged();
            _removePreferredPackCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Base override

        /// <summary>
        /// State is reset before the base navigation runs, so the add and edit paths it leads to
        /// start with a clean flag, an empty collection and the duplicate mode already known.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _isDirty = false;

            PreferredPacks = new ObservableCollection<ProcedureExtraPreferredPackDTO>();

            // A missing value gives null, which is treated as not duplicating.
            _isDuplicate = GetValueFromContextBool("IsDuplicating") ?? false;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            Title = "Add Procedure Cluster";

            base.OnNavigateToViewForAdding();

            // A new model has no id, so this disables the duplicate command.
            _duplicateCommand.RaiseCanExecuteChanged();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set before the load request returns; DuplicateProcedureExtra later sets
            // the same duplicate title again.
            Title = _isDuplicate ? "Duplicate Existing Procedure Cluster" : "Edit Procedure Cluster";

            var request = new GetProcedureExtraRequest { EntityId = id };

            DataService.DispatchRequest<GetProcedureExtraRequest, ProcedureExtraResponse>
                (request,
                 response =>
                     {
                         // The grid collection is rebuilt from the loaded record, so it starts
                         // with the same pack objects as Model.PreferredPacks.
                         Model = response.Entity;
                         PreferredPacks = new ObservableCollection<ProcedureExtraPreferredPackDTO>(Model.PreferredPacks);

                         if (_isDuplicate)
                         {
                             // Converted after PreferredPacks is filled so both lists get their
                             // ids cleared; the description setter inside also marks the copy
                             // dirty.
                             DuplicateProcedureExtra();
                         }

                         _duplicateCommand.RaiseCanExecuteChanged();

                         // The caller's callback runs only after the model, the packs and the
                         // duplicate state are all in place.
                         callback();
                     });
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The two lookup lists load independently and may arrive in either order; each one is
            // sorted by Description before binding.
            _bookingsManagementDataService.GetAllParentProcedureExtras(list =>
                                                                           {
                                                                               ParentProcedureExtras =
                                                                                        new ObservableCollection
                                                                                            <ForeignKeyItem>(
                                                                                            list.OrderBy(
                                                                                                x => x.Description));
                                                                           });

            _lookupsDataService.GetBookingSupplierList(list =>
                                                           {
                                                               BookingSuppliers =
                                                                        new ObservableCollection
                                                                            <LookupHeaderDTO>(
                                                                            list.OrderBy(
                                                                                x => x.Description));
                                                           }, false);
        }

        protected override void CreateDefaultModel()
        {
            // Starts with an empty preferred list so code that loops over Model.PreferredPacks
            // works on a blank record.
            Model = new ProcedureExtraFullDTO
            {
                PreferredPacks = new List<ProcedureExtraPreferredPackDTO>()
            };
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Saved records need the edit permission and new ones the add permission; all the pack
            // add and remove commands share this check.
            return IsEditing ? PermissionEnum.ProcedureExtraEdit : PermissionEnum.ProcedureExtraAdd;
        }

        public override bool CanSave()
        {
            // Saving needs an unsaved edit, at least one preferred pack and whatever the base
            // class checks.
            return _isDirty && PreferredPacks.Any() && base.CanSave();
        }

        public override void Save()
        {
            // First pass only detects whether any alternative id equals the id of any preferred
            // pack, its own included, and stops at the first match.
            bool showWarning = false;

            foreach (ProcedureExtraPreferredPackDTO pp in PreferredPacks)
            {
                for (int x = pp.AlternativePacks.Count - 1; x >= 0; x--)
                {
                    if (PreferredPacks.Any(p => p.Pack.Id == pp.AlternativePacks[x].Id))
                    {
                        showWarning = true;
                        break;
                    }
                }
                if (showWarning)
                {
                    break;
                }
            }

            if (showWarning)
            {
                // If the user declines, nothing is removed and base.Save is never called, so the
                // record stays unsaved.
                RaiseConfirmInteractionRequest(
                    "Matching Alternative Items",
                    "Alternative items are also allocated as the prefered items." +
                    Environment.NewLine +
                    Environment.NewLine +
                    "Do you want them removed before save?",
                    c =>
                        {
                            if (c)
                            {
                                foreach (ProcedureExtraPreferredPackDTO pp in PreferredPacks)
                                {
                                    // Walks each list backwards so RemoveAt does not shift entries
                                    // not yet visited. For example, P1 with alternatives [P2, X],
                                    // where P2 is also preferred, keeps only X.
                                    for (int x = pp.AlternativePacks.Count - 1; x >= 0; x--)
                                    {
                                        if (PreferredPacks.Any(p => p.Pack.Id == pp.AlternativePacks[x].Id))
                                        {
                                            pp.AlternativePacks.RemoveAt(x);
                                        }
                                    }
                                }

                                base.Save();
                            }
                        });
            }
            else
            {
                base.Save();
            }
        }

        protected override void DispatchSaveRequest(Action<ProcedureExtraFullDTO> onSaved)
        {
            // Copies the edited grid collection back into the model, since the grid works on a
            // separate list.
            Model.PreferredPacks = PreferredPacks.ToList();

            var request = new SaveProcedureExtraRequest
            {
                Entity = Model
            };

            DataService.DispatchRequest<SaveProcedureExtraRequest, ProcedureExtraResponse>
                (request, response => onSaved(response.Entity));
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Pack search results are received only while this view is active.
            EventAggregator.GetEvent<Infrastructure.Events.PackProcedureExtraSearchEvent>().Subscribe(OnPacksSelected);
        }

        protected override void OnViewDeactivated()
        {
            // Unsubscribes on deactivation, matching OnViewActivated, so results from a later
            // search are not applied to this view.
            EventAggregator.GetEvent<Infrastructure.Events.PackProcedureExtraSearchEvent>().Unsubscribe(OnPacksSelected);

            base.OnViewDeactivated();
        }

        #endregion
    }
}
