/*
 * Handles removing packs from the inventory grid and cleaning up when the view is left. On
 * deactivation the view model detaches its handlers for pack saved, created, imported and
 * duplicated events. A removal first asks the server which chosen packs have active
 * non-conformances; if any do, their warnings are shown before removing, otherwise removal runs at
 * once. Completion of both removal and reactivation goes through OnDispatchedDeactivateRequest,
 * and a finished bulk priority update reruns the search.
 */
using log4net;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
    {
        #region Overrides

        protected override void OnViewDeactivated()
        {
            // Base deactivation runs first, then the pack event handlers are detached so this view
            // model stops reacting to pack changes while inactive.
            base.OnViewDeactivated();

            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Unsubscribe(OnPackSaved);
            EventAggregator.GetEvent<PackCreatedEvent>().Unsubscribe(OnPackCreated);
            EventAggregator.GetEvent<PackImportEvent>().Unsubscribe(OnPackImported);
            EventAggregator.GetEvent<PackDuplicateEvent>().Unsubscribe(OnPackDuplicated);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only exposure of the backing request field so the view can bind to it.
        /// </summary>
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        public IInteractionRequest PrintQuantityRequest
        {
            get { return _printQuantityRequest; }
        }

        public IInteractionRequest PrintTestRequest
        {
            get { return _printTestRequest; }
        }

        public IInteractionRequest PrintSelectRequest
        {
            get { return _printSelectRequest; }
        }

        #endregion

        #region Private methods

        private void OnBulkUpdateCompleted(PackPriorityResponse response)
        {
            // The bulk response content is not used; the grid is refreshed by searching again.
            Search();
        }

        private void PerformDeactivation(List<Guid> idList, bool confirmed, QuickTextDTO content)
        {
            // An unconfirmed call does nothing, and no server request is sent.
            if (confirmed)
            {
                // The packs checked are the packs removed: one alone, several in one request.
                Action remove = () =>
                {
                    if (idList.Count == 1)
                        DataService.DispatchRequest<RemovePackRequest, EmptyResponse>(new RemovePackRequest { EntityId = idList[0], DeactivationReason = content.QuickText }, OnDeactivateRequestDispatched);
                    else
                        DataService.DispatchRequest<RemovePackListRequest, EmptyResponse>(new RemovePackListRequest { EntityIdList = idList, DeactivationReason = content.QuickText }, OnDeactivateRequestDispatched);
                };

                // The non-conformance check always comes before removal, because the remove action
                // is only called from this response, so removal waits for the round trip.
                DataService.DispatchRequest<GetActiveNonConformanceRequest, ActiveNonConformanceResponse>(new GetActiveNonConformanceRequest { PackIds = idList }, nonConformanceResponse =>
                {
                    if (nonConformanceResponse.NonConformanceStatuses.Any(nc => nc.HasActiveNonConformance))
                    {
                        //Get Warning Messages
                        var warningMessage = "Please be aware the following items have active non conformances";
                        foreach (var nc in nonConformanceResponse.NonConformanceStatuses.Where(nc => nc.HasActiveNonConformance))
                            warningMessage = string.Format("{1}{0}{2}", Environment.NewLine, warningMessage, nc.WarningMessage);

                        // Removal is passed along as the callback here, rather than being run
                        // directly as in the branch without warnings.
                        RaiseNotificationRequest("Active Non-Conformance/s", warningMessage, remove);
                    }
                    else
                        remove();
                });
            }
        }

        private void OnDeactivateRequestDispatched(EmptyResponse response)
        {
            OnDispatchedDeactivateRequest(response);
        }

        private void OnDispatchedReactivateRequest(EmptyResponse response)
        {
            // Reactivation completion reuses the same handling as deactivation completion.
            OnDispatchedDeactivateRequest(response);
        }

        #endregion
    }
}
