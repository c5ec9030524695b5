/*
 * Handles part of the inventory grid screen: it exposes the screen's commands, runs the quick-find
 * text search, opens popups for add, edit, view, duplicate and related pack actions, and checks
 * selection size and owner site before batch actions. Most actions work the same way. A Can method
 * checks the current selection and the user's permissions, then the action either fills in a
 * UriQuery or passes the shared Filter to NavigateToView, which opens a popup. Quick-find state is
 * kept in _quickFindFilter, _quickFindFilterSite and _includeInactive, and copied into Filter
 * before each Search. Callbacks for saved, imported or duplicated packs replace Filter and search
 * again, so the grid shows the affected packs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class InventoryManagementViewModel : SearchResultsViewModel<PackFilterDTO, InventoryGridDTO>, IInventoryManagementViewModel
    {
        /// <summary>
        /// Gets the PrintPackLabelsCommand.
        /// </summary>
        public ICommand PrintPackLabelsCommand
        {
            get { return _printPackLabelsCommand; }
        }

        /// <summary>
        /// Gets the PrintTestCommand.
        /// </summary>
        public ICommand PrintTestCommand
        {
            get { return _printTestCommand; }
        }

        /// <summary>
        /// Gets the PrintSelectCommand.
        /// </summary>
        public ICommand PrintSelectCommand
        {
            get { return _printSelectCommand; }
        }

        /// <summary>
        /// Gets the PrintBarcodeByCodeCommand.
        /// </summary>
        public ICommand PrintBarcodeByCodeCommand
        {
            get { return _printBarcodeByCodeCommand; }
        }

        /// <summary>
        /// Gets the PrintBarcodeByGIAICommand.
        /// </summary>
        public ICommand PrintBarcodeByGIAICommand
        {
            get { return _printBarcodeByGIAICommand; }
        }

        /// <summary>
        /// Gets the PrintBarcodeByCodeGroupedCommand.
        /// </summary>
        public ICommand PrintBarcodeByCodeGroupedCommand
        {
            get { return _printBarcodeByCodeGroupedCommand; }
        }

        /// <summary>
        /// Gets the PrintBarcodeByGIAIGroupedCommand.
        /// </summary>
        public ICommand PrintBarcodeByGIAIGroupedCommand
        {
            get { return _printBarcodeByGIAIGroupedCommand; }
        }

        /// <summary>
        /// Each command property returns its stored backing field as it is; nothing is created on
        /// first read, so the view sees whatever the field holds when it binds.
        /// </summary>
        public ICommand ReplaceDescriptionCommand
        {
            get { return _replaceDescriptionCommand; }
        }

        public ICommand DecontaminationFromPackCommand
        {
            get { return _decontaminationFromPackCommand; }
        }

        public ICommand DecontaminationAdhocCommand
        {
            get { return _decontaminationAdhocCommand; }
        }

        public ICommand DecontaminationMultiPackCommand
        {
            get { return _decontaminationMultiPackCommand; }
        }

        public ICommand UpdateCommentCommand
        {
            get { return _updateCommentCommand; }
        }

        /// <summary>
        /// Gets the MultipleAddHeaderCommand.
        /// </summary>
        public ICommand MultipleAddHeaderCommand
        {
            get { return _multipleAddHeaderCommand; }
        }

        /// <summary>
        /// Gets the BookingShowPackScheduleCommand.
        /// </summary>
        public ICommand BookingShowPackScheduleCommand
        {
            get { return _bookingShowPackScheduleCommand; }
        }

        /// <summary>
        /// Gets the BookingSeedDatabaseCommand.
        /// </summary>
        public ICommand BookingSeedDatabaseCommand
        {
            get { return _bookingSeedDatabaseCommand; }
        }

        /// <summary>
        /// Gets the NonConformanceIconCheckedCommand.
        /// </summary>
        public ICommand NonConformanceIconCheckedCommand
        {
            get { return _nonConformanceIconCheckedCommand; }
        }

        #region Filter

        private void FilterInventory()
        {
            // Passing false clears the quick-find text and site toggle but keeps the
            // include-inactive choice. The filter popup then opens on the same inactive setting.
            ClearQuickFilter(false);

            // The shared Filter object itself is handed to the popup as navigation data, rather
            // than a query string.
            NavigateToView(RegionNames.PopupRegion, "FilterInventoryView", null, Filter);
        }
    

        #endregion

        #region Locate pack
        private bool CanLocateInventory()
        {
            return AuthorizationService.HasPermission(PermissionEnum.LocatePack);
        }

        private void LocateInventory()
        {
            // Unlike the add, edit and view actions, which return silently, this throws when
            // permission is missing. The command's can-execute check must therefore keep calling
            // CanLocateInventory.
            if (!CanLocateInventory())
                throw new InvalidOperationException();


            // The popup gets an empty query and no data object, so it starts its own search with
            // no criteria taken from the current grid.
            NavigateToView(RegionNames.PopupRegion, "QuickFindResultListView", new UriQuery(), null);
        }

        #endregion

        #region Add/Edit/Duplicate/View Details

        /// <summary>
        /// A null pack is used to mean the grid should simply be searched again with the current
        /// Filter; the import and duplicate callbacks call it that way after setting Filter.
        /// </summary>
        private void OnPackSaved(PackFullDTO pack)
        {
            if (pack == null)
            {
                // It must have been an Edit, so simply refresh the current grid
                Search();
            }
            else
            {
                // It must have been an Add, so refresh the grid and keep the pack showing through a filter on the pack id
                Search(true, p => p.Id == pack.PackId);
            }
        }

        private void OnPackCreated(PackFullDTO pack)
        {
            // A cancelled or failed create gives no pack, and in that case the filter is left
            // alone.
            if (pack == null)
            {
                return;
            }

            // This replaces the whole Filter with one that holds only the new pack's unique code,
            // so earlier criteria are dropped. No search is started here; the next Search uses the
            // new filter.
            Filter = new PackFilterDTO()
            {
                UniqueCode = pack.UniqueCode,
            };
        }

        private void OnPackImported(List<Guid> packIds)
        {
            // A null or empty id list leaves the grid and filter as they are.
            if (packIds == null || packIds.Count < 1)
            {
                return;
            }

            // The new Filter matches only the imported pack ids. QuickFilter later sets
            // PackDetailIds back to null, which ends this targeted view.
            Filter = new PackFilterDTO()
            {
                PackDetailIds = packIds,
            };

            // Calls the null branch of OnPackSaved so a plain Search runs against the id-only
            // filter.
            OnPackSaved(null);
        }

        private void OnPackDuplicated(List<Guid> packIds)
        {
            if (packIds == null || packIds.Count < 1)
            {
                return;
            }

            // Works the same way as the import path: the grid is narrowed to the duplicated pack
            // ids, then searched again.
            Filter = new PackFilterDTO()
            {
                PackDetailIds = packIds,
            };

            OnPackSaved(null);
        }

        #endregion

        /// <summary>
        /// These flags read AuthorizationService or SettingService each time they are read, and no
        /// change notification is raised for them here. Views see the value as it stands when they
        /// bind.
        /// </summary>
        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        public bool HasLoanKitFunction
        {
            get { return AuthorizationService.IsLoanKitModuleLicenced; }
        }

        public bool ShowOwnerSite
        {
            // The owner-site column is shown exactly when the user works across several sites.
            get { return IsMultiSite; }
        }

        public bool ShowChecklistExtractColumn
        {
            get { return AuthorizationService.HasChecklistExtractService; }
        }

        public bool ShowLoanKitReference
        {
            get { return AuthorizationService.IsLoanKitModuleLicenced; }
        }

        public bool ShowIncludeInactiveOption
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.PacksShowIncludeInactiveOption); }
        }

        private bool CanPacksInDepartment()
        {
            return AuthorizationService.HasPermission(PermissionEnum.ViewPacksInDepartment);
        }

        private void PacksInDepartment()
        {
            if (!CanPacksInDepartment())
                throw new InvalidOperationException();


            // Unlike FilterInventory, this passes true, so include-inactive is switched off before
            // the department view opens.
            ClearQuickFilter(true);

            // Show the window.
            NavigateToView(RegionNames.PopupRegion, "PacksInDepartmentView", null, Filter);
        }

        private bool CanAssignPackGroup()
        {
            // Needs exactly one selected row, and that row must be active. The permission is
            // checked last, so the authorization service is only called when the selection already
            // qualifies.
            return SelectedResults != null
                && SelectedResults.Count() == 1
                && SelectedResults.First().IsActive
                && AuthorizationService.HasPermission(PermissionEnum.PackGroupAssignment);
        }

        private void AssignPackGroup()
        {
            if (!CanAssignPackGroup())
                throw new InvalidOperationException();

            // Setup the query string for the selected pack.
            UriQuery query = new UriQuery();
            // The popup gets the pack to load through the "id" query value.
            query.Add("id", SelectedResults.First().Id.ToString());

            // Show the window.
            NavigateToView(RegionNames.PopupRegion, "PackSectionGroupAddEditView", query, null);
        }

        private bool CanFilterPackGroup()
        {
            return AuthorizationService.HasPermission(PermissionEnum.PackGroupAssignment);
        }

        private void FilterPackGroup()
        {
            if (!CanFilterPackGroup())
                throw new InvalidOperationException();

            // Show the window.
            NavigateToView(RegionNames.PopupRegion, "PackSectionGroupFilterView", null, Filter);
        }

        private bool CanReplaceDescription()
        {
            //NOTE: Can't action archived packs so ignore them in the validation
            if (SelectedResults != null
                && SelectedResults.Count() > 0
                && SelectedResults.Any(p => p.IsActive))
            {
                if (SelectedResults.Any(x => x.LoanStatus == PackLoanStatusEnum.AvailableForLoan))
                {
                    return AuthorizationService.HasPermission(PermissionEnum.ReplacePackInBatchMode);
                }
            }

            return false;
        }

        private void ReplacePackDescription()
        {
            if (!CanReplaceDescription())
                throw new InvalidOperationException();

            // The limit is checked against every selected row, including rows that the list below
            // will skip.
            if (!CheckGridLimits(CheckGridLimitsEnum.ReplaceDescription))
            {
                return;
            }

            // Populate the packs.
            IList<PackReplaceDescriptionDTO> packs = new List<PackReplaceDescriptionDTO>();
            // Only packs that are both active and available for loan are copied into
            // PackReplaceDescriptionDTO objects for the popup. The popup receives them as a list,
            // not through a query.
            foreach (InventoryGridDTO item in SelectedResults.Where(x => x.IsActive && x.LoanStatus == PackLoanStatusEnum.AvailableForLoan))
            {
                PackReplaceDescriptionDTO newPack = new PackReplaceDescriptionDTO();
                newPack.Id = item.Id;
                newPack.Description = item.Description;
                newPack.GIAI = item.GIAI;
                newPack.PackItemType = item.PackItemType;
                newPack.Speciality = item.Speciality;
                newPack.UniqueCode = item.UniqueCode;
                newPack.UserCode = item.UserCode;

                packs.Add(newPack);
            }

            // Show the window.
            NavigateToView(RegionNames.PopupRegion, "ReplacePackDescriptionView", null, packs);
        }

        #region Quick Find

        public string QuickFindFilter
        {
            get { return _quickFindFilter; }

            set
            {
                // Changing the text only stores it and notifies the view. The search runs only
                // when QuickFilter is called.
                if (_quickFindFilter != value)
                {
                    _quickFindFilter = value;
                    RaisePropertyChanged(() => QuickFindFilter);
                }
            }
        }

        private void QuickFilter()
        {
            // While _ignoreToggleFilterSearch is set, the whole quick-find step is skipped, so
            // Filter is not changed and no search runs.
            if (!_ignoreToggleFilterSearch)
            {
                Filter.QuickFind = _quickFindFilter;
                // Quick find also looks for lot numbers. ClearQuickFilter sets this flag back to
                // false.
                Filter.QuickFindCheckForLotNumber = true;
                Filter.IncludeInactive = _includeInactive;
                // Results start again at the first page, because the old page number may be past
                // the end of the new result set.
                Filter.PageNumber = 1;
                Filter.PackDetailIds = null;  // Targeted search reset.

                // The owner-site filter is applied after the other filter fields are set and
                // before Search, so the search uses the current toggle.
                SetToggleQuickFindSiteFilter();

                // Raised because the page was reset on Filter directly, which does not send a
                // change notice for PageNumber by itself.
                RaisePropertyChanged(() => PageNumber);

                Search();
            }
        }

        private void ClearQuickFilter()
        {
            ClearQuickFilter(true);
        }

        private void ClearQuickFilter(bool resetInactive)
        {
            // Clearing the text has to come first. The QuickFindFilterSite and IncludeInactive
            // setters below only search again when text is present, so clearing it first stops
            // them from starting a search during the reset.
            QuickFindFilter = string.Empty;
            Filter.QuickFind = string.Empty;
            Filter.QuickFindCheckForLotNumber = false;

            QuickFindFilterSite = false;
            // When this is false, both the backing field and Filter.IncludeInactive keep their
            // current values.
            if (resetInactive)
            {
                // Filter.IncludeInactive is set directly as well, because the property setter
                // below only updates the backing field and may not run QuickFilter.
                Filter.IncludeInactive = false;
                IncludeInactive = false;
            }
        }

        public bool QuickFindFilterSite
        {
            get
            {
                return _quickFindFilterSite;
            }
            set
            {
                // Setting the same value again does nothing. A real change notifies the view and
                // searches again, but only when quick-find text is present.
                if (_quickFindFilterSite != value)
                {
                    _quickFindFilterSite = value;
                    RaisePropertyChanged(() => QuickFindFilterSite);
                    if (!string.IsNullOrWhiteSpace(_quickFindFilter))
                    {
                        QuickFilter();
                    }
                }
            }
        }

        public bool IncludeInactive
        {
            get
            {
                return _includeInactive;
            }
            set
            {
                // Same rule as the site toggle: a changed value searches again only if there is
                // quick-find text. Otherwise the value waits for the next QuickFilter call to
                // reach Filter.
                if (_includeInactive != value)
                {
                    _includeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                    if (!string.IsNullOrWhiteSpace(_quickFindFilter))
                    {
                        QuickFilter();
                    }
                }
            }
        }

        private void SetToggleQuickFindSiteFilter()
        {
            // OwnerSiteIds is only changed when there is quick-find text and the user is
            // multi-site. In any other case, whatever OwnerSiteIds already held stays in place.
            if (!string.IsNullOrWhiteSpace(_quickFindFilter) && IsMultiSite)
            {
                if (QuickFindFilterSite)
                {
                    // When the toggle is on, results are limited to the user's default site. When
                    // it is off, the site restriction is removed with null.
                    Filter.OwnerSiteIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
                }
                else
                {
                    Filter.OwnerSiteIds = null;
                }
            }
        }

        #endregion

        private bool CheckGridLimits(CheckGridLimitsEnum inventoryGridFunction, bool useTotalPacks = false)
        {
            string itemText = string.Empty;
            // Values the switch does not set keep this limit of 500 and this empty item text,
            // which gives a message with no item wording.
            int limit = 500; // Default larger than label print to support standard label printing

            switch (inventoryGridFunction)
            {
                case CheckGridLimitsEnum.AddDecontamination:
                    itemText = "items that need a decontamination certificate";
                    limit = 100;
                    break;
                case CheckGridLimitsEnum.Delete:
                    itemText = "packs that may be deleted";
                    break;
                case CheckGridLimitsEnum.Edit:
                    limit = 1000;
                    itemText = "items that may be updated";
                    break;
                case CheckGridLimitsEnum.Reorder:
                    limit = 1000;
                    itemText = "packs that may be reordered";
                    break;
                case CheckGridLimitsEnum.AddItem:
                    itemText = "packs that may have items added";
                    break;
                case CheckGridLimitsEnum.RemoveItem:
                    itemText = "packs that may have items removed";
                    break;
                case CheckGridLimitsEnum.ReplaceItem:
                    itemText = "packs that may have items replaced";
                    break;
                case CheckGridLimitsEnum.Prioritise:
                    itemText = "packs that may be prioritised";
                    break;
                case CheckGridLimitsEnum.Lock:
                    itemText = "packs that may be locked";
                    break;
                case CheckGridLimitsEnum.Unlock:
                    itemText = "packs that may be unlocked";
                    break;
                case CheckGridLimitsEnum.ViewLockedSet:
                    itemText = "locked sets that may be viewed";
                    break;
                case CheckGridLimitsEnum.PrintTagLabel:
                    limit = 500;
                    itemText = "tag labels that may be printed";
                    // The printer service decides the limit. For example, printing 25 tag labels
                    // is allowed when the default is a printer (limit 500). If the default sends
                    // tags to the screen, the limit drops to 20 and the check fails.
                    if (PrinterService.IsDefaultTagToScreen())
                    {
                        limit = 20;   // Less than print label limit to support screen viewing on single sheets.
                        itemText = "tag labels that may be printed to screen";
                    }
                    break;
                case CheckGridLimitsEnum.PrintPackLabel:
                    limit = 500;
                    itemText = "pack labels that may be printed";
                    if (PrinterService.IsDefaultLabelToScreen())
                    {
                        limit = 20;   // Less than print label limit to support screen viewing on single sheets.
                        itemText = "pack labels that may be printed to screen";
                    }
                    break;
                case CheckGridLimitsEnum.PrintCheckList:
                    limit = 500;
                    itemText = "checklists that may be printed";
                    if (PrinterService.IsDefaultLaserToScreen())
                    {
                        limit = 20;   // Less than print label limit to support screen viewing on single sheets.
                        itemText = "checklists that may be printed to screen";
                    }
                    break;
                case CheckGridLimitsEnum.PrintChecklistAndLabel:
                    limit = 50;
                    itemText = "checklists and labels that may be printed";
                    // Checklist and label printing together uses a lower limit, 50. It drops to 10
                    // if either the laser or the label default goes to the screen.
                    if (PrinterService.IsDefaultLaserToScreen() || PrinterService.IsDefaultLabelToScreen())
                    {
                        limit = 10;   // Less than print label limit to support screen viewing on single sheets.
                        itemText = "checklists or labels that may be printed to screen";
                    }
                    break;
                case CheckGridLimitsEnum.AssignImages:
                    itemText = "packs that may be assigned images";
                    break;
                case CheckGridLimitsEnum.EditImages:
                    itemText = "packs that may have images edited";
                    break;
                case CheckGridLimitsEnum.DeleteImages:
                    itemText = "packs that may have images deleted";
                    break;
                case CheckGridLimitsEnum.AssignDocuments:
                    itemText = "packs that may be assigned documents";
                    break;
                case CheckGridLimitsEnum.EditDocuments:
                    itemText = "packs that may have documents edited";
                    break;
                case CheckGridLimitsEnum.DeleteDocuments:
                    itemText = "packs that may have documents deleted";
                    break;
                case CheckGridLimitsEnum.TrayCosting:
                    limit = 1000;
                    itemText = "packs that may have their Tray Cost adjusted";
                    break;
                case CheckGridLimitsEnum.ReplaceDescription:
                    itemText = "packs that may have description replaced";
                    break;
                case CheckGridLimitsEnum.AssignVideos:
                    itemText = "packs that may be assigned videos";
                    break;
                case CheckGridLimitsEnum.AddHeader:
                    limit = 1000;
                    itemText = "packs that may have headers added";
                    break;
            }

            int count = 0;
            // useTotalPacks counts every record the search returned instead of only the rows the
            // user selected. The message then marks the count with an asterisk.
            if (useTotalPacks)
            {
                count = TotalNumberOfRecords;
            }
            else
            {
                count = SelectedResults.Count();
            }

            // The check fails only when the count is over the limit, so exactly reaching it is
            // allowed. For example, 500 packs to delete passes, but 501 shows the notification and
            // returns false.
            if (count > limit)
            {
                string message = "The current maximum number of " + itemText + " in a single request is " + limit.ToString() + ".";
                message += Environment.NewLine;
                message += "You have selected " + count.ToString();

                if (useTotalPacks)
                {
                    message += " *";
                }

                message += "." + Environment.NewLine + Environment.NewLine;
                message += "Please reduce the number selected before trying again.";

                if (useTotalPacks)
                {
                    message += Environment.NewLine + Environment.NewLine;
                    message += "* - this is the total number of records, so may be subject to additional validation.";
                }

                // When the check fails, the user is told and false is returned. Callers then stop
                // without doing the action.
                RaiseNotificationRequest("Too many Items selected", message);
                return false;
            }
            return true;
        }

        private bool CheckOwnerSite(bool ignoreLoanedPacks = false)
        {
            int countNonOwner = 0;
            // Counts selected rows whose owner site differs from the user's default site. With
            // ignoreLoanedPacks, rows not available for loan are skipped and are not counted as
            // non-owned.
            foreach (InventoryGridDTO dto in SelectedResults)
            {
                if (ignoreLoanedPacks && dto.LoanStatus != PackLoanStatusEnum.AvailableForLoan)
                {
                    continue;
                }

                if (dto.OwnerSiteId != AuthorizationService.DefaultSiteLocationId)
                {
                    countNonOwner++;
                }
            }

            if (countNonOwner == 0)
            {
                return true;
            }
            else
            {
                string message = "This action is not permitted for Items not owned by the current user site.";
                message += Environment.NewLine;
                message += Environment.NewLine;
                // The total in the message is every selected row, including skipped loaned ones.
                // For example, with 5 selected, 2 of them foreign-owned and 1 loaned and skipped,
                // the message reads "2 from the 5".
                message += countNonOwner.ToString() + " from the " + SelectedResults.Count().ToString() + " selected Items are not owned by the current site.";

                RaiseNotificationRequest("Failed Site Validation", message);
                return false;
            }
        }

        private bool CheckCurrentLocationAllowsProcess(CheckGridLimitsEnum inventoryGridFunction)
        {
            // The result is true when the current location blocks the process, so callers must
            // treat true as a refusal.
            bool currentLocationFailsProcess = false;

            switch (inventoryGridFunction)
            {
                case CheckGridLimitsEnum.AddContaminant:
                    // Only the contaminant action is checked. With no single selected result, the
                    // result stays false.
                    if (SelectedResult != null)
                    {
                        switch (SelectedResult.CurrentLocationType)
                        {
                            case TrackedEntityTypeEnum.InUse:
                            case TrackedEntityTypeEnum.Postie:
                            case TrackedEntityTypeEnum.External:
                            case TrackedEntityTypeEnum.Reservation:
                            case TrackedEntityTypeEnum.ExternalReservation:
                            case TrackedEntityTypeEnum.MissingAndFound:
                            case TrackedEntityTypeEnum.Sterile:
                                currentLocationFailsProcess = false;
                                break;
                            case TrackedEntityTypeEnum.Dirty:
                            case TrackedEntityTypeEnum.BookedOut:
                                // For dirty or booked-out packs, the setting decides the result:
                                // when the setting is true, the process is blocked.
                                currentLocationFailsProcess = _settingsService.GetBooleanSetting(SettingEnum.ProcessDirtyPacksForContaminant);
                                break;
                            // Any location type not listed above blocks the process.
                            default:
                                currentLocationFailsProcess = true;
                                break;

                        }
                    }
                    break;

                default:
                    currentLocationFailsProcess = false;
                    break;
            }

            return currentLocationFailsProcess;
        }

        #region Add

        private bool CanAddInventory()
        {
            return AuthorizationService.HasPermission(PermissionEnum.AddPack);
        }


        private void AddInventory()
        {
            // Without permission this returns silently, where some other actions throw.
            if (!CanAddInventory())
                return;

            //show add form
            NavigateToView(RegionNames.PopupRegion, "AddEditInventoryView");
        }

        #endregion

        #region Edit

        private bool CanEditInventory()
        {
            // Editing needs the single selected row to be active. CanEditInventoryPermission
            // checks the count and permission only, so it also passes for an archived row.
            return SelectedResults != null
                       && SelectedResults.Count() == 1
                       && SelectedResults.First().IsActive
                       && CanEditInventoryPermission();
        }

        private bool CanEditInventoryPermission()
        {
            return SelectedResults != null
                   && SelectedResults.Count() == 1
                   && AuthorizationService.HasPermission(PermissionEnum.EditPack);

        }

        private void EditInventory()
        {
            if (!CanEditInventory())
                return;

            UriQuery query = new UriQuery();
            query.Add("id", SelectedResults.First().Id.ToString());

            //show add form with pack details
            NavigateToView(RegionNames.PopupRegion, "AddEditInventoryView", query);
        }

        #endregion

        #region View

        private bool CanViewDetails()
        {
            return SelectedResults != null
                   && SelectedResults.Count() == 1
                   && SelectedResults.First().IsActive
                   && AuthorizationService.HasPermission(PermissionEnum.ViewPackDetailScreen);
        }

        private void ViewDetails()
        {
            if (!CanViewDetails())
                return;

            // The pack is loaded straight away, and its result is used on the next line, because
            // the view needs the pack's item type.
            PackResponse response = DataService.DispatchRequest<GetPackRequest, PackResponse>(new GetPackRequest { EntityId = SelectedResults.First().Id });

            // Limited-use items are turned away with a notification. For all other items, the
            // implant flag is stored in _isImplantType before calling the overload, because the
            // overload reads that field.
            if (!_packItemTypeService.IsLimitedUsePackItem(response.Entity.PackItemTypeId))
            {
                _isImplantType = _packItemTypeService.IsImplantPackItem(response.Entity.PackItemTypeId);
                ViewDetails(SelectedResults.First().Id, true);

            }
            else
            {
                RaiseNotificationRequest("Item Details", "Selected item is of type - Limited Use." + Environment.NewLine + "Cannot edit the details for limited use items");

            }

        }

        private void ViewDetails(Guid id, bool isEditingPackItems)
        {
            UriQuery query = new UriQuery();
            query.Add("id", id.ToString());
            // The implant flag comes from the _isImplantType field, not a parameter. Any caller
            // gets whatever value was stored last.
            query.Add("IsImplantType", _isImplantType.ToString());

            // When coming in to Pack Items from a Set we aren't wanting to Edit the Pack items, the chkEditPackItems needs to be unchecked and the 
            // create Set button is set to Edit Set, to edit the set the user can select it from the set.
            if (isEditingPackItems)
            {
                query.Add("IsEditingPackItems", "true");
            }
            else
            {
                query.Add("IsEditingPackItems", "false");
            }

            //show add form with pack details
            NavigateToView(RegionNames.PopupRegion, "InventoryDetailView", query);
        }

        #endregion

        #region Duplicate

        private bool CanDuplicateInventory()
        {
            // Duplication needs one selected row that is active, owned by the user's default site,
            // available for loan, and allowed by the DuplicatePack permission.
            return SelectedResults != null
                   && SelectedResults.Count() == 1
                   && SelectedResults.First().IsActive
                   && SelectedResults.First().OwnerSiteId == AuthorizationService.DefaultSiteLocationId
                   && SelectedResults.First().LoanStatus == PackLoanStatusEnum.AvailableForLoan
                   && AuthorizationService.HasPermission(PermissionEnum.DuplicatePack);
        }

        private void DuplicateInventory()
        {
            if (!CanDuplicateInventory())
                return;

            // With the duplication-check setting on, the duplicate is held back until archived
            // packs with a matching description have been checked.
            if (SettingService.GetBooleanSetting(SettingEnum.PacksCheckDuplication))
            {
                // Uses SelectedResult, not SelectedResults.First(). This step works out the base
                // description by removing a numeric suffix after the last hyphen.
                string[] splitDescription = SelectedResult.Description.Split('-');

                int stringCount = splitDescription.Count();
                string searchDescription = splitDescription[0];
                if (stringCount > 1)
                {
                    // Example: "Tray-Set-3" splits into three parts. The last part, "3", is a
                    // number, so the search text becomes "Tray" then "Tray-Set". "Tray-Set" has no
                    // numeric end and is searched as it is. "Tray" alone is searched unchanged.
                    if (int.TryParse(splitDescription[stringCount - 1], out _))
                    {
                        for (int i = 1; i < stringCount - 1; i++)
                        {
                            searchDescription += "-";
                            searchDescription += splitDescription[i];
                        }
                    }
                    else
                    {
                        // ended in - without a number so should not have a result anyway and should allow the duplicate
                        searchDescription = SelectedResult.Description;
                    }
                }

                // This request is dispatched with a callback. Duplication continues inside the
                // response handler, not straight after this call returns.
                DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(
                    new SearchPackRequest
                    {
                        EntityFilter = new PackFilterDTO
                        {
                            Description = searchDescription,
                            GetArchivedPacksOnly = true
                        }
                    },
                    response =>
                    {
                        // Any archived match raises the confirmation. The selected pack is
                        // removed from the list shown to the user.
                        if (response.Entities.Count > 0)
                        {
                            // The selected pack's own id is filtered out of the list shown. The
                            // confirmation still opens when the only archived match was the
                            // selected pack, and then the list is empty.
                            ShowArchiveExistConfirmation(response.Entities.Where(x => x.Id != SelectedResult.Id).ToList());
                        }
                        else
                        {
                            Duplicate(0);
                        }
                    });
            }
            else
            {
                // With the check setting off, duplication starts straight away with argument 0,
                // the same as when no archived match is found.
                Duplicate(0);
            }
        }

        #endregion
    }
}
