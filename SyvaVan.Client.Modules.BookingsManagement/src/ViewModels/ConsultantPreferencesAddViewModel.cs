/*
 * Builds a new consultant preference from a consultant, a procedure and a hospital picked from
 * lookup lists. All the work happens on the add path: OnNavigateToViewForAdding resets the flags
 * and starts the lookups. Their asynchronous replies fill the Consultants, Procedures,
 * Specialities and Hospitals collections in whatever order they arrive. Selection setters copy the
 * user's choices into Model, and typing a speciality name narrows, reloads or empties the
 * consultant list. Save is allowed only once both a consultant and a procedure are set, and a
 * successful save returns the stored entity and publishes a creation event.
 */
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Validation.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.BookingsManagement.ViewModels
{
    [Export(typeof(IConsultantPreferencesAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ConsultantPreferencesAddViewModel : AddEditRecordViewModel<ConsultantPreferenceFullDTO>, IConsultantPreferencesAddViewModel
    {
        #region Injection

        /// <summary>
        /// Supplies the speciality and hospital lookups. Consultants and procedures come through
        /// DataService instead.
        /// </summary>
        private readonly ILookupsDataService _lookupsDataService;

        #endregion

        #region Fields

        private ObservableCollection<ConsultantHeaderDTO> _consultants;
        private ObservableCollection<ProcedureListDTO> _procedures;
        private ObservableCollection<LookupHeaderDTO> _specialities;
        private ObservableCollection<ForeignKeyItem> _hospitals;
        private ConsultantHeaderDTO _consultant;
        private LookupHeaderDTO _speciality;
        private ProcedureListDTO _procedure;
        private bool _isConsultantSelected;
        private bool _isConsultantAndProcedureUnique;
        private string _specialityName;


        #endregion

        #region Constructor

        /// <summary>
        /// Model is validated by a ConsultantPreferenceValidator built from the two injected
        /// sub-validators.
        /// </summary>
        [ImportingConstructor]
        public ConsultantPreferencesAddViewModel(
            IDispatcherService dataService,
            IConsultantPreferenceHospitalValidator consultantPreferenceTransferPointValidator, IConsultantPreferenceVariantValidator consultantPreferenceVariantValidator,
            ILookupsDataService lookupsDataService)
        {
            DataService = dataService;
            Validator = new ConsultantPreferenceValidator(consultantPreferenceVariantValidator, consultantPreferenceTransferPointValidator);
            _lookupsDataService = lookupsDataService;
        }

        #endregion

        #region Properties

        public ObservableCollection<ConsultantHeaderDTO> Consultants
        {
            get { return _consultants; }
            set
            {
                if (_consultants != value)
                {
                    _consultants = value;
                    RaisePropertyChanged(() => Consultants);
                }
            }
        }

        public ObservableCollection<ProcedureListDTO> Procedures
        {
            get { return _procedures; }
            set
            {
                if (_procedures != value)
                {
                    _procedures = value;
                    RaisePropertyChanged(() => Procedures);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> Specialities
        {
            get { return _specialities; }
            set
            {
                if (_specialities != value)
                {
                    _specialities = value;
                    RaisePropertyChanged(() => Specialities);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> Hospitals
        {
            get { return _hospitals; }
            set
            {
                if (_hospitals != value)
                {
                    _hospitals = value;
                    RaisePropertyChanged(() => Hospitals);
                }
            }
        }

        public ConsultantHeaderDTO Consultant
        {
            get { return _consultant; }
            set
            {
                if (_consultant != value)
                {
                    _consultant = value;
                    // Picking a consultant copies it into Model and marks it as selected. Clearing
                    // it also clears Procedure through that setter, which sets Model.Procedure to
                    // null, so CanSave fails until both are chosen again.
                    if (_consultant != null)
                    {
                        Model.Consultant = _consultant;
                        _isConsultantSelected = true;
                    }
                    else
                    {
                        Model.Consultant = null;
                        _isConsultantSelected = false;
                        Procedure = null;
                        RaisePropertyChanged(() => Procedure);
                    }
                    RaisePropertyChanged(() => Consultant);
                    // The backing field was written directly, so the IsConsultantSelected
                    // notification must be raised here by hand.
                    RaisePropertyChanged(() => IsConsultantSelected);
                }
            }
        }

        public ProcedureListDTO Procedure
        {
            get { return _procedure; }
            set
            {
                if (_procedure != value)
                {
                    _procedure = value;
                    RaisePropertyChanged(() => Procedure);
                    var preference = Model;
                    // The list item is copied field by field into a new header object on Model.
                    // Setting Procedure to null also clears Model.Procedure.
                    preference.Procedure = _procedure == null ? null : new ProcedureHeaderDTO
                    {
                        Id = _procedure.Id,
                        Code = _procedure.Code,
                        Description = _procedure.Description,
                        IsActive = _procedure.IsActive,
                        ChapterName = _procedure.ChapterName,
                        SpecialityName = _procedure.SpecialityName
                    };
                }
            }
        }

        public LookupHeaderDTO Speciality
        {
            get { return _speciality; }
            set
            {
                if (_speciality != value)
                {
                    _speciality = value;
                    RaisePropertyChanged(() => Speciality);
                }
            }
        }

        public bool IsConsultantSelected
        {
            get { return _isConsultantSelected; }
            set
            {
                if (_isConsultantSelected != value)
                {
                    _isConsultantSelected = value;
                    RaisePropertyChanged(() => IsConsultantSelected);
                }
            }
        }

        public bool IsConsultantAndProcedureUnique
        {
            get { return _isConsultantAndProcedureUnique; }
            set
            {
                if (_isConsultantAndProcedureUnique != value)
                {
                    _isConsultantAndProcedureUnique = value;
                    RaisePropertyChanged(() => IsConsultantAndProcedureUnique);
                }
            }
        }

        public string SpecialityName
        {
            get { return _specialityName; }
            set
            {
                if (_specialityName != value)
                {
                    _specialityName = value;
                    RaisePropertyChanged(() => SpecialityName);
                    // Each text change runs SpecialityChanged, which may replace Consultants.
                    SpecialityChanged();
                }
            }
        }

        public ForeignKeyItem Hospital
        {
            // Reads and writes Model.Hospital directly, with no separate backing field.
            get { return Model.Hospital; }
            set
            {
                if (Model.Hospital != value)
                {
                    Model.Hospital = value;
                    RaisePropertyChanged(() => Hospital);
                }
            }
        }

        #endregion

        #region Methods

        protected override void CreateDefaultModel()
        {
            Model = new ConsultantPreferenceFullDTO();
            // The backing fields are cleared directly rather than through the setters, so no
            // notifications or Model updates run here.
            _consultant = null;
            _speciality = null;
            _specialityName = null;
            _procedure = null;
        }

        protected override void DispatchSaveRequest(Action<ConsultantPreferenceFullDTO> onSaved)
        {
            DataService.DispatchRequest(new SaveConsultantPreferenceRequest { Entity = Model },
                (ConsultantPreferenceResponse response) =>
                {
                    // A failed response, or one with no entity, does nothing: onSaved is not
                    // called and no event is published.
                    if (response.IsSuccess && response.Entity != null)
                    {
                        onSaved(response.Entity);

                        // Publish an event.
                        EventAggregator.GetEvent<ConsultantPreferenceCreatedEvent>().Publish(response.Entity);
                    }
                });
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Consultant Preference";
            // The flags are set on the fields, so no notifications go out. Starting uniqueness as
            // true keeps it from blocking CanSave on a fresh form.
            _isConsultantSelected = false;
            _isConsultantAndProcedureUnique = true;

            InitLookups();
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The two permission flags are combined into one value with a bitwise OR.
            return PermissionEnum.BookingsManagement | PermissionEnum.EditOrAdd;
        }

        public override bool CanSave()
        {
            // The local conditions are checked first, so the base check runs only when procedure,
            // consultant and the uniqueness flag all pass.
            return Model.Procedure != null
                && Model.Consultant != null
                && IsConsultantAndProcedureUnique
                && base.CanSave();
        }

        #endregion

        #region Private Methods

        private void InitLookups()
        {
            // Four independent requests start here, and their replies can arrive in any order.
            // Each callback fills only its own collection.
            GetAllConsultants();

            var procedureRequest = new GetAllProcedureRequest();
            DataService.DispatchRequest(procedureRequest, (ProcedureListResponse response) => LoadProcedures(response));

            _lookupsDataService.GetBookingProcedureSpecialityList(list =>
            {
                // Specialities and hospitals are sorted by Description before they are shown.
                Specialities = new ObservableCollection<LookupHeaderDTO>(
                    list.OrderBy(t => t.Description));
            }, false);

            _lookupsDataService.GetAllHospitals(list =>
            {
                Hospitals = new ObservableCollection<ForeignKeyItem>(
                    list.OrderBy(t => t.Description));
            }, false);
        }

        private void LoadConsultants(ConsultantHeaderListResponse response)
        {
            // A failed response, or one with no entities, leaves the current Consultants list as
            // it is.
            if (response.IsSuccess && response.Entities != null)
            {
                // Sorted by last name, then first name, so consultants who share a last name are
                // ordered by first name.
                Consultants = new ObservableCollection<ConsultantHeaderDTO>(
                    response.Entities
                        .OrderBy(x => x.LastName)
                        .ThenBy(x => x.FirstName));
            }
        }

        private void LoadProcedures(ProcedureListResponse response)
        {
            if (response.IsSuccess && response.Entities != null)
            {
                // Procedures keep the order the server returned.
                Procedures = new ObservableCollection<ProcedureListDTO>(response.Entities);
            }
        }
        private void GetAllConsultants()
        {
            // Loads every consultant. Called when the form opens and when the speciality text is
            // cleared.
            DataService
                .DispatchRequest(new GetAllConsultantWithSpecialityRequest(),
                    (ConsultantHeaderListResponse response) => LoadConsultants(response));
        }

        private void SpecialityChanged()
        {
            // Until Specialities has loaded there is nothing to match the text against.
            if (Specialities == null)
            {
                // Returning early also means text typed before the lookup arrives is not applied
                // later.
                return;
            }
            // The query is lazy and is evaluated only in the last branch.
            var specialityNames = Specialities.Select(x => x.Description);

            // Three cases are checked in order. A chosen Speciality loads that speciality's
            // consultants, blank text reloads all consultants, and text that matches no
            // description empties the list. Text that matches a description while Speciality is
            // still null changes nothing.
            if (Speciality != null)
            {
                DataService.DispatchRequest(
                    new GetConsultantsBySpecialityRequest { SpecialityId = Speciality.Id },
                    (ConsultantHeaderListResponse response) => LoadConsultants(response));
            }
            else if (String.IsNullOrWhiteSpace(SpecialityName))
            {
                GetAllConsultants();
            }
            else if (!specialityNames.Contains(SpecialityName))
            {
                // Contains compares exactly, so typing "Cardio" when no description is exactly
                // "Cardio" gives an empty list.
                Consultants = new ObservableCollection<ConsultantHeaderDTO>();
                RaisePropertyChanged(() => Consultants);
            }
        }

        #endregion
    }
}
