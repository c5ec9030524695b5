/*
 * Lets a user build one set of pack changes and apply it to several procedure extras at once. Each
 * add, edit or remove command stores a process type in _process and opens the pack search popup.
 * The picks come back through PackProcedureExtraSearchEvent into OnPacksSelected, which adds them
 * either to PreferredPacks or to the selected preferred entry's own AlternativePacks list. The
 * AlternativePacks grid is rebuilt from that list whenever the selection or its contents change,
 * and each rebuild re-evaluates the command states. Confirm asks first, then sends the preferred
 * list, with alternatives nested inside, for the ids read at navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// Edits the preferred and alternative items of every procedure extra selected in the list at
    /// once: each item is added, edited or removed as picked in ProcedureExtraSearchPackView, and
    /// Confirm sends the whole change with SaveProcedureExtraMultiEditRequest.
    /// </summary>
    [Export(typeof(IProcedureExtraMultiEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ProcedureExtraMultiEditViewModel : NavigationAwareViewModel, IProcedureExtraMultiEditViewModel
    {
        private readonly DelegateCommand _addPreferredCommand;
        private readonly DelegateCommand _editPreferredCommand;
        private readonly DelegateCommand _removePreferredCommand;
        private readonly DelegateCommand _removePreferredFromGridCommand;
        private readonly DelegateCommand _addAlternativeCommand;
        private readonly DelegateCommand _removeAlternativeCommand;
        private readonly DelegateCommand _removeAlternativeFromGridCommand;
        private readonly DelegateCommand _confirmCommand;
        private readonly DelegateCommand _cancelCommand;
        /// <summary>
        /// Ids of the procedure extras the change applies to, read from the navigation context on
        /// arrival; Confirm sends them unchanged.
        /// </summary>
        private IList<Guid> _procedureExtraIds;
        /// <summary>
        /// Process type of the last search opened; OnPacksSelected runs later from the event, so it
        /// needs this to know which list the picks go to and how to mark them.
        /// </summary>
        private ConsultantPreferenceRequestTypeEnum _process;
        private ProcedureExtraPackEditDTO _selectedPreferredPack;
        private ProcedureExtraPackEditDTO _selectedAlternativePack;

        public ProcedureExtraMultiEditViewModel()
        {
            _addPreferredCommand = new DelegateCommand(() => SearchPacks(ConsultantPreferenceRequestTypeEnum.AddPreferred));
            _editPreferredCommand = new DelegateCommand(() => SearchPacks(ConsultantPreferenceRequestTypeEnum.EditPreferred));
            _removePreferredCommand = new DelegateCommand(() => SearchPacks(ConsultantPreferenceRequestTypeEnum.RemovePreferred));
            // Removing an entry from the grid also drops any alternatives stored on it.
            _removePreferredFromGridCommand = new DelegateCommand(() => PreferredPacks.Remove(SelectedPreferredPack), () => SelectedPreferredPack != null);
            // Alternatives can be added under any selected preferred entry not marked
            // RemovePreferred, but removed only under one marked EditPreferred; e.g. an entry from
            // AddPreferred allows AddAlternative but not RemoveAlternative.
            _addAlternativeCommand = new DelegateCommand(() => SearchPacks(ConsultantPreferenceRequestTypeEnum.AddAlternative),
                () => SelectedPreferredPack != null && SelectedPreferredPack.Process != ConsultantPreferenceRequestTypeEnum.RemovePreferred);
            _removeAlternativeCommand = new DelegateCommand(() => SearchPacks(ConsultantPreferenceRequestTypeEnum.RemoveAlternative),
                () => SelectedPreferredPack != null && SelectedPreferredPack.Process == ConsultantPreferenceRequestTypeEnum.EditPreferred);
            _removeAlternativeFromGridCommand = new DelegateCommand(RemoveAlternativeFromGrid, () => SelectedAlternativePack != null);
            _confirmCommand = new DelegateCommand(Confirm, () => PreferredPacks.Any());
            _cancelCommand = new DelegateCommand(GoBack);
            PreferredPacks = new ObservableCollection<ProcedureExtraPackEditDTO>();
            AlternativePacks = new ObservableCollection<ProcedureExtraPackEditDTO>();
        }

        public string Title
        {
            get { return "Procedure Extra Multi Edit"; }
        }

        /// <summary>
        /// Entries sent on Confirm; each carries its own Process and the alternatives nested under
        /// it.
        /// </summary>
        public ObservableCollection<ProcedureExtraPackEditDTO> PreferredPacks { get; private set; }

        /// <summary>
        /// The alternatives of the selected preferred item, as the grid shows them.
        /// </summary>
        public ObservableCollection<ProcedureExtraPackEditDTO> AlternativePacks { get; private set; }

        /// <summary>
        /// Changing the selection rebuilds the alternatives grid from the new entry and clears the
        /// alternative selection.
        /// </summary>
        public ProcedureExtraPackEditDTO SelectedPreferredPack
        {
            get { return _selectedPreferredPack; }
            set
            {
                _selectedPreferredPack = value;
                RaisePropertyChanged(() => SelectedPreferredPack);
                SetAlternativePackList();
            }
        }

        /// <summary>
        /// Refreshes commands so RemoveAlternativeFromGrid tracks whether an alternative is picked.
        /// </summary>
        public ProcedureExtraPackEditDTO SelectedAlternativePack
        {
            get { return _selectedAlternativePack; }
            set
            {
                _selectedAlternativePack = value;
                RaisePropertyChanged(() => SelectedAlternativePack);
                RefreshButtons();
            }
        }

        public ICommand AddPreferredCommand { get { return _addPreferredCommand; } }
        public ICommand EditPreferredCommand { get { return _editPreferredCommand; } }
        public ICommand RemovePreferredCommand { get { return _removePreferredCommand; } }
        public ICommand RemovePreferredFromGridCommand { get { return _removePreferredFromGridCommand; } }
        public ICommand AddAlternativeCommand { get { return _addAlternativeCommand; } }
        public ICommand RemoveAlternativeCommand { get { return _removeAlternativeCommand; } }
        public ICommand RemoveAlternativeFromGridCommand { get { return _removeAlternativeFromGridCommand; } }
        public ICommand ConfirmCommand { get { return _confirmCommand; } }
        public ICommand CancelCommand { get { return _cancelCommand; } }

        /// <summary>
        /// Opens the pack search, leaving out the packs already listed (and, for alternatives, the
        /// selected item's alternatives); the packs picked there arrive in OnPacksSelected.
        /// </summary>
        private void SearchPacks(ConsultantPreferenceRequestTypeEnum process)
        {
            _process = process;
            var query = new UriQuery();
            // Each listed pack id is added under a repeated id key; e.g. AddAlternative with two
            // preferred entries, the selected one holding one alternative, yields
            // AddType=AddAlternative plus three id values.
            query.Add("AddType", process.ToString());
            var listed = PreferredPacks.AsEnumerable();
            if (process == ConsultantPreferenceRequestTypeEnum.AddAlternative || process == ConsultantPreferenceRequestTypeEnum.RemoveAlternative)
            {
                // Reached only with a preferred entry selected, as both alternative commands
                // require one to execute.
                listed = listed.Concat(SelectedPreferredPack.AlternativePacks);
            }

            foreach (var pack in listed)
            {
                query.Add("id", pack.PackId.ToString());
            }

            NavigateToView("PopupRegion", "ProcedureExtraSearchPackView", query);
        }

        private void OnPacksSelected(IList<ProcedureExtraPackDTO> packs)
        {
            // A null list leaves every list unchanged.
            if (packs == null)
            {
                return;
            }

            var alternative = _process == ConsultantPreferenceRequestTypeEnum.AddAlternative || _process == ConsultantPreferenceRequestTypeEnum.RemoveAlternative;
            var target = alternative ? SelectedPreferredPack.AlternativePacks : (IList<ProcedureExtraPackEditDTO>)PreferredPacks;
            // Packs already in the target list by PackId are skipped; e.g. a target holding A and
            // B with picks B and C adds only C, tagged with the current _process.
            foreach (var pack in packs.Where(p => target.All(x => x.PackId != p.Id)))
            {
                // Id and PackId both take the pack's id, and each new entry starts with an empty
                // alternatives list so later alternative picks have a list to go into.
                target.Add(new ProcedureExtraPackEditDTO
                {
                    Process = _process,
                    Id = pack.Id,
                    PackId = pack.Id,
                    Code = pack.Code,
                    UserCode = pack.UserCode,
                    GIAI = pack.GIAI,
                    Description = pack.Description,
                    TrayType = pack.Type,
                    Speciality = pack.Speciality,
                    DefaultTransferPoint = pack.TransferPoint,
                    AlternativePacks = new List<ProcedureExtraPackEditDTO>()
                });
            }

            // Rebuilds the alternatives grid so alternative picks appear and the command states
            // match the new lists.
            SetAlternativePackList();
        }

        private void RemoveAlternativeFromGrid()
        {
            // Removes from the entry's own list, which is what Confirm sends; the grid collection
            // is then rebuilt from it.
            SelectedPreferredPack.AlternativePacks.Remove(SelectedAlternativePack);
            SetAlternativePackList();
        }

        private void Confirm()
        {
            // Nothing is sent unless the user confirms; once the response arrives the view
            // navigates back.
            RaiseConfirmInteractionRequest("Confirm Changes", "Are you sure?  These changes will be applied to all selected Procedure Extras?", confirmed =>
            {
                if (!confirmed)
                {
                    return;
                }

                // Alternatives travel inside each preferred entry rather than as a separate list.
                var entity = new ProcedureExtraMultiEditDTO { ProcedureExtraIds = _procedureExtraIds, Packs = PreferredPacks.ToList() };
                DataService.DispatchRequest<SaveProcedureExtraMultiEditRequest, ProcedureExtraMultiEditResponse>(
                    new SaveProcedureExtraMultiEditRequest { Entity = entity }, response => GoBack());
            });
        }

        private void SetAlternativePackList()
        {
            AlternativePacks.Clear();
            // Writes the field, not the property, so no change notification or extra refresh runs;
            // the rows it pointed at are gone after Clear.
            _selectedAlternativePack = null;
            if (SelectedPreferredPack != null)
            {
                foreach (var pack in SelectedPreferredPack.AlternativePacks)
                {
                    AlternativePacks.Add(pack);
                }
            }

            RefreshButtons();
        }

        private void RefreshButtons()
        {
            // Re-evaluates each command whose can-execute reads the selections or PreferredPacks;
            // the add, edit, remove-preferred and cancel commands have no condition.
            foreach (var command in new[] { _removePreferredFromGridCommand, _addAlternativeCommand, _removeAlternativeCommand, _removeAlternativeFromGridCommand, _confirmCommand })
            {
                command.RaiseCanExecuteChanged();
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Each arrival starts empty: the list is cleared and the selection reset through the
            // property, which also empties the alternatives grid and refreshes commands.
            _procedureExtraIds = GetMultipleIdsFromContext(navigationContext);
            PreferredPacks.Clear();
            SelectedPreferredPack = null;
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Picks are handled only while the view is active; OnViewDeactivated unsubscribes the
            // same handler.
            EventAggregator.GetEvent<PackProcedureExtraSearchEvent>().Subscribe(OnPacksSelected);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<PackProcedureExtraSearchEvent>().Unsubscribe(OnPacksSelected);
            base.OnViewDeactivated();
        }
    }
}
