using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// The ribbon functions the constructor names that open screens for the selected items:
    /// multi-update, cost adjustment, repair and service send and return, work orders, missing
    /// items, extra processes and locking.
    /// </summary>
    public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
    {
        #region Multi-Update

        private bool CanBulkUpdate()
        {
            return SelectedResults != null
                && SelectedResults.Any(p => p.IsActive)
                && AuthorizationService.HasPermission(PermissionEnum.InventoryBulkUpdate);
        }

        /// <summary>
        /// Opens the bulk update screen with the active selected items: their ids go in the query
        /// (one "id" each) and the grid rows in the region context, for the failure messages.
        /// </summary>
        private void BulkUpdate()
        {
            if (!CanBulkUpdate())
                throw new InvalidOperationException();

            if (CheckGridLimits(CheckGridLimitsEnum.MultiUpdate))
            {
                IList<InventoryGridDTO> packs = SelectedResults.Where(p => p.IsActive).ToList();
                var query = new UriQuery();
                foreach (InventoryGridDTO pack in packs)
                {
                    query.Add("id", pack.Id.ToString());
                }

                NavigateToView(RegionNames.PopupRegion, "InventoryUpdateView", query, packs);
            }
        }

        #endregion

        #region Cost adjustment

        private bool CanCostAdjustment()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CostAdjustmentManagerView);
        }

        /// <summary>
        /// Opens the cost adjustments of the items the grid is filtered on.
        /// </summary>
        private void CostAdjustment()
        {
            if (!CanCostAdjustment())
                throw new InvalidOperationException();

            NavigateToView(RegionNames.PopupRegion, "CostAdjustmentManagementView", null, Filter);
        }

        #endregion

        #region Repair and service

        /// <summary>
        /// Statuses of an item that is away for repair or service.
        /// </summary>
        private static readonly TrackedEntityStatusEnum[] AwayForRepairOrServiceStatuses =
        {
            TrackedEntityStatusEnum.PackOffSiteAwayForRepair,
            TrackedEntityStatusEnum.PackOffSiteAwayForService,
            TrackedEntityStatusEnum.PackOffSiteAwayForRepairNonConformance,
            TrackedEntityStatusEnum.PackOffSiteAwayForServiceNonConformance
        };

        /// <summary>
        /// One active, trackable item of this site that is not already away for repair or service.
        /// </summary>
        private bool CanSendForRepairOrService()
        {
            return SelectedResults != null
                && SelectedResults.Count() == 1
                && SelectedResults.First().IsActive
                && SelectedResults.First().IsTrackable
                && !AwayForRepairOrServiceStatuses.Contains(SelectedResults.First().Status)
                && AuthorizationService.HasPermission(PermissionEnum.RepairServiceSend);
        }

        private bool CanRepairSend()
        {
            return CanSendForRepairOrService();
        }

        private void RepairSend()
        {
            if (!CanRepairSend())
                throw new InvalidOperationException();

            if (CheckOwnerSite())
            {
                var query = new UriQuery { { "id", SelectedResults.First().Id.ToString() }, { "IsEditing", "false" } };
                NavigateToView(RegionNames.PopupRegion, "RepairSendView", query, null);
            }
        }

        private bool CanServiceSend()
        {
            return CanSendForRepairOrService();
        }

        private void ServiceSend()
        {
            if (!CanServiceSend())
                throw new InvalidOperationException();

            if (CheckOwnerSite())
            {
                var query = new UriQuery { { "id", SelectedResults.First().Id.ToString() }, { "IsEditing", "false" } };
                NavigateToView(RegionNames.PopupRegion, "ServiceSendView", query, null);
            }
        }

        /// <summary>
        /// One active item that is away for repair or service.
        /// </summary>
        private bool CanRepairServiceReturn()
        {
            return SelectedResults != null
                && SelectedResults.Count() == 1
                && SelectedResults.First().IsActive
                && AwayForRepairOrServiceStatuses.Contains(SelectedResults.First().Status)
                && AuthorizationService.HasPermission(PermissionEnum.RepairServiceReturn);
        }

        private void RepairServiceReturn()
        {
            if (!CanRepairServiceReturn())
                throw new InvalidOperationException();

            var query = new UriQuery { { "id", SelectedResults.First().Id.ToString() } };
            NavigateToView(RegionNames.PopupRegion, "RepairServiceReturnView", query, null);
        }

        #endregion

        #region Work orders

        private bool CanCreateWorkOrder()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CreateWorkOrder);
        }

        /// <summary>
        /// Opens a new work order; the item is scanned or looked up on that screen.
        /// </summary>
        private void CreateWorkOrder()
        {
            if (!CanCreateWorkOrder())
                throw new InvalidOperationException();

            NavigateToView(RegionNames.PopupRegion, "WorkOrderView", null, null);
        }

        #endregion

        #region Missing items and extra processes

        private bool CanMissingInventory()
        {
            return SelectedResults != null
                && SelectedResults.Count() == 1
                && SelectedResults.First().IsActive
                && AuthorizationService.HasPermission(PermissionEnum.MissingPackItems);
        }

        /// <summary>
        /// Opens the missing-item actions of the selected item and lot.
        /// </summary>
        private void MissingInventory()
        {
            if (!CanMissingInventory())
                throw new InvalidOperationException();

            var query = new UriQuery
            {
                { "id", SelectedResults.First().Id.ToString() },
                { "LotNumber", SelectedResults.First().Lot.ToString() }
            };
            NavigateToView(RegionNames.PopupRegion, "MissingPackDetailView", query);
        }

        private bool CanPackExtraProcess()
        {
            return SelectedResults != null
                && SelectedResults.Count() == 1
                && SelectedResults.First().IsActive
                && SelectedResults.First().IsTrackable
                && AuthorizationService.HasPermission(PermissionEnum.PackExtraProcess);
        }

        private void PackExtraProcess()
        {
            if (!CanPackExtraProcess())
                throw new InvalidOperationException();

            var query = new UriQuery { { "id", SelectedResults.First().Id.ToString() } };
            NavigateToView(RegionNames.PopupRegion, "PackExtraProcessView", query);
        }

        #endregion

        #region Lock

        private bool CanLockSets()
        {
            if (SelectedResults != null && SelectedResults.Count() > 0)
            {
                if (SelectedResults.Any(p => p.IsLocked == false && p.IsTrackable == true && p.IsActive == true))
                {
                    return AuthorizationService.HasPermission(PermissionEnum.LockPack);
                }
            }

            return false;
        }

        /// <summary>
        /// Locks the active, trackable, unlocked items of the selection; when the selection also
        /// holds others the user is told how many and asked to go on with the valid ones.
        /// </summary>
        private void LockSets()
        {
            if (!CanLockSets()) return;

            if (CheckGridLimits(CheckGridLimitsEnum.LockSets))
            {
                int total = SelectedResults.Count();
                int archivedCount = SelectedResults.Count(s => s.IsActive == false);
                int lockedCount = SelectedResults.Count(s => s.IsLocked == true);
                int nonTrackableCount = SelectedResults.Count(s => s.IsTrackable == false);

                if (archivedCount == 0 && lockedCount == 0 && nonTrackableCount == 0)
                {
                    ProcessLockSets(true);
                    return;
                }

                var message = new System.Text.StringBuilder();
                message.AppendFormat("The selected {0} items includes invalid items that are:{1}{1}", total, Environment.NewLine);
                if (archivedCount > 0) message.AppendFormat("- {0} archived{1}", archivedCount, Environment.NewLine);
                if (lockedCount > 0) message.AppendFormat("- {0} locked{1}", lockedCount, Environment.NewLine);
                if (nonTrackableCount > 0) message.AppendFormat("- {0} non trackable{1}", nonTrackableCount, Environment.NewLine);
                message.AppendFormat("{0}Only valid items will be locked.{0}Do you want to continue?", Environment.NewLine);
                RaiseConfirmInteractionRequest("Lock", message.ToString(), ProcessLockSets);
            }
        }

        private void ProcessLockSets(bool confirmed)
        {
            if (!confirmed)
            {
                return;
            }

            var queryParams = new UriQuery { { "IsEditing", "true" } };
            NavigateToView("PopupRegion", "LockUnlockPackCommentView", queryParams, CreateLockUnlockPackList(PackLockUnlockOptionEnum.Lock));
        }

        /// <summary>
        /// The selected items the lock screen works on: for Lock the active, trackable, unlocked
        /// ones; for UnlockPack the active, trackable, locked ones that are not away for repair;
        /// for Normal (viewing) the active, trackable, locked ones.
        /// </summary>
        private IList<PackLockUnlockDTO> CreateLockUnlockPackList(PackLockUnlockOptionEnum option)
        {
            var repairStatusList = new List<TrackedEntityStatusEnum>
            {
                TrackedEntityStatusEnum.Engineering,
                TrackedEntityStatusEnum.RepairedAtPlus,
                TrackedEntityStatusEnum.RepairedInternally,
                TrackedEntityStatusEnum.RepairedByExternalProvider
            };

            IEnumerable<InventoryGridDTO> packs = SelectedResults.Where(p => p.IsActive && p.IsTrackable);
            switch (option)
            {
                case PackLockUnlockOptionEnum.Lock:
                    packs = packs.Where(p => !p.IsLocked);
                    break;
                case PackLockUnlockOptionEnum.UnlockPack:
                case PackLockUnlockOptionEnum.Unlock:
                    packs = packs.Where(p => p.IsLocked && !repairStatusList.Contains(p.Status));
                    break;
                default:
                    packs = packs.Where(p => p.IsLocked);
                    break;
            }

            return packs.Select(p => new PackLockUnlockDTO
            {
                Id = p.Id,
                IsLocked = p.IsLocked,
                LockReasonId = p.LockReasonId,
                Comment = p.LockComment,
                Description = p.Description,
                UniqueCode = p.UniqueCode,
                UserCode = p.UserCode,
                GIAI = p.GIAI,
                Lot = p.Lot,
                DefaultTransferPoint = p.DefaultTransferPoint,
                LastOperator = p.LastOperator,
                LastScanned = p.LastScanned,
                LockedBy = p.LockedBy,
                LockCreationDateTime = p.LockCreationDateTime
            }).ToList();
        }

        #endregion
    
        #region Search, duplicate and archive helpers

        /// <summary>
        /// Searches again; when selectMatch is true the first result matching match becomes the
        /// selection (after an add, the new pack).
        /// </summary>
        private void Search(bool selectMatch, Func<InventoryGridDTO, bool> match)
        {
            DispatchSearchRequest(response =>
            {
                Results = new ObservableCollection<InventoryGridDTO>(response == null || response.Entities == null ? new List<InventoryGridDTO>() : response.Entities);
                TotalNumberOfRecords = response == null ? 0 : response.TotalNumberOfRecords;
                TotalNumberOfPages = response == null ? 0 : response.TotalNumberOfPages;
                AfterResultsSet();

                if (selectMatch)
                {
                    InventoryGridDTO found = Results.FirstOrDefault(match);
                    if (found != null)
                    {
                        SelectedResult = found;
                        SetSelectedResults(new List<InventoryGridDTO> { found });
                    }
                }
            });
        }

        /// <summary>
        /// Opens the duplicate screen for the selected pack; lastSuffixUsed is the highest
        /// description suffix already taken, so the copies are numbered after it.
        /// </summary>
        private void Duplicate(int lastSuffixUsed)
        {
            var query = new UriQuery
            {
                { "id", SelectedResult.Id.ToString() },
                { "AdditionalInfo", lastSuffixUsed.ToString() }
            };
            NavigateToView(RegionNames.PopupRegion, "DuplicateInventoryView", query, null);
        }

        /// <summary>
        /// Archived packs share the selected pack's description: the user is shown them and asked
        /// whether to duplicate anyway, numbering the copies after the highest suffix they use.
        /// </summary>
        private void ShowArchiveExistConfirmation(IList<PackHeaderDTO> archivedPacks)
        {
            int lastSuffixUsed = 0;
            var message = new System.Text.StringBuilder();
            message.AppendFormat("The following archived items have the same description:{0}{0}", Environment.NewLine);

            foreach (PackHeaderDTO pack in archivedPacks)
            {
                message.AppendFormat("{0}{1}", pack.Description, Environment.NewLine);

                int suffix;
                string[] parts = (pack.Description ?? string.Empty).Split('-');
                if (parts.Length > 1 && int.TryParse(parts[parts.Length - 1], out suffix) && suffix > lastSuffixUsed)
                {
                    lastSuffixUsed = suffix;
                }
            }

            message.AppendFormat("{0}Do you want to continue with the duplicate?", Environment.NewLine);
            RaiseConfirmInteractionRequest("Archived Items Exist", message.ToString(), confirmed =>
            {
                if (confirmed)
                {
                    Duplicate(lastSuffixUsed);
                }
            });
        }

        #endregion
    }
}
