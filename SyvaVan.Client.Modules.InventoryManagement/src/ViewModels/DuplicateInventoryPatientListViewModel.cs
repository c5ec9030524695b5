/*
 * Collects one patient number per pack copy before a pack is duplicated, then hands the list back
 * through the event aggregator. OnNavigatedToView loads the PackDuplicateOptionsDTO from the
 * region context, starts an empty PatientNumberList and clears the entry box. AddCommand runs Add,
 * which trims the entry, refuses it once the list holds Copies items and asks for confirmation on
 * a repeat. It ends in AddPatientRecord or EndPatientNumberAdd, which refocus the box. SaveCommand
 * runs Save, which reports a shortfall or writes the numbers into NewReferenceList, navigates back
 * and publishes DuplicatePackReferenceListChangedEvent with the model.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IDuplicateInventoryPatientListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class DuplicateInventoryPatientListViewModel : ViewModelWithModel<PackDuplicateOptionsDTO>, IDuplicateInventoryPatientListViewModel
    {
        /// <summary>
        /// Equality and hash follow Data with ordinal, case-sensitive string comparison, which is
        /// what lets PatientNumberList.Contains in Add spot a repeated entry.
        /// </summary>
        public sealed class PatientNumber : NotificationObject
        {
            public PatientNumber(string data)
            {
                this.Data = data;
            }

            public string Data { get; set; }

            public override bool Equals(object obj)
            {
                var asPatNum = obj as PatientNumber;

                return asPatNum != null && this.Data.Equals(asPatNum.Data);
            }

            public override int GetHashCode()
            {
                return this.Data.GetHashCode();
            }
        }

        private bool _isNewPatientNumberFocused;
        private string _newPatientNumber;
        private ObservableCollection<PatientNumber> _newList;
        private DelegateCommand _addCommand;
        private DelegateCommand _saveCommand;

        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public DuplicateInventoryPatientListViewModel(ISettingsService settingsService, IDuplicatePackDescriptionLengthValidator descriptionLengthValidator)
        {
            _settingsService = settingsService;
            _addCommand = new DelegateCommand(Add);
            _saveCommand = new DelegateCommand(Save);

            // The Validator is built here from the injected settings service and
            // description-length validator.
            this.Validator = new DuplicatePackValidator(_settingsService, descriptionLengthValidator);
        }

        public System.Windows.Input.ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public System.Windows.Input.ICommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public string Title
        {
            get
            {
                return "Assign Patient Numbers";
            }
        }

        public bool IsNewPatientNumberFocused
        {
            get { return _isNewPatientNumberFocused; }
            set
            {
                if (_isNewPatientNumberFocused != value)
                {
                    _isNewPatientNumberFocused = value;
                    RaisePropertyChanged(() => IsNewPatientNumberFocused);
                }
            }
        }

        public string NewPatientNumber
        {
            get { return _newPatientNumber; }
            set
            {
                if (_newPatientNumber != value)
                {
                    _newPatientNumber = value;
                    RaisePropertyChanged(() => NewPatientNumber);
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this raises a change on every assignment, even for the same
        /// instance.
        /// </summary>
        public ObservableCollection<PatientNumber> PatientNumberList
        {
            get { return _newList; }
            set
            {
                _newList = value;
                RaisePropertyChanged(() => PatientNumberList);
            }
        }

        public void Add()
        {
            // Trim needs a non-null entry; OnNavigatedToView sets it to an empty string so the
            // first Add has a string to trim.
            NewPatientNumber = NewPatientNumber.Trim();
            // Don't perform the add if the text is blank or whitespace
            if (string.IsNullOrWhiteSpace(NewPatientNumber))
            {
                EndPatientNumberAdd();
                return;
            }

            // Only allow the user to enter as many items as there are copies
            if (this.PatientNumberList.Count == this.Model.Copies)
            {
                // The cap is checked before the duplicate test, so once Copies entries exist even
                // a repeated number is refused; with Copies 2 and two entries, a third gets the "2
                // Patient number(s) required" notice.
                RaiseNotificationRequest("Patient Number", this.Model.Copies + " Patient number(s) required");
                EndPatientNumberAdd();
                return;
            }

            // Check for duplicate in the new list
            if (this.PatientNumberList.Contains(new PatientNumber(NewPatientNumber)))
            {
                string msg = "Patient Number (" + NewPatientNumber + ") has already been added to the list"
                    + Environment.NewLine + Environment.NewLine + "Do you wish to duplicate the patient number in an additional Pack?";

                // The answer arrives in the callback: Yes adds the entry again as a separate row,
                // No leaves the list unchanged and only refocuses the box.
                RaiseConfirmInteractionRequest("Duplicate Patient Number", msg, confirm =>
                {
                    if (confirm)
                    {
                        AddPatientRecord(NewPatientNumber);
                    }
                    else
                    {
                        EndPatientNumberAdd();
                    }
                });
            }
            else
            {
                AddPatientRecord(NewPatientNumber);
            }
        }

        private void AddPatientRecord(string newPatientNumber)
        {
            // Adds from the NewPatientNumber property, which at this point still holds the trimmed
            // entry, then clears it for the next entry.
            PatientNumberList.Add(new PatientNumber(NewPatientNumber));
            
            NewPatientNumber = string.Empty;

            EndPatientNumberAdd();
        }

        private void EndPatientNumberAdd()
        {
            // After an add, set the box up for a new entry
            IsNewPatientNumberFocused = true;

            // Raising a change for the list after every add attempt makes bindings on
            // PatientNumberList re-read it even though its instance has not changed.
            RaisePropertyChanged(() => PatientNumberList);
        }

        private void Save()
        {
            // Check we have enough patient numbers to make up copies
            if (PatientNumberList.Count < this.Model.Copies)
            {
                // Only a count below Copies is reported; with Copies 3 and one entry the text
                // reads "1 Patient numbers have been added but 3 are required.", and with none it
                // starts "No".
                RaiseNotificationRequest("Patient Numbers", ((PatientNumberList.Count == 0) ? "No" : PatientNumberList.Count.ToString()) + " Patient numbers have been added but " + this.Model.Copies + " are required.");
            }
            else
            {
                OnSaveConfirmed();
            }
        }

        private void OnSaveConfirmed()
        {
            // The numbers go out in entry order, repeats included, as a plain string array.
            this.Model.NewReferenceList = this.PatientNumberList.Select(x => x.Data).ToArray();
            
            this.GoBack();
            // Publishing after GoBack passes the model carrying NewReferenceList to whichever
            // subscriber handles the duplicate.
            EventAggregator.GetEvent<DuplicatePackReferenceListChangedEvent>().Publish(this.Model);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // Model and list are set before the base call, and the entry box is cleared after it,
            // so Add finds a non-null entry and an empty list for this pack.
            this.Model = base.GetDataFromRegionContext<PackDuplicateOptionsDTO>();
            this.PatientNumberList = new ObservableCollection<PatientNumber>();
            base.OnNavigatedToView(navigationContext, callback);

            this.NewPatientNumber = string.Empty;
            this.IsNewPatientNumberFocused = true;
        }
    }
}
