/*
 * Drives the inventory grid's image, video, print, barcode-book and comment commands. Each action
 * pairs a Can predicate with an executor. The predicate reads the current selection
 * (SelectedResults, or SelectedResult for single-row video actions), pack flags such as IsActive,
 * IsTemplate and LoanStatus, and AuthorizationService permissions. Executors re-run their
 * predicate first, then apply CheckOwnerSite and/or CheckGridLimits. They finish either by
 * navigating to a view in "PopupRegion", with ids as repeated "id" query entries or a filter DTO
 * as the parameter, or by raising an interaction request whose callback hands the ids of
 * qualifying selected rows to _inventoryPrintService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Interactivity;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Client.Modules.InventoryManagement.Views;
using Microsoft.Practices.Prism;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
    {
        #region Image Management

        /// <summary>
        /// Needs only one active row in the selection, so inactive rows may be selected alongside
        /// it; AddImage drops them when it builds the query.
        /// </summary>
        private bool CanAddImage()
        {
            return SelectedResults != null && SelectedResults.Any(x => x.IsActive) && AuthorizationService.HasPermission(PermissionEnum.PackEdit);
        }

        private void AddImage()
        {
            // Re-evaluating the predicate makes a call made while the command should be disabled
            // fail with InvalidOperationException instead of opening the popup.
            if (!CanAddImage())
                throw new InvalidOperationException();
            // The && short-circuits, so the grid-limit check runs only when the owner-site check
            // passes; both are called with false.
            if (CheckOwnerSite(false) && CheckGridLimits(CheckGridLimitsEnum.AddImage, false))
            {
                UriQuery qs = new UriQuery();
                // bool.ToString() yields "False", so the view receives the capitalised text.
                qs.Add("IsEditing", false.ToString());
                // Each active row adds its own "id" entry, so two active packs give two "id"
                // values in one query.
                foreach (InventoryGridDTO result in SelectedResults.Where(x => x.IsActive))
                {
                    qs.Add("id", result.Id.ToString());
                }
                NavigateToView("PopupRegion", "ImageAddEditView", qs, null);
            }
        }

        /// <summary>
        /// The three Any tests are independent, so they need not match the same row. Two rows, one
        /// active but on loan and one inactive but in house, pass this check, yet BulkImage then
        /// finds no row that is both active and in house.
        /// </summary>
        private bool CanBulkImage()
        {
            if (SelectedResults != null && SelectedResults.Count() > 1)
            {
                if (SelectedResults.Any(x => x.IsActive) && SelectedResults.Any(p => p.LoanStatus == PackLoanStatusEnum.InHouse) && AuthorizationService.HasPermission(PermissionEnum.PackBulkUpdate))
                {
                    return true;
                }
            }
            return false;
        }

        private void BulkImage()
        {
            if (!CanBulkImage())
                throw new InvalidOperationException();

            // Stays null unless at least one selected row is both active and in house.
            PackImageFilterDTO packImageFilterDTO = null;
            // Stricter than the predicate: a row must satisfy both conditions at once to be sent
            // to bulk image management.
            var selectedPacks = SelectedResults.Where(x => x.IsActive && x.LoanStatus == PackLoanStatusEnum.InHouse);
            
            if (selectedPacks.Any())
            {
                packImageFilterDTO = new PackImageFilterDTO();
                packImageFilterDTO.PackIds = new List<Guid>();
                foreach (InventoryGridDTO pack in selectedPacks)
                {
                    packImageFilterDTO.PackIds.Add(pack.Id);
                }
            }
            else
            {
                RaiseNotificationRequest("Image Update", "None of the selected items are valid to update images");
            }
            
            // The pack ids travel in the navigation parameter object rather than in the query
            // string.
            NavigateToView("PopupRegion", "PackImageManagementView", null, packImageFilterDTO);
        }

       #endregion Image Management

        #region Video Management
        
        private bool CanViewVideo()
        {
            // Requires exactly one selected row; SelectedResult is read only after the count test
            // passes, and no permission is checked for viewing.
            return SelectedResults != null && SelectedResults.Count() == 1 && SelectedResult.IsVideoAssigned && SelectedResult.IsActive;
        }

        private void ViewVideo()
        {
            if (!CanViewVideo())
                throw new InvalidOperationException();
            UriQuery qs = new UriQuery();
            // View mode sets both flags to "True", so the edit view is reused in a read-only
            // state.
            qs.Add("IsViewOnly", true.ToString());
            qs.Add("IsEditing", true.ToString());
            // With exactly one selected row, this adds a single "id" entry.
            foreach (InventoryGridDTO result in SelectedResults)
            {
                qs.Add("id", result.Id.ToString());
            }
            NavigateToView("PopupRegion", "VideoAddEditView", qs, null);
        }

        private bool CanEditVideo()
        {
            // Same condition as CanViewVideo; the difference is that EditVideo additionally
            // requires CheckOwnerSite.
            return SelectedResults != null && SelectedResults.Count() == 1 && SelectedResult.IsVideoAssigned && SelectedResult.IsActive;
        }

        private void EditVideo()
        {
            if (!CanEditVideo())
                throw new InvalidOperationException();
            // Only the owner-site check applies here; no grid-limit check is made for a
            // single-pack edit.
            if (CheckOwnerSite(false))
            {
                UriQuery qs = new UriQuery() { { "IsEditing", "true" } };
                foreach (InventoryGridDTO result in SelectedResults)
                {
                    qs.Add("id", result.Id.ToString());
                }
                NavigateToView("PopupRegion", "VideoAddEditView", qs, null);
            }
        }

        private bool CanAddVideo()
        {
            // Same condition as CanAddImage, using the PackEdit permission.
            return SelectedResults != null && SelectedResults.Any(x => x.IsActive) && AuthorizationService.HasPermission(PermissionEnum.PackEdit);
        }
        
        private void AddVideo()
        {
            if (!CanAddVideo())
                throw new InvalidOperationException();
            // Same gating as AddImage, but with the AddVideo grid-limit kind.
            if (CheckOwnerSite(false) && CheckGridLimits(CheckGridLimitsEnum.AddVideo, false))
            {
                UriQuery qs = new UriQuery() { { "IsEditing", "false" } };
                foreach (InventoryGridDTO result in SelectedResults.Where(x => x.IsActive))
                {
                    qs.Add("id", result.Id.ToString());
                }
                NavigateToView("PopupRegion", "VideoAddEditView", qs, null);
            }
        }

        private bool CanBulkVideo()
        {
            // Same rule as CanBulkImage, including independent Any tests and the PackBulkUpdate
            // permission.
            if (SelectedResults != null && SelectedResults.Count() > 1)
            {
                if (SelectedResults.Any(x => x.IsActive) && SelectedResults.Any(p => p.LoanStatus == PackLoanStatusEnum.InHouse) && AuthorizationService.HasPermission(PermissionEnum.PackBulkUpdate))
                {
                    return true;
                }
            }
            return false;
        }

        private void BulkVideo()
        {
            if (!CanBulkVideo())
                throw new InvalidOperationException();

            var selectedPacks = SelectedResults.Where(x => x.IsActive && x.LoanStatus == PackLoanStatusEnum.InHouse);

            // Navigation happens only when at least one row is both active and in house; otherwise
            // only the notification is shown.
            if (selectedPacks.Any())
            {
                PackVideoFilterDTO packVideoFilterDTO = new PackVideoFilterDTO();
                packVideoFilterDTO.PackIds = new List<Guid>();
                foreach (InventoryGridDTO pack in selectedPacks)
                {
                    packVideoFilterDTO.PackIds.Add(pack.Id);
                }
                NavigateToView("PopupRegion", "PackVideoManagementView", null, packVideoFilterDTO);
            }
            else
            {
                RaiseNotificationRequest("Video Update", "None of the selected items are valid to update videos");
            }      
        }

        #endregion Video Management

        #region Print

        private bool CanPrintTagLabel()
        {
            // A single template row anywhere in the selection disables printing, even if active
            // non-template rows exist; the Print permission is checked last.
            if (SelectedResults != null && SelectedResults.Any(x => x.IsActive) && !SelectedResults.Any(p => p.IsTemplate))
            {
                return AuthorizationService.HasPermission(PermissionEnum.Print);
            }
            return false;
        }


        private void PrintTagLabel()
        {
            if (!CanPrintTagLabel())
                throw new InvalidOperationException();
            // The grid-limit check runs before the copies dialog, so an oversized selection never
            // reaches the prompt.
            if (CheckGridLimits(CheckGridLimitsEnum.PrintTagLabel, false))
            {
                RaiseTrayTagPrintQuantityRequest();
            }   
        }

        private void RaiseTrayTagPrintQuantityRequest()
        {
            // The dialog is preloaded with 1 as the default copy count; the callback runs when the
            // dialog closes.
            _printQuantityRequest.Raise(
                new Confirmation { Title = "Copies To Print", Content = 1 },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        int numberOfCopies = 1;
                        // A failed parse makes TryParse write 0 into numberOfCopies, replacing the
                        // initial 1; a Content of "3" gives 3.
                        int.TryParse(confirmation.Content.ToString(), out numberOfCopies);
                        // The selection is read when the dialog closes, not when it opened, and
                        // ToList fixes the ids before the service call.
                        IEnumerable<Guid> ids = SelectedResults
                            .Where(p => p.IsActive && !p.IsTemplate)
                            .Select(p => p.Id)
                            .ToList();
                        _inventoryPrintService.DisplayTagLabels(ids, numberOfCopies);
                    }
                });
        }

        public bool IsPrintTestVisible
        {
            // Controls only the command's visibility; CanPrintTest itself does not check these
            // admin rights.
            get { return AuthorizationService.HasCaldaLiaAdminRights; }
        }

        private bool CanPrintTest()
        {
            // Needs a non-empty selection with no template rows; unlike the other print commands,
            // it checks neither active rows nor the Print permission.
            if (SelectedResults != null && SelectedResults.Any())
            {
                return !SelectedResults.Any(p => p.IsTemplate);
            }
            return false;

        }

        private void PrintTest()
        {
            if (!CanPrintTest())
                throw new InvalidOperationException();
            // Shares the PrintInventory grid-limit kind with PrintSelect.
            if (CheckGridLimits(CheckGridLimitsEnum.PrintInventory, false))
            {
                RaisePrintTestSelectionRequest();
            }
        }

        private void RaisePrintTestSelectionRequest()
        {
            // Presets the dialog: the printer list comes from PrinterService.LaserOutputs,
            // "Screen" is preselected, and the checklist and Label379 options start ticked.
            _printTestRequest.Raise(
                new Confirmation { Title = "Print Test Selection", Content = new PrintSelectOptions { Printers = PrinterService.LaserOutputs, SelectedPrinter = "Screen", Checklist = true, Label379 = true } },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // The cast relies on the dialog keeping the PrintSelectOptions instance
                        // placed in Content; any other type would throw InvalidCastException.
                        var confirmationResult = (PrintSelectOptions)confirmation.Content;
                        // Only active rows are sent; template rows were already excluded by
                        // CanPrintTest.
                        IEnumerable<Guid> ids = SelectedResults
                            .Where(p => p.IsActive)
                            .Select(p => p.Id)
                            .ToList();
                        _inventoryPrintService.DisplayPrintTest(ids, confirmationResult);
                    }
                });
        }

        private bool CanPrintSelect()
        {
            // Same rule as CanPrintTest: any non-empty selection without templates qualifies.
            if (SelectedResults != null && SelectedResults.Any())
            {
                return !SelectedResults.Any(p => p.IsTemplate);
            }
            return false;
        }


        private void PrintSelect()
        {
            if (!CanPrintSelect())
                throw new InvalidOperationException();
            if (CheckGridLimits(CheckGridLimitsEnum.PrintInventory, false))
            {
                RaisePrintSelectRequest();
            }
        }

        private void RaisePrintSelectRequest()
        {
            // Starts from a default PrintSelectOptions, so no preselection is made for the user.
            _printSelectRequest.Raise(
                new Confirmation { Title = "Print Selection", Content = new PrintSelectOptions() },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        var confirmationResult = (PrintSelectOptions)confirmation.Content;

                        // At least one of these nine output flags must be set; if none is, the
                        // user is told and nothing is printed.
                        if (confirmationResult.Checklist
                            || confirmationResult.TrayFlyer
                            || confirmationResult.MainLabel
                            || confirmationResult.SecondaryLabel
                            || confirmationResult.HeavyLabel
                            || confirmationResult.FreeFormatLabel
                            || confirmationResult.PriorityLabel
                            || confirmationResult.MissingLabel
                            || confirmationResult.ItemActionLabels)
                        {
                            // Only active rows are collected; templates cannot be present because
                            // CanPrintSelect rejected them.
                            IList<Guid> ids = SelectedResults
                            .Where(p => p.IsActive)
                            .Select(p => p.Id)
                            .ToList();
                            _inventoryPrintService.MultiPrintSelect(ids, confirmationResult);
                        }
                        else
                        {
                            RaiseNotificationRequest("No options selected", "No print types were selected");
                        }
                    }
                });
        }

        private bool CanPrintChecklist()
        {
            // Same rule as CanPrintTagLabel: one active row, no templates, and the Print
            // permission.
            if (SelectedResults != null && SelectedResults.Any(x => x.IsActive) && !SelectedResults.Any(p => p.IsTemplate))
            {
                return AuthorizationService.HasPermission(PermissionEnum.Print);
            }
            return false;
        }

        private void PrintChecklist()
        {
            if (!CanPrintChecklist())
                throw new InvalidOperationException();
            if (CheckGridLimits(CheckGridLimitsEnum.PrintCheckList, false))
            {
                List<Guid> ids = SelectedResults
                    .Where(p => p.IsActive && !p.IsTemplate)
                    .Select(p => p.Id)
                    .ToList();
                // The second argument is true here and false in PrintPackLabels; apart from that
                // flag and the grid-limit kind, the two paths match.
                _inventoryPrintService.DisplayInventory(ids, true);
            }
        }

        private bool CanPrintPackLabels()
        {
            // Identical to CanPrintChecklist.
            if (SelectedResults != null && SelectedResults.Any(x => x.IsActive) && !SelectedResults.Any(p => p.IsTemplate))
            {
                return AuthorizationService.HasPermission(PermissionEnum.Print);
            }
            return false;
        }

        private void PrintPackLabels()
        {
            if (!CanPrintPackLabels())
                throw new InvalidOperationException();
            if (CheckGridLimits(CheckGridLimitsEnum.PrintPackLabel, false))
            {
                List<Guid> ids = SelectedResults
                    .Where(p => p.IsActive && !p.IsTemplate)
                    .Select(p => p.Id)
                    .ToList();
                _inventoryPrintService.DisplayInventory(ids, false);
            }    
        }

        #endregion Print
        
        #region Barcode Book

        private bool CanPrintBarcodeBook()
        {
            // Depends on the total record count of the search, not on the selection, because the
            // barcode book covers the whole filtered result.
            return (TotalNumberOfRecords > 0 && AuthorizationService.HasPermission(PermissionEnum.Print));
        }

        private bool CanPrintBarcodeBookByGIAI()
        {
            return CanPrintBarcodeBook() && RecordHasGIAI();
        }

        private bool RecordHasGIAI()
        {
            // One loaded row with a non-empty GIAI is enough to enable the GIAI variants.
            if (Results.FirstOrDefault(x => !String.IsNullOrEmpty(x.GIAI)) != null)
                return true;
            return false;
        }

        /// <summary>
        /// Each of the four entry points fixes the barcode type and grouping flag, then delegates
        /// to PrintBarcodeBook.
        /// </summary>
        private void PrintBarcodeBookByCode()
        {
            PrintBarcodeBook("UniqueCode", false);
        }
        
        private void PrintBarcodeBookByCodeGrouped()
        {
            PrintBarcodeBook("UniqueCode", true);
        }

        private void PrintBarcodeBookByGIAI()
        {
            PrintBarcodeBook("GIAI", false);
        }

        private void PrintBarcodeBookByGIAIGrouped()
        {
            PrintBarcodeBook("GIAI", true);
        }

        private void PrintBarcodeBook(string barcodeType, bool isGrouped)
        {
            // Only the exact string "GIAI" selects the stricter predicate; "UniqueCode" or any
            // other value uses the base check.
            if (barcodeType == "GIAI")
            {
                if (!CanPrintBarcodeBookByGIAI())
                    throw new InvalidOperationException();
            }
            else
            {
                if (!CanPrintBarcodeBook())
                    throw new InvalidOperationException();
            }
            UriQuery qs = new UriQuery();
            qs.Add("BarcodeType", barcodeType);
            // isGrouped.ToString() sends "True" or "False".
            qs.Add("GroupItems", isGrouped.ToString());
            // Passes the current search Filter rather than selected ids, so the report reproduces
            // the search.
            NavigateToView("PopupRegion", "PackBarcodeReportView", qs, Filter);
        }

        #endregion Barcode Book

        private bool CanUpdateComment()
        {
            // Needs only the PackComment permission; no selection is required.
            return AuthorizationService.HasPermission(PermissionEnum.PackComment);
        }

        private void UpdateComment()
        {
            // Unlike the other executors, this one returns silently instead of throwing when
            // disallowed.
            if (!CanUpdateComment())
                return;

            NavigateToView("PopupRegion", "UpdateCommentManagementView", null, null);
        }

        private bool CanMultipleAddHeader()
        {
            if (SelectedResults != null && SelectedResults.Count() > 1)
            {
                // Stricter than the bulk predicates: All is used, so every selected row must be
                // active and in house. For example, three rows with one on loan yield false before
                // the MultipleAddTrayHeader permission is checked.
                if (SelectedResults.All(p => p.IsActive) && SelectedResults.All(p => p.LoanStatus==PackLoanStatusEnum.InHouse))
                {
                    return AuthorizationService.HasPermission(PermissionEnum.MultipleAddTrayHeader);
                }
            }
            return false;
        }



    }
}
