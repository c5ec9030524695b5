/*
 * Backs the popup form that adds or edits a theatre group. Name and HospitalId read and write
 * straight through to Model and raise a change notice only when the value really changes. When
 * adding, CreateDefaultModel supplies a fresh active DTO. When editing, the group is fetched by id
 * and replaces Model before the callback runs. InitViewData queues an asynchronous load that fills
 * HospitalList for the hospital picker. Saving sends the whole Model, checks the edit or create
 * permission according to IsEditing, and passes the server's returned entity on to onSaved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.TheatreManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    /// <summary>
    /// VM for managing an item in the Theatre Group
    /// </summary>
    [Export(
        typeof(ITheatreGroupAddEditViewModel))]
    [RegionMemberLifetime(
        KeepAlive = false)]
    public class TheatreGroupAddEditViewModel
        : AddEditRecordViewModel<
            TheatreGroupFullDTO>,
              ITheatreGroupAddEditViewModel
    {
        /// <summary>
        /// Used only to load the hospital list; loading and saving the group itself go through the
        /// inherited DataService.
        /// </summary>
        private readonly ITheatreManagementDataService _theatreDataService;
        /// <summary>
        /// Built once in the constructor and exposed read-only through SuppressScanAutoEnter.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        /// <summary>
        /// Stays null until the queued hospital load completes, then is replaced as a whole, so the
        /// setter's notice fires.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _hospitalList;

        [ImportingConstructor]
        public TheatreGroupAddEditViewModel(
            ITheatreManagementDataService theatreDataService,
            ITheatreGroupNameValidator TheatreGroupNameValidator)
        {

            // The injected name validator is only handed to the TheatreGroupValidator and is not
            // kept, so this class never calls it directly.
            Validator = new TheatreGroupValidator(TheatreGroupNameValidator);
            _theatreDataService = theatreDataService;
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
        }
        public ICommand SuppressScanAutoEnter
        {
            get { return _suppressScanAutoEnter; }
        }

        private void DoNothing()
        { /* this is just to suppress the AutoEnter on the scanner */ }



        #region Properties

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Reads Model directly, so Model must already be set, either by CreateDefaultModel or
            // by the edit fetch, before the view binds; a null Model would throw here.
            get { return Model.Name; }
            set
            {
                // String comparison is by value, so setting the same text again raises no notice.
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// Hospital
        /// </summary>
        public Guid? HospitalId
        {
            get { return Model.HospitalId; }
            set
            {
                // Nullable comparison treats null and null as equal, so clearing an already empty
                // hospital raises nothing.
                if (Model.HospitalId != value)
                {
                    Model.HospitalId = value;
                    RaisePropertyChanged(() => HospitalId);
                }
            }
        }


        /// <summary>
        /// Gets the hospitals
        /// </summary>
        public ObservableCollection<ForeignKeyItem> HospitalList
        {
            get { return _hospitalList; }
            set
            {
                // Reference comparison: a new collection holding the same items still raises a
                // notice.
                if (_hospitalList != value)
                {
                    _hospitalList = value;
                    RaisePropertyChanged(() => HospitalList);
                }
            }
        }


        #endregion

        /// <summary>
        /// True IsEditing means an existing record, which needs the edit permission; otherwise the
        /// create permission applies.
        /// </summary>
        protected override PermissionEnum GetSavePermission()
        {
            if (IsEditing)
            {
                return PermissionEnum.TheatreGroupEdit;
            }
            else
            {
                return PermissionEnum.TheatreGroupCreate;
            }
        }

        protected override void DispatchSaveRequest(Action<TheatreGroupFullDTO> onSaved)
        {
            // The callback passes on response.Entity, the server's copy, rather than the local
            // Model.
            DataService.DispatchRequest(
                new SaveTheatreGroupRequest()
                {
                    Entity = Model
                },
                (TheatreGroupResponse response) =>
                {
                    onSaved(response.Entity);
                });

        }


        /// <summary>
        /// Handles the NavigatedTo event to prepare the VM to be viewed
        /// for ADDING a new record.
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            // Set after the base call, so this title is the one that stays.
            Title = "Add Theatre Group";
        }

        protected override void CreateDefaultModel()
        {
            // Only IsActive is set; every other field keeps its default until the user fills it
            // in.
            Model = new TheatreGroupFullDTO()
            {
                IsActive = true
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // Set before the fetch returns, so the edit caption shows while the record loads.
            Title = "Edit Theatre Group";

            DataService.DispatchRequest(
              new GetTheatreGroupRequest() { EntityId = id },
              (TheatreGroupResponse response) =>
              {
                  // Model is replaced before the callback, so whatever the callback does already
                  // sees the loaded record.
                  Model = response.Entity;
                  callback();
              });
        }
        protected override void InitViewData()
        {
            base.InitViewData();

            // The cast fixes the lambda's delegate type for AddAsyncInitAction; the returned list
            // is wrapped in a new ObservableCollection so the setter raises its notice.
            AddAsyncInitAction(
                _theatreDataService.GetHospitals,
                (Action<IList<ForeignKeyItem>>)(list => HospitalList = new ObservableCollection<ForeignKeyItem>(list)));
        }



    }
}
