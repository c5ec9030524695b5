/*
 * Runs the inventory grid's commands for the current selection: temporary and cleared pack
 * priority, decontamination certificates, CSV import and quick stock add/remove. Each action pairs
 * a Can method, which gates it on the selected rows and, in the shown ones, an
 * AuthorizationService permission, with an action method that checks that gate again before doing
 * anything. Actions that may touch unsuitable rows count those rows, build a summary and go
 * through RaiseConfirmInteractionRequest, whose bool callback runs the work only on agreement. The
 * work either dispatches a save through DataService and re-runs Search, or opens a view in
 * PopupRegion with the chosen pack ids.
 */
namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
	using System;
	using System.ComponentModel.Composition;
	using System.Linq;
	using System.Text;
	using SyvaVan.Client.Infrastructure;
	using SyvaVan.Client.Infrastructure.Services;
	using SyvaVan.Client.Infrastructure.ViewModels;
	using SyvaVan.Common;
	using SyvaVan.Common.Enums;
	using SyvaVan.Common.Requests.Inventory;
	using SyvaVan.Common.Responses.Inventory;
	using SyvaVan.Common.TransferObjects.Inventory;
	using Microsoft.Practices.Prism.Regions;
	using Microsoft.Practices.Prism;
	using System.Collections.Generic;

	public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
	{
		#region Temporary Priority Methods

		/// <summary>
		/// Works only when CanSetTemporaryPriority passes and CheckGridLimits returns true for the
		/// temporary-priority limit; otherwise it returns silently.
		/// </summary>
		private void SetTemporaryPriority()
		{
			if (!CanSetTemporaryPriority()) return;
			if (CheckGridLimits(CheckGridLimitsEnum.TemporaryPriorityLimit))
			{
				// Stays true only if no selected row falls into any problem category below, in
				// which case the priority is set without asking.
				bool confirmed = true;
				// Rows that already hold a Permanent or Temporary priority count as unsuitable; a
				// row can be counted in several categories at once, so the listed counts may add
				// up to more than the selection size.
				var priorityCount = SelectedResults.Count(p => p.CurrentPackPriority == PackPriorityEnum.Permanent ||
															p.CurrentPackPriority == PackPriorityEnum.Temporary);
				var invalidCount = SelectedResults.Count(s => !s.IsActive);
				var lockedCount = SelectedResults.Count(s => s.IsLocked);
				var nonTrackableCount = SelectedResults.Count(s => !s.IsTrackable);
				var templateCount = SelectedResults.Count(s => s.IsTemplate);
				var confirmationMessage = new StringBuilder();
				// Builds a message listing only the non-zero categories; e.g. 5 selected with 2
				// permanent-priority rows and 1 locked row gives lines "- 2 existing priority" and
				// "- 1 locked", and confirmed becomes false.
				confirmationMessage.AppendFormat("The selected {0} items includes invalid items that are:{1}{1}", SelectedResults.Count(), Environment.NewLine);
				if (priorityCount > 0)
				{
					confirmationMessage.AppendFormat("- {0} existing priority{1}", priorityCount, Environment.NewLine);
					confirmed = false;
				}
				if (invalidCount > 0)
				{
					confirmationMessage.AppendFormat("- {0} archived (priority cannot be set){1}", invalidCount, Environment.NewLine);
					confirmed = false;
				}
				if (lockedCount > 0)
				{
					confirmationMessage.AppendFormat("- {0} locked (priority cannot change){1}", lockedCount, Environment.NewLine);
					confirmed = false;
				}
				if (nonTrackableCount > 0)
				{
					confirmationMessage.AppendFormat("- {0} non trackable (priority cannot be set){1}", nonTrackableCount, Environment.NewLine);
					confirmed = false;
				}
				if (templateCount > 0)
				{
					confirmationMessage.AppendFormat("- {0} item template (priority cannot be set){1}", templateCount, Environment.NewLine);
					confirmed = false;
				}
				confirmationMessage.AppendFormat("{0}Only valid items will have a temporary priority set.{0}Do you want to continue?", Environment.NewLine);
				if (confirmed)
				{
					ProcessSetTemporaryPriority(true);
				}
				else
				{
					// ProcessSetTemporaryPriority is passed as the callback, so the user's answer
					// arrives as its bool argument.
					base.RaiseConfirmInteractionRequest("Temporary Priority", confirmationMessage.ToString(), ProcessSetTemporaryPriority);
				}
			}
		}

		/// <summary>
		/// Shared by the direct path, which passes true, and the confirmation callback; a false
		/// answer does nothing.
		/// </summary>
		private void ProcessSetTemporaryPriority(bool confirmed)
		{
			if (!confirmed) return;
			CreatePackPriority(PackPriorityEnum.Temporary);
		}
		#endregion Temporary Priority Methods

		#region Clear Priority Methods

		/// <summary>
		/// Each Any scans the whole selection separately, so the conditions may be met by different
		/// rows: one active row, one row with a priority and one unlocked row are enough to enable
		/// clearing.
		/// </summary>
		private bool CanClearPriority()
		{
			if (SelectedResults != null && SelectedResults.Count() > 0)
			{
				if (SelectedResults.Any(p => p.IsActive))
				{
					if (SelectedResults.Any(p => p.CurrentPackPriority != PackPriorityEnum.None))
					{
						if (SelectedResults.Any(p => !p.IsLocked))
						{
							return AuthorizationService.HasPermission(PermissionEnum.PackPriorityClear);
						}
					}
				}
			}
			// Also reached when the selection is null or empty.
			return false;
		}

		/// <summary>
		/// Unlike setting a temporary priority, clearing always asks for confirmation, even when
		/// every selected row is valid.
		/// </summary>
		private void ClearPriority()
		{
			if (!CanClearPriority()) return;

			bool confirmed = true;
			int noPriorityCount = SelectedResults.Count(p => p.CurrentPackPriority == PackPriorityEnum.None);
			int invalidCount = SelectedResults.Count(s => !s.IsActive);
			int lockedCount = SelectedResults.Count(s => s.IsLocked);

			StringBuilder confirmationMessage = new StringBuilder();
			confirmationMessage.AppendFormat("The selected {0} items includes invalid items that are:{1}{1}", SelectedResults.Count(), Environment.NewLine);
			if (noPriorityCount > 0)
			{
				confirmationMessage.AppendFormat("- {0} no current priority{1}", noPriorityCount, Environment.NewLine);
				confirmed = false;
			}
			if (invalidCount > 0)
			{
				confirmationMessage.AppendFormat("- {0} archived (can't update archived item){1}", invalidCount, Environment.NewLine);
				confirmed = false;
			}
			if (lockedCount > 0)
			{
				confirmationMessage.AppendFormat("- {0} locked (priority cannot change){1}", lockedCount, Environment.NewLine);
				confirmed = false;
			}
			// With no unsuitable rows the detailed message is replaced by a plain confirmation
			// question; otherwise the explanation is appended to the list of categories.
			if (confirmed)
			{
				confirmationMessage = new StringBuilder("Please confirm you want to remove the priority from the selected item(s)?");
			}
			else
			{
				confirmationMessage.AppendFormat("{0}Only valid items can have their priority removed.{0}Do you want to continue and remove the priority from the valid items?", Environment.NewLine);
			}
			RaiseConfirmInteractionRequest("Clear Priority", confirmationMessage.ToString(),
						(c) => { if (c) RemovePriorityConfirmed(); });
		}

		/// <summary>
		/// Sends PriorityType None for the rows that are active, have a priority and are unlocked;
		/// e.g. of 4 selected rows with one archived and one without priority, only the other 2 ids
		/// are sent.
		/// </summary>
		private void RemovePriorityConfirmed()
		{
			var packPriorityFullDTO = new PackPriorityFullDTO();
			packPriorityFullDTO.PriorityType = PackPriorityEnum.None;
			packPriorityFullDTO.PackIds = new List<Guid>();
			packPriorityFullDTO.PackIds = SelectedResults.Where(p => p.IsActive && p.CurrentPackPriority != PackPriorityEnum.None && !p.IsLocked)
													.Select(p => p.Id)
													.ToList();
			var request = new SavePackPriorityRequest { Entity = packPriorityFullDTO };
			DataService.DispatchRequest<SavePackPriorityRequest, PackPriorityResponse>(request,
				(PackPriorityResponse response) =>
				{
					// Re-runs the search when the response arrives so the grid shows the cleared
					// priorities.
					Search();
				}
			);
		}

		#endregion Clear Priority Methods

		#region Decontamination Methods

		/// <summary>
		/// Requires exactly one selected row that is active, is not a template and the
		/// decontamination permission.
		/// </summary>
		private bool CanCreateDecontaminationCertificateFromPack()
		{
			return (SelectedResults != null) && (SelectedResults.Count() == 1) && !SelectedResult.IsTemplate && SelectedResult.IsActive &&
				AuthorizationService.HasPermission(PermissionEnum.CreateCertificatesDecontamination);
		}

		private void CreateDecontaminationCertificateFromPack()
		{
			if (!CanCreateDecontaminationCertificateFromPack()) return;

			// The single selected pack's id goes to the popup as the "id" query entry.
			UriQuery uriQuery = new UriQuery
			{
				{ "id", SelectedResults.First().Id.ToString() }
			};
			NavigateToView("PopupRegion", "PackDecontaminationView", uriQuery, null);
		}

		/// <summary>
		/// Ad hoc certificates depend only on the permission and ignore the selection.
		/// </summary>
		private bool CanCreateDecontaminationCertificateAdhoc()
		{
			return AuthorizationService.HasPermission(PermissionEnum.CreateCertificatesDecontamination);
		}

		private void CreateDecontaminationCertificateAdhoc()
		{
			if (!CanCreateDecontaminationCertificateAdhoc()) return;

			NavigateToView("PopupRegion", "AdHocDecontaminationView", null);
		}

		/// <summary>
		/// Blocked if any selected row is a template, even when other rows are valid; at least one
		/// row must be active.
		/// </summary>
		private bool CanCreateDecontaminationCertificateMultiPack()
		{
			if (SelectedResults != null)
			{
				if (SelectedResults.Any(x => x.IsActive))
				{
					if (!SelectedResults.Any(x => x.IsTemplate))
					{
						if (AuthorizationService.HasPermission(PermissionEnum.CreateCertificatesDecontamination))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		private void CreateDecontaminationCertificateMultiPack()
		{
			if (!CanCreateDecontaminationCertificateMultiPack()) return;
			// The popup opens only when CheckGridLimits returns true for the multi-pack
			// decontamination limit.
			if (CheckGridLimits(CheckGridLimitsEnum.CreateDecontaminationMultiPackLimit))
			{
				// Archived rows are dropped here; since the guard excludes template selections,
				// this list holds the active rows' ids.
				IList<Guid> ids = SelectedResults.Where(x => !x.IsTemplate && x.IsActive).Select(x => x.Id).ToList();
				UriQuery uriQuery = new UriQuery();
				// Passes "True" in the query and hands the id list to the view as the navigation
				// parameter.
				uriQuery.Add("DataInContext", true.ToString());
				NavigateToView("PopupRegion", "PackDecontaminationMultiAddView", uriQuery, ids);
			}
		}
		#endregion Decontamination Methods

		#region Import From CSV Methods

		private bool CanImportCSVPack()
		{
			return AuthorizationService.HasPermission(PermissionEnum.PackImportCSVPermission);
		}

		/// <summary>
		/// Throws InvalidOperationException instead of returning silently when the import
		/// permission is missing.
		/// </summary>
		private void ImportCSVPack()
		{
			if (!CanImportCSVPack())
				throw new InvalidOperationException();
			NavigateToView("PopupRegion", "ImportCSVPackView", null);
		}

		#endregion Import From CSV Methods

		#region Add/Remove Quick Stock Methods

		/// <summary>
		/// processType is placed into the closing sentence, e.g. "removed from" gives "Stock will
		/// only be removed from valid items."; only non-zero categories are listed.
		/// </summary>
		private string BuildQuickStockConfirmationMessage(string processType)
		{
			var loanedCount = SelectedResults.Count(s => s.LoanStatus != PackLoanStatusEnum.None);
			var limitedUseCount = SelectedResults.Count(s => s.PackTypeName == LookupNameEnum.PackTypeLimitedUse);
			var invalidCount = SelectedResults.Count(s => !s.IsActive);
			var confirmationMessage = new StringBuilder();

			confirmationMessage.AppendFormat("The selected {0} items includes invalid items that are:{1}", SelectedResults.Count(), Environment.NewLine);
			if (invalidCount > 0)
			{
				confirmationMessage.AppendFormat("- {0} archived{1}", invalidCount, Environment.NewLine);
			}
			if (limitedUseCount > 0)
			{
				confirmationMessage.AppendFormat("- {0} limited use{1}", limitedUseCount, Environment.NewLine);
			}
			if (loanedCount > 0)
			{
				confirmationMessage.AppendFormat("- {0} loaned{1}", loanedCount, Environment.NewLine);
			}
			confirmationMessage.AppendFormat("{1}Stock will only be {0} valid items.{1}Do you want to continue?", processType, Environment.NewLine);
			return confirmationMessage.ToString();
		}

		/// <summary>
		/// Valid rows are active, not limited use and not loaned, the same rule AddStockConfirmed
		/// uses to pick its ids.
		/// </summary>
		private IList<PackStockQuickUpdateDTO> CreateSelectedStockList()
		{
			IList<PackStockQuickUpdateDTO> updatedList = new List<PackStockQuickUpdateDTO>();
			foreach (var packStockToUpdate in SelectedResults.Where(x => x.IsActive && x.PackTypeName != LookupNameEnum.PackTypeLimitedUse &&
															x.LoanStatus == PackLoanStatusEnum.None))
			{
				PackStockQuickUpdateDTO extendedPackDTO = new PackStockQuickUpdateDTO
				{
					Id = packStockToUpdate.Id,
					Description = packStockToUpdate.Description,
					GIAI = packStockToUpdate.GIAI,
					PackItemType = packStockToUpdate.PackItemType,
					Speciality = packStockToUpdate.Speciality,
					UniqueCode = packStockToUpdate.UniqueCode,
					UserCode = packStockToUpdate.UserCode
				};
				updatedList.Add(extendedPackDTO);
			}
			return updatedList;
		}

		/// <summary>
		/// As with clearing priority, each condition can be met by a different selected row before
		/// the stock-remove permission is checked.
		/// </summary>
		private bool CanRemoveStock()
		{
			if (SelectedResults != null)
			{
				if (SelectedResults.Any(s => s.IsActive))
				{
					if (SelectedResults.Any(s => s.PackTypeName != LookupNameEnum.PackTypeLimitedUse))
					{
						if (SelectedResults.Any(s => s.LoanStatus == PackLoanStatusEnum.None))
						{
							return AuthorizationService.HasPermission(PermissionEnum.PackQuickStockRemove);
						}
					}
				}
			}
			return false;
		}

		private void RemoveStock()
		{
			if (!CanRemoveStock()) return;
			// Both CheckOwnerSite(true) and the stock-remove grid limit must return true before
			// anything else happens.
			if (CheckOwnerSite(true) && CheckGridLimits(CheckGridLimitsEnum.StockRemoveLimit))
			{
				// Asks for confirmation only when some row breaks the validity rule; e.g. 4
				// selected with one archived and one loaned shows the summary, and the remaining 2
				// rows are passed on.
				if (SelectedResults.Any(s => !s.IsActive) ||
					(SelectedResults.Any(s => s.PackTypeName == LookupNameEnum.PackTypeLimitedUse) ||
					SelectedResults.Any(s => s.LoanStatus != PackLoanStatusEnum.None)))
				{
					RaiseConfirmInteractionRequest("Remove Stock", BuildQuickStockConfirmationMessage("removed from"), RemoveStockConfirmed);
				}
				else
				{
					RemoveStockConfirmed(true);
				}
			}
		}

		private void RemoveStockConfirmed(bool confirmed)
		{
			if (!confirmed) return;

			// The filtered DTO list is handed to StockQuickRemoveView as its navigation parameter
			// rather than as query entries.
			NavigateToView("PopupRegion", "StockQuickRemoveView", null, CreateSelectedStockList());
		}

		/// <summary>
		/// Same row checks as removal, but gated on the quick stock add permission.
		/// </summary>
		private bool CanAddStock()
		{
			if (SelectedResults != null)
			{
				if (SelectedResults.Any(s => s.IsActive))
				{
					if (SelectedResults.Any(s => s.PackTypeName != LookupNameEnum.PackTypeLimitedUse))
					{
						if (SelectedResults.Any(s => s.LoanStatus == PackLoanStatusEnum.None))
						{
							return AuthorizationService.HasPermission(PermissionEnum.PackQuickStockAdd);
						}
					}
				}
			}
			return false;
		}

		private void AddStock()
		{
			// Throws InvalidOperationException when the gate fails, whereas RemoveStock just
			// returns.
			if (!CanAddStock()) throw new InvalidOperationException();

			if (CheckOwnerSite(true) && CheckGridLimits(CheckGridLimitsEnum.StockRestockLimit))
			{
				if (SelectedResults.Any(s => !s.IsActive) ||
					(SelectedResults.Any(s => s.PackTypeName == LookupNameEnum.PackTypeLimitedUse) ||
					SelectedResults.Any(s => s.LoanStatus != PackLoanStatusEnum.None)))
				{
					RaiseConfirmInteractionRequest("Add Stock", BuildQuickStockConfirmationMessage("added to"), AddStockConfirmed);
				}
				else
				{
					AddStockConfirmed(true);
				}
			}
		}

		/// <summary>
		/// Adds one "id" query entry per valid row, so several packs produce repeated "id" keys in
		/// the query for AddStockView.
		/// </summary>
		private void AddStockConfirmed(bool confirmed)
		{
			if (!confirmed) return;

			UriQuery packIds = new UriQuery();
			foreach (var packStockToUpdate in SelectedResults)
			{
				if (packStockToUpdate.IsActive && packStockToUpdate.PackTypeName != LookupNameEnum.PackTypeLimitedUse && packStockToUpdate.LoanStatus == PackLoanStatusEnum.None)
					packIds.Add("id", packStockToUpdate.Id.ToString());
			}
			NavigateToView("PopupRegion", "AddStockView", packIds);
		}
		#endregion Add/Remove Quick Stock Methods
	}
}
