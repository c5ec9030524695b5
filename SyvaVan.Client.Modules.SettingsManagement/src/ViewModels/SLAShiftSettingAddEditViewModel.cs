/*
 * Backs the popup form that adds or edits one compliance shift. The form binds day names and
 * nullable times, and each setter also writes its value into the ComplianceShiftFullDTO Model, as
 * a day-of-week value or a TimeSpan. For adding, the form fields are cleared. For editing, the
 * shift is fetched by id and the fields are filled from it before the navigation callback runs.
 * Saving sends the Model in a SaveComplianceShiftRequest and invalidates the site settings client
 * data, and validation runs only the client-side rule set of a validator built from the three
 * injected shift validators.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Compliance;
using SyvaVan.Common.Responses.Compliance;
using SyvaVan.Common.TransferObjects.Compliance;
using SyvaVan.Common.Utils;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Compliance;
using SyvaVan.Common.Validation.Compliance.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// ViewModel used for adding and editing SLA Shift
    /// </summary>
    [Export(typeof(ISLAShiftSettingAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class SLAShiftSettingAddEditViewModel : AddEditRecordViewModel<ComplianceShiftFullDTO>, ISLAShiftSettingAddEditViewModel
    {
        private readonly IAuthorizationService _authorizationService;
        private DateTime? _startTime;
        private DateTime? _endTime;
        private string _startDay;
        private string _endDay;
        private ObservableCollection<string> _daysOfWeek;

        [ImportingConstructor]
        public SLAShiftSettingAddEditViewModel(
            IAuthorizationService authorizationService,
            IComplianceShiftStartValidator shiftStartValidator,
            IComplianceShiftEndValidator shiftEndValidator,
            IComplianceShiftPeriodValidator shiftPeriodValidator)
        {
            _authorizationService = authorizationService;
            // One validator combines the start, end and period checks; Validate below runs only
            // its client-side rule set.
            Validator = new ComplianceShiftValidator(shiftStartValidator, shiftEndValidator, shiftPeriodValidator);
        }


        /// <summary>
        /// Day name as chosen from DaysOfWeek. The setter writes the converted day into
        /// Model.StartDay and, when a start time is set, also raises a change for StartTime so
        /// bindings on both halves of the start are notified.
        /// </summary>
        public string StartDay
        {
            get { return _startDay; }
            set
            {
                // Assigning the same name again neither touches Model nor raises events.
                if (_startDay != value)
                {
                    _startDay = value;
                    Model.StartDay = DateTimeUtil.ConvertToDayOfWeekEnum(_startDay);
                    RaisePropertyChanged(() => StartDay);
                    if (StartTime.HasValue)
                    {
                        RaisePropertyChanged(() => StartTime);
                    }
                }
            }
        }

        /// <summary>
        /// The setter stores the value in Model.StartTime through ConvertDateToTimeSpan, and a null
        /// value is passed to that call as well.
        /// </summary>
        public DateTime? StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime != value)
                {
                    _startTime = value;
                    Model.StartTime = DateTimeUtil.ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => StartTime);
                    // StartDay is re-raised only when a day has already been picked.
                    if (StartDay != null)
                    {
                        RaisePropertyChanged(() => StartDay);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors StartDay for the end of the shift, writing into Model.EndDay and re-raising
        /// EndTime only when an end time is set.
        /// </summary>
        public string EndDay
        {
            get { return _endDay; }
            set
            {
                if (_endDay != value)
                {
                    _endDay = value;
                    Model.EndDay = DateTimeUtil.ConvertToDayOfWeekEnum(_endDay);                    
                    RaisePropertyChanged(() => EndDay);
                    if (EndTime.HasValue)
                    {
                        RaisePropertyChanged(() => EndTime);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors StartTime for the end of the shift, writing into Model.EndTime.
        /// </summary>
        public DateTime? EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime != value)
                {
                    _endTime = value;
                    Model.EndTime = DateTimeUtil.ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => EndTime);
                    if (EndDay != null)
                    {
                        RaisePropertyChanged(() => EndDay);
                    }
                }
            }
        }

        public ObservableCollection<string> DaysOfWeek
        {
            get { return _daysOfWeek; }
            set
            {
                if (_daysOfWeek != value)
                {
                    _daysOfWeek = value;
                    RaisePropertyChanged(() => DaysOfWeek);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            // Clears values left on the form. Because each setter also writes into Model, the
            // converted nulls reach Model too. Fields that are already null raise no events, since
            // the setters skip equal values.
            StartDay = null;
            StartTime = null;
            EndDay = null;
            EndTime = null;
            Title = "Add Shift";
            base.OnNavigateToViewForAdding();
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Shift";
            // The shift is fetched by id, and the callback runs only after the response has filled
            // the form.
            DataService.DispatchRequest<GetComplianceShiftRequest, ComplianceShiftResponse>(new GetComplianceShiftRequest
            {
                EntityId = id
            }, r =>
            {
                // Model is replaced first so the setters below write into the fetched DTO; each
                // setter writes its converted value back into the same field it was read from.
                Model = r.Entity;
                StartTime = DateTimeUtil.ConvertTimeSpanToDate(Model.StartTime);
                EndTime = DateTimeUtil.ConvertTimeSpanToDate(Model.EndTime);
                // StartDay and EndDay are read with .Value, so this path requires the fetched
                // shift to carry both days.
                StartDay = Model.StartDay.Value.ToString();
                EndDay = Model.EndDay.Value.ToString();
                callback.Invoke();
            });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // The backing field is filled directly, so one change event is raised after all seven
            // DayOfWeek names (Sunday to Saturday, in enum order) have been added.
            _daysOfWeek = new ObservableCollection<string>();

            foreach (var day in Enum.GetNames(typeof(DayOfWeek)))
            {
                DaysOfWeek.Add(day);
            }
            RaisePropertyChanged(() => DaysOfWeek);            
        }

        protected override void CreateDefaultModel()
        {
            // New shifts start active and belong to the user's default site location.
            Model = new ComplianceShiftFullDTO
            {
                IsActive = true,
                SiteLocationId = _authorizationService.DefaultSiteLocationId
            };
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Both branches return the same permission, so adding and editing need the same right.
            return IsEditing ? PermissionEnum.ComplianceSLAShiftManagement : PermissionEnum.ComplianceSLAShiftManagement;
        }

        protected override void DispatchSaveRequest(Action<ComplianceShiftFullDTO> onSaved)
        {
            DataService.DispatchRequest<SaveComplianceShiftRequest, ComplianceShiftResponse>(new SaveComplianceShiftRequest
            {
                Entity = Model
            }, r =>
            {
                // Invalidate the client data
                DataService.Invalidate("SiteSettingsClient");
                // onSaved receives the entity returned in the response, not the local Model.
                onSaved(r.Entity);
            });            
        }

        protected override ValidationResult Validate()
        {
            return Validator.Validate(Model, ruleSet: ValidationLevel.ClientSide.ToString());
        }
    }
}
