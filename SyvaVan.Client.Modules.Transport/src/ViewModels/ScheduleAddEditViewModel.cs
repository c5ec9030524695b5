/*
 * Adds or edits one route schedule slot: a route from the default site's routes, a start date and
 * time, an optional end date and the weekdays it runs. Navigation records whether an edit applies
 * to all future routes. InitViewData loads the routes, and the editing hook fetches the schedule
 * and applies the effective date passed in the navigation context. Saving sends the model together
 * with that flag, and a successful save publishes ScheduleCreatedEvent. Both save commands share
 * CanSave and are re-queried on every property change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transport.Events;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Logistics;
using SyvaVan.Common.Responses.Transport;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Transport;
using SyvaVan.Common.Validation.Transport.CustomValidation;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Adds a route schedule slot, or edits one (this slot only, or all future routes, as chosen in
    /// the schedule's edit-type popup).
    /// </summary>
    [Export(typeof(IScheduleAddEditViewModel)), RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class ScheduleAddEditViewModel : AddEditRecordViewModel<ScheduleDTO>, IScheduleAddEditViewModel
    {
        /// <summary>
        /// Second save command; it uses the same CanSave as the base save command and is refreshed
        /// alongside it in SaveCommandCanExecuteChanged.
        /// </summary>
        private readonly DelegateCommand _saveDontCloseCommand;
        private IList<ForeignKeyItem> _routes;
        /// <summary>
        /// False when adding, or when the popup passed no AllFutureRoutes value; it is sent with
        /// every save request.
        /// </summary>
        private bool _editAllFutureRoutes;

        [ImportingConstructor]
        public ScheduleAddEditViewModel(IScheduleEndDateValidator scheduleEndDateValidator,
                                        IScheduleStartDateTimeValidator scheduleStartDateTimeValidator)
        {
            // The schedule rules rely on the injected end-date and start-date-time validators.
            Validator = new ScheduleValidator(scheduleEndDateValidator, scheduleStartDateTimeValidator);
            _saveDontCloseCommand = new DelegateCommand(SaveDontClose, CanSave);
        }

        #region View model properties

        public ICommand SaveDontCloseCommand
        {
            get { return _saveDontCloseCommand; }
        }

        /// <summary>
        /// The routes of the user's default site.
        /// </summary>
        public IList<ForeignKeyItem> Routes
        {
            get { return _routes; }
            set
            {
                // The routes arrive in an asynchronous response, so the setter notifies and the
                // bound picker fills once they come.
                _routes = value;
                RaisePropertyChanged(() => Routes);
            }
        }

        public Guid? RouteId
        {
            get { return Model.RouteId; }
            set
            {
                // Notifies only on a real change, so setting the same route again causes no
                // re-query of the save commands.
                if (Model.RouteId != value)
                {
                    Model.RouteId = value;
                    RaisePropertyChanged(() => RouteId);
                }
            }
        }

        public DateTime? StartDate
        {
            get { return Model.StartDate; }
            set
            {
                if (Model.StartDate != value)
                {
                    Model.StartDate = value;
                    RaisePropertyChanged(() => StartDate);
                    // The start time and end date rules compare against the start date.
                    RaisePropertyChanged(() => StartTime);
                    RaisePropertyChanged(() => EndDate);
                }
            }
        }

        public DateTime? StartTime
        {
            get { return Model.StartTime; }
            set
            {
                if (Model.StartTime != value)
                {
                    Model.StartTime = value;
                    RaisePropertyChanged(() => StartTime);
                    // Mirrors the StartDate setter, so whichever start field changes, all three
                    // date fields are re-checked by their bindings.
                    RaisePropertyChanged(() => StartDate);
                    RaisePropertyChanged(() => EndDate);
                }
            }
        }

        public DateTime? EndDate
        {
            get { return Model.EndDate; }
            set
            {
                // Only EndDate is re-notified here; moving the end date does not refresh the start
                // fields.
                if (Model.EndDate != value)
                {
                    Model.EndDate = value;
                    RaisePropertyChanged(() => EndDate);
                }
            }
        }

        public bool IsMonday
        {
            get { return Model.IsMonday; }
            // The weekday setters notify on every assignment, even when the value is unchanged.
            set { Model.IsMonday = value; RaisePropertyChanged(() => IsMonday); }
        }

        public bool IsTuesday
        {
            get { return Model.IsTuesday; }
            set { Model.IsTuesday = value; RaisePropertyChanged(() => IsTuesday); }
        }

        public bool IsWednesday
        {
            get { return Model.IsWednesday; }
            set { Model.IsWednesday = value; RaisePropertyChanged(() => IsWednesday); }
        }

        public bool IsThursday
        {
            get { return Model.IsThursday; }
            set { Model.IsThursday = value; RaisePropertyChanged(() => IsThursday); }
        }

        public bool IsFriday
        {
            get { return Model.IsFriday; }
            set { Model.IsFriday = value; RaisePropertyChanged(() => IsFriday); }
        }

        public bool IsSaturday
        {
            get { return Model.IsSaturday; }
            set { Model.IsSaturday = value; RaisePropertyChanged(() => IsSaturday); }
        }

        public bool IsSunday
        {
            get { return Model.IsSunday; }
            set { Model.IsSunday = value; RaisePropertyChanged(() => IsSunday); }
        }

        #endregion

        #region AddEditRecordViewModel members

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Set by the schedule's edit-type popup; absent when adding.
            _editAllFutureRoutes = GetValueFromContextBool("AllFutureRoutes") ?? false;
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // A null list becomes an empty one, so the picker never binds to null, and the routes
            // are ordered by Description.
            DataService.DispatchRequest<GetRoutesForSiteRequest, RouteListResponse>(
                new GetRoutesForSiteRequest { SiteLocationId = AuthorizationService.DefaultSiteLocationId },
                response => Routes = response.Entities == null ? new List<ForeignKeyItem>() : response.Entities.OrderBy(x => x.Description).ToList());
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Schedule";
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Schedule";

            DataService.DispatchRequest<GetScheduleRequest, ScheduleResponse>(
                new GetScheduleRequest { EntityId = id }, response =>
                {
                    // A missing entity gives a blank ScheduleDTO, so the bound properties still
                    // have a model to read.
                    Model = response.Entity ?? new ScheduleDTO();
                    // The schedule sends the day shown, written dd/MM/yy, as the date the change
                    // takes effect from.
                    DateTime effectiveDate;
                    // The text must be a two-digit day, month and year separated by slashes. A
                    // missing value, or one in any other shape, fails the parse, and EffectiveDate
                    // keeps whatever the server returned.
                    if (DateTime.TryParseExact(GetValueFromContext("EffectiveDate"), "dd/MM/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out effectiveDate))
                    {
                        Model.EffectiveDate = effectiveDate;
                    }

                    callback();
                    // An empty property name tells bindings that every property changed, so every
                    // wrapper rereads the newly assigned Model.
                    RaisePropertyChanged(string.Empty);
                });
        }

        protected override void DispatchSaveRequest(Action<ScheduleDTO> onSaved)
        {
            // onSaved receives the entity the server returns, not the local Model.
            DataService.DispatchRequest<SaveScheduleRequest, ScheduleResponse>(
                new SaveScheduleRequest { Entity = Model, EditAllFutureRoutes = _editAllFutureRoutes },
                response => onSaved(response.Entity));
        }

        /// <summary>
        /// Besides the base handling, the schedule is told to refresh.
        /// </summary>
        protected override void OnSaved(ScheduleDTO entity)
        {
            base.OnSaved(entity);
            // Published after the base handling, carrying the entity the server returned.
            EventAggregator.GetEvent<ScheduleCreatedEvent>().Publish(entity);
        }

        /// <summary>
        /// This override does not call the base handler.
        /// </summary>
        protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Every property change re-queries both save commands.
            SaveCommandCanExecuteChanged();
        }

        protected override void SaveCommandCanExecuteChanged()
        {
            // The base refreshes its own save command first, then the don't-close command, so both
            // buttons stay in step.
            base.SaveCommandCanExecuteChanged();
            _saveDontCloseCommand.RaiseCanExecuteChanged();
        }

        #endregion

        private void SaveDontClose()
        {
            // Runs the base save with false; because CanSave is shared, this command is enabled
            // and disabled together with the main save.
            Save(false);
        }
    }
}
