/*
 * Holds the commands for the inventory grid's selection: replacing stock, reordering several packs
 * at once, managing alerts, document assist, adding, updating, viewing and bulk-assigning
 * documents, and viewing or editing images. Each Can* method reads SelectedResults, and often a
 * permission from AuthorizationService, to decide whether its action is enabled. Most actions
 * check their guard again, then pass CheckOwnerSite and sometimes CheckGridLimits, and open a view
 * in "PopupRegion" through NavigateToView. That call carries either a UriQuery with one "id" entry
 * per item or a payload object. MultipleReOrder is the heavy path: it loads every selected pack in
 * full, groups packs with matching contents, and either publishes the packs to the multi-order
 * popup or asks the user to go on with only the largest matching group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class InventoryManagementViewModel :
        SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>,
        IInventoryManagementViewModel
    {
        /// <summary>
        /// Each condition uses Any, so different items can satisfy different conditions. For
        /// example, an inactive, available, non-Stock item plus an active Stock item still enables
        /// the command.
        /// </summary>
        private bool CanReplaceStock()
        {
            if (SelectedResults != null && SelectedResults.Any(s => s.IsActive)
                && SelectedResults.Any(s => s.PackTypeName != LookupNameEnum.Stock)
                && SelectedResults.Any(s => s.LoanStatus == PackLoanStatusEnum.Available)
                && AuthorizationService.HasPermission(PermissionEnum.ReplaceStockReasonAdd))
                return true;

            return false;
        }

        private void ReplaceStock()
        {
            // Throws rather than returning quietly, so calling this while the guard is false is
            // treated as a usage error.
            if (!CanReplaceStock()) throw new InvalidOperationException();

            if (CheckOwnerSite(true) && CheckGridLimits(CheckGridLimitsEnum.Stock, false))
            {
                // If any selected item fails one of the guard's conditions, the user must confirm
                // first. BuildQuickStockConfirmationMessage builds the text, and
                // ReplaceStockConfirmed is the callback. Otherwise the popup opens at once.
                if (SelectedResults.Any(s => !s.IsActive) || SelectedResults.Any(s => s.PackTypeName == LookupNameEnum.Stock)
                    || SelectedResults.Any(s => s.LoanStatus != PackLoanStatusEnum.Available))
                {
                    this.RaiseConfirmInteractionRequest("Replace Stock", BuildQuickStockConfirmationMessage("replaced on"), ReplaceStockConfirmed);
                }
                else
                {
                    ReplaceStockConfirmed(true);
                }
            }
        }

        private void ReplaceStockConfirmed(bool confirmed)
        {
            if (!confirmed) return;

            // The stock list from CreateSelectedStockList goes to the popup as the navigation
            // payload, not through the query.
            this.NavigateToView("PopupRegion", "ReplaceStockView", null, CreateSelectedStockList());
        }

        /// <summary>
        /// Stricter than the replace guard: it needs at least two selected items, every item must
        /// be active and available, and the user needs the MultiCycle permission.
        /// </summary>
        private bool CanMultipleReOrder()
        {
            if (SelectedResults != null && SelectedResults.Count() > 1)
            {
                if (SelectedResults.All(p => p.IsActive)
                    && SelectedResults.All(p => p.LoanStatus == PackLoanStatusEnum.Available))
                {
                    return AuthorizationService.HasPermission(PermissionEnum.MultiCycle);
                }
            }
            return false;
        }

        private void MultipleReOrder()
        {
            if (CheckOwnerSite(true) && CheckGridLimits(CheckGridLimitsEnum.Reorder, false))
            {
                // The busy indicator covers the per-pack server requests and the grouping below.
                // It ends just before any dialog or navigation.
                EventAggregator.GetEvent<BusyProcessBeginEvent>().Publish("");
                List<PackFullDTO> selectedPackFull = new List<PackFullDTO>();
                List<PackFullDTO> identicalPacks = new List<PackFullDTO>();
                List<PackFullDTO> nonMatchingPacks = new List<PackFullDTO>();

                List<List<Guid>> filterlists = new List<List<Guid>>();

                int highestNumberOfMatches = 0;
                int numberOfListWithMatches = 0;

                foreach (InventoryGridDTO item in SelectedResults)
                {
                    // One request per selected item, made in sequence. The items are sorted by
                    // SortOrder so they are in a fixed order before comparison.
                    var response = DataService.DispatchRequest<GetPackRequest, PackResponse>(new GetPackRequest() { EntityId = item.Id });
                    response.Entity.Items = response.Entity.Items.OrderBy(pi => pi.SortOrder).ToList();
                    selectedPackFull.Add(response.Entity);
                }

                // Packs with the most items come first, so the first group picked at 152 follows
                // this order.
                selectedPackFull = selectedPackFull.OrderByDescending(p => p.Items.Count()).ToList();

                foreach (PackFullDTO selectedPack in selectedPackFull)
                {
                    // Each pack's group starts with its own Id, then takes the Id of every other
                    // pack with the same item count and the same contents. A pack with no items
                    // stays a group of one.
                    List<Guid> matchingPackIds = new List<Guid>();
                    matchingPackIds.Add(selectedPack.Id);
                    if (selectedPack.Items.Count > 0)
                    {
                        foreach (var pack in selectedPackFull)
                        {
                            bool packFoundAdd = false;
                            if (pack.Items.Count > 0)
                            {
                                if (selectedPack.Items.Count() == pack.Items.Count())
                                {
                                    // filtering the guid of the pack that is currently being checked so that it does not get checked aganist itself
                                    if (selectedPack.Id != pack.Id)
                                    {
                                        // compares the contents of the pack item lists 1 item at a time.
                                        packFoundAdd = ComparePackItems(selectedPack, pack);
                                    }
                                }
                            }
                            if (packFoundAdd)
                            {
                                matchingPackIds.Add(pack.Id);
                            }
                        }
                    }
                    filterlists.Add(matchingPackIds);

                }

                // Finds the size of the largest group. Matching is symmetric, so packs with
                // identical contents produce groups of the same size.
                highestNumberOfMatches = 0;
                foreach (List<Guid> matchingPackIds in filterlists)
                {
                    if (matchingPackIds.Count > highestNumberOfMatches)
                    {
                        highestNumberOfMatches = matchingPackIds.Count;
                    }
                }

                // Counts how many groups reach that size. If the largest groups are all one set of
                // identical packs, this count equals the group size.
                numberOfListWithMatches = 0;
                foreach (List<Guid> matchingPackIds in filterlists)
                {
                    if (matchingPackIds.Count == highestNumberOfMatches) numberOfListWithMatches++;
                }
                EventAggregator.GetEvent<BusyProcessEndEvent>().Publish("");

                // Worked example with packs A and B identical and C different. The groups are
                // [A,B], [B,A] and [C]; the largest size is 2 and two groups reach it, so the else
                // branch runs. If all three match, the size 3 equals the count 3 and the pack
                // count 3, so all are ordered. With no matches, the size is 1. If A,B match and
                // C,D match, the count 4 differs from the size 2. Both of these last cases end
                // here.
                if (highestNumberOfMatches == 1 || highestNumberOfMatches != numberOfListWithMatches)
                {
                    this.RaiseNotificationRequest("Multi Order", "All Items must contain the same contents. Unable to Multi Order.", () => { });
                }
                else if (numberOfListWithMatches == selectedPackFull.Count)
                {
                    // The pack list travels through the event aggregator, not the navigation
                    // payload, and is published after the view is requested.
                    this.NavigateToView("PopupRegion", "MultiplePackItemsOrderView", null, null);

                    EventAggregator.GetEvent<CompositePresentationEvent<List<PackFullDTO>>>().Publish(selectedPackFull);
                }
                else
                {
                    // Takes the first group of the largest size. All such groups hold the same set
                    // of packs, so any one of them would do.
                    List<Guid> availableList = filterlists.FirstOrDefault(l => l.Count == highestNumberOfMatches);

                    foreach (PackFullDTO pack in selectedPackFull)
                    {
                        // Checks whether this pack's Id is in the chosen group, splitting the
                        // selection into packs to order and packs to report.
                        if (availableList.FirstOrDefault(l => l == pack.Id) != Guid.Empty)
                            identicalPacks.Add(pack);
                        else
                            nonMatchingPacks.Add(pack);
                    }

                    // The message lists each excluded pack as "UniqueCode - Description" on its
                    // own line, then asks about the number of packs that will still be ordered.
                    StringBuilder builder = new StringBuilder();

                    builder.Append("Item(s) ");
                    foreach (PackFullDTO nonMatchingPack in nonMatchingPacks)
                    {
                        builder.Append(Environment.NewLine);
                        builder.Append(nonMatchingPack.UniqueCode + " - " + nonMatchingPack.Description);
                    }
                    builder.Append(Environment.NewLine);

                    builder.AppendFormat("Do not contain the same Set Contents. Do you still wish to Re-Order the {0} remaining Items?", identicalPacks.Count);

                    // If the user confirms, only the identical packs are published to the
                    // multi-order popup. If the user declines, nothing happens.
                    this.RaiseConfirmInteractionRequest("Multi Order", builder.ToString(), confirmed =>
                    {
                        if (confirmed)
                        {
                            this.NavigateToView("PopupRegion", "MultiplePackItemsOrderView", null, null);

                            this.EventAggregator.GetEvent<CompositePresentationEvent<List<PackFullDTO>>>().Publish(identicalPacks);
                        }
                    });
                }
            }
        }

        // used for comparing 2 packs to see if they contain the same set contents
        // this function currently only compares the amount of items, the StockId, Linetype and Stock description

        private bool ComparePackItems(PackFullDTO selectedPack, PackFullDTO comparePack)
        {
            // if the amount of items is not the same there is no point in comparing each individual item contained
            if (selectedPack.Items.Count != comparePack.Items.Count)
            {
                // Also called by MultipleReOrder only after the counts have matched, so this
                // branch is a guard for other callers.
                return false;
            }
            else
            {
                // they both need to be ordered in the same way to compare properly
                List<PackItemDTO> selectedPackItems = new List<PackItemDTO>(selectedPack.Items.OrderBy(x => x.SortOrder));
                List<PackItemDTO> comparePackItems = new List<PackItemDTO>(comparePack.Items.OrderBy(x => x.SortOrder));

                // Compares items by position after sorting. Two packs with the same stock lines in
                // a different SortOrder, such as X then Y against Y then X, count as different.
                for (int i = 0; i < selectedPackItems.Count; i++)
                {
                    if (selectedPackItems[i].StockId != comparePackItems[i].StockId
                        || selectedPackItems[i].LineType != comparePackItems[i].LineType
                        || selectedPackItems[i].StockDescription != comparePackItems[i].StockDescription)
                    { // if the contents of the items are different (aft some basic checks)
                        return false;
                    }
                }
            }
            return true;
        }

        private bool CanUpdateAlert()
        {
            // Depends only on the AlertManage permission; the grid selection plays no part.
            return AuthorizationService.HasPermission(PermissionEnum.AlertManage);
        }

        private void UpdateAlert()
        {
            // Returns quietly here, unlike the document and stock actions, which throw.
            if (!CanUpdateAlert()) return;

            this.NavigateToView("PopupRegion", "UpdateAlertManagementView", null, null);
        }

        private void NotifyMultipleItemsSelected()
        {
            this.RaiseNotificationRequest("More than one Item selected", "To use Document Assist you can only select one Item at a time");
        }

        private bool CanAssist()
        {
            // Enabled by any active item. DocumentAssist then rejects a selection with more than
            // one active item.
            if (SelectedResults != null)
                return SelectedResults.Any(x => x.IsActive);

            return false;
        }

        private void DocumentAssist()
        {
            // Inactive items are ignored, so a selection of one active and several inactive items
            // still goes ahead.
            if (SelectedResults.Where(x => x.IsActive).Count() > 1)
            {
                NotifyMultipleItemsSelected();
                return;
            }

            var query = new UriQuery();
            foreach (var item in SelectedResults.Where(x => x.IsActive))
            {
                // Runs for the single active item only, so the query carries one "id".
                query.Add("id", item.Id.ToString());
            }

            this.NavigateToView("PopupRegion", "ImageDocumentAssistView", query, null);
        }


        private bool CanAssignDocument()
        {
            return SelectedResults != null && SelectedResults.Any(x => x.IsActive) && AuthorizationService.HasPermission(PermissionEnum.AssignDocument);
        }

        private void AssignDocument()
        {
            if (!CanAssignDocument()) throw new InvalidOperationException();

            // Document assignment checks the Document grid limit and passes false to
            // CheckOwnerSite, as the other document and image actions do.
            if (CheckOwnerSite(false) && CheckGridLimits(CheckGridLimitsEnum.Document, false))
            {
                var filteredResults = SelectedResults.Where(x => x.IsActive);
                if (filteredResults.Any())
                {
                    var query = new UriQuery();
                    // IsEditing false opens the add/edit view for adding. It is followed by one
                    // "id" entry for each active selected item.
                    query.Add("IsEditing", false.ToString());
                    foreach (var item in filteredResults)
                    {
                        query.Add("id", item.Id.ToString());
                    }
                    this.NavigateToView("PopupRegion", "AllDocumentTypesAddEditView", query, null);
                }
                else
                {
                    this.RaiseNotificationRequest("Document Update", "None of the selected items are valid to update documents");
                }
            }
        }

        private bool CanUpdateDocument()
        {
            // Needs exactly one selected item. The document and active flags are read from
            // SelectedResult, not from the list entry.
            return SelectedResults != null && SelectedResults.Count() == 1
                && SelectedResult.IsDocumentAssigned && SelectedResult.IsActive;
        }

        private void UpdateDocument()
        {
            if (!CanUpdateDocument()) throw new InvalidOperationException();

            if (CheckOwnerSite(false))
            {
                var query = new UriQuery();
                // Same view as AssignDocument, but with IsEditing true. Only the owner-site check
                // runs; there is no grid limit check.
                query.Add("IsEditing", true.ToString());
                foreach (var item in SelectedResults)
                {
                    query.Add("id", item.Id.ToString());
                }
                this.NavigateToView("PopupRegion", "AllDocumentTypesAddEditView", query, null);
            }
        }

        private bool CanViewDocument()
        {
            return SelectedResults != null && SelectedResults.Count() == 1
                && SelectedResult.IsDocumentAssigned && SelectedResult.IsActive;
        }

        private void ViewDocument()
        {
            if (!CanViewDocument()) throw new InvalidOperationException();

            if (CheckOwnerSite(false))
            {
                var query = new UriQuery();
                // Opens the same add/edit view, with IsViewOnly set as well as IsEditing.
                query.Add("IsViewOnly", true.ToString());
                query.Add("IsEditing", true.ToString());
                foreach (var item in SelectedResults)
                {
                    query.Add("id", item.Id.ToString());
                }
                this.NavigateToView("PopupRegion", "AllDocumentTypesAddEditView", query, null);
            }
        }

        private bool CanBulkDocument()
        {
            if (SelectedResults != null && SelectedResults.Count() > 1)
            {
                // Any lets different items meet each condition. BulkDocument then keeps only items
                // that are both active and available.
                if (SelectedResults.Any(p => p.IsActive) && SelectedResults.Any(p => p.LoanStatus == PackLoanStatusEnum.Available))
                {
                    return AuthorizationService.HasPermission(PermissionEnum.BulkDocument);
                }
            }
            return false;
        }

        private void BulkDocument()
        {
            if (!CanBulkDocument()) throw new InvalidOperationException();

            PackDocumentFilterDTO dto = null;

            // Making sure there are active and available Items selected
            var availableSelectedResults = SelectedResults.Where(x => x.IsActive && x.LoanStatus == PackLoanStatusEnum.Available);
            // Example: one item that is active but not available, plus one inactive available
            // item, passes the guard. The filter is then empty, and the notification below is
            // shown.
            if (availableSelectedResults.Any())
            {
                // The pack Ids go to the bulk view inside a PackDocumentFilterDTO payload, not as
                // query entries.
                dto = new PackDocumentFilterDTO();
                dto.PackIds = new List<Guid>();

                foreach (var item in availableSelectedResults)
                {
                    dto.PackIds.Add(item.Id);
                }
                this.NavigateToView("PopupRegion", "PackDocumentManagementView", null, dto);
            }
            else
            {
                this.RaiseNotificationRequest("Document Update", "None of the selected items are valid to update documents");
            }
        }

        private bool CanViewImage()
        {
            // Same rule as viewing a document, but it checks IsImageAssigned.
            return SelectedResults != null && SelectedResults.Count() == 1
                && SelectedResult.IsImageAssigned && SelectedResult.IsActive;
        }

        private void ViewImage()
        {
            // Runs without checking its guard again and without owner-site or grid limit checks.
            // The first selected item is passed as the payload.
            var query = new UriQuery();
            foreach (var item in SelectedResults)
            {
                query.Add("id", item.Id.ToString());
            }
            this.NavigateToView("PopupRegion", "ImageViewView", query, SelectedResults.FirstOrDefault());
        }

        private bool CanEditImage()
        {
            return SelectedResults != null && SelectedResults.Count() == 1
                && SelectedResult.IsImageAssigned && SelectedResult.IsActive;
        }

        private void EditImage()
        {
            // Unlike ViewImage, editing checks the guard, the owner site and the Image grid limit
            // before opening the editor with IsEditing true.
            if (!CanEditImage()) throw new InvalidOperationException();

            if (CheckOwnerSite(false) && CheckGridLimits(CheckGridLimitsEnum.Image, false))
            {
                var query = new UriQuery();
                query.Add("IsEditing", true.ToString());
                foreach (var item in SelectedResults)
                {
                    query.Add("id", item.Id.ToString());
                }
                this.NavigateToView("PopupRegion", "ImageAddEditView", query, SelectedResults.FirstOrDefault());
            }
        }
    }
}
