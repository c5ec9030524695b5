using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using System.Windows.Input;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// View model for managing scheduled tasks
    /// </summary>
    [Export(typeof(IScheduledTaskManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ScheduledTaskManagementViewModel : SearchResultsViewModel<ScheduledTaskFilterDTO, ScheduledTaskDTO>,
        IScheduledTaskManagementViewModel
    {
        /// <summary>
        /// Used for the refresh Command
        /// </summary>
        private readonly DelegateCommand _refreshCommand;

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public ScheduledTaskManagementViewModel()
        {
            // The refresh command simply runs the search again and is always enabled.
            _refreshCommand = new DelegateCommand(Refresh);
        }

        /// <summary>
        /// Refresh Command
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand;
            }
        }

        private bool IsButtonVisible()
        {
            // Only users with HasCaldaLiaSiteAdminRights count as allowed.
            return AuthorizationService.HasCaldaLiaSiteAdminRights;
        }

        /// <summary>
        /// To inform user about the Tasks disabled/enabled
        /// </summary>
        private string _infoText;
        public string InfoText
        {
            get
            {
                return _infoText;
            }
            set
            {
                if (_infoText != value)
                {
                    _infoText = value;
                    this.RaisePropertyChanged(() => this.InfoText);
                }
            }
        }


        #region Private Methods

        /// <summary>
        /// Refreshes the displayed 
        /// </summary>
        private void Refresh()
        {
            Search();
        }

        #endregion Private Methods

        /// <summary>
        /// Gets whether this record can be Activated
        /// </summary>
        protected override bool CanActivate()
        {
            // Start is offered only for a selected task that is not active, and Stop only for an
            // active one, so the two commands never both apply to one task.
            return (SelectedResult != null) && (!SelectedResult.IsActive);
        }

        /// <summary>
        /// Gets the description shown when the user want to activate this record
        /// </summary>
        protected override string ActivateConfirmMessage
        {
            get
            {
                return "Starting " + SelectedResult.Description + System.Environment.NewLine + System.Environment.NewLine  +
                "Are you sure you wish to activate the selected task?";
            }
        }

        /// <summary>
        /// Performs actions to activate the record
        /// </summary>
        /// <param name="callback">A callback that should be called once the item has been activated</param>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // Starting a task sends a recover request for the selected task's Id; the base class's
            // callback takes over once the response arrives.
            this.DataService.DispatchRequest<RecoverScheduledTaskRequest, EmptyResponse>(
                new RecoverScheduledTaskRequest
                {
                    EntityId = SelectedResult.Id
                },
                response =>
                {
                   callback(response);
                });
        }

        /// <summary>
        /// Gets whether this record can be Deactivated
        /// </summary>
        protected override bool CanDeactivate()
        {
            return (SelectedResult != null) && SelectedResult.IsActive;
        }

        /// <summary>
        /// Gets the description shown when the user want to Deactivate this record
        /// </summary>
        protected override string DeactivateConfirmMessage
        {
            get
            {
                return "Stopping " + SelectedResult.Description + System.Environment.NewLine + System.Environment.NewLine +
                "Are you sure you wish to stop this task?";
            }
        }

        /// <summary>
        /// Performs actions to deactivate the record
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            // Stopping sends a remove request; completion goes through
            // OnDispatchedDeactivateRequest, as this override has no callback argument.
            this.DataService.DispatchRequest<RemoveScheduledTaskRequest, EmptyResponse>(
               new RemoveScheduledTaskRequest
               {
                   EntityId = SelectedResult.Id
               },
               response =>
               {
                   OnDispatchedDeactivateRequest(response);
               });

        }

        #region Public Properties
        /// <summary>
        ///Gets the human readable title
        /// </summary>
        public override string Title
        {
            get
            {
                return "Scheduled Task Management";
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Performs actions to dispatch a search request
        /// </summary>
        /// <param name="callback">A callback that should be called once the search has completed</param>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ScheduledTaskDTO>> callback)
        {
            // Inactive tasks are always included, because stopped tasks must stay listed so that
            // they can be started again.
            Filter.IncludeInactive = true;
            // The first argument is passed as false to this DispatchRequest overload.
            this.DataService.DispatchRequest<SearchScheduledTaskRequest, ScheduledTaskResponse>(
                false,
                new SearchScheduledTaskRequest
                {
                    EntityFilter = Filter
                },
                response =>
                {
                    callback(response);
                    
                });
        }
        bool _hangfireEnabled; 
        protected override void  AfterResultsSet()
        {
            base.AfterResultsSet();
            // The scheduler status comes from the first result only; every result is taken to
            // carry the same HangfireEnabled flag.
            if (Results.Any())
            {
                _hangfireEnabled= Results.First().HangfireEnabled;
            }
            else
            {
                // With no tasks returned the service is reported as disabled.
                _hangfireEnabled = false;

            }
            // The info text is rebuilt after every search, so a refresh also updates the enabled
            // or disabled message.
            if (_hangfireEnabled)
            {
                InfoText = " Hangfire Service is ENABLED." + Environment.NewLine +
                     " Tasks can be stopped or started using this screen";
            }
            else
            {
                InfoText = " Hangfire Service is DISABLED." + Environment.NewLine + 
                    " Tasks are initiated outside of HESSDA but their processing can be enabled or disabled using this screen";
            }

        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
        }

        /// <summary>
        /// Performs actions when this view is navigated and activated
        /// </summary>
        /// <param name="navigationContext">The navigation context containing any data that was passed to the view</param>
        /// <param name="callback">A callback that can be called by derived classes once this method is completed</param>
        public override void OnNavigatedToView(Microsoft.Practices.Prism.Regions.NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
        }

    }
}
