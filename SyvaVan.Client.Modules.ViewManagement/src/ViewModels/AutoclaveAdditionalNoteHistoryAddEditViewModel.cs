/*
 * Backs a popup that adds or edits an additional note in an autoclave cycle's note history,
 * working on a MachineCycleNotesHistoryDTO handed over through the region context rather than
 * loaded by id. On navigation the model is read, the autoclave note lookup is filled, and the
 * title and one-time flag are set depending on whether the model is marked as an edit. The
 * manage-notes command opens the note management popup and sets a flag, so the lookup is reloaded
 * when the user comes back from it. Saving stamps the model's status, sends it to the server and
 * goes back once the response arrives.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IAutoclaveAdditionalNoteHistoryAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveAdditionalNoteHistoryAddEditViewModel :
        AddEditRecordViewModel<MachineCycleNotesHistoryDTO>, IAutoclaveAdditionalNoteHistoryAddEditViewModel
    {
        private readonly ILookupsDataService _lookupDataService;
        private ObservableCollection<ForeignKeyItem> _autoclaveNotes;
        private DelegateCommand _manageNotesCommand;
        /// <summary>
        /// True only between opening the note management popup and the next return to this view, so
        /// the lookup is reloaded once per visit to that popup and not on every return.
        /// </summary>
        private bool _managedNotes;

        [ImportingConstructor]
        public AutoclaveAdditionalNoteHistoryAddEditViewModel(ILookupsDataService lookupDataService)
        {
            _lookupDataService = lookupDataService;

            _manageNotesCommand = new DelegateCommand(ManageNotes);
            Validator = new AdditionalMachineNoteValidator();
        }

        public string AdditionalNoteDescription
        {
            get => Model.AdditionalNoteDescription;
            set
            {
                // Each setter compares before assigning, so setting the current value again raises
                // no change notification.
                if (Model.AdditionalNoteDescription != value)
                {
                    Model.AdditionalNoteDescription = value;

                    RaisePropertyChanged(() => AdditionalNoteDescription);
                }
            }
        }

        public Guid? AdditionalNoteId
        {
            get => Model.AdditionalNoteId;
            set
            {
                if (Model.AdditionalNoteId != value)
                {
                    Model.AdditionalNoteId = value;

                    RaisePropertyChanged(() => AdditionalNoteId);
                }
            }
        }

        public bool IsOneTimeNote
        {
            get => Model.IsOneTimeNote;
            set
            {
                if (Model.IsOneTimeNote != value)
                {
                    Model.IsOneTimeNote = value;

                    RaisePropertyChanged(() => IsOneTimeNote);
                }
            }
        }

        /// <summary>
        /// Computed straight from the model with no notification of its own, so it is hidden for
        /// edits, where OnNavigatedToView forces IsOneTimeNote to true.
        /// </summary>
        public bool IsOneTimeNoteVisible => !Model.IsNoteEdit;

        public ObservableCollection<ForeignKeyItem> AutoclaveNotes
        {
            get => _autoclaveNotes;
            set
            {
                if (_autoclaveNotes != value)
                {
                    _autoclaveNotes = value;
                    RaisePropertyChanged(() => AutoclaveNotes);
                }
            }
        }

        public ICommand ManageNotesCommand => _manageNotesCommand;

        private void ManageNotes()
        {
            // Set before navigating so the flag is already in place when OnNavigatedBackToView
            // runs on return.
            _managedNotes = true;
            NavigateToView("PopupRegion", "AutoclaveNoteManagementView");
        }

        /// <summary>
        /// Left empty because the model is taken from the region context in OnNavigatedToView
        /// instead of being created here.
        /// </summary>
        protected override void CreateDefaultModel()
        { }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            Model = GetDataFromRegionContext<MachineCycleNotesHistoryDTO>();

            // Loaded once the model is set, as the loaded list keeps the model's note in it.
            InitAutoclaveNoteLookUp();

            // For an edit, IsOneTimeNote is set through its property so the view is notified, and
            // the existing NoteDescription is copied into the additional note text that this view
            // model exposes.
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
            if (_managedNotes)
            {
                // Cleared before reloading so a later return that did not pass through note
                // management skips the reload.
                _managedNotes = false;
                InitAutoclaveNoteLookUp();
            }
        }

        /// <summary>
        /// Left empty because the note to edit arrives whole in the region context, not as an id to
        /// fetch.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        { }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.AdditionAutoclaveCycleNoteAdd;
        }

        protected override void DispatchSaveRequest(Action<MachineCycleNotesHistoryDTO> onSaved)
        {
            // Overwrites whatever status the model arrived with, on every save, right before the
            // request is built.
            Model.Status = TrackedEntityStatusEnum.AdditionalAutoclaveNote;

            DataService.DispatchRequest<AdditionalMachineNoteRequest, AdditionalMachineNoteResponse>(
                new AdditionalMachineNoteRequest { Entity = Model },
                response =>
                {
                    // Closes the popup by going back once the server answers; the response content
                    // is not read here.
                    GoBack();
                });
        }

        private void InitAutoclaveNoteLookUp()
        {
            // The list holds the active autoclave notes.
            _lookupDataService.GetAllAutoclaveNotes(
                list =>
                {
                    // Assigned to the field rather than the property, so bindings are not notified
                    // yet; the notification is raised from the callback passed to
                    // AddMachineNoteIfNotInList, after that step has run on the new list.
                    _autoclaveNotes = new ObservableCollection<ForeignKeyItem>(list);

                    _autoclaveNotes.AddMachineNoteIfNotInList(Model.AdditionalNoteId,
                        () => { RaisePropertyChanged(() => AutoclaveNotes); });
                }, false);
        }
    }
}
