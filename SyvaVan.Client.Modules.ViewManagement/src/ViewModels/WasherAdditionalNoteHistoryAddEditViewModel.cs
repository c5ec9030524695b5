/*
 * A popup view model for adding an additional note to a machine cycle record, or editing one. The
 * record arrives as region context data on navigation and becomes Model, and the exposed
 * properties read and write Model's fields directly. Model.IsNoteEdit picks the mode: editing sets
 * IsOneTimeNote to true, starts from the existing note text and hides the one-time option. The
 * note choices are reloaded after a return from the note management popup. Saving stamps a status
 * on Model, sends it and then goes back.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Collections.Generic;

using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using FluentValidation;
using SyvaVan.Common.Validation.Admin;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Additional Washer Note Add/Edit/View ViewModel
    /// </summary>
    [Export(typeof(IWasherAdditionalNoteHistoryAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public partial class WasherAdditionalNoteHistoryAddEditViewModel :
        AddEditRecordViewModel<MachineCycleNotesHistoryDTO>, IWasherAdditionalNoteHistoryAddEditViewModel
    {
        #region Fields

        /// <summary>
        /// Injected and kept for loading the note lookups.
        /// </summary>
        private readonly ILookupsDataService _lookupDataService;
        private ObservableCollection<ForeignKeyItem> _washerNotes;
        private DelegateCommand _manageNotesCommand;
        /// <summary>
        /// Set when the note management popup opens, so the return reloads the choices once and
        /// then clears it.
        /// </summary>
        private bool _managedNotes;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="lookupDataService"></param>
        [ImportingConstructor]
        public WasherAdditionalNoteHistoryAddEditViewModel(ILookupsDataService lookupDataService)
        {

            _lookupDataService = lookupDataService;
            _manageNotesCommand = new DelegateCommand(ManageNotes);
            // Validator for the Model fields bound by this view model.
            Validator = new AdditionalMachineNoteValidator();
        }

        #endregion

        #region exposed properties

        /// <summary>
        /// Gets or sets the additional note description.
        /// </summary>
        public string AdditionalNoteDescription
        {
            get { return Model.AdditionalNoteDescription; }
            set
            {
                if (Model.AdditionalNoteDescription != value)
                {
                    Model.AdditionalNoteDescription = value;
                    RaisePropertyChanged(() => AdditionalNoteDescription);
                }
            }

        }

        /// <summary>
        /// Gets or sets the selected additional note id.
        /// </summary>
        public Guid? AdditionalNoteId
        {
            get { return Model.AdditionalNoteId; }
            set
            {
                // Nullable comparison, so clearing the choice to null counts as a change and
                // raises a notification.
                if (Model.AdditionalNoteId != value)
                {
                    Model.AdditionalNoteId = value;
                    RaisePropertyChanged(() => AdditionalNoteId);
                }
            }
        }

        public bool IsOneTimeNote
        {
            get { return Model.IsOneTimeNote; }
            set
            {
                if (Model.IsOneTimeNote != value)
                {
                    Model.IsOneTimeNote = value;
                    RaisePropertyChanged(() => IsOneTimeNote);
                }
            }
        }

        public bool IsOneTimeNoteVisible
        {
            // True only when adding. It is derived from Model with no change notification of its
            // own, so it reflects the mode at the time the view reads it.
            get { return !Model.IsNoteEdit; }
        }

        /// <summary>
        /// Gets or sets the list of washer note options.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> WasherNotes
        {
            get { return _washerNotes; }
            set
            {
                if (_washerNotes != value)
                {
                    _washerNotes = value;
                    RaisePropertyChanged(() => WasherNotes);
                }
            }
        }

        /// <summary>
        /// Gets the command to manage the notes.
        /// </summary>
        public ICommand ManageNotesCommand
        {
            get { return _manageNotesCommand; }
        }


        #endregion

        #region Supporting methods

        private void ManageNotes()
        {
            // The flag makes OnNavigatedBackToView reload the note choices after the management
            // popup closes.
            _managedNotes = true;
            NavigateToView(RegionNames.PopupRegion,
                           ViewNames.WasherNoteManagementView);
        }

        /// <summary>
        /// Override to not get an empty first item.
        /// </summary>
        protected override void CreateDefaultModel()
        {

        }

        #endregion

        #region Overrides of AddEditViewModel

        /// <summary>
        /// Loads the note lookups and the cycle note passed with the navigation.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {

            // Base handling runs first; Model is then taken from the data the opener passed with
            // the navigation.
            base.OnNavigatedToView(navigationContext, callback);

            Model = GetDataFromRegionContext<MachineCycleNotesHistoryDTO>();

            // Loaded once the model is set, as the loaded list keeps the model's note in it.
            InitWasherNoteLookUp();

            // Edit mode copies NoteDescription into AdditionalNoteDescription, so the edit starts
            // from the stored text. It also sets IsOneTimeNote true, the option that
            // IsOneTimeNoteVisible hides in this mode.
            if (Model.IsNoteEdit)
            {
                IsOneTimeNote = true;
                Model.AdditionalNoteDescription = Model.NoteDescription;
                Title = "Edit Note";
            }
            else
            {
                Title = "Add Note";
            }

        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            // Reloads only after ManageNotes; the flag is cleared first, so later returns do not
            // reload.
            if (_managedNotes)
            {
                _managedNotes = false;
                InitWasherNoteLookUp();
            }
        }

        /// <summary>
        /// Not used
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {

        }

        /// <summary>
        /// Gets permission enum value for save.
        /// </summary>
        /// <returns></returns>
        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.InstrumentTypeAdd;
        }

        /// <summary>
        /// Handles saving the new entity.
        /// </summary>
        protected override void DispatchSaveRequest(Action<MachineCycleNotesHistoryDTO> onSaved)
        {

            // Every note saved here is sent with the washer additional note status, whichever mode
            // the popup is in.
            Model.Status = TrackedEntityStatusEnum.WasherAdditionalNoAdd;

            // The popup navigates back as soon as the response arrives, without reading it.
            DataService.DispatchRequest<AdditionalMachineNoteRequest, AdditionalMachineNoteResponse>(new AdditionalMachineNoteRequest()
                                  { Entity = Model },
                                   response => GoBack());

        }

        private void OnWasherNotesLoaded(IList<ForeignKeyItem> list)
        {
            // Assigned to the field rather than the property, so no change is raised yet. The
            // WasherNotes notification is handed to AddMachineNoteIfNotInList as a callback,
            // together with the model's AdditionalNoteId.
            _washerNotes = new ObservableCollection<ForeignKeyItem>(list);

            _washerNotes.AddMachineNoteIfNotInList(Model.AdditionalNoteId, () => RaisePropertyChanged(() => WasherNotes));
        }



        #endregion
    }
}
