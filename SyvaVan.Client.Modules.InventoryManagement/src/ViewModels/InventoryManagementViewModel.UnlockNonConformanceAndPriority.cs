/*
 * Handles actions on the inventory grid selection: unlocking locked packs, viewing lock details,
 * adding or viewing non-conformances, and setting pack priorities. Each action has a Can…
 * predicate that reads flags on SelectedResults and checks a permission through
 * AuthorizationService, and most execute methods recheck that predicate before doing anything.
 * Bulk actions first pass CheckGridLimits, then count invalid items by category into a
 * StringBuilder message. A fully valid selection proceeds at once; otherwise the user sees a
 * notification, or a confirmation whose bool answer is passed to a Process… callback. Successful
 * paths end in NavigateToView into "PopupRegion", with UriQuery parameters carrying the selection
 * or a list from CreateLockUnlockPackList.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Text;

    using log4net;

    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.Commands;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Client.Infrastructure.Services;

    #endregion

    /// <summary>
    /// The inventory management view model.
    /// </summary>
    public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
    {
        /// <summary>
        /// Enables unlocking when at least one selected item is locked, trackable and active all at
        /// once, and the user holds PackCreate. Repair statuses are not checked here, so the
        /// command can be enabled while UnlockSets finds nothing to unlock and only shows a
        /// notification.
        /// </summary>
        private bool CanUnlockSets()
        {
            if (this.SelectedResults != null && this.SelectedResults.Count() > 0)
            {
                if (this.SelectedResults.Any(p => p.IsLocked == true && p.IsTrackable == true && p.IsActive == true))
                {
                    return this.AuthorizationService.HasPermission(PermissionEnum.PackCreate);
                }
            }

            return false;
        }

        private void UnlockSets()
        {
            // Returns silently rather than throwing, unlike the non-conformance actions further
            // down.
            if(!this.CanUnlockSets()) return;

            if(this.CheckGridLimits(CheckGridLimitsEnum.LockOrUnlock))
            {
                bool isValid = true;

                StringBuilder sbErrorMsg = new StringBuilder();
                // Items whose Status is in this list are excluded from unlocking and reported as
                // "in repair/service".
                List<TrackedEntityStatusEnum> repairStatusList = new List<TrackedEntityStatusEnum>();
                repairStatusList.Add(TrackedEntityStatusEnum.Engineering);
                repairStatusList.Add(TrackedEntityStatusEnum.RepairedAtPlus);
                repairStatusList.Add(TrackedEntityStatusEnum.RepairedInternally);
                repairStatusList.Add(TrackedEntityStatusEnum.RepairedByExternalProvider);
                
                // The candidates are the items that pass the same three flags as CanUnlockSets and
                // are not in a repair status. Only their count is used below; the popup list
                // itself comes from CreateLockUnlockPackList.
                var toBeUnlocked =
                        this.SelectedResults.Where(p => p.IsLocked == true && p.IsTrackable == true && p.IsActive == true && !repairStatusList.Contains(p.Status))
                                            .ToList();
                int validCount = toBeUnlocked.Count();

                // When no candidate remains, the message gets a header with no following newline,
                // and the flow ends in a plain notification further down.
                if (validCount == 0)
                {
                    sbErrorMsg.AppendFormat("The selected {0} items cannot be unlocked", this.SelectedResults.Count(), Environment.NewLine);
                    isValid = false;
                }
                else
                {
                    sbErrorMsg.AppendFormat("The selected {0} items includes invalid items that are:{1}{1}", this.SelectedResults.Count(), Environment.NewLine);
                }

                // The category counts are computed independently, so one item can appear in
                // several lines. For example, an archived item that is also unlocked is counted
                // under both "archived" and "unlocked".
                int archivedCount = this.SelectedResults.Count(s => s.IsActive == false);
                int unlockedCount = this.SelectedResults.Count(s => s.IsLocked == false);
                int nvalneNixableCount = this.SelectedResults.Count(s => s.IsTrackable == false);
                int repairCount = this.SelectedResults.Count(p => repairStatusList.Contains(p.Status));

                if (archivedCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} archived{1}", archivedCount, Environment.NewLine);
                    isValid = false;
                }

                if (unlockedCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} unlocked{1}", unlockedCount, Environment.NewLine);
                    isValid = false;
                }

                if (nvalneNixableCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} non trackable{1}", nvalneNixableCount, Environment.NewLine);
                    isValid = false;
                }

                if (repairCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} in repair/service{1}", repairCount, Environment.NewLine);
                    isValid = false;
                }

                // Any non-zero category makes the selection invalid. For example, 5 selected items
                // with 3 valid, 1 unlocked and 1 in repair give validCount 3 and two category
                // lines, so the user is asked to confirm. Only a selection in which every item
                // qualifies skips the dialog.
                if (isValid)
                {
                    this.ProcessUnlockSets(true);
                }
                else
                {
                    if (validCount == 0)
                    {
                        this.RaiseNotificationRequest("Unlock", sbErrorMsg.ToString());
                    }
                    else
                    {
                        sbErrorMsg.AppendFormat("{0}Only valid items will be unlocked.{0}Do you want to continue?", Environment.NewLine);
                        // The method group is the callback, and the user's answer arrives as its
                        // confirmed argument.
                        this.RaiseConfirmInteractionRequest("Unlock", sbErrorMsg.ToString(), this.ProcessUnlockSets);
                    }
                }
            }
        }

        /// <summary>
        /// Serves both as the direct continuation (confirmed = true) and as the confirmation
        /// callback. A false answer ends the flow without navigating.
        /// </summary>
        private void ProcessUnlockSets(bool confirmed)
        {
            if (!confirmed)
            {
                return;
            }

            // IsEditing "true" opens the shared lock/unlock comment view for editing.
            // ViewLockSets(bool) opens the same view with "false".
            var queryParams = new UriQuery { { "IsEditing", "true" } };
            this.NavigateToView("PopupRegion", "LockUnlockPackCommentView", queryParams, this.CreateLockUnlockPackList(PackLockUnlockOptionEnum.UnlockPack));
        }

        /// <summary>
        /// The two Any checks are independent, so one item may supply the active flag and another
        /// the locked flag.
        /// </summary>
        private bool CanViewLockSets()
        {
            if (this.SelectedResults != null && this.SelectedResults.Count() > 0)
            {
                if (this.SelectedResults.Any(p => p.IsActive == true))
                {
                    return this.SelectedResults.Any(p => p.IsLocked == true);
                }
            }

            return false;
        }

        private void ViewLockSets()
        {
            if(!this.CanViewLockSets()) return;

            if(this.CheckGridLimits(CheckGridLimitsEnum.ViewLock))
            {
                bool isValid = true;
                StringBuilder sbErrorMsg = new StringBuilder();
                // The header and the closing question are always written. The message is shown
                // only if some category below is non-zero.
                sbErrorMsg.AppendFormat("The selected {0} items includes items that are:{1}{1}", this.SelectedResults.Count(), Environment.NewLine);


                int archivedCount = this.SelectedResults.Count(s => s.IsActive == false);
                int unlockedCount = this.SelectedResults.Count(s => s.IsLocked == false);
                int nvalneNixableCount = this.SelectedResults.Count(s => s.IsTrackable == false);

                if (archivedCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} archived{1}", archivedCount, Environment.NewLine);
                    isValid = false;
                }

                if (unlockedCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} unlocked{1}", unlockedCount, Environment.NewLine);
                    isValid = false;
                }

                if (nvalneNixableCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} non trackable{1}", nvalneNixableCount, Environment.NewLine);
                    isValid = false;
                }

                sbErrorMsg.AppendFormat("{0}Only valid items can be viewed.{0}Do you want to continue?", Environment.NewLine);

                if (!isValid)
                {
                    // This method group resolves to the ViewLockSets(bool) overload, which matches
                    // the callback's bool argument. The parameterless overload would not.
                    this.RaiseConfirmInteractionRequest("View Lock", sbErrorMsg.ToString(), this.ViewLockSets);
                }
                else
                {
                    // No item is archived, unlocked or non-trackable, so the view opens without
                    // asking.
                    this.ViewLockSets(true);
                }
            }
        }

        private void ViewLockSets(bool confirmed)
        {
            if (!confirmed)
            {
                return;
            }

            var queryParams = new UriQuery { { "IsEditing", "false" } };
            // PackLockUnlockOptionEnum.Normal together with IsEditing "false" gives a read-only
            // view of the same list builder that unlock uses with UnlockPack.
            this.NavigateToView("PopupRegion", "LockUnlockPackCommentView", queryParams, this.CreateLockUnlockPackList(PackLockUnlockOptionEnum.Normal));
        }

        private bool CanAddNonConformance()
        {
            // Requires exactly one selected item that is active, not Unavailable for loan and not
            // a template, plus the NonConformance permission. First() is reached only after the
            // count check has passed.
            return this.SelectedResults != null && this.SelectedResults.Count() == 1 && this.SelectedResults.First().IsActive && this.SelectedResults.First().LoanStatus != PackLoanStatusEnum.Unavailable && !this.SelectedResults.First().IsTemplate &&
                this.AuthorizationService.HasPermission(PermissionEnum.NonConformance);
        }

        private void AddNonConformance()
        {
            if(!this.CanAddNonConformance())
            {
                // Throws rather than returning, so a caller must check CanAddNonConformance before
                // invoking this.
                throw new InvalidOperationException();
            }
            // The single pack is passed to the add view by its UniqueCode.
            UriQuery query = new UriQuery { { "UniqueCode", this.SelectedResult.UniqueCode } };
            this.NavigateToView("PopupRegion", "NonConformanceAddView", query);
        }

        private bool CanAddMultiSelectedNonConformance()
        {
            // The multi-select variant needs more than one item; a single item goes through
            // CanAddNonConformance instead. Active and loan status need only hold for some item,
            // but any template in the selection disables the command.
            if (this.SelectedResults != null && this.SelectedResults.Count()>1)
            {
                if (this.SelectedResults.Any(p => p.IsActive == true))
                {
                    if (this.SelectedResults.Any(p => p.LoanStatus != PackLoanStatusEnum.Unavailable))
                    {
                        if (!this.SelectedResults.Any(p => p.IsTemplate == true))
                        {
                            return this.AuthorizationService.HasPermission(PermissionEnum.NonConformance);
                        }
                    }
                }
            }

            return false;
        }

        private void AddMultiSelectedNonConformance()
        {
            if (!this.CanAddMultiSelectedNonConformance())
            {
                throw new InvalidOperationException();
            }

            UriQuery query = new UriQuery { { "IsMultiAdd", true.ToString() } };
            // Only items that pass all three rules individually are sent. Each one adds another
            // "UniqueCode" entry, so the view receives a repeated key, one per pack.
            foreach (InventoryGridDTO dto in this.SelectedResults.Where(p => p.IsActive == true && p.IsTemplate == false && p.LoanStatus != PackLoanStatusEnum.Unavailable))
            {
                query.Add("UniqueCode", dto.UniqueCode);
            }
            
            this.NavigateToView("PopupRegion", "NonConformanceMultiAddView", query);
        }

        /// <summary>
        /// Needs no selection, only the NonConformance permission. The multi-add view then opens
        /// with no UniqueCode parameters.
        /// </summary>
        private bool CanAddMultiNonConformance()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.NonConformance);
        }

        private void AddMultiNonConformance()
        {
            if (!this.CanAddMultiNonConformance())
            {
                throw new InvalidOperationException();
            }

            var queryParams = new UriQuery { { "IsMultiAdd", true.ToString() } };
            this.NavigateToView("PopupRegion", "NonConformanceMultiAddView", queryParams);
        }

        private bool CanAddAdhocNonConformance()
        {
            return this.AuthorizationService.HasPermission(PermissionEnum.AdhocNonConformance);
        }

        private void AddAdhocNonConformance()
        {
            if (!this.CanAddAdhocNonConformance())
            {
                throw new InvalidOperationException();
            }

            // The Adhoc flag opens the same add view used for a single pack, but with no
            // UniqueCode, under the separate AdhocNonConformance permission.
            var queryParams = new UriQuery { { "Adhoc", "true" } };
            this.NavigateToView("PopupRegion", "NonConformanceAddView", queryParams);
        }

        private bool CanViewNonConformance()
        {
            // Needs exactly one active item with ActiveNonConformance set, plus ViewNonConformance
            // permission. The flags are read from SelectedResult while the count comes from
            // SelectedResults.
            return this.SelectedResults != null && this.SelectedResults.Count() == 1 && this.SelectedResult.ActiveNonConformance && this.SelectedResult.IsActive &&
                   this.AuthorizationService.HasPermission(PermissionEnum.ViewNonConformance);
        }

        /// <summary>
        /// Has no guard of its own and relies on its caller having checked CanViewNonConformance.
        /// </summary>
        private void ViewNonConformance()
        {
            UriQuery query = new UriQuery { { "UniqueCode", this.SelectedResults.First().UniqueCode } };
            this.NavigateToView("PopupRegion", "NonConformanceActiveView", query);
        }
        /// <summary>
        /// Provides that guard: when the predicate is false the icon check does nothing.
        /// </summary>
        private void NonConformanceIconChecked()
        {

            if (this.CanViewNonConformance())
            {
                this.ViewNonConformance();
            }
        }

        /// <summary>
        /// Each condition is an independent Any, so different items can satisfy different checks.
        /// For example, an archived trackable item plus an active non-trackable one passes all the
        /// checks. The final list in CreatePackPriority keeps only items that meet every condition.
        /// </summary>
        private bool CanSetPermanentPriority()
        {
            if (this.SelectedResults != null && this.SelectedResults.Count() > 0)
            {
                if (this.SelectedResults.Any(p => p.IsActive == true))
                {
                    if (this.SelectedResults.Any(p => p.IsTrackable == true))
                    {
                        if (this.SelectedResults.Any(p => p.IsTemplate != true))
                        {
                            if (this.SelectedResults.Any(p => p.IsLocked != true))
                            {
                                if (this.SelectedResults.Any(p => p.CurrentPackPriority != PackPriorityEnum.Quarantined))
                                {
                                    return this.AuthorizationService.HasPermission(PermissionEnum.PackPriorityWrite);
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        private void SetPermanentPriority()
        {
            if(!this.CanSetPermanentPriority()) return;

            if(this.CheckGridLimits(CheckGridLimitsEnum.Priorities))
            {
                bool isValid = true;
                // Items already Quarantined are reported under the "existing permanent priority"
                // line.
                int existingPriorityCount = this.SelectedResults.Count(p => p.CurrentPackPriority == PackPriorityEnum.Quarantined);
                int archivedCount = this.SelectedResults.Count(s => s.IsActive == false);
                int lockedCount = this.SelectedResults.Count(s => s.IsLocked == true);
                int nvalneNixableCount = this.SelectedResults.Count(s => s.IsTrackable == false);
                int isTemplateCount = this.SelectedResults.Count(s => s.IsTemplate == true);

                StringBuilder sbErrorMsg = new StringBuilder();
                sbErrorMsg.AppendFormat("The selected {0} items includes invalid items that are:{1}{1}", this.SelectedResults.Count(), Environment.NewLine);

                if (existingPriorityCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} existing permanent priority{1}", existingPriorityCount, Environment.NewLine);
                    isValid = false;
                }
                if (archivedCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} archived (priority cannot be set){1}", archivedCount, Environment.NewLine);
                    isValid = false;
                }

                if (lockedCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} locked (priority cannot change){1}", lockedCount, Environment.NewLine);
                    isValid = false;
                }

                if (nvalneNixableCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} non trackable (priority cannot be set){1}", nvalneNixableCount, Environment.NewLine);
                    isValid = false;
                }

                if (isTemplateCount > 0)
                {
                    sbErrorMsg.AppendFormat("- {0} item templates (priority cannot be set){1}", isTemplateCount, Environment.NewLine);
                    isValid = false;
                }


                // The closing question is appended whether or not any category matched. It is used
                // only in the confirmation path.
                sbErrorMsg.AppendFormat("{0}Only valid items will have a permanent priority set.{0}Do you want to continue?", Environment.NewLine);
                if (isValid)
                {
                    // With no invalid categories the priority view opens directly, with no dialog.
                    this.ProcessSetPermanentPriority(true);
                }
                else
                {
                    this.RaiseConfirmInteractionRequest("Permanent Priority", sbErrorMsg.ToString(), this.ProcessSetPermanentPriority);
                }
            }
        }

        private void ProcessSetPermanentPriority(bool confirmed)
        {
            if (!confirmed)
            {
                return;
            }
            // A permanent priority is carried as PackPriorityEnum.Quarantined throughout this
            // class.
            this.CreatePackPriority(PackPriorityEnum.Quarantined);
        }

        /// <summary>
        /// Builds the id list by filtering the selection again with every rule applied per item.
        /// For Active, packs that are already Active are excluded too. For any other priority value
        /// the list stays empty.
        /// </summary>
        private void CreatePackPriority(PackPriorityEnum priority)
        {
            IList<Guid> activePackIdList = new List<Guid>();
            if (priority == PackPriorityEnum.Active)
            {
                activePackIdList = this.SelectedResults.Where(p => p.IsActive == true && p.CurrentPackPriority != PackPriorityEnum.Quarantined&&p.CurrentPackPriority!=PackPriorityEnum.Active && p.IsLocked != true && p.IsTrackable != false && p.IsTemplate != true).Select(p => p.Id).ToList();
            }
            else if(priority==PackPriorityEnum.Quarantined)
            {
                activePackIdList = this.SelectedResults.Where(p => p.IsActive == true && p.CurrentPackPriority != PackPriorityEnum.Quarantined && p.IsLocked != true && p.IsTrackable != false && p.IsTemplate != true).Select(p => p.Id).ToList();
            }
            

            UriQuery query = new UriQuery { { "PriorityType", priority.ToString() } };
            // Exactly one id gives DataInContext "false" and a single id parameter. Zero or
            // several ids give DataInContext "true" and one "id" entry per pack. For example,
            // three valid packs yield three "id" entries, and an empty list yields none.
            if (activePackIdList.Count() == 1)
            {
                query.Add("DataInContext", false.ToString());
                query.Add("id", activePackIdList.First().ToString());
            }
            else
            {
                query.Add("DataInContext", true.ToString());
                foreach (var itemId in activePackIdList)
                {
                    query.Add("id", itemId.ToString());
                }
            }
            this.NavigateToView("PopupRegion", "PackPriorityAddView", query);
        }

        /// <summary>
        /// Mirrors CanSetPermanentPriority, except that the last check needs some item that is
        /// neither Active nor Quarantined. A selection made up only of packs that already have
        /// either priority therefore disables it.
        /// </summary>
        private bool CanSetTemporaryPriority()
        {
            if (this.SelectedResults != null && this.SelectedResults.Count() > 0)
            {
                if (this.SelectedResults.Any(x => x.IsActive == true))
                {
                    if (this.SelectedResults.Any(p => p.IsTrackable == true))
                    {
                        if (this.SelectedResults.Any(p => p.IsTemplate != true))
                        {
                            if (this.SelectedResults.Any(p => p.IsLocked != true))
                            {
                                if (this.SelectedResults.Any(p => p.CurrentPackPriority != PackPriorityEnum.Active && p.CurrentPackPriority != PackPriorityEnum.Quarantined))
                                {
                                    return this.AuthorizationService.HasPermission(PermissionEnum.PackPriorityWrite);
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
