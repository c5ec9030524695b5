/*
 * Drives the add and edit form for a manual appointment, wrapping a ManualAppointmentFullDTO
 * model. Most properties pass straight through to the model, except start time and reference.
 * Start time is held as a DateTime and converted to a TimeSpan on the model. Reference gains a
 * "_manual" suffix. Changing hospital, procedure or consultant runs a consultant-preference check,
 * or narrows the pick lists to the chosen hospital. Editing loads the model from the server, while
 * adding builds an empty one. Saving sends the model and reports the outcome in a notification
 * before the saved callback runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Booking.Services;
using System.Collections.ObjectModel;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Responses.Bookings;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Utils;
using SyvaVan.Common.Validation.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    [Export(typeof (IManualAppointmentAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ManualAppointmentAddEditViewModel : AddEditRecordViewModel<ManualAppointmentFullDTO>,
        IManualAppointmentAddEditViewModel
    {
        #region Fields

        /// <summary>
        /// Supplies the pick lists, both the full lists and those limited to one hospital. Other
        /// requests go through the inherited DataService.
        /// </summary>
        private readonly IBookingDataService _bookingDataService;        
        private ObservableCollection<ConsultantListDTO> _consultants;
        private ObservableCollection<ForeignKeyItem> _hospitals;
        private ObservableCollection<ProcedureListDTO> _procedureCodes;
        /// <summary>
        /// Kept on the view model as a DateTime, while the model stores a TimeSpan converted from
        /// it in the setter.
        /// </summary>
        private DateTime? _appointmentStartTime;
        /// <summary>
        /// Holds the reference as typed or loaded, without the suffix logic, while
        /// Model.AppointmentReference holds the suffixed form.
        /// </summary>
        private string _appointmentReference;
        private string _consultantPreferenceResult;
        private bool _consultantPreferenceResultValid;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public ManualAppointmentAddEditViewModel(IBookingDataService bookingDataService,
            IManualAppointmentReferenceValidator manualAppointmentReferenceValidator)
        {
            _bookingDataService = bookingDataService;
            // The validator receives the injected reference validator, which it can use when
            // checking the appointment reference.
            Validator = new ManualAppointmentValidator(manualAppointmentReferenceValidator);
        }

        #endregion

        #region Properties

        public bool IsNewAppointment
        {
            // True only while the model's Id is Guid.Empty, as on the model built by
            // CreateDefaultModel.
            get { return Model.Id == Guid.Empty; }
        }

        public Guid ConsultantId
        {
            get { return Model.ConsultantId; }
            set
            {
                if (Model.ConsultantId != value)
                {
                    Model.ConsultantId = value;
                    RaisePropertyChanged(() => ConsultantId);
                    // Each of the three selection setters reruns the preference check, but only
                    // when the value actually changed.
                    ValidateConsultantPreference();
                }
            }
        }

        public Guid ProcedureId {
            get { return Model.ProcedureId; }
            set
            {
                if (Model.ProcedureId != value)
                {
                    Model.ProcedureId = value;
                    RaisePropertyChanged(()=>ProcedureId);
                    ValidateConsultantPreference();
                }
            } 
        }
        
        public Guid HospitalId
        {
            get { return Model.HospitalId; }
            set
            {
                if (Model.HospitalId != value)
                {
                    Model.HospitalId = value;
                    RaisePropertyChanged(()=>HospitalId);
                    ValidateConsultantPreference();
                }
            }
        }

        public DateTime? AppointmentStartDate
        {
            get { return Model.AppointmentStartDate; }
            set
            {
                if (Model.AppointmentStartDate != value)
                {
                    Model.AppointmentStartDate = value;
                    // Unlike the selection setters, a date change does not rerun the preference
                    // check.
                    RaisePropertyChanged(()=>AppointmentStartDate);
                }   
            }
        }

        public DateTime? AppointmentStartTime
        {
            get { return _appointmentStartTime; }
            set
            {
                // Unlike most setters here, this raises on every assignment. It only writes the
                // model when one exists, because the value also lives in a view-model field.
                _appointmentStartTime = value;
                RaisePropertyChanged(()=>AppointmentStartTime);
                if (Model != null)
                {
                    Model.AppointmentStartTime = DateTimeUtil.ConvertDateToTimeSpan(value);
                }
            }
        }

        public int AppointmentDuration
        {
            get { return Model.AppointmentDuration; }
            set
            {
                if (Model.AppointmentDuration != value)
                {
                    Model.AppointmentDuration = value;
                    RaisePropertyChanged(()=>AppointmentDuration);
                }
            }
        }

        public string AppointmentReference
        {
            get { return _appointmentReference; }
            set
            {
                _appointmentReference = value;
                RaisePropertyChanged(()=>AppointmentReference);
                if (Model != null)
                {
                    // This means the Task Manager can distinguish these from RTT created appointments
                    if (!string.IsNullOrWhiteSpace(_appointmentReference))
                    {
                        // Adds the suffix unless the value already ends with it. For example,
                        // "AB1234" becomes "AB1234_manual". "AB1234_manual" is kept as is, and
                        // "abc", being shorter than seven characters, becomes "abc_manual".
                        // Reassigning a loaded reference therefore does not double the suffix.
                        if (_appointmentReference.Length < 7 || _appointmentReference.Substring(_appointmentReference.Length - 7) != "_manual")
                        {
                            Model.AppointmentReference = _appointmentReference + "_manual";
                        }
                        else
                        {
                            Model.AppointmentReference = _appointmentReference;
                        }
                    }
                    else
                    {
                        // Null and whitespace-only values are copied to the model unchanged, with
                        // no suffix.
                        Model.AppointmentReference = _appointmentReference; // handles an empty string
                    }
                }
            }
        }

        public string PatientRef
        {
            get { return Model.PatientRef; }
            set
            {
                if (Model.PatientRef != value)
                {
                    Model.PatientRef = value;
                    RaisePropertyChanged(()=>PatientRef);
                }
            }
        }

        public string ConsultantPreferenceResult
        {
            get { return _consultantPreferenceResult; }
            set
            {
                if (_consultantPreferenceResult != value)
                {
                    _consultantPreferenceResult = value;
                    RaisePropertyChanged(()=>ConsultantPreferenceResult);
                }
            }
        }

        public bool ConsultantPreferenceResultValid
        {
            get { return _consultantPreferenceResultValid; }
            set
            {
                if (_consultantPreferenceResultValid != value)
                {
                    _consultantPreferenceResultValid = value;
                    RaisePropertyChanged(()=>ConsultantPreferenceResultValid);
                }
            }
        }

        public ObservableCollection<ConsultantListDTO> Consultants
        {
            get { return _consultants; }
            set
            {
                if (_consultants != value)
                {
                    _consultants = value;
                    RaisePropertyChanged(()=>Consultants);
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
                    RaisePropertyChanged(()=>Hospitals);
                }
            }
        }

        public ObservableCollection<ProcedureListDTO> ProcedureCodes
        {
            get { return _procedureCodes; }
            set
            {
                if (_procedureCodes != value)
                {
                    _procedureCodes = value;
                    RaisePropertyChanged(()=>ProcedureCodes);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// With hospital, procedure and consultant all chosen, it asks the server for a matching
        /// consultant preference. It stores the returned id, which may be null, on the model and
        /// sets the message and flag from it. With only a hospital chosen, it replaces whichever of
        /// the procedure and consultant lists is still unselected with the hospital's own list.
        /// With no hospital chosen it does nothing.
        /// </summary>
        private void ValidateConsultantPreference()
        {
            if (HospitalId != Guid.Empty && ProcedureId != Guid.Empty && ConsultantId != Guid.Empty)
            {
                DataService.DispatchRequest<GetConsultantPreferenceByConsultantAndProcedureAndHospitalRequest,
                    ConsultantPreferenceIdResponse>(
                    new GetConsultantPreferenceByConsultantAndProcedureAndHospitalRequest()
                    {
                        HospitalId = HospitalId,
                        ProcedureId = ProcedureId,
                        ConsultantId = ConsultantId
                    },
                    response =>
                    {
                        // Written before the null test, so a missing preference also clears any id
                        // left on the model from an earlier combination.
                        Model.ConsultantPreferenceId = response.EntityId;
                        if (response.EntityId != null)
                        {
                            ConsultantPreferenceResult = "Consultant Preference Exists";
                            ConsultantPreferenceResultValid = true;
                        }
                        else
                        {
                            ConsultantPreferenceResult = "No Consultant Preference Exists For This Combination";
                            ConsultantPreferenceResultValid = false;
                        }
                        
                    });
            }
            else if (HospitalId != Guid.Empty)
            {
                if (ProcedureId == Guid.Empty)
                {
                    // Sorted by CodeAndDescription, in the same order InitViewData uses for the
                    // full list.
                    _bookingDataService.GetAllProceduresAtHospital(list =>
                                                                   ProcedureCodes =
                                                                   new ObservableCollection<ProcedureListDTO>(
                                                                       list.OrderBy(x => x.CodeAndDescription)),
                                                                   HospitalId);

                }

                if (ConsultantId == Guid.Empty)
                {
                    _bookingDataService.GetAllConsultantsAtHospital(list =>
                                                                    Consultants =
                                                                    new ObservableCollection<ConsultantListDTO>(
                                                                        list.OrderBy(x => x.LastName).ThenBy(
                                                                            x => x.FirstName)), HospitalId);
                }
            }
        }

        #endregion

        #region AddEditRecordViewModel<ManualAppointmentFullDTO>

        protected override void OnNavigateToViewForAdding()
        {
            // The base call runs first. The two setters below check for a null model, so they only
            // write through when the base has set one.
            base.OnNavigateToViewForAdding();
            Title = "Add Manual Appointment";
            // A DateTime at 12:00:00 on the earliest date. The setter converts it into the model's
            // start time.
            AppointmentStartTime = new DateTime(1,1,1,12,0,0);
            // Clears both the field and, by the null branch of the setter, the model's reference.
            AppointmentReference = null;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Manual Appointment";
            DataService.DispatchRequest<GetManualAppointmentRequest, ManualAppointmentResponse>(
                new GetManualAppointmentRequest() {EntityId = id}, response =>
                {
                    // Assigning Model directly bypasses the per-field setters. The start time and
                    // reference fields are refreshed by hand, and the preference check is run
                    // explicitly once the callback has completed.
                    Model = response.Entity;
                    AppointmentStartTime = DateTimeUtil.ConvertTimeSpanToDate(Model.AppointmentStartTime);
                    // The loaded reference already carries "_manual" if it was saved here, so the
                    // setter keeps it unchanged.
                    AppointmentReference = Model.AppointmentReference;
                    callback();
                    ValidateConsultantPreference();
                });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Editing and inserting are guarded by different permissions.
            return IsEditing ? PermissionEnum.BOOKMAA : PermissionEnum.BOOKMAI;
        }

        protected override void DispatchSaveRequest(Action<ManualAppointmentFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveManualAppointmentRequest, ManualAppointmentResponse>(
                new SaveManualAppointmentRequest() {Entity = Model}, response =>
                {
                    // The default message assumes success and is replaced when the response
                    // reports failure.
                    string message = $"A request has been sent to the bookings engine.{Environment.NewLine}{Environment.NewLine}Please check the main view for the result of this request.";
                    
                    if (!response.IsSuccess)
                    {
                        message = "This request was not sucessfully sent";
                    }

                    RaiseNotificationRequest("Booking Appointment Sent", message, () =>
                    {
                        
                        // The saved callback runs only after the user dismisses the notification,
                        // and only when the request was sent.
                        if (response.IsSuccess)
                        {
                            onSaved(response.Entity);
                        }
                    });

                    
                });
        }

        protected override void CreateDefaultModel()
        {
            // An empty DTO, so the ids start at their default values. The preference check
            // therefore waits until the user picks a hospital.
            Model = new ManualAppointmentFullDTO
            {
                
            };
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // Clears any preference message left from a previous record before the new data loads.
            ConsultantPreferenceResult = null;
            // The three lists load independently and are assigned in whatever order their
            // callbacks return, each sorted for display.
            _bookingDataService.GetAllConsultants(
                list => Consultants = new ObservableCollection<ConsultantListDTO>(list.OrderBy(x => x.LastName).ThenBy(x => x.FirstName)));
            _bookingDataService.GetAllHosptialsBySite(
                list => Hospitals = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)));
            _bookingDataService.GetAllProcedures(
                list => ProcedureCodes = new ObservableCollection<ProcedureListDTO>(list.OrderBy(x => x.CodeAndDescription)));

            // Raised by hand because IsNewAppointment is computed from the model and has no setter
            // of its own.
            RaisePropertyChanged(() => IsNewAppointment);
        }

        /// <summary>
        /// When a property on the view model changes, this method is called, which notifies any save command to raise its 
        /// CanExecuteChanged event syncrhonously, when the <see cref="DelegateCommand.RaiseCanExecuteChanged"/> method is called.
        /// This will result in the command requerying its command. This is required if the command IsActive property is set to false.
        /// then the command will not respond to its various requerying options, so the only way to requery is to do it manually
        /// by calling RaiseCanExecuteChanged.
        /// </summary>
        /// <param name="sender">The object that raised the property changed event.</param>
        /// <param name="args">The event args for the property changed event.</param>
        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Runs for every property change, whatever its name.
            SaveCommandCanExecuteChanged();
        }

        #endregion
    }
}
