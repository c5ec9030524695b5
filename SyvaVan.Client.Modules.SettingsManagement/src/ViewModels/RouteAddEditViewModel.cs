/*
 * View model behind the add/edit form for a route. Scalar properties write straight through to the
 * RouteFullDTO Model, while breaks and stops are entered in popup dialogs and appended to
 * Model.Jobs. After every change to Model.Jobs, SetJobs rebuilds the bound Jobs list in Order
 * sequence and re-evaluates the add-break, add-stop and save commands, so it must follow each job
 * mutation. New jobs take their Order from currentLastJobOrder, which is reset to 0 when adding
 * and seeded from the loaded route when editing. Site locations and transfer points arrive
 * asynchronously during InitViewData and feed the site pickers and the stop dialog.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Transport;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Logistics;
using SyvaVan.Client.Modules.SettingsManagement.Interactivity;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported for MEF under its interface; KeepAlive = false tells the Prism region to remove the
    /// view once it is deactivated.
    /// </summary>
    [Export(typeof(IRouteAddEditViewModel)), Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    public class RouteAddEditViewModel : AddEditRecordViewModel<RouteFullDTO>, IRouteAddEditViewModel
    {
        #region Fields
        private readonly ILookupsDataService _dataService;
        private DelegateCommand _addBreakCommand;
        private DelegateCommand _addStopCommand;
        private ObservableCollection<ForeignKeyItem> _siteLocations;
        /// <summary>
        /// Display copy of Model.Jobs holding only breaks and stops, sorted by Order; SetJobs
        /// clears and refills this same instance, so bindings never need a new collection.
        /// </summary>
        private readonly ObservableCollection<RouteJobDTO> _jobs;
        /// <summary>
        /// Transfer points sorted by description; null until the lookup completes, and handed
        /// unchanged to the stop dialog.
        /// </summary>
        private List<ForeignKeyItem> _transferPoints;

        /// <summary>
        /// Highest Order issued so far; each new job pre-increments it, so after loading a route
        /// whose last order is 4 the next job gets 5.
        /// </summary>
        private int currentLastJobOrder = 0; 
        #endregion

        #region Interactions

        /// <summary>
        /// The view listens to these requests to open the dialogs, and the callback passed to Raise
        /// receives the edited Confirmation.
        /// </summary>
        InteractionRequest<Confirmation> _addBreakInteraction = new InteractionRequest<Confirmation>();
        InteractionRequest<Confirmation> _addStopInteraction = new InteractionRequest<Confirmation>();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RouteAddEditViewModel"/> class.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        [ImportingConstructor]
        public RouteAddEditViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            _jobs = new ObservableCollection<RouteJobDTO>();
            // Both CanExecute predicates read _jobs, so the buttons update only when SetJobs
            // raises CanExecuteChanged.
            _addBreakCommand = new DelegateCommand(AddBreak, CanAddBreak);
            _addStopCommand = new DelegateCommand(AddStop, CanAddStop);

            Validator = new RouteValidator();
        }
        #endregion

        #region Bindings
        public ICommand AddBreakCommand { get { return _addBreakCommand; } }
        public ICommand AddStopCommand { get { return _addStopCommand; } }
       
        public Guid SiteLocationId
        {
            get { return this.Model.SiteLocationId; }
            set
            {
                if (this.Model.SiteLocationId != value)
                {
                    this.Model.SiteLocationId = value;
                    this.RaisePropertyChanged(() => SiteLocationId);
                }
            }
        }
        public Guid EndSiteLocationId
        {
            get { return this.Model.EndSiteLocationId; }
            set
            {
                if (this.Model.EndSiteLocationId != value)
                {
                    this.Model.EndSiteLocationId = value;
                    this.RaisePropertyChanged(() => EndSiteLocationId);
                }
            }
        }

        public string Description
        {
            get { return Model.Description; }
            set
            {
                if (this.Model.Description != value)
                {
                    this.Model.Description = value;
                    this.RaisePropertyChanged(() => Description);
                }
            }
        }
        public int StartDuration
        {
            get { return this.Model.StartDuration; }
            set
            {
                if (this.Model.StartDuration != value)
                {
                    this.Model.StartDuration = value;
                    this.RaisePropertyChanged(() => StartDuration);
                }
            }
        }
        public int EndDuration
        {
            get { return this.Model.EndDuration; }
            set
            {
                if (this.Model.EndDuration != value)
                {
                    this.Model.EndDuration = value;
                    this.RaisePropertyChanged(() => EndDuration);
                }
            }
        }
        public int ReturnDuration
        {
            get { return this.Model.ReturnDuration; }
            set
            {
                if (this.Model.ReturnDuration != value)
                {
                    this.Model.ReturnDuration = value;
                    this.RaisePropertyChanged(() => ReturnDuration);
                }
            }
        }
        public string ReturnSiteMessage
        {
            // Rebuilt from the current default site acronym on every read; no change notification
            // is raised for it.
            get { return "Return to " + AuthorizationService.DefaultSiteLocationUnitAcronym + " (mins)"; }
        }
        public ObservableCollection<ForeignKeyItem> SiteLocations
        {
            get { return _siteLocations; }
            set
            {
                if(_siteLocations != value)
                {
                    _siteLocations = value;
                    this.RaisePropertyChanged(() => SiteLocations);
                }
            }
        }
        public ObservableCollection<RouteJobDTO> Jobs
        {
            get { return _jobs; }
        }
        #endregion

        #region Add break

        private bool CanAddBreak()
        {
            // A break is allowed only when the highest-ordered active job is a stop; for active
            // jobs Stop(1), Break(2) the last is the break, so this returns false, and an empty
            // list also returns false.
            var job = _jobs.Where(x=> x.IsActive).OrderByDescending(x => x.Order).FirstOrDefault();
           
            return job != null && job.JobType == JobTypeEnum.Stop;
        }

        private void AddBreak()
        {
            // Repeats the command's check; calling it directly when no active stop ends the list
            // throws.
            if (!CanAddBreak()) throw new InvalidOperationException();

            var breakParams = new AddTransportJobBreakParams();
            // The label counts every break in Model.Jobs, inactive ones included, plus one: two
            // existing breaks give "THIRD BREAK".
            breakParams.BreakPosition =  ToOrdinal(this.Model.Jobs.Where(x => x.JobType == JobTypeEnum.Break).Count() + 1) + " BREAK";
                

            _addBreakInteraction.Raise(new Confirmation
            {
                Title = "Add Break",
                Content = breakParams
            },
            confirmation =>
            {
                // A cancelled dialog, or one whose content is null, leaves the route unchanged.
                if (confirmation.Confirmed && confirmation.Content != null)
                    AddBreakToRoute((AddTransportJobBreakParams)confirmation.Content);
            });
        }
        /// <summary>
        /// Returns words for 1 to 5; any other value becomes the number followed by "th", e.g. 7
        /// gives "7th".
        /// </summary>
        private string ToOrdinal(int value)
        {
            switch(value)
            {
                case 1: return "FIRST";
                case 2: return "SECOND";
                case 3: return "THIRD";
                case 4: return "FORTH";
                case 5: return "FIFTH";
                default : return value.ToString() + "th";
            }
        }
        private void AddBreakToRoute(AddTransportJobBreakParams data)
        {

            // A break carries only a duration; its Order places it after every job issued so far.
            var job = new RouteJobDTO()
            {
                JobType = JobTypeEnum.Break,
                IsActive = true,
                DurationInMins = data.Duration,
                Order = ++currentLastJobOrder
            };
           


            // Added to the model, not to _jobs; SetJobs then copies it into the displayed list and
            // refreshes the commands.
            this.Model.Jobs.Add(job);
            SetJobs();
        }
        #endregion

        #region Stop


        private bool CanAddStop()
        {
            // Caps the route at six active stops; with six present the add-stop command is
            // disabled.
            return _jobs.Where(x => x.JobType == JobTypeEnum.Stop && x.IsActive).Count() < 6;
        }

        private void AddStop()
        {
            if (!CanAddStop()) throw new InvalidOperationException();
            
            var stopParams = new AddTransportJobStopParams();

            // Counts all stops in Model.Jobs, inactive ones included, to label the new one, e.g.
            // "SECOND STOP".
            stopParams.StopPosition = ToOrdinal(this.Model.Jobs.Where(x => x.JobType == JobTypeEnum.Stop).Count() + 1) + " STOP";
                 

            
            // The dialog chooses from the cached lookup list, which is still null if the lookup
            // has not returned yet.
            stopParams.TransferPoints = _transferPoints;

            // Error reporting is suppressed while the dialog is open and restored inside the
            // callback, whether the dialog was confirmed or cancelled.
            DisableValidation(true);
            _addStopInteraction.Raise(new Confirmation
            {
                Title = "Add Stop",
                Content = stopParams
            },
            confirmation =>
            {

                if (confirmation.Confirmed && confirmation.Content != null)
                        
                    AddStopToRoute((AddTransportJobStopParams)confirmation.Content);

                DisableValidation(false);
            });
        }

        private void DisableValidation(bool toggle)
        {
            this.IsErrorReportingDisabled = toggle;
            // An empty property name signals that every property changed, so bindings re-query
            // their errors under the new flag.
            RaisePropertyChanged(string.Empty);
        }

        private void AddStopToRoute(AddTransportJobStopParams data)
        {

            // Expects a confirmed dialog to supply SelectedTransferPoint, since its Id and
            // Description are read without a null check.
            var job = new RouteJobDTO()
            {
                JobType = JobTypeEnum.Stop,
                IsActive = true,
                DurationInMins = data.DurationMins,                
                ETAInMins = data.ETAinMins,
                TransferPointId = data.SelectedTransferPoint.Id,
                TransferPointName  = data.SelectedTransferPoint.Description,
                Order = ++currentLastJobOrder
            };

            Model.Jobs.Add(job);

            SetJobs();
        }

        #endregion 

        private void SetJobs()
        {
            
            // Rebuilt from scratch on each call; a null Model.Jobs leaves the list empty, and job
            // types other than Break and Stop are never shown.
            _jobs.Clear();
            if (this.Model.Jobs != null)
            {
            foreach (var job in this.Model.Jobs.OrderBy(x => x.Order))
                if (job.JobType == JobTypeEnum.Break || job.JobType == JobTypeEnum.Stop)
                {
                   
                   _jobs.Add(job);
                }
            }
            // These predicates and CanSave all read _jobs, so they are re-evaluated only after it
            // has been refilled.
            _addStopCommand.RaiseCanExecuteChanged();
            _addBreakCommand.RaiseCanExecuteChanged();
            this.SaveCommandCanExecuteChanged();
            
        }
        #region IDetailViewModel Members
        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {

            // Only forwards to the base navigation handling.
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            this.Title = "Add New Route";
            // Reset so the first job of a new route gets Order 1.
            this.currentLastJobOrder = 0; 
            SetJobs();
           
        }

        protected override void CreateDefaultModel()
        {
            // Defaults to an active route that starts and ends at the user's default site, with an
            // empty job list so adding jobs and SetJobs work at once.
            this.Model = new RouteFullDTO
            {
                IsActive = true,
                SiteLocationId = AuthorizationService.DefaultSiteLocationId,
                EndSiteLocationId = AuthorizationService.DefaultSiteLocationId,
                Jobs = new List<RouteJobDTO>(),
            };
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Registered as asynchronous init actions; each result is sorted by description in the
            // setter passed alongside.
            AddAsyncInitAction(callback => _dataService.GetAllProcessingSiteLocations(callback, false), SetSiteLocations);
            AddAsyncInitAction(callback => _dataService.GetAllTransferPoints(callback, false), SetTransferPoints);
        }


      
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            this.Title = "Edit Route";
            // Replaces the Model with the server copy and seeds the counter from its
            // CurrentLastJobOrder so new jobs follow the existing ones; the base callback runs
            // before the jobs are displayed.
            DataService.DispatchRequest<GetRouteRequest, RouteResponse>(new GetRouteRequest { EntityId = id },
                response =>
                {
                    this.Model = response.Entity;
                    currentLastJobOrder = this.Model.CurrentLastJobOrder;
                    callback();
                    SetJobs();
                });
            
        }
        #endregion
        #region Permissions
        protected override PermissionEnum GetSavePermission()
        {
            // Adding and editing need separate permissions, chosen by IsEditing.
            if (!this.IsEditing) return PermissionEnum.AddRoute;
            else
            return PermissionEnum.EditRoute;
        }
        #endregion
        #region IEditableViewModel Members
        
        public override bool CanSave()
        {
            // Saving also requires at least one active stop in the displayed list, on top of the
            // base checks.
            return _jobs.Where(x => x.JobType == JobTypeEnum.Stop && x.IsActive).Count() > 0 && base.CanSave() ;
        }

        protected override void DispatchSaveRequest(Action<RouteFullDTO> onSaved)
        {
            // Sends the whole model, jobs included, and passes the entity the server returns to
            // onSaved.
            DataService.DispatchRequest<SaveRouteRequest, RouteResponse>(
             new SaveRouteRequest { Entity = Model },
             response =>
             {
                 onSaved(response.Entity);
             });
        }

        protected override FluentValidation.Results.ValidationResult Validate()
        {
            // Only the rules in the Light rule set of RouteValidator are applied.
            return Validator.Validate(base.Model, ruleSet: ValidationLevel.Light.ToString());
        }
        #endregion

        #region Popups

        public IInteractionRequest AddBreakInteraction { get { return _addBreakInteraction; } }
        public IInteractionRequest AddStopInteraction { get { return _addStopInteraction; } }
        #endregion

        #region Lookups

        private void SetSiteLocations(IList<ForeignKeyItem> list)
        {
            // A new sorted collection on each load, so the SiteLocations setter raises its change
            // notification.
            SiteLocations = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }

        private void SetTransferPoints(IList<ForeignKeyItem> list)
        {
            _transferPoints = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
        }
        #endregion
    }
}
