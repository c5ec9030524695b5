/*
 * Lets the operator choose a deactivation reason in a child window and then removes the listed
 * packs. When the child view model's callback runs, it first asks the server which of those ids
 * still have active non-conformances. If any do, it shows one notification listing their warnings
 * and sends the removal only from that notification's callback. Otherwise it sends the removal at
 * once. Both paths hand the result to OnDispatchedDeactivateRequest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure.Commands;
using SyvaVan.Client.Infrastructure.Controls.PackScanning;
using SyvaVan.Client.Infrastructure.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Exceptions;
using SyvaVan.Common.Legacy;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.DataGrid;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.Events.Common;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IInventoryManagementViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
    {
        #region  Collections

        protected override void DispatchDeactivateList(ICollection<Guid> IdList)
        {
            // This same instance goes to the child view model, and later its QuickText becomes the
            // deactivation reason. The reason is read when the removal request is built, not when
            // the window opens.
            var content = new QuickTextDTO();

            // The child view model is disposed when this block ends. The callbacks below use only
            // `content`, `IdList` and this view model, not the child.
            using (Inventory_ActiveQuickTextListViewModel quickTextListViewModel =
                new Inventory_ActiveQuickTextListViewModel(content, this.DataService, this.AuthorizationService,
                    this.ErrorMessageService, this.EventAggregator))
            {
                DisplayChildView<ChildWindowView>(quickTextListViewModel,
                    (QuickTextDTO viewModel) =>
                    {
                        this.DataService.DispatchRequest<ActiveNonConformanceRequest, ActiveNonConformanceResponse>(new ActiveNonConformanceRequest
                        {
                            EntityIdList = IdList
                        }, nonConformanceResponse =>
                        {
                            // The choice turns on whether at least one returned status is active.
                            // Statuses that are not active are never listed or shown.
                            if (nonConformanceResponse.NonConformanceStatuses.Any(nc => nc.HasActiveNonConformance))
                            {
                                string message = "Please be aware the following items have active non conformances";

                                foreach (var nonConformance in nonConformanceResponse.NonConformanceStatuses.Where(nc => nc.HasActiveNonConformance))
                                {
                                    // Each pass adds a line break and one warning to the end of
                                    // the message. With two active items the result is the heading
                                    // line followed by two warning lines, in response order.
                                    message = string.Format("{1}{0}{2}", Environment.NewLine, message, nonConformance.WarningMessage);
                                }

                                // The removal request is built inside this callback, so nothing is
                                // removed until the notification's callback runs.
                                this.RaiseNotificationRequest("Active Non-Conformance/s", message, () =>
                                {
                                    this.DataService.DispatchRequest<RemovePackListRequest, EmptyResponse>(new RemovePackListRequest
                                    {
                                        EntityIdList = IdList.ToList(),
                                        DeactivationReason = content.QuickText
                                    }, response => OnDispatchedDeactivateRequest(response));
                                });
                            }
                            else
                            {
                                // If no item has an active non-conformance, the removal is sent
                                // straight away, with the same ids and reason as the warned path.
                                this.DataService.DispatchRequest<RemovePackListRequest, EmptyResponse>(new RemovePackListRequest
                                {
                                    EntityIdList = IdList.ToList(),
                                    DeactivationReason = content.QuickText
                                },
                                response => OnDispatchedDeactivateRequest(response));
                            }
                        });
                    },
                    FloatingWindowPlacement.TopRight);
            }
        }

        #endregion 
    }
}
