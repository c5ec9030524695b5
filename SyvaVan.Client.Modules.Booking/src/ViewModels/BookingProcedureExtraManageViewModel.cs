/*
 * Edits the cluster (procedure extra) choices of one booking. On load for editing, the saved
 * booking entries are merged with the clusters offered for it into parent and child data models,
 * and the stored status is mapped onto three option flags: pick clusters, external kit or not
 * required. The user ticks parents and children, can narrow the parent list by supplier, and can
 * open preferred pack media. Save turns the flags and declarations into a status. The save request
 * then rebuilds Model.ProcedureExtras from the ticked parents and children just before it is sent.
 * Model, the two parent lists and the option flags are shared state touched by nearly every
 * method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Booking.Services;
using SyvaVan.Client.Modules.Bookings.Models;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, and not kept alive by Prism, so each navigation to the
    /// view gets a fresh instance with default field values.
    /// </summary>
    [Export(typeof(IBookingProcedureExtraManageViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class BookingProcedureExtraManageViewModel : AddEditRecordViewModel<BookingProcedureExtraFullDTO>,
        IBookingProcedureExtraManageViewModel
    {
        private readonly IBookingDataService _bookingDataService;

        private readonly ILookupsDataService _lookupsDataService;

        private string _procedureExtraPreferredItemHeader;

        /// <summary>
        /// Bound lists. Parents is the visible, possibly supplier-filtered set; Children holds the
        /// children of the currently highlighted parent only.
        /// </summary>
        private ObservableCollection<ProcedureExtraDataModel> _procedureExtraParents;
        private ObservableCollection<ProcedureExtraDataModel> _procedureExtraChildren;

        /// <summary>
        /// Unfiltered parent list built when the cluster list callback runs; it stays null until
        /// then, and supplier filtering does nothing while it is null.
        /// </summary>
        private List<ProcedureExtraDataModel> _allProcedureExtraParents;

        private ProcedureExtraDataModel _selectedProcedureExtraParent;

        private ProcedureExtraDataModel _selectedProcedureExtraChild;

        private ProcedureExtraDataModel _selectedProcedureExtra;

        private ProcedureExtraPreferredPackDTO _selectedExtraPreferredPack;

        /// <summary>
        /// Set only by the parent and child tick commands and cleared after navigation; option flag
        /// and supplier changes do not set it, so they alone never trigger the cancel confirmation.
        /// </summary>
        private bool _procedureExtraChanged;
        private ObservableCollection<LookupHeaderDTO> _bookingSuppliers;
        private DelegateCommand<string> _clearCommand;
        private Guid? _bookingSupplierId;
        private readonly DelegateCommand _viewMediaLibraryCommand;
        /// <summary>
        /// The three option flags. Their setters only act when a flag turns true; turning one false
        /// just raises the change.
        /// </summary>
        private bool _procedureExtraSelect;
        private bool _procedureExtraExternalKit;
        private bool _procedureExtraNotRequired;
        private string _procedureExtraStatusMessage;
        private bool _showExternalKitReceivedDeclaration;

        #region Constructors

        /// <summary>
        /// The two tick commands toggle state themselves rather than relying on a two-way binding.
        /// The collections are created empty so bindings never see null before data arrives.
        /// </summary>
        [ImportingConstructor]
        public BookingProcedureExtraManageViewModel(IBookingDataService bookingDataService,
            ILookupsDataService lookupsDataService)
        {
            _bookingDataService = bookingDataService;
            _lookupsDataService = lookupsDataService;

            // CanViewMediaLibrary is re-queried whenever SelectedExtraPreferredPack changes.
            _viewMediaLibraryCommand = new DelegateCommand(ViewMediaLibrary, CanViewMediaLibrary);
            
            _clearCommand = new DelegateCommand<string>(ClearSelection);

            _procedureExtraParents = new ObservableCollection<ProcedureExtraDataModel>();
            _procedureExtraChildren = new ObservableCollection<ProcedureExtraDataModel>();

            ProcedureExtraParentSelectedCommand =
                new DelegateCommand<ProcedureExtraDataModel>(ProcedureExtraParentIsSelectedChecked);
            ProcedureExtraChildSelectedCommand =
                new DelegateCommand<ProcedureExtraDataModel>(ProcedureExtraChildIsSelectedChecked);
            Validator = new BookingProcedureExtrasValidator();
        }

        #endregion



        #region Commands

        public ICommand ViewMediaLibraryCommand
        {
            get { return _viewMediaLibraryCommand; }
        }

        #endregion

        #region Properties

        public ICommand ProcedureExtraParentSelectedCommand { get; private set; }

        public ICommand ProcedureExtraChildSelectedCommand { get; private set; }

        public string ProcedureExtraStatusMessage
        {
            get { return _procedureExtraStatusMessage; }
            set
            {
                if (_procedureExtraStatusMessage != value)
                {
                    _procedureExtraStatusMessage = value;
                    RaisePropertyChanged(() => ProcedureExtraStatusMessage);
                }
            }
        }

        /// <summary>
        /// Turning this on hides the kit declaration and shows the outstanding-selection message;
        /// the Model status itself is only decided in Save.
        /// </summary>
        public bool ProcedureExtraSelect
        {
            get { return _procedureExtraSelect; }
            set
            {
                if (_procedureExtraSelect != value)
                {
                    _procedureExtraSelect = value;
                    RaisePropertyChanged(() => ProcedureExtraSelect);

                    if (_procedureExtraSelect)
                        UpdateProcedureExtraSelection(BookingProcedureExtraStatusEnum.To_Be_Selected);
                }
            }
        }

        /// <summary>
        /// Turning this on clears every tick on the listed parents and children, writes NotRequired
        /// into the Model status and shows the kit received declaration.
        /// </summary>
        public bool ProcedureExtraExternalKit
        {
            get { return _procedureExtraExternalKit; }
            set
            {
                if (_procedureExtraExternalKit != value)
                {
                    _procedureExtraExternalKit = value;
                    RaisePropertyChanged(() => ProcedureExtraExternalKit);

                    if (_procedureExtraExternalKit)
                        UpdateProcedureExtraSelection(BookingProcedureExtraStatusEnum.ExternalKitToBeSupplied);
                }
            }
        }

        /// <summary>
        /// Turning this on also clears every listed tick and writes NotRequired into the Model
        /// status.
        /// </summary>
        public bool ProcedureExtraNotRequired
        {
            get { return _procedureExtraNotRequired; }
            set
            {
                if (_procedureExtraNotRequired != value)
                {
                    _procedureExtraNotRequired = value;
                    RaisePropertyChanged(() => ProcedureExtraNotRequired);

                    if (_procedureExtraNotRequired)
                        UpdateProcedureExtraSelection(BookingProcedureExtraStatusEnum.NotRequired);
                }
            }
        }

        /// <summary>
        /// Reads and writes Model directly, so Model must already exist when the view binds;
        /// CreateDefaultModel supplies an empty one.
        /// </summary>
        public bool ProcedureExtraDeclaration
        {
            get { return Model.ProcedureExtraDeclaration; }
            set
            {
                if (Model.ProcedureExtraDeclaration != value)
                {
                    Model.ProcedureExtraDeclaration = value;
                    RaisePropertyChanged(() => ProcedureExtraDeclaration);
                }
            }
        }

        /// <summary>
        /// Save reads this through Model to decide whether the kit counts as received.
        /// </summary>
        public bool ProcedureExtraExternalKitDeclaration
        {
            get { return Model.ProcedureExtraExternalKitDeclaration; }
            set
            {
                if (Model.ProcedureExtraExternalKitDeclaration != value)
                {
                    Model.ProcedureExtraExternalKitDeclaration = value;
                    RaisePropertyChanged(() => ProcedureExtraExternalKitDeclaration);
                }
            }
        }

        public bool ShowExternalKitReceivedDeclaration
        {
            get { return _showExternalKitReceivedDeclaration; }
            set
            {
                if (_showExternalKitReceivedDeclaration != value)
                {
                    _showExternalKitReceivedDeclaration = value;
                    RaisePropertyChanged(() => ShowExternalKitReceivedDeclaration);
                }
            }
        }

        /// <summary>
        /// A null supplier means no filter. Every change rebuilds the visible parent list.
        /// </summary>
        public Guid? BookingSupplierId
        {
            get { return _bookingSupplierId; }
            set
            {
                if (_bookingSupplierId != value)
                {
                    _bookingSupplierId = value;
                    RaisePropertyChanged(() => BookingSupplierId);

                    FilterProcedureExtraBySupplier();
                }
            }
        }

        /// <summary>
        /// Routed through ProcedureExtraParentSelectedUpdate, which also swaps the child list and
        /// the preferred item header.
        /// </summary>
        public ProcedureExtraDataModel SelectedProcedureExtraParent
        {
            get { return _selectedProcedureExtraParent; }
            set
            {
                if (_selectedProcedureExtraParent != value)
                {
                    ProcedureExtraParentSelectedUpdate(value);
                }
            }
        }

        public ProcedureExtraDataModel SelectedProcedureExtraChild
        {
            get { return _selectedProcedureExtraChild; }
            set
            {
                if (_selectedProcedureExtraChild != value)
                {
                    ProcedureExtraChildSelectedUpdate(value);
                }
            }
        }

        public ProcedureExtraDataModel SelectedProcedureExtra
        {
            get { return _selectedProcedureExtra; }
            set
            {
                if (_selectedProcedureExtra != value)
                {
                    _selectedProcedureExtra = value;
                    RaisePropertyChanged(() => SelectedProcedureExtra);
                }
            }
        }

        /// <summary>
        /// Changing the pack re-evaluates whether the media library command can run.
        /// </summary>
        public ProcedureExtraPreferredPackDTO SelectedExtraPreferredPack
        {
            get { return _selectedExtraPreferredPack; }
            set
            {
                if (_selectedExtraPreferredPack != value)
                {
                    _selectedExtraPreferredPack = value;
                    RaisePropertyChanged(() => SelectedExtraPreferredPack);
                    _viewMediaLibraryCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string ProcedureExtraPreferredItemHeader
        {
            get { return _procedureExtraPreferredItemHeader; }
            set
            {
                if (_procedureExtraPreferredItemHeader != value)
                {
                    _procedureExtraPreferredItemHeader = value;
                    RaisePropertyChanged(() => ProcedureExtraPreferredItemHeader);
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


        public ObservableCollection<ProcedureExtraDataModel> ProcedureExtraParents
        {
            get { return _procedureExtraParents; }
            set
            {
                if (_procedureExtraParents != value)
                {
                    _procedureExtraParents = value;
                    RaisePropertyChanged(() => ProcedureExtraParents);
                }
            }
        }

        public ObservableCollection<ProcedureExtraDataModel> ProcedureExtraChildren
        {
            get { return _procedureExtraChildren; }
            set
            {
                if (_procedureExtraChildren != value)
                {
                    _procedureExtraChildren = value;
                    RaisePropertyChanged(() => ProcedureExtraChildren);
                }
            }
        }

        public ICommand ClearCommand
        {
            get { return _clearCommand; }
        }

        /// <summary>
        /// Only the parameter "BookingSupplier" is recognised; any other string does nothing.
        /// </summary>
        private void ClearSelection(string obj)
        {
            if (obj == "BookingSupplier")
                BookingSupplierId = null;
        }

        /// <summary>
        /// Toggles a parent. Ticking it marks its children as having a selected parent but leaves
        /// their own ticks alone. Unticking it clears both flags on every child, so a parent with
        /// two ticked children ends with both children unticked.
        /// </summary>
        private void ProcedureExtraParentIsSelectedChecked(ProcedureExtraDataModel selection)
        {
            if (selection != null)
            {
                selection.IsSelected = !selection.IsSelected;
                _procedureExtraChanged = true;

                if (selection.ChildProcedureExtras.Any())
                {
                    if (selection.IsSelected)
                        foreach (var child in selection.ChildProcedureExtras)
                            child.IsParentSelected = true;
                    else
                        foreach (var child in selection.ChildProcedureExtras)
                        {
                            child.IsSelected = false;
                            child.IsParentSelected = false;
                        }
                }

                SaveCommandCanExecuteChanged();
            }
        }

        /// <summary>
        /// Toggles one child only. The parent's state is not checked or changed.
        /// </summary>
        private void ProcedureExtraChildIsSelectedChecked(ProcedureExtraDataModel selection)
        {
            if (selection != null)
            {
                selection.IsSelected = !selection.IsSelected;
                _procedureExtraChanged = true;

                SaveCommandCanExecuteChanged();
            }
        }

        /// <summary>
        /// Writes the field directly because the property setter already did the equality check. A
        /// parent with children gets a new child collection. Otherwise the current one is cleared
        /// in place; that is harmless because the ObservableCollection constructor copies the
        /// items, so the parent's own child list is never emptied.
        /// </summary>
        private void ProcedureExtraParentSelectedUpdate(ProcedureExtraDataModel selectedParent)
        {
            _selectedProcedureExtraParent = selectedParent;
            RaisePropertyChanged(() => SelectedProcedureExtraParent);

            if (selectedParent != null && selectedParent.ChildProcedureExtras.Any())
                ProcedureExtraChildren = new ObservableCollection<ProcedureExtraDataModel>(selectedParent.ChildProcedureExtras);
            else
                ProcedureExtraChildren.Clear();

            // A null parent leaves SelectedProcedureExtra and the header as they were.
            if (selectedParent != null) SetProcedureExtraPacks(selectedParent, true);
        }

        private void ProcedureExtraChildSelectedUpdate(ProcedureExtraDataModel selectedChild)
        {
            _selectedProcedureExtraChild = selectedChild;
            RaisePropertyChanged(() => SelectedProcedureExtraChild);

            if (selectedChild != null) SetProcedureExtraPacks(selectedChild, false);
        }

        /// <summary>
        /// Resets the chosen pack, which disables the media command, and builds the header. For
        /// example, a parent described "Dressing" gives "Preferred Items for cluster Dressing", and
        /// a child gives "Preferred Items for cluster extra Dressing".
        /// </summary>
        private void SetProcedureExtraPacks(ProcedureExtraDataModel selectedExtra, bool isParent)
        {
            if (selectedExtra != null)
            {
                SelectedExtraPreferredPack = null;
                ProcedureExtraPreferredItemHeader = string.Format("Preferred Items for cluster{0} {1}",
                    (isParent ? "" : " extra"), selectedExtra.Description);
                SelectedProcedureExtra = selectedExtra;
            }
        }

        /// <summary>
        /// Called from the option flag setters. It changes ticks and declaration visibility, then
        /// always refreshes the status message.
        /// </summary>
        private void UpdateProcedureExtraSelection(BookingProcedureExtraStatusEnum selection)
        {
            switch (selection)
            {
                case BookingProcedureExtraStatusEnum.To_Be_Selected:
                case BookingProcedureExtraStatusEnum.To_Be_Reselected:
                    ShowExternalKitReceivedDeclaration = false;
                    break;
                case BookingProcedureExtraStatusEnum.NotRequired:
                case BookingProcedureExtraStatusEnum.ExternalKitToBeSupplied:
                    // Both the not-required and the external kit options write NotRequired here.
                    // Save later sets the real status from the flags.
                    Model.ProcedureExtraStatus = BookingProcedureExtraStatusEnum.NotRequired;

                    // Only the parents in ProcedureExtraParents at this moment, and their
                    // children, are unticked.
                    foreach (var parent in ProcedureExtraParents)
                    {
                        parent.IsSelected = false;

                        foreach (var child in parent.ChildProcedureExtras)
                            child.IsSelected = false;
                    }

                    if (selection == BookingProcedureExtraStatusEnum.ExternalKitToBeSupplied)
                        ShowExternalKitReceivedDeclaration = true;
                    else
                        ShowExternalKitReceivedDeclaration = false;
                    break;
            }

            SetProcedureExtraSelectionMessage(selection);
        }

        /// <summary>
        /// Maps a loaded status onto the three option flags. Selected and both to-be states all
        /// mean the pick list. Received kit sets the external option but keeps its status and
        /// leaves the declaration hidden. Any unknown status falls back to not required.
        /// </summary>
        private void SetProcedureExtraSelection(BookingProcedureExtraStatusEnum selection)
        {
            switch (selection)
            {
                case BookingProcedureExtraStatusEnum.To_Be_Selected:
                case BookingProcedureExtraStatusEnum.To_Be_Reselected:
                    ProcedureExtraSelect = true;
                    break;
                case BookingProcedureExtraStatusEnum.Selected:
                    ProcedureExtraSelect = true;
                    break;
                case BookingProcedureExtraStatusEnum.ExternalKitToBeSupplied:
                    // Setting the flag runs UpdateProcedureExtraSelection, which already writes
                    // NotRequired into the Model status; that value is left in place for this
                    // status.
                    ProcedureExtraExternalKit = true;
                    ShowExternalKitReceivedDeclaration = true;
                    break;
                // Turning the external flag on first shows the declaration, writes NotRequired and
                // sets the to-be-supplied message. The next two lines undo the visibility and the
                // status, and the message call at the end replaces the text with the received one.
                case BookingProcedureExtraStatusEnum.ExternalKitReceived:
                    ProcedureExtraExternalKit = true;
                    ShowExternalKitReceivedDeclaration = false;
                    Model.ProcedureExtraStatus = BookingProcedureExtraStatusEnum.ExternalKitReceived;
                    break;
                case BookingProcedureExtraStatusEnum.NotRequired:
                default:
                    ProcedureExtraNotRequired = true;
                    break;
            }

            // Runs after any message set by the flag setter, so the loaded status wins. For
            // example, a loaded None turns on not required, whose message is then replaced by "No
            // clusters associated".
            SetProcedureExtraSelectionMessage(selection);
        }

        /// <summary>
        /// Default shares the To_Be_Selected text, and any unlisted status falls back to the
        /// not-required text.
        /// </summary>
        private void SetProcedureExtraSelectionMessage(BookingProcedureExtraStatusEnum selection)
        {
            switch (selection)
            {
                case BookingProcedureExtraStatusEnum.None:
                    ProcedureExtraStatusMessage = "No clusters associated";
                    break;
                case BookingProcedureExtraStatusEnum.Default:
                case BookingProcedureExtraStatusEnum.To_Be_Selected:
                    ProcedureExtraStatusMessage =
                        "Cluster selection outstanding. Any selected clusters are their default value and still need confirming";
                    break;
                case BookingProcedureExtraStatusEnum.To_Be_Reselected:
                    ProcedureExtraStatusMessage =
                        "Cluster reselection needed. Any selected clusters where originally selected but need reconfirming";
                    break;
                case BookingProcedureExtraStatusEnum.Selected:
                    ProcedureExtraStatusMessage = "Clusters selected";
                    break;
                case BookingProcedureExtraStatusEnum.ExternalKitToBeSupplied:
                    ProcedureExtraStatusMessage = "External kit required to be supplied";
                    break;
                case BookingProcedureExtraStatusEnum.ExternalKitReceived:
                    ProcedureExtraStatusMessage = "External kit confirmed as received";
                    break;
                case BookingProcedureExtraStatusEnum.NotRequired:
                default:
                    ProcedureExtraStatusMessage = "No clusters or external kit required";
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the visible parents, sorted by description. Ticked parents are always kept,
        /// whatever their supplier, so filtering never hides a choice that will be saved.
        /// </summary>
        private void FilterProcedureExtraBySupplier()
        {
            if (_allProcedureExtraParents == null)
                return;

            var currentSelectedParentId = SelectedProcedureExtraParent != null
                ? SelectedProcedureExtraParent.ProcedureExtraId
                : Guid.Empty;

            if (!_bookingSupplierId.HasValue)
                ProcedureExtraParents = new ObservableCollection<ProcedureExtraDataModel>(
                    _allProcedureExtraParents.OrderBy(x => x.Description));
            else
            {
                var filteredList =
                    _allProcedureExtraParents.Where(x => x.IsSelected || (x.SupplierId.HasValue &&
                                                                          x.SupplierId == _bookingSupplierId));

                ProcedureExtraParents = new ObservableCollection<ProcedureExtraDataModel>(
                    filteredList.OrderBy(x => x.Description));
            }

            // The new list holds the same model objects, so if the highlighted parent survived the
            // filter the setter sees the same reference and does nothing. If it was filtered out,
            // FirstOrDefault yields null, which clears the highlight and the child list.
            if (currentSelectedParentId != Guid.Empty)
                SelectedProcedureExtraParent = ProcedureExtraParents.FirstOrDefault(x => x.ProcedureExtraId == currentSelectedParentId);
        }

        /// <summary>
        /// A pack must be chosen and carry a Pack for the command to run.
        /// </summary>
        private bool CanViewMediaLibrary()
        {
            return SelectedExtraPreferredPack != null && SelectedExtraPreferredPack.Pack != null;
        }

        /// <summary>
        /// Opens the image document view in the popup region, passing the pack id as the "id" query
        /// value.
        /// </summary>
        private void ViewMediaLibrary()
        {
            var uriQuery = new UriQuery
            {
                {"id", SelectedExtraPreferredPack.Pack.Id.ToString()}
            };

            NavigateToView("PopupRegion", "ImageDocumentAssistView", uriQuery, null);
        }

        #endregion

        /// <summary>
        /// The old collections are emptied in place, then the fields are replaced without change
        /// notification. The view keeps showing the emptied collections until the callback assigns
        /// ProcedureExtraParents through its setter.
        /// </summary>
        private void InitProcedureExtras()
        {
            ProcedureExtraParents.Clear();
            if (ProcedureExtraChildren != null)
                ProcedureExtraChildren.Clear();

            _procedureExtraParents = new ObservableCollection<ProcedureExtraDataModel>();
            _procedureExtraChildren = new ObservableCollection<ProcedureExtraDataModel>();

            // Defaults are pre-ticked only when the booking is in Default or To_Be_Selected
            // status. In any other status, new entries start unticked.
            var useDefault = false;

            switch (Model.ProcedureExtraStatus)
            {
                case BookingProcedureExtraStatusEnum.Default:
                case BookingProcedureExtraStatusEnum.To_Be_Selected:
                    useDefault = true;
                    break;
            }

            // The callback receives the clusters on offer, with their default children;
            // Model.ConsultantPreferenceIds is passed along with the request.
            _bookingDataService.GetAllProcedureExtrasForBooking(list =>
            {
                var models = new List<ProcedureExtraDataModel>();
                var alreadyCheckCorrelationIds = new List<Guid>();

                foreach (var item in list)
                {
                    // A saved entry matches by extra id, and only if its correlation id has not
                    // been used yet. So if the offered list has extra A twice and the booking
                    // holds A under c1 and c2, the first A takes c1 and the second takes c2.
                    var existingPp =
                        Model.ProcedureExtras.FirstOrDefault(x =>
                            x.ProcedureExtra.Id == item.ProcedureExtra.Id  && !alreadyCheckCorrelationIds.Contains(x.CorrelationId));

                    if (existingPp != null)
                    {
                        // The stored record id is kept in OriginalId, and Id becomes the extra's
                        // id while editing; UpdateModelWithProcedureExtrasBeforeSave swaps it
                        // back.
                        existingPp.OriginalId = existingPp.Id;
                        existingPp.Id = existingPp.ProcedureExtra.Id;

                        // A saved parent is always ticked, whatever the status.
                        existingPp.IsSelected = true;

                        if (item.ChildrenProcedureExtras.Any())
                        {
                            foreach (var child in item.ChildrenProcedureExtras)
                            {
                                // Children match by extra id alone within their parent. Offered
                                // children missing from the saved entry are added using the same
                                // default rule as new parents.
                                var existingChild =
                                    existingPp.ChildrenProcedureExtras.FirstOrDefault(x =>
                                        x.ProcedureExtra.Id == child.ProcedureExtra.Id);

                                if (existingChild != null)
                                {
                                    existingChild.OriginalId = existingChild.Id;
                                    existingChild.Id = existingChild.ProcedureExtra.Id;
                                    // The child takes its parent's correlation id, so the pair
                                    // stays linked.
                                    existingChild.CorrelationId = existingPp.CorrelationId;

                                    existingChild.IsSelected = true;
                                }
                                else
                                {
                                    var cc = new BookingProcedureExtraDTO
                                        {
                                            Id = child.ProcedureExtra.Id,
                                            CorrelationId = existingPp.CorrelationId,
                                            ProcedureExtra = child.ProcedureExtra,
                                            IsSelected = useDefault && child.IsDefault
                                        };

                                    existingPp.ChildrenProcedureExtras.Add(cc);
                                }
                            }

                        }

                        models.Add(new ProcedureExtraDataModel(existingPp, true));
                        // Marks this saved entry as used, so a later duplicate of the same extra
                        // cannot claim it again.
                        alreadyCheckCorrelationIds.Add(existingPp.CorrelationId);
                    }
                    else
                    {
                        // An offered cluster the booking does not yet have. It gets a fresh
                        // correlation id that all its children share, and no OriginalId.
                        var pp = new BookingProcedureExtraDTO
                        {
                            Id = item.ProcedureExtra.Id,
                            ProcedureExtra = item.ProcedureExtra,
                            CorrelationId = Guid.NewGuid(),
                            IsSelected = useDefault && item.IsDefault,
                            ChildrenProcedureExtras = new List<BookingProcedureExtraDTO>()
                        };

                        if (item.ChildrenProcedureExtras.Any())
                        {
                            foreach (var child in item.ChildrenProcedureExtras)
                            {
                                var cc = new BookingProcedureExtraDTO
                                    {
                                        Id = child.ProcedureExtra.Id,
                                        CorrelationId = pp.CorrelationId,
                                        ProcedureExtra = child.ProcedureExtra,
                                        IsSelected = useDefault && child.IsDefault
                                    };

                                pp.ChildrenProcedureExtras.Add(cc);
                            }
                        }

                        models.Add(new ProcedureExtraDataModel(pp, true));
                    }
                }


                // A separate list copy, so later filtering of the visible list never loses
                // entries.
                _allProcedureExtraParents = new List<ProcedureExtraDataModel>(models);

                ProcedureExtraParents = new ObservableCollection<ProcedureExtraDataModel>(models.OrderBy(x => x.Description));

                // A supplier picked before the list arrived is applied now.
                if (_bookingSupplierId.HasValue)
                    FilterProcedureExtraBySupplier();
            }, Model.ConsultantPreferenceIds);
        }

        /// <summary>
        /// Rebuilds the booking's entries from the visible parents alone. This loses nothing:
        /// filtering keeps every ticked parent, and a parent ticked later must have been visible.
        /// Unticked children are dropped.
        /// </summary>
        private void UpdateModelWithProcedureExtrasBeforeSave()
        {
            Model.ProcedureExtras = new List<BookingProcedureExtraDTO>();

            foreach (var pe in ProcedureExtraParents.Where(x => x.IsSelected))
            {
                var childPe = new List<BookingProcedureExtraDTO>();

                foreach (var ccpe in pe.ChildProcedureExtras.Where(x => x.IsSelected))
                {
                    // Restores the stored record id. Entries created during loading have no
                    // OriginalId, so their Id is sent as Guid.Empty.
                    ccpe.Model.Id = ccpe.Model.OriginalId ?? Guid.Empty;
                    childPe.Add(ccpe.Model);
                }

                pe.Model.ChildrenProcedureExtras = childPe;

                pe.Model.Id = pe.Model.OriginalId ?? Guid.Empty;

                Model.ProcedureExtras.Add(pe.Model);
            }
        }

        #region ViewModel Methods

        /// <summary>
        /// The change flag is reset after the base call, so the screen starts out counted as
        /// unchanged.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Booking Cluster Management";
            ProcedureExtraPreferredItemHeader = "Preferred Items";
            ShowExternalKitReceivedDeclaration = false;

            base.OnNavigatedToView(navigationContext, callback);
            _procedureExtraChanged = false;
        }

        /// <summary>
        /// InitProcedureExtras must run before SetProcedureExtraSelection. It reads
        /// Model.ProcedureExtraStatus to decide on defaults, and the flag setters that
        /// SetProcedureExtraSelection triggers can overwrite that status with NotRequired.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest<GetBookingProcedureExtrasRequest, BookingProcedureExtrasResponse>(
                new GetBookingProcedureExtrasRequest
                {
                    EntityId = id
                },
                response =>
                {
                    Model = response.Entity;

                    InitProcedureExtras();
                    SetProcedureExtraSelection(Model.ProcedureExtraStatus);

                    callback();
                });
        }

        protected override void CreateDefaultModel()
        {
            Model = new BookingProcedureExtraFullDTO();
        }

        /// <summary>
        /// The supplier filter is cleared before the base call. The supplier list arrives in a
        /// callback and is sorted by description.
        /// </summary>
        protected override void InitViewData()
        {
            BookingSupplierId = null;

            _lookupsDataService.GetBookingSupplierList(list =>
            {
                BookingSuppliers =
                    new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
            }, false);

            base.InitViewData();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.SaveBookings;
        }

        /// <summary>
        /// Maps the option flags to a status before saving. For pick clusters: with nothing ticked,
        /// the user confirms and the status becomes To_Be_Selected, and a refusal saves nothing;
        /// otherwise the status becomes Selected. Not required always saves NotRequired.
        /// </summary>
        public override void Save()
        {
            if (ProcedureExtraSelect)
            {
                if (!ProcedureExtraParents.Any(x => x.IsSelected))
                {
                    RaiseConfirmInteractionRequest("No Clusters Selected",
                        "There are no clusters currently selected. Do you still want to save?", c =>
                        {
                            if (c)
                            {
                                Model.ProcedureExtraStatus = BookingProcedureExtraStatusEnum.To_Be_Selected;
                                base.Save();
                            }
                        });
                    return;
                }

                Model.ProcedureExtraStatus = BookingProcedureExtraStatusEnum.Selected;
                base.Save();
                return;
            }

            if (ProcedureExtraExternalKit)
            {
                // For external kit: with no declaration and the kit not already received, the user
                // is told to confirm later and the status becomes ExternalKitToBeSupplied. With
                // the declaration ticked, the status becomes ExternalKitReceived. An already
                // received kit without the declaration keeps the status restored while loading.
                if (Model.ProcedureExtraStatus != BookingProcedureExtraStatusEnum.ExternalKitReceived &&
                    !Model.ProcedureExtraExternalKitDeclaration)
                {
                    RaiseNotificationRequest("External Kit Required",
                        "Once the required kit has been obtained, please confirm this on this screen", () =>
                        {
                            Model.ProcedureExtraStatus = BookingProcedureExtraStatusEnum.ExternalKitToBeSupplied;
                            base.Save();
                        });

                    return;
                }

                if (Model.ProcedureExtraExternalKitDeclaration)
                    Model.ProcedureExtraStatus = BookingProcedureExtraStatusEnum.ExternalKitReceived;

                base.Save();
                return;
            }

            Model.ProcedureExtraStatus = BookingProcedureExtraStatusEnum.NotRequired;

            base.Save();
        }

        /// <summary>
        /// The entry list is rebuilt immediately before sending. After the response, both visible
        /// lists are emptied and the returned entity is handed to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<BookingProcedureExtraFullDTO> onSaved)
        {
            UpdateModelWithProcedureExtrasBeforeSave();

            DataService.DispatchRequest<SaveBookingProcedureExtrasRequest, BookingProcedureExtrasResponse>(
                new SaveBookingProcedureExtrasRequest
                {
                    Entity = Model
                },
                response =>
                {
                    ProcedureExtraChildren.Clear();
                    ProcedureExtraParents.Clear();

                    onSaved(response.Entity);
                });
        }

        /// <summary>
        /// After the base handling, the view navigates back.
        /// </summary>
        protected override void OnSaved(BookingProcedureExtraFullDTO entity)
        {
            base.OnSaved(entity);
            GoBack();
        }

        /// <summary>
        /// The confirmation appears only after a parent or child tick. Changing the options or the
        /// supplier alone cancels without asking.
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            if (_procedureExtraChanged)
            {
                var message = String.Format("Any changes made will not be saved.{0}{0}Are you sure you want to cancel?",
                    Environment.NewLine);

                RaiseConfirmInteractionRequest("Cancel Changes", message, c =>
                {
                    if (c)
                    {
                        base.OnCancelButtonSelected();
                    }
                });
            }
            else
            {
                base.OnCancelButtonSelected();
            }
        }

        /// <summary>
        /// Replaces Model with an empty one after the base handling, so no edited data outlives the
        /// view.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            CreateDefaultModel();
        }

        #endregion


    }
}
