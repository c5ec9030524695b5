/*
 * Edits a PatientRecordFilterDTO for patient record searches: each bound property reads and writes
 * the matching field of the inherited Filter and raises a change notification only when the value
 * really differs. Theatre choice is a multi-select round trip: InitViewData loads the
 * workstation's theatres sorted by name, SelectTheatreCommand turns them into
 * SelectedItemViewModel rows pre-checked from Filter.TheatreList and raises SelectedItemRequest,
 * and a confirmed reply is routed by _selectedItemEnum back into Filter.TheatreList. Before the
 * inherited search runs, an emptied theatre selection is replaced by null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Client.Modules.Theatre.Services;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{

    [Export(typeof(IPatientManagementFilterViewModel))]
    public class PatientManagementFilterViewModel : EditFilterSearchViewModel<PatientRecordFilterDTO>, IPatientManagementFilterViewModel
    {
        private ITheatreDataService _theatreDataService;
        private readonly DelegateCommand _selectTheatreCommand;
        /// <summary>
        /// Theatres offered in the selection dialog, sorted by name; stays null until the
        /// asynchronous load in InitViewData completes.
        /// </summary>
        private IList<TheatreHeaderDTO> _theatreList;
        private enum MultiSelectEnum { Theatre };
        /// <summary>
        /// Records which multi-select dialog is open so the shared confirmation callback knows
        /// which filter field to update; the default value of the enum is its first member,
        /// Theatre.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum = new MultiSelectEnum();
        /// <summary>
        /// Raised to show the selection dialog; the view binds to it through SelectedItemRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        [ImportingConstructor]
        public PatientManagementFilterViewModel(ITheatreDataService theatreDataService)
        {
            _theatreDataService = theatreDataService;
            _selectTheatreCommand = new DelegateCommand(ShowTheatre);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        public ICommand SelectTheatreCommand
        {
            get
            {
                return _selectTheatreCommand;
            }
        }

        public string Title
        {
            get { return "Patient Record Management Filter"; }
        }

        public Guid? TheatreId
        {
            get { return Filter.TheatreId; }
            set
            {
                if (Filter.TheatreId != value)
                {
                    Filter.TheatreId = value;
                    RaisePropertyChanged(() => TheatreId);
                }
            }
        }

        public DateTime? CreationDateFrom
        {
            get { return Filter.CreationDateFrom; }
            set
            {
                if (Filter.CreationDateFrom != value)
                {
                    Filter.CreationDateFrom = value;
                    RaisePropertyChanged(() => CreationDateFrom);
                }
            }
        }

        public DateTime? CreationDateTo
        {
            get { return Filter.CreationDateTo; }
            set
            {
                if (Filter.CreationDateTo != value)
                {
                    Filter.CreationDateTo = value;
                    RaisePropertyChanged(() => CreationDateTo);
                }
            }
        }

        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }
        public string PatientRef
        {
            get { return Filter.PatientRef; }
            set
            {
                if (Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        /// <summary>
        /// The same list object is passed as the dialog content and, when the user confirms, read
        /// back with its IsSelected flags as changed by the dialog.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    // The cast below requires the dialog to return a List of SelectedItemViewModel
                    // as its Content; a cancelled dialog leaves the filter untouched.
                    var response = confirmation.Content;
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)response);
                }
            });

        }

        /// <summary>
        /// Routes a confirmed selection to the filter field named by _selectedItemEnum; with only
        /// the Theatre member, every confirmed reply updates the theatre list.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Theatre:
                    UpdateTheatreFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset false, only an empty theatre list is cleared to null and a non-empty one
        /// is kept, so an empty selection is sent as null rather than as an empty list.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null)
            {
                return;
            }
            if (fullReset)
            {
                Filter.TheatreList = null;
            }
            else
            {
                if (Filter.TheatreList != null)
                {
                    if (Filter.TheatreList.Count == 0)
                    {
                        Filter.TheatreList = null;
                    }
                }
            }

        }

        private void ShowTheatre()
        {
            _selectedItemEnum = MultiSelectEnum.Theatre;
            var selectedItemsToDisplay = new List<SelectedItemViewModel>();
            // _theatreList is filled asynchronously in InitViewData; if the command runs before
            // that callback has completed, the list is still null and no dialog is shown.
            if (_theatreList == null)
            {
                return;
            }
            foreach (var theatre in _theatreList)
            {
                selectedItemsToDisplay.Add(new SelectedItemViewModel(theatre.Name, theatre.Id, theatre.IsActive));
            }
            // Pre-checks each row whose Id is already in the filter, so reopening the dialog shows
            // the earlier choice; for example, theatres A and B with Filter.TheatreList holding
            // A's Id show A checked and B unchecked.
            if (Filter != null && Filter.TheatreList != null)
            {
                foreach (var siteAssociationViewModel in selectedItemsToDisplay.Where(x => Filter.TheatreList.Contains(x.Id)))
                {
                    siteAssociationViewModel.IsSelected = true;
                }
            }

            ShowMultiSelect(selectedItemsToDisplay, "Select Theatre");
        }

        /// <summary>
        /// Replaces the filter's theatre list with the Ids of the checked rows; for example,
        /// confirming with only B checked gives a list of just B's Id and IsTheatreSelected becomes
        /// true.
        /// </summary>
        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreList = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        /// <summary>
        /// True only when the filter holds at least one theatre Id; notified after each confirmed
        /// theatre selection.
        /// </summary>
        public bool IsTheatreSelected
        {
            get
            {
                return Filter.TheatreList != null && Filter.TheatreList.Count > 0;
            }
        }

        /// <summary>
        /// The theatre request is started before the base initialisation and its callback fills
        /// _theatreList later, so the select command does nothing until that callback has run.
        /// </summary>
        protected override void InitViewData()
        {
            _theatreDataService.GetTheatreListForWorkstation(list =>
            {
                _theatreList = new ObservableCollection<TheatreHeaderDTO>(list.OrderBy(x => x.Name));
            });
            base.InitViewData();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Clears an empty theatre list before the inherited search uses the filter.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

    }
}
