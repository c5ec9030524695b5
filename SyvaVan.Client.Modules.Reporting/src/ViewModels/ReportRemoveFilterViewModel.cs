/*
 * Lets the user pick one saved filter of a report and delete it. The report's filter name comes
 * from the navigation parameters, and initialisation clears the selection and loads that report's
 * saved filters. If there are none, the view closes at once. The remove command is enabled only
 * while a filter id is selected. It asks for confirmation, sends the remove request and, on
 * success, closes the view, notifies the user and publishes the removed id. Cancelling or finding
 * no filters publishes Guid.Empty on the same event, so listeners hear about every exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    [Export(typeof(IReportRemoveFilterViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class ReportRemoveFilterViewModel : NavigationAwareViewModel, IReportRemoveFilterViewModel
    {
        #region - Fields -
        private readonly DelegateCommand _removeCommand;

        private readonly ILookupsDataService _lookUpsDataService;
        private IEnumerable<ForeignKeyItem> _reportFilterList;
        private Guid _reportFilterId;
        /// <summary>
        /// Parsed from the ReportFilterName navigation parameter and sent with the request that
        /// lists this report's filters.
        /// </summary>
        private ReportFilterNameEnum _reportFilterName;
        #endregion
        #region - Construct. -

        [ImportingConstructor]
        public ReportRemoveFilterViewModel(ILookupsDataService lookUpsDataService)
        {
            _lookUpsDataService = lookUpsDataService;
            _removeCommand = new DelegateCommand(Remove, CanRemove);

        }

        #endregion
        #region - Properties -

        public string Title
        {
            get { return "Remove Filter"; }
        }

        public ICommand RemoveCommand
        {
            get { return _removeCommand; }
        }

        public IEnumerable<ForeignKeyItem> ReportFilterList
        {
            get { return _reportFilterList; }
            set
            {
                if (_reportFilterList != value)
                {
                    _reportFilterList = value;
                    RaisePropertyChanged(() => ReportFilterList);
                }
            }
        }

        public Guid ReportFilterId
        {
            get { return _reportFilterId; }
            set
            {
                if (_reportFilterId != value)
                {
                    _reportFilterId = value;
                    RaisePropertyChanged(() => ReportFilterId);
                    // Re-evaluates CanRemove, so the remove button enables as soon as a non-empty
                    // id is chosen and disables again when the id returns to Guid.Empty.
                    _removeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion

        #region - Event Handling Methods -
        #region

        private bool CanRemove()
        {
            return _reportFilterId != Guid.Empty;
        }

        private void Remove()
        {
            // Guards against the command being executed directly while nothing is selected.
            if (!CanRemove())
                throw new InvalidOperationException();

            RaiseConfirmInteractionRequest("Remove?", "Are you sure you wish to remove the selected record?",
                                           confirm =>
                                           {
                                               // Only a confirming answer sends the remove request;
                                               // declining leaves the view open with the selection
                                               // unchanged.
                                               if (confirm)
                                                   DeactivateSelectedFilter();
                                           });
        }

        private void DeactivateSelectedFilter()
        {
            DataService.DispatchRequest<RemoveReportFilterRequest, EmptyResponse>(
                new RemoveReportFilterRequest {EntityId = _reportFilterId},
                response =>
                    {
                        OnDeactivateFilterRequest(response);
                    });
        }

        private void OnDeactivateFilterRequest(EmptyResponse response)
        {
            if (response.IsSuccess)
            {
                // The removed filter's description, found by id in the loaded list, becomes the
                // notification title.
                var reportname = _reportFilterList.Where(x => x.Id == _reportFilterId).FirstOrDefault().Description;

                GoBack();
                RaiseNotificationRequest(reportname, "Your report filter has been removed");
                // Listeners receive the id of the removed filter; the cancel and no-filters paths
                // publish Guid.Empty on this same event instead.
                EventAggregator.GetEvent<ReportFilterRemovedEvent>().Publish(_reportFilterId);
            }
            else
            {
                // On failure the view stays open with the selection kept, so the user can try
                // again or cancel.
                RaiseNotificationRequest("Remove Failed", response.FailureReason);
            }
        }

        private void GetFillterList()
        {
            DataService.DispatchRequest<GetAllReportFilterByReportRequest, ReportFilterParameterListResponse>(
                new GetAllReportFilterByReportRequest() { ReportFilterName = _reportFilterName },
                response =>
                {
                    // A null or empty list means there is nothing to remove, so the popup closes
                    // straight away and Guid.Empty is published, as on cancel.
                    if (response.Entities == null || response.Entities.Count == 0)
                    {
                        GoBack();
                        EventAggregator.GetEvent<ReportFilterRemovedEvent>().Publish(Guid.Empty);
                        RaiseNotificationRequest("Remove Request", "There are no saved filters associated with this report");
                    }
                    else
                    {
                        // Filters become id/description items sorted by description;
                        // ReportFilterId and the lookup after removal both match on that Id.
                        ReportFilterList = response.Entities.Select(x => x.ToForeignKeyItem()).OrderBy(x => x.Description);
                    }
                });
        }

        protected override void InitViewData()
        {
            base.InitViewData();
            // Resetting to Guid.Empty before loading keeps the remove command disabled until the
            // user picks from the fresh list.
            ReportFilterId = Guid.Empty;
            GetFillterList();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Enum.Parse throws if the parameter is absent or isn't a ReportFilterNameEnum name.
            // The name is stored before the base navigation runs, so it is already set for
            // anything that navigation triggers.
            _reportFilterName = (ReportFilterNameEnum)Enum.Parse(typeof(ReportFilterNameEnum), (string)navigationContext.Parameters["ReportFilterName"]);
            base.OnNavigatedToView(navigationContext, () =>
            {
                callback();
            });
        }

        protected override void OnCancelButtonSelected()
        {
            base.OnCancelButtonSelected();
            // Publishing Guid.Empty tells listeners the view closed without removing anything.
            EventAggregator.GetEvent<ReportFilterRemovedEvent>().Publish(Guid.Empty);
        }
        #endregion
        #endregion
    }
}
