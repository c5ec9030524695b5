/*
 * Runs a popup editor that applies one batch of pack and cluster changes to several consultant
 * preferences at once. Navigation supplies the preference ids and the procedure ids; tab 0 edits
 * preferred packs and their alternatives, and tab 1 edits parent clusters and their child extras.
 * Pack commands record the requested operation in _process and open a pack search view. The chosen
 * packs come back through PackConsultantPreferenceSearchEvent, which is subscribed only while this
 * view is active, and are merged according to _process. Cluster commands load the available
 * extras, show a selection dialog through SelectProcedureExtraRequest and merge the ticked items
 * tagged with their operation. Confirm sends everything in one save request and then navigates
 * back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using static SyvaVan.Client.Modules.BookingsManagement.Interactivity.SelectProcedureExtraChildWindowAction;
using SyvaVan.Client.Modules.BookingsManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    /// <summary>
    /// With KeepAlive set to false the region drops this view model when the view is deactivated,
    /// so the state it builds lasts for one visit only.
    /// </summary>
    [Export(typeof(IConsultantPreferencesMultiEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConsultantPreferencesMultiEditViewModel : NavigationAwareViewModel, IConsultantPreferencesMultiEditViewModel
    {
        #region Fields...

        private readonly ISettingsService _settingsService;

        private int _selectedTabIndex;
        /// <summary>
        /// The consultant preferences that the batch is applied to. They are read from the
        /// navigation context and sent unchanged in SaveChanges.
        /// </summary>
        private IList<Guid> _consultantPreferenceIds;
        /// <summary>
        /// Procedure ids kept as strings, read from the "AdditionalId" navigation values. They are
        /// parsed with Guid.Parse only when the parent cluster list is first loaded.
        /// </summary>
        private IList<string> _procedureIdStrings;
        /// <summary>
        /// The pack operation of the most recent pack command. It is set before the search view
        /// opens and read later by OnPacksSelected to decide where the returned packs go, so it
        /// must be assigned before navigation.
        /// </summary>
        private ConsultantPreferenceRequestTypeEnum _process;

        private ConsultantPreferencePackEditDTO _selectedPreferredPack;
        private ConsultantPreferencePackEditDTO _selectedAlternativePack;

        private ConsultantPreferenceProcedureExtraEditDTO _selectedProcedureExtraParent;
        private ConsultantPreferenceProcedureExtraEditDTO _selectedProcedureExtraChild;

        private ObservableCollection<ConsultantPreferencePackEditDTO> _preferredPacks;
        private ObservableCollection<ConsultantPreferencePackEditDTO> _alternativePacks;

        private ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO> _procedureExtraParents;
        private ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO> _procedureExtraChildren;

        /// <summary>
        /// Cache of clusters returned for the selected procedures. It is filled on first use and
        /// fetched again while it is null or empty.
        /// </summary>
        private List<ProcedureExtraHeaderDTO> _allProcedureExtraParents;
        /// <summary>
        /// Collects the child extras fetched from the server for a parent. Children are first
        /// looked up in the parent cache and fetched only when none match.
        /// </summary>
        private List<ProcedureExtraHeaderDTO> _allProcedureExtraChildren;

        private readonly DelegateCommand _addPreferredCommand;
        private readonly DelegateCommand _editPreferredCommand;
        private readonly DelegateCommand _removePreferredCommand;
        private readonly DelegateCommand _removePreferredFromGridCommand;
        private readonly DelegateCommand _addAlternativeCommand;
        private readonly DelegateCommand _removeAlternativeCommand;
        private readonly DelegateCommand _removeAlternativeFromGridCommand;
        private readonly DelegateCommand _addProcedureExtraCommand;
        private readonly DelegateCommand _editProcedureExtraCommand;
        private readonly DelegateCommand _removeProcedureExtraCommand;
        private readonly DelegateCommand _addProcedureExtraChildrenCommand;
        private readonly DelegateCommand _editProcedureExtraChildrenCommand;
        private readonly DelegateCommand _removeProcedureExtraChildrenCommand;
        private readonly DelegateCommand _confirmCommand;
        private readonly DelegateCommand _cancelCommand;
        /// <summary>
        /// Raised to show the cluster selection dialog. The view's interaction trigger hands the
        /// edited content back in the callback.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectProcedureExtraRequest;

        #endregion Fields...

        [ImportingConstructor]
        public ConsultantPreferencesMultiEditViewModel(ISettingsService settingsService)
        {
            _settingsService = settingsService;

            // Each command is paired with a can-execute method. RefreshButtons re-queries all of
            // them after any change to the tab, a selection or a collection.
            _addPreferredCommand = new DelegateCommand(AddPreferred, CanAddPreference);
            _editPreferredCommand = new DelegateCommand(EditPreferred, CanEditPreference);
            _removePreferredCommand = new DelegateCommand(RemovePreferred, CanRemovePreferredItem);
            _removePreferredFromGridCommand = new DelegateCommand(RemovePreferredFromGrid, CanRemovePreferredFromGrid);
            _addAlternativeCommand = new DelegateCommand(AddAlternative, CanAddAlternative);
            _removeAlternativeCommand = new DelegateCommand(RemoveAlternative, CanRemoveAlternativeItem);
            _removeAlternativeFromGridCommand = new DelegateCommand(RemoveAlternativeFromGrid, CanRemoveAlternativeFromGrid);

            _addProcedureExtraCommand = new DelegateCommand(AddProcedureExtra, CanAddProcedureExtra);
            _editProcedureExtraCommand = new DelegateCommand(EditProcedureExtra, CanEditProcedureExtra);
            _removeProcedureExtraCommand = new DelegateCommand(RemoveProcedureExtra, CanRemoveProcedureExtra);
            _addProcedureExtraChildrenCommand = new DelegateCommand(AddProcedureExtraChildren, CanAddProcedureExtraChildren);
            _editProcedureExtraChildrenCommand = new DelegateCommand(EditProcedureExtraChildren, CanEditProcedureExtraChildren);
            _removeProcedureExtraChildrenCommand = new DelegateCommand(RemoveProcedureExtraChildren, CanRemoveProcedureExtraChildren);
            _confirmCommand = new DelegateCommand(Confirm, CanConfirm);
            _cancelCommand = new DelegateCommand(Cancel);

            _selectProcedureExtraRequest = new InteractionRequest<Confirmation>();
        }

        public string Title
        {
            get { return "Multi Update Consultant Preference"; }
        }

        /// <summary>
        /// Tab 0 holds the pack grids and any other index holds the cluster grids. Changing the tab
        /// re-evaluates the two visibility flags and every command.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(() => SelectedTabIndex);
                    RaisePropertyChanged(() => ShowPackProcessingDetails);
                    RaisePropertyChanged(() => ShowProcedureExtraProcessingDetails);
                    RefreshButtons();
                }
            }
        }

        public bool ShowPackProcessingDetails
        {
            get { return SelectedTabIndex == 0; }
        }

        /// <summary>
        /// Defined as the negation of the pack flag, so exactly one of the two detail areas is
        /// visible for any tab index.
        /// </summary>
        public bool ShowProcedureExtraProcessingDetails
        {
            get { return !ShowPackProcessingDetails; }
        }

        public ConsultantPreferencePackEditDTO SelectedPreferredPack
        {
            get { return _selectedPreferredPack; }
            set
            {
                if (!ReferenceEquals(_selectedPreferredPack, value))
                {
                    _selectedPreferredPack = value;
                    RaisePropertyChanged(() => SelectedPreferredPack);
                    // Rebuilds the alternative grid from the newly selected preferred pack before
                    // the alternative selection is cleared. SetAlternativePackList already nulls
                    // the alternative selection, so the next line then finds nothing to change.
                    SelectionChanged();
                    SelectedAlternativePack = null;
                }
            }
        }

        public ConsultantPreferencePackEditDTO SelectedAlternativePack
        {
            get { return _selectedAlternativePack; }
            set
            {
                if (!ReferenceEquals(_selectedAlternativePack, value))
                {
                    _selectedAlternativePack = value;
                    RaisePropertyChanged(() => SelectedAlternativePack);
                    RefreshButtons();
                }
            }
        }

        public ConsultantPreferenceProcedureExtraEditDTO SelectedProcedureExtraParent
        {
            get { return _selectedProcedureExtraParent; }
            set
            {
                if (!ReferenceEquals(_selectedProcedureExtraParent, value))
                {
                    _selectedProcedureExtraParent = value;
                    RaisePropertyChanged(() => SelectedProcedureExtraParent);
                    RefreshButtons();

                    // Choosing a cluster clears the child and both pack selections. The setters
                    // cascade, so clearing the preferred pack also rebuilds the alternative grid.
                    SelectedProcedureExtraChild = null;
                    SelectedPreferredPack = null;
                    SelectedAlternativePack = null;
                }
            }
        }

        public ConsultantPreferenceProcedureExtraEditDTO SelectedProcedureExtraChild
        {
            get { return _selectedProcedureExtraChild; }
            set
            {
                if (!ReferenceEquals(_selectedProcedureExtraChild, value))
                {
                    _selectedProcedureExtraChild = value;
                    RaisePropertyChanged(() => SelectedProcedureExtraChild);
                    RefreshButtons();

                    // A child selection likewise drops both pack selections so that pack-only
                    // commands are disabled.
                    SelectedPreferredPack = null;
                    SelectedAlternativePack = null;
                }
            }
        }

        public ObservableCollection<ConsultantPreferencePackEditDTO> PreferredPacks
        {
            get { return _preferredPacks; }
        }

        public ObservableCollection<ConsultantPreferencePackEditDTO> AlternativePacks
        {
            get { return _alternativePacks; }
        }

        public ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO> ProcedureExtraParents
        {
            get { return _procedureExtraParents; }
        }

        public ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO> ProcedureExtraChildren
        {
            get { return _procedureExtraChildren; }
        }

        public System.Windows.Input.ICommand AddPreferredCommand
        {
            get { return _addPreferredCommand; }
        }

        /// <summary>
        /// The three whole-grid pack commands depend only on the tab being 0, not on any selection.
        /// </summary>
        private bool CanAddPreference()
        {
            return SelectedTabIndex == 0;
        }

        private void AddPreferred()
        {
            if (!CanAddPreference())
            {
                throw new InvalidOperationException();
            }

            // Recorded first so that OnPacksSelected, which runs when the search view publishes
            // its result, treats the packs as additions.
            _process = ConsultantPreferenceRequestTypeEnum.Add;

            // The query carries the operation as "AddType" plus one repeated "id" entry per PackId
            // already in the preferred grid. For example, two packs in the grid give
            // AddType=Add&id=…&id=….
            var uriQuery = new UriQuery();
            uriQuery.Add("AddType", _process.ToString());
            foreach (var pack in PreferredPacks)
            {
                uriQuery.Add("id", pack.PackId.ToString());
            }

            // Opens the search view in the popup region. Its result arrives asynchronously through
            // the subscribed event, not as a return value.
            NavigateToView("PopupRegion", "ConsultantPreferencesSearchPackView", uriQuery);
        }

        public System.Windows.Input.ICommand EditPreferredCommand
        {
            get { return _editPreferredCommand; }
        }

        private bool CanEditPreference()
        {
            return SelectedTabIndex == 0;
        }

        /// <summary>
        /// Follows the same search flow as AddPreferred, but tags the returned packs with Edit.
        /// </summary>
        private void EditPreferred()
        {
            if (!CanEditPreference())
            {
                throw new InvalidOperationException();
            }

            _process = ConsultantPreferenceRequestTypeEnum.Edit;

            var uriQuery = new UriQuery();
            uriQuery.Add("AddType", _process.ToString());
            foreach (var pack in PreferredPacks)
            {
                uriQuery.Add("id", pack.PackId.ToString());
            }

            NavigateToView("PopupRegion", "ConsultantPreferencesSearchPackView", uriQuery);
        }

        public System.Windows.Input.ICommand RemovePreferredCommand
        {
            get { return _removePreferredCommand; }
        }

        private bool CanRemovePreferredItem()
        {
            return SelectedTabIndex == 0;
        }

        /// <summary>
        /// Follows the same search flow, but tags the returned packs with Remove.
        /// UpdatePreferredPacks still adds them as rows, each carrying that process value.
        /// </summary>
        private void RemovePreferred()
        {
            if (!CanRemovePreferredItem())
            {
                throw new InvalidOperationException();
            }

            _process = ConsultantPreferenceRequestTypeEnum.Remove;

            var uriQuery = new UriQuery();
            uriQuery.Add("AddType", _process.ToString());
            foreach (var pack in PreferredPacks)
            {
                uriQuery.Add("id", pack.PackId.ToString());
            }

            NavigateToView("PopupRegion", "ConsultantPreferencesSearchPackView", uriQuery);
        }

        public System.Windows.Input.ICommand RemovePreferredFromGridCommand
        {
            get { return _removePreferredFromGridCommand; }
        }

        /// <summary>
        /// Enabled only on the pack tab with a preferred row selected.
        /// </summary>
        private bool CanRemovePreferredFromGrid()
        {
            return SelectedTabIndex == 0 && SelectedPreferredPack != null;
        }

        private void RemovePreferredFromGrid()
        {
            if (!CanRemovePreferredFromGrid())
            {
                throw new InvalidOperationException();
            }

            // A confirmation is asked for only when the row has alternatives that would be dropped
            // with it. A row without alternatives is removed at once.
            if (SelectedPreferredPack.AlternativePacks != null && SelectedPreferredPack.AlternativePacks.Any())
            {
                RaiseConfirmInteractionRequest("Remove Preferred Item", "Are you sure you want to remove this Item from the grid?", "Yes", "Cancel", confirm =>
                {
                    if (confirm)
                    {
                        // SelectedPreferredPack is read when the dialog closes, not when the
                        // command ran.
                        PreferredPacks.Remove(SelectedPreferredPack);
                    }
                });
            }
            else
            {
                PreferredPacks.Remove(SelectedPreferredPack);
            }
        }

        public System.Windows.Input.ICommand AddAlternativeCommand
        {
            get { return _addAlternativeCommand; }
        }

        private bool CanAddAlternative()
        {
            // Alternatives can be added only to a preferred pack whose process is not Remove.
            return SelectedTabIndex == 0 && SelectedPreferredPack != null && SelectedPreferredPack.Process != ConsultantPreferenceRequestTypeEnum.Remove;
        }

        /// <summary>
        /// Sets _process to AddAlternative so the search result is merged into the selected pack's
        /// alternatives rather than into the preferred grid.
        /// </summary>
        private void AddAlternative()
        {
            if (!CanAddAlternative())
            {
                throw new InvalidOperationException();
            }

            _process = ConsultantPreferenceRequestTypeEnum.AddAlternative;

            var uriQuery = new UriQuery();
            uriQuery.Add("AddType", _process.ToString());
            foreach (var pack in PreferredPacks)
            {
                uriQuery.Add("id", pack.PackId.ToString());
            }
            // The selected pack's alternative PackIds are appended after the preferred ones in the
            // same repeated "id" list. UpdatePreferredPacks creates every preferred row with an
            // empty alternative list, so this loop has a list to walk.
            foreach (var pack in SelectedPreferredPack.AlternativePacks)
            {
                uriQuery.Add("id", pack.PackId.ToString());
            }

            NavigateToView("PopupRegion", "ConsultantPreferencesSearchPackView", uriQuery);
        }

        public System.Windows.Input.ICommand RemoveAlternativeCommand
        {
            get { return _removeAlternativeCommand; }
        }

        private bool CanRemoveAlternativeItem()
        {
            // Removing alternatives through the search is allowed only for preferred packs whose
            // process is Edit.
            return SelectedTabIndex == 0 && SelectedPreferredPack != null && SelectedPreferredPack.Process == ConsultantPreferenceRequestTypeEnum.Edit;
        }

        private void RemoveAlternative()
        {
            if (!CanRemoveAlternativeItem())
            {
                throw new InvalidOperationException();
            }

            _process = ConsultantPreferenceRequestTypeEnum.RemoveAlternative;

            var uriQuery = new UriQuery();
            uriQuery.Add("AddType", _process.ToString());
            foreach (var pack in PreferredPacks)
            {
                uriQuery.Add("id", pack.PackId.ToString());
            }
            foreach (var pack in SelectedPreferredPack.AlternativePacks)
            {
                uriQuery.Add("id", pack.PackId.ToString());
            }

            NavigateToView("PopupRegion", "ConsultantPreferencesSearchPackView", uriQuery);
        }

        public System.Windows.Input.ICommand RemoveAlternativeFromGridCommand
        {
            get { return _removeAlternativeFromGridCommand; }
        }

        private bool CanRemoveAlternativeFromGrid()
        {
            // Needs an alternative row selected on the pack tab. Because that row only exists
            // while a preferred pack is selected, the callback can use SelectedPreferredPack.
            return SelectedTabIndex == 0 && SelectedAlternativePack != null;
        }

        private void RemoveAlternativeFromGrid()
        {
            if (!CanRemoveAlternativeFromGrid())
            {
                throw new InvalidOperationException();
            }

            // Removal always asks first. Afterwards the alternative grid is rebuilt from the
            // pack's list, which also clears the alternative selection.
            RaiseConfirmInteractionRequest("Remove Alternative Item", "Are you sure you want to remove this Item from the grid?", "Yes", "Cancel", confirm =>
            {
                if (confirm)
                {
                    SelectedPreferredPack.AlternativePacks.Remove(SelectedAlternativePack);
                    SetAlternativePackList();
                }
            });
        }

        public IInteractionRequest SelectProcedureExtraRequest
        {
            get { return _selectProcedureExtraRequest; }
        }

        /// <summary>
        /// Entry point for all six cluster commands. isChild chooses between the parent clusters
        /// and the child extras of SelectedProcedureExtraParent.
        /// </summary>
        private void SelectProcedureExtra(ConsultantPreferenceRequestTypeEnum process, bool isChild)
        {
            // The first call loads every parent cluster for the chosen procedures. An empty result
            // leaves the cache empty, so the next call asks the server again.
            if (_allProcedureExtraParents == null || !_allProcedureExtraParents.Any())
            {
                _allProcedureExtraParents = new List<ProcedureExtraHeaderDTO>();
                // Each procedure id string must be a valid GUID, because Guid.Parse throws a
                // FormatException otherwise.
                var response = DataService.DispatchRequest<GetAllParentProcedureExtrasForProceduresRequest, ProcedureExtraWithHeaderInfoListResponse>(
                    new GetAllParentProcedureExtrasForProceduresRequest()
                    {
                        ProcedureIds = _procedureIdStrings.Select(Guid.Parse).ToList()
                    });
                
                // The dialog is raised straight after a successful load. The child check in the
                // else branch is skipped here, but the child commands already require
                // HasProcedureExtraChildren.
                if (response.Entities.Any())
                {
                    _allProcedureExtraParents = response.Entities.ToList();

                    SelectProcedureExtraRaiseRequest(process, isChild);
                }
                else
                {
                    RaiseNotificationRequest("No Available Clusters", "None of the selected consultant preference has a procedure that has clusters");
                }
            }
            else
            {
                // With the cache already filled, a parent without child extras gets a notice
                // instead of an empty dialog.
                if (isChild && !SelectedProcedureExtraParent.HasProcedureExtraChildren)
                {
                    RaiseNotificationRequest("No Available Cluster Extras", "The selected cluster does not have any cluster extras");
                }
                else
                {
                    SelectProcedureExtraRaiseRequest(process, isChild);
                }
            }
        }

        /// <summary>
        /// Builds the dialog rows from the cached data and the current grid. A row already in the
        /// grid under the same process shows as ticked, a row in the grid under another process is
        /// left out, and a row not in the grid shows unticked.
        /// </summary>
        private void SelectProcedureExtraRaiseRequest(ConsultantPreferenceRequestTypeEnum process, bool isChild)
        {
            List<SelectProcedureExtraData> data = new List<SelectProcedureExtraData>();

            IEnumerable<ProcedureExtraHeaderDTO> procedures;
            if (isChild)
            {
                if (_allProcedureExtraChildren == null)
                {
                    _allProcedureExtraChildren = new List<ProcedureExtraHeaderDTO>();
                }

                // The Where is deferred, so the cache is scanned again by Any and by the foreach
                // below until procedures is replaced with a fetched list.
                procedures =
                    _allProcedureExtraParents.Where(
                        x => x.ParentProcedureExtraId.HasValue && x.ParentProcedureExtraId == SelectedProcedureExtraParent.Id);

                // When the cache holds no children of the selected parent, they are fetched for
                // that parent id and also appended to _allProcedureExtraChildren.
                if (!procedures.Any())
                {
                    procedures = DataService
                        .DispatchRequest<GetProcedureExtrasChildenForProcedureParentRequest, ProcedureExtraWithHeaderInfoListResponse>(
                            new GetProcedureExtrasChildenForProcedureParentRequest
                            { ProcedureExtraParentId = SelectedProcedureExtraParent.Id })
                                     .Entities.ToList();

                    _allProcedureExtraChildren.AddRange(procedures);
                }

                foreach (var procedure in procedures.OrderBy(x => x.Description))
                {
                    // A child row matches only when both its Id and its parent id agree, so the
                    // same extra under two parents counts as two rows.
                    var procedureExtra = ProcedureExtraChildren.FirstOrDefault(x => x.Id == procedure.Id && x.ProcedureExtraParentId == procedure.ParentProcedureExtraId);

                    if (procedureExtra != null)
                    {
                        // For example, with a child already in the grid as Add, it appears ticked
                        // in the Add dialog and does not appear in the Edit or Remove dialogs.
                        if (procedureExtra.Process == process)
                        {
                            data.Add(new SelectProcedureExtraData()
                            {
                                Id = procedure.Id,
                                Description = procedure.Description,
                                IsSelected = true,
                                IsDefault = procedureExtra.IsDefault
                            });
                        }
                    }

                    else
                    {
                        // New child rows start unticked. For AddProcedureExtra, IsDefault is set
                        // explicitly to false.
                        var store = new SelectProcedureExtraData() { Id = procedure.Id, Description = procedure.Description };
                        if (process == ConsultantPreferenceRequestTypeEnum.AddProcedureExtra)
                        {
                            store.IsDefault = false;
                        }

                        data.Add(store);
                    }
                }
            }

            else
            {
                // Parent rows are listed alphabetically by description. They also carry the
                // supplier and whether the cluster has any child extras, which is taken from
                // ProcedureExtraChildrenCount being above zero.
                foreach (var procedure in _allProcedureExtraParents.OrderBy(x => x.Description))
                {
                    // Parents are matched by Id alone.
                    var procedureExtra = ProcedureExtraParents.FirstOrDefault(x => x.Id == procedure.Id);

                    if (procedureExtra != null)
                    {
                        if (procedureExtra.Process == process)
                        {
                            data.Add(new SelectProcedureExtraData()
                            {
                                Id = procedure.Id,
                                Description = procedure.Description,
                                Supplier = procedure.BookingSupplier,
                                HasChildExtras = procedure.ProcedureExtraChildrenCount > 0,
                                IsSelected = true,
                                IsDefault = procedureExtra.IsDefault
                            });
                        }
                    }

                    else
                    {
                        var store = new SelectProcedureExtraData() { Id = procedure.Id, Description = procedure.Description, Supplier = procedure.BookingSupplier, HasChildExtras = procedure.ProcedureExtraChildrenCount > 0 };
                        if (process == ConsultantPreferenceRequestTypeEnum.AddProcedureExtra)
                        {
                            store.IsDefault = false;
                        }

                        data.Add(store);
                    }
                }
            }

            // An empty row list means every candidate is already used under another process, so a
            // notice is shown instead.
            if (data.Any())
            {
                // The title is built from parts. For example, a parent Add gives "Select Clusters
                // to Add" and a child Edit gives "Select Cluster extras to Edit".
                StringBuilder title = new StringBuilder("Select Cluster");

                if (isChild)
                {
                    title.Append(" extras to ");
                }
                else
                {
                    title.Append("s to ");
                }

                // Any process other than these three leaves the title ending in "to ".
                switch (process)
                {
                    case ConsultantPreferenceRequestTypeEnum.AddProcedureExtra:
                        title.Append("Add");
                        break;

                    case ConsultantPreferenceRequestTypeEnum.EditProcedureExtra:
                        title.Append("Edit");
                        break;

                    case ConsultantPreferenceRequestTypeEnum.RemoveProcedureExtra:
                        title.Append("Remove");
                        break;
                }

                // The dialog receives the rows themselves and flags for remove mode and child
                // mode.
                var content = new SelectProcedureExtraContent()
                {
                    IsRemoveProcedureExtra = process == ConsultantPreferenceRequestTypeEnum.RemoveProcedureExtra,
                    IsProcedureExtraChild = isChild,
                    ProcedureExtras = data
                };

                // The callback runs when the dialog closes. Nothing changes unless it was
                // confirmed.
                _selectProcedureExtraRequest.Raise(
                    new Confirmation { Title = title.ToString(), Content = content }, confirmation =>
                    {
                        if (confirmation.Confirmed)
                        {
                            // The content is cast back to read the user's ticks. Only ticked rows
                            // are passed on, which replace every existing row of this process.
                            var refreshContent = (SelectProcedureExtraContent)confirmation.Content;

                            if (isChild)
                            {
                                UpdateChildSelection(process, refreshContent.ProcedureExtras.Where(x => x.IsSelected).ToList());
                            }
                            else
                            {
                                UpdateParentSelection(process, refreshContent.ProcedureExtras.Where(x => x.IsSelected).ToList());
                            }
                        }
                    });
            }

            else
            {
                RaiseNotificationRequest("No suitable clusters to select", "There are no suitable clusters that can be selected with this option");
            }
        }

        /// <summary>
        /// Replaces all parent rows of the given process with the ticked rows, then drops any child
        /// extras whose parent is no longer listed.
        /// </summary>
        public void UpdateParentSelection(ConsultantPreferenceRequestTypeEnum process, List<SelectProcedureExtraData> data)
        {
            var procedureExtraParents = ProcedureExtraParents.ToList();

            // For example, take rows X(Add) and Y(Edit) and ticks Y and Z under Add. X is removed
            // here, Y is skipped below because its Id is present under Edit, and Z is added as
            // Add, leaving Y(Edit) and Z(Add).
            procedureExtraParents.RemoveAll(x => x.Process == process);

            foreach (var na in data)
            {
                if (procedureExtraParents.FirstOrDefault(x => x.Id == na.Id) == null)
                {
                    procedureExtraParents.Add(new ConsultantPreferenceProcedureExtraEditDTO
                    {
                        Process = process,
                        Id = na.Id,
                        Description = na.Description,
                        Supplier = na.Supplier,
                        IsDefault = na.IsDefault,
                        HasProcedureExtraChildren = na.HasChildExtras
                    });
                }
            }

            // The collection is replaced rather than changed in place, so the property change
            // notice is what makes the grid rebind.
            _procedureExtraParents = new ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO>(procedureExtraParents);
            RaisePropertyChanged(() => ProcedureExtraParents);
            bool refreshChildList = false;
            // The count is taken on every pass and the index steps back after each removal, so the
            // item that shifts into the freed slot is checked too. For example, with children A
            // and B where A's parent is gone, A is removed at 0 and B is then checked at 0.
            for (int i = 0; i < ProcedureExtraChildren.Count(); i++)
            {
                if (procedureExtraParents.FirstOrDefault(x => x.Id == ProcedureExtraChildren[i].ProcedureExtraParentId) == null)
                {
                    ProcedureExtraChildren.Remove(ProcedureExtraChildren[i]);
                    refreshChildList = true;
                    i--;
                }
            }

            if (refreshChildList)
            {
                RaisePropertyChanged(() => ProcedureExtraChildren);
            }

            RefreshButtons();
        }

        /// <summary>
        /// Child counterpart of UpdateParentSelection. New children are attached to
        /// SelectedProcedureExtraParent, which must still be selected when the dialog callback
        /// runs.
        /// </summary>
        public void UpdateChildSelection(ConsultantPreferenceRequestTypeEnum process, List<SelectProcedureExtraData> data)
        {
            var procedureExtraChildren = ProcedureExtraChildren.ToList();

            // RemoveAll takes out every child of this process, under any parent, before the ticked
            // rows are added back.
            procedureExtraChildren.RemoveAll(x => x.Process == process);

            foreach (var na in data)
            {
                // The duplicate check compares Id only. A ticked child whose Id is still present
                // under another process is skipped.
                if (procedureExtraChildren.FirstOrDefault(x => x.Id == na.Id) == null)
                {
                    procedureExtraChildren.Add(new ConsultantPreferenceProcedureExtraEditDTO
                    {
                        Process = process,
                        Id = na.Id,
                        Description = na.Description,
                        IsDefault = na.IsDefault,
                        ProcedureExtraParentId = SelectedProcedureExtraParent.Id,
                        ProcedureExtraParentDescription = SelectedProcedureExtraParent.Description
                    });
                }
            }
            
            _procedureExtraChildren = new ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO>(procedureExtraChildren);
            RaisePropertyChanged(() => ProcedureExtraChildren);

            RefreshButtons();
        }

        public System.Windows.Input.ICommand AddProcedureExtraCommand
        {
            get { return _addProcedureExtraCommand; }
        }

        /// <summary>
        /// The three parent cluster commands depend only on the tab being 1.
        /// </summary>
        private bool CanAddProcedureExtra()
        {
            return SelectedTabIndex == 1;
        }

        private void AddProcedureExtra()
        {
            if (!CanAddProcedureExtra())
            {
                throw new InvalidOperationException();
            }

            SelectProcedureExtra(ConsultantPreferenceRequestTypeEnum.AddProcedureExtra, false);
        }

        public System.Windows.Input.ICommand EditProcedureExtraCommand
        {
            get { return _editProcedureExtraCommand; }
        }

        private bool CanEditProcedureExtra()
        {
            return SelectedTabIndex == 1;
        }

        private void EditProcedureExtra()
        {
            if (!CanEditProcedureExtra())
            {
                throw new InvalidOperationException();
            }

            SelectProcedureExtra(ConsultantPreferenceRequestTypeEnum.EditProcedureExtra, false);
        }

        public System.Windows.Input.ICommand RemoveProcedureExtraCommand
        {
            get { return _removeProcedureExtraCommand; }
        }

        private bool CanRemoveProcedureExtra()
        {
            return SelectedTabIndex == 1;
        }

        private void RemoveProcedureExtra()
        {
            if (!CanRemoveProcedureExtra())
            {
                throw new InvalidOperationException();
            }

            SelectProcedureExtra(ConsultantPreferenceRequestTypeEnum.RemoveProcedureExtra, false);
        }

        public System.Windows.Input.ICommand AddProcedureExtraChildrenCommand
        {
            get { return _addProcedureExtraChildrenCommand; }
        }

        /// <summary>
        /// Adding children needs a selected parent that has child extras and is not marked for
        /// removal.
        /// </summary>
        private bool CanAddProcedureExtraChildren()
        {
            return SelectedTabIndex == 1 && SelectedProcedureExtraParent != null && SelectedProcedureExtraParent.Process != ConsultantPreferenceRequestTypeEnum.RemoveProcedureExtra && SelectedProcedureExtraParent.HasProcedureExtraChildren;
        }

        private void AddProcedureExtraChildren()
        {
            if (!CanAddProcedureExtraChildren())
            {
                throw new InvalidOperationException();
            }

            SelectProcedureExtra(ConsultantPreferenceRequestTypeEnum.AddProcedureExtra, true);
        }

        public System.Windows.Input.ICommand EditProcedureExtraChildrenCommand
        {
            get { return _editProcedureExtraChildrenCommand; }
        }

        private bool CanEditProcedureExtraChildren()
        {
            // Editing children needs the parent itself to be marked EditProcedureExtra.
            return SelectedTabIndex == 1 && SelectedProcedureExtraParent != null && SelectedProcedureExtraParent.Process == ConsultantPreferenceRequestTypeEnum.EditProcedureExtra && SelectedProcedureExtraParent.HasProcedureExtraChildren;
        }

        private void EditProcedureExtraChildren()
        {
            if (!CanEditProcedureExtraChildren())
            {
                throw new InvalidOperationException();
            }

            SelectProcedureExtra(ConsultantPreferenceRequestTypeEnum.EditProcedureExtra, true);
        }

        public System.Windows.Input.ICommand RemoveProcedureExtraChildrenCommand
        {
            get { return _removeProcedureExtraChildrenCommand; }
        }

        private bool CanRemoveProcedureExtraChildren()
        {
            // Removing children is allowed for any parent process except AddProcedureExtra.
            return SelectedTabIndex == 1 && SelectedProcedureExtraParent != null && SelectedProcedureExtraParent.Process != ConsultantPreferenceRequestTypeEnum.AddProcedureExtra && SelectedProcedureExtraParent.HasProcedureExtraChildren;
        }

        private void RemoveProcedureExtraChildren()
        {
            if (!CanRemoveProcedureExtraChildren())
            {
                throw new InvalidOperationException();
            }

            SelectProcedureExtra(ConsultantPreferenceRequestTypeEnum.RemoveProcedureExtra, true);
        }

        /// <summary>
        /// Handler for the search view's event. A null list is ignored, and the packs go to the
        /// preferred grid or to the alternatives according to the _process set before the search
        /// opened.
        /// </summary>
        private void OnPacksSelected(IList<ConsultantPreferencePackDTO> packs)
        {
            if (packs != null)
            {
                switch (_process)
                {
                    case ConsultantPreferenceRequestTypeEnum.Add:
                    case ConsultantPreferenceRequestTypeEnum.Remove:
                    case ConsultantPreferenceRequestTypeEnum.Edit:
                        this.UpdatePreferredPacks(packs, _process);
                        break;
                    case ConsultantPreferenceRequestTypeEnum.AddAlternative:
                    case ConsultantPreferenceRequestTypeEnum.RemoveAlternative:
                        this.UpdateAlternativePacks(packs, _process);
                        break;
                    // Other values, such as the cluster operations, leave both grids untouched.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Adds one row per returned pack that is not already in the grid by PackId, tagged with
        /// the process. Packs already present keep their earlier process.
        /// </summary>
        private void UpdatePreferredPacks(IList<ConsultantPreferencePackDTO> packs, ConsultantPreferenceRequestTypeEnum process)
        {
            foreach (var pack in packs)
            {
                var store = PreferredPacks.FirstOrDefault(x => x.PackId == pack.Id);
                if (store == null)
                {
                    // Id and PackId are both taken from the pack. The empty alternative list lets
                    // AddAlternative and the alternative merge work on the new row.
                    store = new ConsultantPreferencePackEditDTO
                    {
                        Process = process,
                        Id = pack.Id,
                        PackId = pack.Id,
                        UserCode = pack.UserCode,
                        Code = pack.Code,
                        GIAI = pack.GIAI,
                        Description = pack.Description,
                        TrayType = pack.TrayType,
                        Speciality = pack.Speciality,
                        DefaultTransferPoint = pack.DefaultTransferPoint,
                        IsStandby = pack.IsStandby,
                        AlternativePacks = new List<ConsultantPreferencePackEditDTO>()
                    };

                    PreferredPacks.Add(store);
                    RefreshButtons();
                }
            }
        }

        /// <summary>
        /// Merges returned packs into the selected preferred pack's own alternative list, skipping
        /// duplicate PackIds, and rebuilds the visible alternative grid after each addition.
        /// </summary>
        private void UpdateAlternativePacks(IList<ConsultantPreferencePackDTO> packs, ConsultantPreferenceRequestTypeEnum process)
        {
            foreach (var pack in packs)
            {
                // Depends on SelectedPreferredPack still being selected when the search result
                // arrives.
                var store = SelectedPreferredPack.AlternativePacks.FirstOrDefault(x => x.PackId == pack.Id);
                if (store == null)
                {
                    store = new ConsultantPreferencePackEditDTO
                    {
                        Process = process,
                        Id = pack.Id,
                        PackId = pack.Id,
                        UserCode = pack.UserCode,
                        Code = pack.Code,
                        GIAI = pack.GIAI,
                        Description = pack.Description,
                        TrayType = pack.TrayType,
                        Speciality = pack.Speciality,
                        DefaultTransferPoint = pack.DefaultTransferPoint,
                        IsStandby = pack.IsStandby
                    };

                    SelectedPreferredPack.AlternativePacks.Add(store);
                    SetAlternativePackList();
                }
            }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// Asks for confirmation only when the preferred grid has rows. Otherwise it returns
        /// straight away.
        /// </summary>
        private void Cancel()
        {
            if (PreferredPacks != null && PreferredPacks.Any())
            {
                RaiseConfirmInteractionRequest("Cancel", "Are you sure?  You will not apply these changes?", c =>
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

        public System.Windows.Input.ICommand ConfirmCommand
        {
            get { return _confirmCommand; }
        }

        /// <summary>
        /// Confirm is enabled once there is at least one preferred pack or one parent cluster.
        /// </summary>
        private bool CanConfirm()
        {
            return (PreferredPacks != null && PreferredPacks.Any()) || (ProcedureExtraParents != null && ProcedureExtraParents.Any());
        }

        /// <summary>
        /// Nothing is saved until the user confirms this dialog.
        /// </summary>
        private void Confirm()
        {
            RaiseConfirmInteractionRequest("Confirm Changes", "Are you sure?  These changes will be applied to all selected Preferences?", c =>
            {
                if (c)
                {
                    this.SaveChanges();
                }
            });
        }

        /// <summary>
        /// One request carries the preference ids, the preferred packs with their nested
        /// alternatives, and a single extras list.
        /// </summary>
        private void SaveChanges()
        {
            var entity = new ConsultantPreferenceMultiEditDTO
            {
                ConsultantPreferenceIds = _consultantPreferenceIds,
                Packs = PreferredPacks,
                ProcedureExtras = ProcedureExtraParents.Concat(ProcedureExtraChildren).ToList()
            };

            this.DataService.DispatchRequest<SaveConsultantPreferenceMultiEditRequest, ConsultantPreferenceMultiEditResponse>(
                new SaveConsultantPreferenceMultiEditRequest { Entity = entity },
                response =>
                {
                    // The view returns only from the response callback, so it stays open until the
                    // save reply arrives.
                    GoBack();
                });
        }

        /// <summary>
        /// Used whenever the preferred selection changes, so the alternative grid and the button
        /// states follow it.
        /// </summary>
        private void SelectionChanged()
        {
            SetAlternativePackList();
            RefreshButtons();
        }

        /// <summary>
        /// The alternative grid is a copy of the selected pack's list. It is cleared and refilled
        /// rather than bound to that list directly.
        /// </summary>
        private void SetAlternativePackList()
        {
            AlternativePacks.Clear();
            // Clearing the rows first and then the selection keeps the selection from pointing at
            // a row that is no longer shown.
            SelectedAlternativePack = null;

            if (SelectedPreferredPack != null && SelectedPreferredPack.AlternativePacks != null)
            {
                foreach (var alternativePack in SelectedPreferredPack.AlternativePacks)
                {
                    AlternativePacks.Add(alternativePack);
                }
            }

            RaisePropertyChanged(() => AlternativePacks);
        }

        /// <summary>
        /// Re-evaluates the can-execute state of every command, including cancel, which has no
        /// condition.
        /// </summary>
        private void RefreshButtons()
        {
            this._addPreferredCommand.RaiseCanExecuteChanged();
            this._editPreferredCommand.RaiseCanExecuteChanged();
            this._removePreferredCommand.RaiseCanExecuteChanged();
            this._removePreferredFromGridCommand.RaiseCanExecuteChanged();
            this._addAlternativeCommand.RaiseCanExecuteChanged();
            this._removeAlternativeCommand.RaiseCanExecuteChanged();
            this._removeAlternativeFromGridCommand.RaiseCanExecuteChanged();

            this._addProcedureExtraCommand.RaiseCanExecuteChanged();
            this._editProcedureExtraCommand.RaiseCanExecuteChanged();
            this._removeProcedureExtraCommand.RaiseCanExecuteChanged();
            this._addProcedureExtraChildrenCommand.RaiseCanExecuteChanged();
            this._editProcedureExtraChildrenCommand.RaiseCanExecuteChanged();
            this._removeProcedureExtraChildrenCommand.RaiseCanExecuteChanged();
            this._confirmCommand.RaiseCanExecuteChanged();
            this._cancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Resets the tab before the base handler runs, then reads the ids and rebuilds all state
        /// for this visit.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            SelectedTabIndex = 0;

            base.OnNavigatedToView(navigationContext, callback);

            // The preference ids come from the context's id values and the procedure ids from its
            // "AdditionalId" values.
            this._consultantPreferenceIds = this.GetMultipleIdsFromContext(navigationContext);
            this._procedureIdStrings = this.GetMultipleValuesFromContext("AdditionalId");

            //Set Defaults
            SelectedPreferredPack = null;
            // The selections are cleared before the collections are replaced. The setters act only
            // on a changed value, so on a new instance these lines change nothing.
            SelectedAlternativePack = null;

            SelectedProcedureExtraChild = null;
            SelectedProcedureExtraParent = null;

            // Fresh, empty collections are created for this visit. The notices make the bound
            // grids switch to them.
            this._preferredPacks = new ObservableCollection<ConsultantPreferencePackEditDTO>();
            this._alternativePacks = new ObservableCollection<ConsultantPreferencePackEditDTO>();
            this._procedureExtraParents = new ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO>();
            this._procedureExtraChildren = new ObservableCollection<ConsultantPreferenceProcedureExtraEditDTO>();
            RaisePropertyChanged(() => PreferredPacks);
            RaisePropertyChanged(() => ProcedureExtraParents);
            RaisePropertyChanged(() => ProcedureExtraChildren);

            // Fills the alternative grid from the now empty selection and enables or disables
            // every command to match.
            this.SelectionChanged();
        }

        /// <summary>
        /// Subscribes only while the view is active, so pack search results are handled only then.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            this.EventAggregator.GetEvent<PackConsultantPreferenceSearchEvent>().Subscribe(this.OnPacksSelected);
        }

        protected override void OnViewDeactivated()
        {
            // Unsubscribes before base deactivation, mirroring the subscription in
            // OnViewActivated.
            this.EventAggregator.GetEvent<PackConsultantPreferenceSearchEvent>().Unsubscribe(this.OnPacksSelected);

            base.OnViewDeactivated();
        }
    }
}
