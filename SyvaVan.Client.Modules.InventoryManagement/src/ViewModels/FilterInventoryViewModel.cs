/*
 * Backs an inventory filter screen and holds its search criteria in the inherited PackFilterDTO
 * Filter. Most properties are thin wrappers that read and write one filter field and raise a
 * change notice only when the value differs. InitViewData requests every lookup list. Bound
 * drop-down collections are replaced through their properties, while pick-list sources sit in
 * private fields that stay null until they load. A pick-list command records its kind in
 * _selectedItemEnum, builds rows, ticks those already stored in the filter and raises a dialog; on
 * confirmation that field routes the response to an Update method, which rewrites one id list and
 * refreshes its Is...Selected flag. Search turns empty id lists into null before the base search
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System.Collections.ObjectModel;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
	/// <summary>
	/// MEF exports the class under IFilterInventoryViewModel, so consumers resolve it through the
	/// interface. KeepAlive false on RegionMemberLifetime tells Prism to remove this member from
	/// its region once it is deactivated, rather than keep it for reuse.
	/// </summary>
	[Export(typeof(IFilterInventoryViewModel))]
	[RegionMemberLifetime(KeepAlive = false)]
	public sealed class FilterInventoryViewModel :
		EditFilterSearchViewModel<PackFilterDTO>,
		IFilterInventoryViewModel
	{
		/// <summary>
		/// Source of every lookup list. Each request in InitViewData passes a callback, and each
		/// callback writes exactly one field or property of this class.
		/// </summary>
		private readonly ILookupsDataService _dataService;
		/// <summary>
		/// Decides from the chosen item type id whether the pack item is limited-use or an implant.
		/// It is asked again on every read of IsLimitedUseItem and IsImplantItem, so those flags
		/// never hold a stale copy.
		/// </summary>
		private readonly IPackItemTypeService _packItemService;

		/// <summary>
		/// One command per pick list, built once in the constructor and handed out through
		/// read-only ICommand properties. None is given a can-execute check, so each button stays
		/// enabled before its lookup list has loaded. The Show methods that need a loaded list
		/// return early in that case instead.
		/// </summary>
		private DelegateCommand _selectCurrentLocationCommand;
		private DelegateCommand _selectSpecialityCommand;
		private DelegateCommand _selectCategoryCommand;
		private DelegateCommand _selectDefaultTransferPointCommand;
		private DelegateCommand _selectCostCentreCommand;
		private DelegateCommand _selectBudgetHolderCommand;
		private DelegateCommand _selectLevel1Command;
		private DelegateCommand _selectLevel2Command;
		private DelegateCommand _selectTheatreStockGroupCommand;
		private DelegateCommand _selectOwnerSiteCommand;
		private DelegateCommand _selectProcessingSiteCommand;
		private DelegateCommand _selectPositionTreeCommand;
		private DelegateCommand _selectRatingCommand;
		private DelegateCommand _selectManualWashCommand;
		private DelegateCommand _selectMachineWashCommand;
		private DelegateCommand _selectUltrasonicWashCommand;
		private DelegateCommand _selectSterileMethodCommand;
		private DelegateCommand _selectSuppliersCommand;
		private DelegateCommand _selectLoanPackTypeCommand;
		private DelegateCommand _selectSkillLevelCommand;
		private DelegateCommand _selectPriorityCommand;
		/// <summary>
		/// Collections bound directly by the view's drop-downs. Each is replaced as a whole by its
		/// lookup callback through the property setter, which raises the change notice. Items are
		/// never added to them one by one here.
		/// </summary>
		private ObservableCollection<LookupHeaderDTO> _packItems;
		private ObservableCollection<LookupHeaderDTO> _instrumentPackItemTypes;
		private ObservableCollection<LookupHeaderDTO> _limitedUsePackItemTypes;
		private ObservableCollection<LookupHeaderDTO> _implantPackItemTypes;
		private ObservableCollection<LookupHeaderDTO> _packGroups;
		private ObservableCollection<LookupHeaderDTO> _packManufacturers;
		private ObservableCollection<LookupHeaderDTO> _packModels;
		private ObservableCollection<LookupHeaderDTO> _instrumentPackItemSizes;
		private ObservableCollection<LookupHeaderDTO> _limitedUsePackItemSizes;
		private ObservableCollection<LookupHeaderDTO> _implantPackItemSizes;
		/// <summary>
		/// The one piece of state shared by a Show method and the dialog callback. It is written
		/// when a pick list opens and read when the dialog closes, and it is the only record of
		/// which filter field the response belongs to.
		/// </summary>
		private MultiSelectEnum _selectedItemEnum;
		/// <summary>
		/// Flat-list dialog request, raised through ShowMultiSelect by every pick list except
		/// current position.
		/// </summary>
		private InteractionRequest<Confirmation> _selectedItemRequest;
		/// <summary>
		/// Tree dialog request, raised through ShowTreeView by the current position pick list only.
		/// </summary>
		private InteractionRequest<Confirmation> _treeViewRequest;
		/// <summary>
		/// Pick-list sources that the view does not bind. Each stays null until its lookup callback
		/// runs, and that null is what each Show method tests before it opens a dialog.
		/// </summary>
		private IEnumerable<ForeignKeyItem> _transferPointList;
		private IEnumerable<ForeignKeyItem> _theatreItemGroupList;
		private IEnumerable<LookupHeaderDTO> _packSpecialities;
		private IEnumerable<LookupHeaderDTO> _packCategories;
		private IEnumerable<ForeignKeyItem> _siteList;
		private IEnumerable<ForeignKeyItem> _processingSitesList;
		/// <summary>
		/// Each entry carries an area description and its list of status descriptions.
		/// ShowPositionTree turns this into the two-level position tree.
		/// </summary>
		private IEnumerable<TrackingStatusAreaDTO> _packStatusArea;
		private IEnumerable<LookupHeaderDTO> _packRatings;
		private IEnumerable<LookupHeaderDTO> _washMethods;
		private IEnumerable<LookupHeaderDTO> _sterileMethods;
		private IEnumerable<ForeignKeyItem> _suppliers;
		private IEnumerable<LookupHeaderDTO> _skillLevels;
		private IEnumerable<LookupHeaderDTO> _costCentreList;
		private IEnumerable<LookupHeaderDTO> _budgetHolderList;
		private IEnumerable<LookupHeaderDTO> _levelOneList;
		private IEnumerable<LookupHeaderDTO> _levelTwoList;

		/// <summary>
		/// MEF builds the instance through this constructor with both services. Only the commands
		/// and dialog requests are created here; no lookup is requested and Filter is not touched
		/// until InitViewData.
		/// </summary>
		[ImportingConstructor]
		public FilterInventoryViewModel(
			ILookupsDataService dataService,
			IPackItemTypeService packItemService)
		{
			_dataService = dataService;
			_packItemService = packItemService;

			// Every command points at a parameterless Show method that builds the rows for one
			// pick list and raises a dialog.
			_selectCurrentLocationCommand = new DelegateCommand(ShowCurrentLocation);
			_selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
			_selectCategoryCommand = new DelegateCommand(ShowCategory);
			_selectDefaultTransferPointCommand = new DelegateCommand(ShowDefaultTransferPoint);
			_selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
			_selectBudgetHolderCommand = new DelegateCommand(ShowBudgetHolder);
			_selectLevel1Command = new DelegateCommand(ShowLevel1);
			_selectLevel2Command = new DelegateCommand(ShowLevel2);
			_selectTheatreStockGroupCommand = new DelegateCommand(ShowTheatreStockGroups);
			_selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
			_selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
			_selectPositionTreeCommand = new DelegateCommand(ShowPositionTree);
			_selectRatingCommand = new DelegateCommand(ShowRating);
			_selectManualWashCommand = new DelegateCommand(ShowManualWashMethod);
			_selectMachineWashCommand = new DelegateCommand(ShowMachineWashMethod);
			_selectUltrasonicWashCommand = new DelegateCommand(ShowUltrasonicWashMethod);
			_selectSterileMethodCommand = new DelegateCommand(ShowSterileMethod);
			_selectSuppliersCommand = new DelegateCommand(ShowSuppliers);
			_selectLoanPackTypeCommand = new DelegateCommand(ShowLoanPackType);
			_selectSkillLevelCommand = new DelegateCommand(ShowSkillLevels);
			_selectPriorityCommand = new DelegateCommand(ShowPriority);

			// Two separate requests let the view host one dialog for flat lists and another for
			// the tree, and each dialog receives its own content type.
			_selectedItemRequest = new InteractionRequest<Confirmation>();
			_treeViewRequest = new InteractionRequest<Confirmation>();
		}

		/// <summary>
		/// These getters return the same command instance on every read, so a binding that reads
		/// the property again keeps the same object.
		/// </summary>
		public ICommand SelectCurrentLocationCommand
		{
			get { return _selectCurrentLocationCommand; }
		}

		public ICommand SelectSpecialityCommand
		{
			get { return _selectSpecialityCommand; }
		}

		public ICommand SelectCategoryCommand
		{
			get { return _selectCategoryCommand; }
		}

		public ICommand SelectDefaultTransferPointCommand
		{
			get { return _selectDefaultTransferPointCommand; }
		}

		public ICommand SelectCostCentreCommand
		{
			get { return _selectCostCentreCommand; }
		}

		public ICommand SelectBudgetHolderCommand
		{
			get { return _selectBudgetHolderCommand; }
		}

		public ICommand SelectLevel1Command
		{
			get { return _selectLevel1Command; }
		}

		public ICommand SelectLevel2Command
		{
			get { return _selectLevel2Command; }
		}

		public ICommand SelectTheatreStockGroupCommand
		{
			get { return _selectTheatreStockGroupCommand; }
		}

		public ICommand SelectOwnerSiteCommand
		{
			get { return _selectOwnerSiteCommand; }
		}

		public ICommand SelectProcessingSiteCommand
		{
			get { return _selectProcessingSiteCommand; }
		}

		public ICommand SelectPositionTreeCommand
		{
			get { return _selectPositionTreeCommand; }
		}

		public ICommand SelectRatingCommand
		{
			get { return _selectRatingCommand; }
		}

		public ICommand SelectManualWashCommand
		{
			get { return _selectManualWashCommand; }
		}

		public ICommand SelectMachineWashCommand
		{
			get { return _selectMachineWashCommand; }
		}

		public ICommand SelectUltrasonicWashCommand
		{
			get { return _selectUltrasonicWashCommand; }
		}

		public ICommand SelectSterileMethodCommand
		{
			get { return _selectSterileMethodCommand; }
		}

		public ICommand SelectSuppliersCommand
		{
			get { return _selectSuppliersCommand; }
		}

		public ICommand SelectLoanPackTypeCommand
		{
			get { return _selectLoanPackTypeCommand; }
		}

		public ICommand SelectSkillLevelCommand
		{
			get { return _selectSkillLevelCommand; }
		}

		public ICommand SelectPriorityCommand
		{
			get { return _selectPriorityCommand; }
		}

		/// <summary>
		/// A fixed caption. No notice is ever raised for it because it cannot change.
		/// </summary>
		public string Title
		{
			get
			{
				return "Inventory Filter";
			}
		}

		/// <summary>
		/// Read from the authorization service each time it is asked for. This class raises no
		/// change notice for it, so the view sees the value as of its own read.
		/// </summary>
		public bool IsMultiSite { get { return AuthorizationService.IsMultiSite; } }

		/// <summary>
		/// This is the same licence check ShowLoanPackType makes when it decides whether to offer
		/// the third-party loan row.
		/// </summary>
		public bool HasLoanKitModule
		{
			get { return AuthorizationService.IsLoanKitModuleLicenced; }
		}

		public bool ShowIncludeInactiveOption
		{
			// The visibility of the include-inactive option follows this setting; the option has
			// no setting of its own.
			get { return SettingService.GetBooleanSetting(SettingEnum.WarnWhenPackdetailchangesStatusTo); }
		}

		/// <summary>
		/// The view binds PackItemId, while the value lives in Filter.PackItemTypeId; the two names
		/// refer to one field.
		/// </summary>
		public Guid? PackItemId
		{
			get { return Filter.PackItemTypeId; }
			set
			{
				// This guard keeps sub-selections alive when a binding writes back the type that
				// is already chosen. Example: moving from type A to type B clears all six sub-ids,
				// but setting A again while A is chosen clears nothing and raises nothing.
				if (Filter.PackItemTypeId != value)
				{
					// Changing the top-level item type makes any type or size chosen under the old
					// type meaningless. All six sub-ids are cleared, and the views are told so
					// that only the matching sub-selector is shown.
					Filter.PackItemTypeId = value;

					// Reset all sub item types to null.
					Filter.InstrumentPackItemTypeId = null;
					Filter.LimitedUsePackItemTypeId = null;
					Filter.InstrumentPackItemSizeId = null;
					Filter.LimitedUsePackItemSizeId = null;
					Filter.ImplantPackItemTypeId = null;
					Filter.ImplantPackItemSizeId = null;

					// Each cleared id gets its own notice, so every bound sub-selector redraws as
					// empty, not only the visible one.
					RaisePropertyChanged(() => PackItemId);
					RaisePropertyChanged(() => InstrumentPackItemTypeId);
					RaisePropertyChanged(() => LimitedUsePackItemTypeId);
					RaisePropertyChanged(() => InstrumentPackItemSizeId);
					RaisePropertyChanged(() => LimitedUsePackItemSizeId);
					RaisePropertyChanged(() => ImplantPackItemTypeId);
					RaisePropertyChanged(() => ImplantPackItemSizeId);
					// Both derived flags read Filter.PackItemTypeId, so they must be raised after
					// it changes.
					RaisePropertyChanged(() => IsLimitedUseItem);
					RaisePropertyChanged(() => IsImplantItem);
				}
			}
		}

		public bool IsLimitedUseItem
		{
			// This is worked out by the item-type service from the currently chosen type id on
			// every read. It has no backing field.
			get { return _packItemService.IsLimitedUsePackItem(Filter.PackItemTypeId); }
		}

		/// <summary>
		/// Like IsLimitedUseItem, this has no backing field and is worked out again on every read.
		/// The view only reads it again when the PackItemId setter raises it.
		/// </summary>
		public bool IsImplantItem
		{
			get { return _packItemService.IsImplantPackItem(Filter.PackItemTypeId); }
		}

		/// <summary>
		/// A view name for Filter.PageSize. The value is stored as given with no range check here,
		/// so zero or a negative number reaches the filter unchanged.
		/// </summary>
		public int MaximumRecordsPerPage
		{
			get { return Filter.PageSize; }
			set
			{
				// Every wrapper property in this class has this shape: compare with the filter's
				// value, assign, then raise. An equal value raises nothing, so a binding that
				// writes back what it just read causes no further notice.
				if (Filter.PageSize != value)
				{
					Filter.PageSize = value;
					RaisePropertyChanged(() => MaximumRecordsPerPage);
				}
			}
		}

		public bool WeightFromEnabled
		{
			// The "from" box is enabled only when the weight filter type is Between.
			// WeightFilterType raises this flag when it changes.
			get { return Filter.WeightFilterType == ReportNumericFilterTypeEnum.Between; }
		}

		/// <summary>
		/// Stored on the filter like the other flags. Whether the option is shown at all is decided
		/// by ShowIncludeInactiveOption, not here.
		/// </summary>
		public bool IncludeInactive
		{
			get { return Filter.IncludeInactive; }
			set
			{
				if (Filter.IncludeInactive != value)
				{
					Filter.IncludeInactive = value;
					RaisePropertyChanged(() => IncludeInactive);
				}
			}
		}

		/// <summary>
		/// The three type ids and three size ids below only mean something under the item type that
		/// matches them. They do not clear one another; only the PackItemId setter clears them, all
		/// six together.
		/// </summary>
		public Guid? InstrumentPackItemTypeId
		{
			get { return Filter.InstrumentPackItemTypeId; }
			set
			{
				if (Filter.InstrumentPackItemTypeId != value)
				{
					Filter.InstrumentPackItemTypeId = value;
					RaisePropertyChanged(() => InstrumentPackItemTypeId);
				}
			}
		}

		public Guid? LimitedUsePackItemTypeId
		{
			get { return Filter.LimitedUsePackItemTypeId; }
			set
			{
				if (Filter.LimitedUsePackItemTypeId != value)
				{
					Filter.LimitedUsePackItemTypeId = value;
					RaisePropertyChanged(() => LimitedUsePackItemTypeId);
				}
			}
		}

		public Guid? ImplantPackItemTypeId
		{
			get { return Filter.ImplantPackItemTypeId; }
			set
			{
				if (Filter.ImplantPackItemTypeId != value)
				{
					Filter.ImplantPackItemTypeId = value;
					RaisePropertyChanged(() => ImplantPackItemTypeId);
				}
			}
		}

		/// <summary>
		/// Pack group does not depend on the item type, so the PackItemId setter leaves it alone.
		/// </summary>
		public Guid? PackGroupId
		{
			get { return Filter.PackGroupId; }
			set
			{
				if (Filter.PackGroupId != value)
				{
					Filter.PackGroupId = value;
					RaisePropertyChanged(() => PackGroupId);
				}
			}
		}

		/// <summary>
		/// The string comparison here is ordinal and allows null. Changing null to an empty string
		/// counts as a change and raises a notice, while setting "abc" over "abc" does not.
		/// </summary>
		public string Description
		{
			get { return Filter.Description; }
			set
			{
				if (Filter.Description != value)
				{
					Filter.Description = value;
					RaisePropertyChanged(() => Description);
				}
			}
		}

		public string QualityControl
		{
			get { return Filter.QualityControl; }
			set
			{
				if (Filter.QualityControl != value)
				{
					Filter.QualityControl = value;
					RaisePropertyChanged(() => QualityControl);
				}
			}
		}

		public Guid? InstrumentPackItemSizeId
		{
			get { return Filter.InstrumentPackItemSizeId; }
			set
			{
				if (Filter.InstrumentPackItemSizeId != value)
				{
					Filter.InstrumentPackItemSizeId = value;
					RaisePropertyChanged(() => InstrumentPackItemSizeId);
				}
			}
		}

		public Guid? LimitedUsePackItemSizeId
		{
			get { return Filter.LimitedUsePackItemSizeId; }
			set
			{
				if (Filter.LimitedUsePackItemSizeId != value)
				{
					Filter.LimitedUsePackItemSizeId = value;
					RaisePropertyChanged(() => LimitedUsePackItemSizeId);
				}
			}
		}

		public Guid? ImplantPackItemSizeId
		{
			get { return Filter.ImplantPackItemSizeId; }
			set
			{
				if (Filter.ImplantPackItemSizeId != value)
				{
					Filter.ImplantPackItemSizeId = value;
					RaisePropertyChanged(() => ImplantPackItemSizeId);
				}
			}
		}

		/// <summary>
		/// The view name differs from the filter field: this reads and writes
		/// Filter.ManufacturerId.
		/// </summary>
		public Guid? PackManufacturerId
		{
			get { return Filter.ManufacturerId; }
			set
			{
				if (Filter.ManufacturerId != value)
				{
					Filter.ManufacturerId = value;
					RaisePropertyChanged(() => PackManufacturerId);
				}
			}
		}

		public Guid? PackModelId
		{
			get { return Filter.PackModelId; }
			set
			{
				if (Filter.PackModelId != value)
				{
					Filter.PackModelId = value;
					RaisePropertyChanged(() => PackModelId);
				}
			}
		}

		/// <summary>
		/// Held as free text on the filter. No trimming or case change is done before it is stored.
		/// </summary>
		public string SerialNo
		{
			get { return Filter.SerialNo; }
			set
			{
				if (Filter.SerialNo != value)
				{
					Filter.SerialNo = value;
					RaisePropertyChanged(() => SerialNo);
				}
			}
		}

		/// <summary>
		/// The lifted comparison on decimal? treats null and zero as different values, so clearing
		/// a box that held 0 still raises a notice.
		/// </summary>
		public decimal? WeightFrom
		{
			get { return Filter.WeightFrom; }
			set
			{
				if (Filter.WeightFrom != value)
				{
					Filter.WeightFrom = value;
					RaisePropertyChanged(() => WeightFrom);
				}
			}
		}

		public ReportNumericFilterTypeEnum WeightFilterType
		{
			get { return Filter.WeightFilterType; }
			set
			{
				if (Filter.WeightFilterType != value)
				{
					Filter.WeightFilterType = value;
					RaisePropertyChanged(() => WeightFilterType);
					// WeightFromEnabled is derived from this value, so bound controls must be told
					// that it changed too.
					RaisePropertyChanged(() => WeightFromEnabled);
				}
			}
		}

		/// <summary>
		/// Stored whatever the weight filter type is. WeightFromEnabled only governs whether the
		/// From box can be edited, not whether its value stays on the filter.
		/// </summary>
		public decimal? WeightTo
		{
			get { return Filter.WeightTo; }
			set
			{
				if (Filter.WeightTo != value)
				{
					Filter.WeightTo = value;
					RaisePropertyChanged(() => WeightTo);
				}
			}
		}

		/// <summary>
		/// From, To and the filter type are stored separately with no cross-check. Example: From 10
		/// and To 5 are both kept as entered.
		/// </summary>
		public int? QtyOfInstrumentsFrom
		{
			get { return Filter.QtyOfInstrumentsFrom; }
			set
			{
				if (Filter.QtyOfInstrumentsFrom != value)
				{
					Filter.QtyOfInstrumentsFrom = value;
					RaisePropertyChanged(() => QtyOfInstrumentsFrom);
				}
			}
		}

		public int? QtyOfInstrumentsTo
		{
			get { return Filter.QtyOfInstrumentsTo; }
			set
			{
				if (Filter.QtyOfInstrumentsTo != value)
				{
					Filter.QtyOfInstrumentsTo = value;
					RaisePropertyChanged(() => QtyOfInstrumentsTo);
				}
			}
		}

		/// <summary>
		/// Unlike WeightFilterType, changing this raises no extra enabled flag, so this class does
		/// not switch any From box on or off for instrument quantity.
		/// </summary>
		public ReportNumericFilterTypeEnum QtyOfInstrumentsFilterType
		{
			get { return Filter.QtyOfInstrumentsFilterType; }
			set
			{
				if (Filter.QtyOfInstrumentsFilterType != value)
				{
					Filter.QtyOfInstrumentsFilterType = value;
					RaisePropertyChanged(() => QtyOfInstrumentsFilterType);
				}
			}
		}

		/// <summary>
		/// Same shape as the instrument quantity triplet, stored in the missing-quantity fields of
		/// the filter.
		/// </summary>
		public int? QtyOfMissingFrom
		{
			get { return Filter.QtyOfMissingFrom; }
			set
			{
				if (Filter.QtyOfMissingFrom != value)
				{
					Filter.QtyOfMissingFrom = value;
					RaisePropertyChanged(() => QtyOfMissingFrom);
				}
			}
		}

		public int? QtyOfMissingTo
		{
			get { return Filter.QtyOfMissingTo; }
			set
			{
				if (Filter.QtyOfMissingTo != value)
				{
					Filter.QtyOfMissingTo = value;
					RaisePropertyChanged(() => QtyOfMissingTo);
				}
			}
		}

		public ReportNumericFilterTypeEnum QtyOfMissingFilterType
		{
			get { return Filter.QtyOfMissingFilterType; }
			set
			{
				if (Filter.QtyOfMissingFilterType != value)
				{
					Filter.QtyOfMissingFilterType = value;
					RaisePropertyChanged(() => QtyOfMissingFilterType);
				}
			}
		}

		/// <summary>
		/// The text and its exact-match flag below are stored side by side. Nothing here links
		/// them, so the flag keeps its value when the text is cleared.
		/// </summary>
		public string UserCode
		{
			get { return Filter.UserCode; }
			set
			{
				if (Filter.UserCode != value)
				{
					Filter.UserCode = value;
					RaisePropertyChanged(() => UserCode);
				}
			}
		}

		public bool UserCodeIsExactMatch
		{
			get { return Filter.UserCodeIsExactMatch; }
			set
			{
				if (Filter.UserCodeIsExactMatch != value)
				{
					Filter.UserCodeIsExactMatch = value;
					RaisePropertyChanged(() => UserCodeIsExactMatch);
				}
			}
		}

		/// <summary>
		/// The GIAI text and its exact-match flag are paired the same way as UserCode.
		/// </summary>
		public string GIAI
		{
			get { return Filter.GIAI; }
			set
			{
				if (Filter.GIAI != value)
				{
					Filter.GIAI = value;
					RaisePropertyChanged(() => GIAI);
				}
			}
		}

		public bool GIAICodeIsExactMatch
		{
			get { return Filter.GIAICodeIsExactMatch; }
			set
			{
				if (Filter.GIAICodeIsExactMatch != value)
				{
					Filter.GIAICodeIsExactMatch = value;
					RaisePropertyChanged(() => GIAICodeIsExactMatch);
				}
			}
		}

		/// <summary>
		/// UniqueCode and its exact-match flag are paired the same way as UserCode.
		/// </summary>
		public string UniqueCode
		{
			get { return Filter.UniqueCode; }
			set
			{
				if (Filter.UniqueCode != value)
				{
					Filter.UniqueCode = value;
					RaisePropertyChanged(() => UniqueCode);
				}
			}
		}

		public bool UniqueCodeIsExactMatch
		{
			get { return Filter.UniqueCodeIsExactMatch; }
			set
			{
				if (Filter.UniqueCodeIsExactMatch != value)
				{
					Filter.UniqueCodeIsExactMatch = value;
					RaisePropertyChanged(() => UniqueCodeIsExactMatch);
				}
			}
		}

		/// <summary>
		/// The scan date is paired with a ReportNumericFilterTypeEnum below, the same enum the
		/// numeric ranges use. This is Filter.LastScanDate; InitViewData clears
		/// Filter.LatestScanDate, which is a different field.
		/// </summary>
		public DateTime? LastScanDate
		{
			get { return Filter.LastScanDate; }
			set
			{
				if (Filter.LastScanDate != value)
				{
					Filter.LastScanDate = value;
					RaisePropertyChanged(() => LastScanDate);
				}
			}
		}

		public ReportNumericFilterTypeEnum LastScanDateFilterType
		{
			get { return Filter.LastScanDateFilterType; }
			set
			{
				if (Filter.LastScanDateFilterType != value)
				{
					Filter.LastScanDateFilterType = value;
					RaisePropertyChanged(() => LastScanDateFilterType);
				}
			}
		}

		/// <summary>
		/// A three-state value. The setter treats null, true and false as three distinct values, so
		/// going from false to null raises a notice.
		/// </summary>
		public bool? IsTrackable
		{
			get { return Filter.IsTrackable; }
			set
			{
				if (Filter.IsTrackable != value)
				{
					Filter.IsTrackable = value;
					RaisePropertyChanged(() => IsTrackable);
				}
			}
		}

		/// <summary>
		/// Starts as false on a new default filter. CreateDefaultFilter also raises this property
		/// so a bound check box shows that value.
		/// </summary>
		public bool? IsTemplate
		{
			get { return Filter.IsTemplate; }
			set
			{
				if (Filter.IsTemplate != value)
				{
					Filter.IsTemplate = value;
					RaisePropertyChanged(() => IsTemplate);
				}
			}
		}

		/// <summary>
		/// A month count stored as given. Null and zero are distinct, and no range check is made
		/// here.
		/// </summary>
		public int? ExpiresInMonths
		{
			get { return Filter.ExpiresInMonths; }
			set
			{
				if (Filter.ExpiresInMonths != value)
				{
					Filter.ExpiresInMonths = value;
					RaisePropertyChanged(() => ExpiresInMonths);
				}
			}
		}

		/// <summary>
		/// This flag and the ones down to HasActiveConcession are all nullable three-state values
		/// with the same compare, assign, raise setter.
		/// </summary>
		public bool? HasSLA
		{
			get { return Filter.HasSLA; }
			set
			{
				if (Filter.HasSLA != value)
				{
					Filter.HasSLA = value;
					RaisePropertyChanged(() => HasSLA);
				}
			}
		}

		public bool? IsLoanedOut
		{
			get { return Filter.IsLoanedOut; }
			set
			{
				if (Filter.IsLoanedOut != value)
				{
					Filter.IsLoanedOut = value;
					RaisePropertyChanged(() => IsLoanedOut);
				}
			}
		}

		public bool? HasAlert
		{
			get { return Filter.HasAlert; }
			set
			{
				if (Filter.HasAlert != value)
				{
					Filter.HasAlert = value;
					RaisePropertyChanged(() => HasAlert);
				}
			}
		}

		public bool? HasImage
		{
			get { return Filter.HasImage; }
			set
			{
				if (Filter.HasImage != value)
				{
					Filter.HasImage = value;
					RaisePropertyChanged(() => HasImage);
				}
			}
		}

		public bool? HasDocument
		{
			get { return Filter.HasDocument; }
			set
			{
				if (Filter.HasDocument != value)
				{
					Filter.HasDocument = value;
					RaisePropertyChanged(() => HasDocument);
				}
			}
		}

		public bool? HasVideo
		{
			get { return Filter.HasVideo; }
			set
			{
				if (Filter.HasVideo != value)
				{
					Filter.HasVideo = value;
					RaisePropertyChanged(() => HasVideo);
				}
			}
		}

		public bool? IsLocked
		{
			get { return Filter.IsLocked; }
			set
			{
				if (Filter.IsLocked != value)
				{
					Filter.IsLocked = value;
					RaisePropertyChanged(() => IsLocked);
				}
			}
		}

		public bool? HasActiveNonConformance
		{
			get { return Filter.HasActiveNonConformance; }
			set
			{
				if (Filter.HasActiveNonConformance != value)
				{
					Filter.HasActiveNonConformance = value;
					RaisePropertyChanged(() => HasActiveNonConformance);
				}
			}
		}

		public bool? HasActiveConcession
		{
			get { return Filter.HasActiveConcession; }
			set
			{
				if (Filter.HasActiveConcession != value)
				{
					Filter.HasActiveConcession = value;
					RaisePropertyChanged(() => HasActiveConcession);
				}
			}
		}

		/// <summary>
		/// Paired with ConcessionExpiryDateFilterType below, like the other date and range fields.
		/// </summary>
		public DateTime? ConcessionExpiryDate
		{
			get { return Filter.ConcessionExpiryDate; }
			set
			{
				if (Filter.ConcessionExpiryDate != value)
				{
					Filter.ConcessionExpiryDate = value;
					RaisePropertyChanged(() => ConcessionExpiryDate);
				}
			}
		}
		
		public ReportNumericFilterTypeEnum ConcessionExpiryDateFilterType
		{
			get { return Filter.ConcessionExpiryDateFilterType; }
			set
			{
				if (Filter.ConcessionExpiryDateFilterType != value)
				{
					Filter.ConcessionExpiryDateFilterType = value;
					RaisePropertyChanged(() => ConcessionExpiryDateFilterType);
				}
			}
		}

		/// <summary>
		/// Each money or value range below is a filter type plus a From and To pair. The three are
		/// stored separately and not checked against each other.
		/// </summary>
		public ReportNumericFilterTypeEnum PackCostFilterType
		{
			get { return Filter.PackCostFilterType; }
			set
			{
				if (Filter.PackCostFilterType != value)
				{
					Filter.PackCostFilterType = value;
					RaisePropertyChanged(() => PackCostFilterType);
				}
			}
		}

		/// <summary>
		/// Equality on float? is exact, so a value that differs only in its last bits counts as a
		/// change. Null and 0 are different values here too.
		/// </summary>
		public float? PackCostFrom
		{
			get { return Filter.PackCostFrom; }
			set
			{
				if (Filter.PackCostFrom != value)
				{
					Filter.PackCostFrom = value;
					RaisePropertyChanged(() => PackCostFrom);
				}
			}
		}

		public float? PackCostTo
		{
			get { return Filter.PackCostTo; }
			set
			{
				if (Filter.PackCostTo != value)
				{
					Filter.PackCostTo = value;
					RaisePropertyChanged(() => PackCostTo);
				}
			}
		}

		/// <summary>
		/// Same triplet shape as pack cost, stored in the SMV fields.
		/// </summary>
		public ReportNumericFilterTypeEnum PackSMVFilterType
		{
			get { return Filter.PackSMVFilterType; }
			set
			{
				if (Filter.PackSMVFilterType != value)
				{
					Filter.PackSMVFilterType = value;
					RaisePropertyChanged(() => PackSMVFilterType);
				}
			}
		}

		public float? PackSMVFrom
		{
			get { return Filter.PackSMVFrom; }
			set
			{
				if (Filter.PackSMVFrom != value)
				{
					Filter.PackSMVFrom = value;
					RaisePropertyChanged(() => PackSMVFrom);
				}
			}
		}

		public float? PackSMVTo
		{
			get { return Filter.PackSMVTo; }
			set
			{
				if (Filter.PackSMVTo != value)
				{
					Filter.PackSMVTo = value;
					RaisePropertyChanged(() => PackSMVTo);
				}
			}
		}

		/// <summary>
		/// The stock cost triplet is kept apart from pack cost on the filter.
		/// </summary>
		public ReportNumericFilterTypeEnum StockCostFilterType
		{
			get { return Filter.StockCostFilterType; }
			set
			{
				if (Filter.StockCostFilterType != value)
				{
					Filter.StockCostFilterType = value;
					RaisePropertyChanged(() => StockCostFilterType);
				}
			}
		}

		public float? StockCostFrom
		{
			get { return Filter.StockCostFrom; }
			set
			{
				if (Filter.StockCostFrom != value)
				{
					Filter.StockCostFrom = value;
					RaisePropertyChanged(() => StockCostFrom);
				}
			}
		}

		public float? StockCostTo
		{
			get { return Filter.StockCostTo; }
			set
			{
				if (Filter.StockCostTo != value)
				{
					Filter.StockCostTo = value;
					RaisePropertyChanged(() => StockCostTo);
				}
			}
		}

		public ReportNumericFilterTypeEnum StockSMVFilterType
		{
			get { return Filter.StockSMVFilterType; }
			set
			{
				if (Filter.StockSMVFilterType != value)
				{
					Filter.StockSMVFilterType = value;
					RaisePropertyChanged(() => StockSMVFilterType);
				}
			}
		}

		public float? StockSMVFrom
		{
			get { return Filter.StockSMVFrom; }
			set
			{
				if (Filter.StockSMVFrom != value)
				{
					Filter.StockSMVFrom = value;
					RaisePropertyChanged(() => StockSMVFrom);
				}
			}
		}

		public float? StockSMVTo
		{
			get { return Filter.StockSMVTo; }
			set
			{
				if (Filter.StockSMVTo != value)
				{
					Filter.StockSMVTo = value;
					RaisePropertyChanged(() => StockSMVTo);
				}
			}
		}

		/// <summary>
		/// Purchase price uses decimal? rather than float?, unlike the cost and SMV ranges above.
		/// </summary>
		public ReportNumericFilterTypeEnum PurchasePriceFilterType
		{
			get { return Filter.PurchasePriceFilterType; }
			set
			{
				if (Filter.PurchasePriceFilterType != value)
				{
					Filter.PurchasePriceFilterType = value;
					RaisePropertyChanged(() => PurchasePriceFilterType);
				}
			}
		}

		public decimal? PurchasePriceFrom
		{
			get { return Filter.PurchasePriceFrom; }
			set
			{
				if (Filter.PurchasePriceFrom != value)
				{
					Filter.PurchasePriceFrom = value;
					RaisePropertyChanged(() => PurchasePriceFrom);
				}
			}
		}

		public decimal? PurchasePriceTo
		{
			get { return Filter.PurchasePriceTo; }
			set
			{
				if (Filter.PurchasePriceTo != value)
				{
					Filter.PurchasePriceTo = value;
					RaisePropertyChanged(() => PurchasePriceTo);
				}
			}
		}

		/// <summary>
		/// The purchase date has a single value plus a filter type, with no To value.
		/// </summary>
		public ReportNumericFilterTypeEnum PurchaseDateFilterType
		{
			get { return Filter.PurchaseDateFilterType; }
			set
			{
				if (Filter.PurchaseDateFilterType != value)
				{
					Filter.PurchaseDateFilterType = value;
					RaisePropertyChanged(() => PurchaseDateFilterType);
				}
			}
		}

		public DateTime? PurchaseDate
		{
			get { return Filter.PurchaseDate; }
			set
			{
				if (Filter.PurchaseDate != value)
				{
					Filter.PurchaseDate = value;
					RaisePropertyChanged(() => PurchaseDate);
				}
			}
		}

		/// <summary>
		/// The setter compares references, not contents. Every lookup callback builds a new
		/// collection, so each arrival replaces the old one and raises a notice even when the items
		/// are the same.
		/// </summary>
		public ObservableCollection<LookupHeaderDTO> PackItems
		{
			get { return _packItems; }
			set
			{
				if (_packItems != value)
				{
					_packItems = value;
					RaisePropertyChanged(() => PackItems);
				}
			}
		}

		public ObservableCollection<LookupHeaderDTO> InstrumentPackItemTypes
		{
			get { return _instrumentPackItemTypes; }
			set
			{
				if (_instrumentPackItemTypes != value)
				{
					_instrumentPackItemTypes = value;
					RaisePropertyChanged(() => InstrumentPackItemTypes);
				}
			}
		}

		public ObservableCollection<LookupHeaderDTO> LimitedUsePackItemTypes
		{
			get { return _limitedUsePackItemTypes; }
			set
			{
				if (_limitedUsePackItemTypes != value)
				{
					_limitedUsePackItemTypes = value;
					RaisePropertyChanged(() => LimitedUsePackItemTypes);
				}
			}
		}

		public ObservableCollection<LookupHeaderDTO> ImplantPackItemTypes
		{
			get { return _implantPackItemTypes; }
			set
			{
				if (_implantPackItemTypes != value)
				{
					_implantPackItemTypes = value;
					RaisePropertyChanged(() => ImplantPackItemTypes);
				}
			}
		}

		/// <summary>
		/// Same setter that replaces the reference, as in PackItems; pack groups are filled once by
		/// InitViewData.
		/// </summary>
		public ObservableCollection<LookupHeaderDTO> PackGroups
		{
			get { return _packGroups; }
			set
			{
				if (_packGroups != value)
				{
					_packGroups = value;
					RaisePropertyChanged(() => PackGroups);
				}
			}
		}

		/// <summary>
		/// The three size collections mirror the three type collections and are each filled by
		/// their own lookup.
		/// </summary>
		public ObservableCollection<LookupHeaderDTO> InstrumentPackItemSizes
		{
			get { return _instrumentPackItemSizes; }
			set
			{
				if (_instrumentPackItemSizes != value)
				{
					_instrumentPackItemSizes = value;
					RaisePropertyChanged(() => InstrumentPackItemSizes);
				}
			}
		}

		public ObservableCollection<LookupHeaderDTO> LimitedUsePackItemSizes
		{
			get { return _limitedUsePackItemSizes; }
			set
			{
				if (_limitedUsePackItemSizes != value)
				{
					_limitedUsePackItemSizes = value;
					RaisePropertyChanged(() => LimitedUsePackItemSizes);
				}
			}
		}

		public ObservableCollection<LookupHeaderDTO> ImplantPackItemSizes
		{
			get { return _implantPackItemSizes; }
			set
			{
				if (_implantPackItemSizes != value)
				{
					_implantPackItemSizes = value;
					RaisePropertyChanged(() => ImplantPackItemSizes);
				}
			}
		}

		/// <summary>
		/// Filled with manufacturers already sorted by description, so the drop-down shows them in
		/// that order.
		/// </summary>
		public ObservableCollection<LookupHeaderDTO> PackManufacturers
		{
			get { return _packManufacturers; }
			set
			{
				if (_packManufacturers != value)
				{
					_packManufacturers = value;
					RaisePropertyChanged(() => PackManufacturers);
				}
			}
		}

		public ObservableCollection<LookupHeaderDTO> PackModels
		{
			get { return _packModels; }
			set
			{
				if (_packModels != value)
				{
					_packModels = value;
					RaisePropertyChanged(() => PackModels);
				}
			}
		}

		/// <summary>
		/// A fresh anonymous object is yielded for each value on every enumeration. Its Name
		/// property carries the enum value itself, not a string.
		/// </summary>
		public IEnumerable<object> PackPriorities
		{
			get
			{
				// These are the same three values, in the same order, as the fixed rows
				// ShowPriority builds.
				yield return new { Name = PackPriorityEnum.None };
				yield return new { Name = PackPriorityEnum.Permanent };
				yield return new { Name = PackPriorityEnum.Temporary };
			}
		}

		/// <summary>
		/// The view's interaction trigger listens on this. It is raised only through
		/// ShowMultiSelect.
		/// </summary>
		public IInteractionRequest SelectedItemRequest
		{
			get { return _selectedItemRequest; }
		}

		/// <summary>
		/// Every flat-list Show method calls this as its last step, after setting _selectedItemEnum
		/// and ticking the rows already stored.
		/// </summary>
		private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
		{
			// The callback runs only after the dialog closes. Content is handed to the dialog
			// as-is, so the same list comes back with the user's IsSelected changes on it.
			_selectedItemRequest.Raise(
				new Confirmation
				{
					Title = title,
					Content = content
				},
				confirmation =>
				{
					// A cancelled dialog skips the update entirely. Every Show method builds a
					// fresh row list, so ticks made before cancelling are dropped and the filter
					// keeps its earlier value.
					if (confirmation.Confirmed)
					{
						// This cast relies on the dialog returning the same content type that
						// ShowMultiSelect put in.
						HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
					}
				});
		}

		/// <summary>
		/// There is no default branch, so a value not listed falls through without touching the
		/// filter.
		/// </summary>
		private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
		{
			// _selectedItemEnum is set by whichever Show method ran last. The response is routed
			// by that field, so every Show method must set it before raising the dialog.
			switch (_selectedItemEnum)
			{
				case MultiSelectEnum.CurrentLocation:
					UpdateCurrentLocationFilter(response);
					break;
				case MultiSelectEnum.Speciality:
					UpdateSpecialityFilter(response);
					break;
				case MultiSelectEnum.Category:
					UpdateCategoryFilter(response);
					break;
				case MultiSelectEnum.DefaultTransferPoint:
					UpdateDefaultTransferPointFilter(response);
					break;
				case MultiSelectEnum.CostCentre:
					UpdateCostCentreFilter(response);
					break;
				case MultiSelectEnum.BudgetHolder:
					UpdateBudgetHolderFilter(response);
					break;
				case MultiSelectEnum.Level1:
					UpdateLevel1Filter(response);
					break;
				case MultiSelectEnum.Level2:
					UpdateLevel2Filter(response);
					break;
				case MultiSelectEnum.OwnerSite:
					UpdateOwnerSiteFilter(response);
					break;
				case MultiSelectEnum.ProcessingSite:
					UpdateProcessingSiteFilter(response);
					break;
				case MultiSelectEnum.Rating:
					UpdateRatingFilter(response);
					break;
				case MultiSelectEnum.ManualWashMethod:
					UpdateManualWashMethodFilter(response);
					break;
				case MultiSelectEnum.MachineWashMethod:
					UpdateMachineWashMethodFilter(response);
					break;
				case MultiSelectEnum.UltrasonicWashMethod:
					UpdateUltrasonicWashMethodFilter(response);
					break;
				case MultiSelectEnum.SterileMethod:
					UpdateSterileMethodFilter(response);
					break;
				case MultiSelectEnum.TheatreStockGroups:
					UpdateTheatreStockGroupFilter(response);
					break;
				case MultiSelectEnum.Suppliers:
					UpdateSuppliersFilter(response);
					break;
				case MultiSelectEnum.LoanPackType:
					UpdateLoanPackTypeFilter(response);
					break;
				case MultiSelectEnum.SkillLevel:
					UpdateSkillLevelsFilter(response);
					break;
				case MultiSelectEnum.Priority:
					UpdatePriorityFilter(response);
					break;
				// Position uses the tree dialog and is handled in HandleTreeViewResponse. A
				// flat-list response never reaches it.
				case MultiSelectEnum.Position:
					break;
			}
		}

		/// <summary>
		/// This records which pick list is open, so the shared dialog response can be sent to the
		/// right filter field.
		/// </summary>
		private enum MultiSelectEnum
		{
			CurrentLocation,
			Speciality,
			Category,
			DefaultTransferPoint,
			CostCentre,
			BudgetHolder,
			Level1,
			Level2,
			OwnerSite,
			ProcessingSite,
			Position,
			Rating,
			ManualWashMethod,
			MachineWashMethod,
			UltrasonicWashMethod,
			SterileMethod,
			TheatreStockGroups,
			Suppliers,
			LoanPackType,
			SkillLevel,
			Priority
		}

		/// <summary>
		/// With fullReset true, every multi-select list is cleared. Otherwise only lists that are
		/// present but empty become null, which keeps the filter's "not set" meaning as null.
		/// TheatreStockGroupIds is only included in the second branch, so an empty selection there
		/// reaches the search as null.
		/// </summary>
		private void ResetMultiSiteLists(bool fullReset)
		{
			// This returns quietly when no filter exists yet, so callers can run it before the
			// filter is created.
			if (Filter == null)
			{
				return;
			}

			// In this branch each listed field is set to null whatever it held.
			if (fullReset)
			{
				Filter.CurrentLocationIds = null;
				Filter.SpecialityIds = null;
				Filter.DefaultTransferPointIds = null;
				Filter.CostCentreIds = null;
				Filter.BudgetHolderIds = null;
				Filter.Level1Ids = null;
				Filter.Level2Ids = null;
				Filter.OwnerSiteIds = null;
				Filter.ProcessingSiteIds = null;
				Filter.CategoryIds = null;
				Filter.PositionDescriptions = null;
				Filter.RatingIds = null;
				Filter.ManualWashMethodIds = null;
				Filter.MachineWashMethodIds = null;
				Filter.UltrasonicWashMethodIds = null;
				Filter.SterileMethodIds = null;
				Filter.SupplierIds = null;
				Filter.LoanPackTypes = null;
				Filter.SkillLevelIds = null;
				Filter.PackPriorities = null;
			}
			else
			{
				// Worked example of this branch: CurrentLocationIds of [] becomes null, a list
				// with one id is kept, and null stays null. The same test repeats for each list
				// below.
				if (Filter.CurrentLocationIds != null && Filter.CurrentLocationIds.Count == 0)
					Filter.CurrentLocationIds = null;
				if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
					Filter.SpecialityIds = null;
				if (Filter.DefaultTransferPointIds != null && Filter.DefaultTransferPointIds.Count == 0)
					Filter.DefaultTransferPointIds = null;
				if (Filter.CostCentreIds != null && Filter.CostCentreIds.Count == 0)
					Filter.CostCentreIds = null;
				if (Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count == 0)
					Filter.BudgetHolderIds = null;
				if (Filter.Level1Ids != null && Filter.Level1Ids.Count == 0)
					Filter.Level1Ids = null;
				if (Filter.Level2Ids != null && Filter.Level2Ids.Count == 0)
					Filter.Level2Ids = null;
				if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
					Filter.OwnerSiteIds = null;
				if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
					Filter.ProcessingSiteIds = null;
				if (Filter.CategoryIds != null && Filter.CategoryIds.Count == 0)
					Filter.CategoryIds = null;
				if (Filter.PositionDescriptions != null && Filter.PositionDescriptions.Count == 0)
					Filter.PositionDescriptions = null;
				if (Filter.RatingIds != null && Filter.RatingIds.Count == 0)
					Filter.RatingIds = null;
				if (Filter.ManualWashMethodIds != null && Filter.ManualWashMethodIds.Count == 0)
					Filter.ManualWashMethodIds = null;
				if (Filter.MachineWashMethodIds != null && Filter.MachineWashMethodIds.Count == 0)
					Filter.MachineWashMethodIds = null;
				if (Filter.UltrasonicWashMethodIds != null && Filter.UltrasonicWashMethodIds.Count == 0)
					Filter.UltrasonicWashMethodIds = null;
				if (Filter.SterileMethodIds != null && Filter.SterileMethodIds.Count == 0)
					Filter.SterileMethodIds = null;
				if (Filter.SupplierIds != null && Filter.SupplierIds.Count == 0)
					Filter.SupplierIds = null;
				if (Filter.LoanPackTypes != null && Filter.LoanPackTypes.Count == 0)
					Filter.LoanPackTypes = null;
				if (Filter.SkillLevelIds != null && Filter.SkillLevelIds.Count == 0)
					Filter.SkillLevelIds = null;
				if (Filter.PackPriorities != null && Filter.PackPriorities.Count == 0)
					Filter.PackPriorities = null;
				if (Filter.TheatreStockGroupIds != null && Filter.TheatreStockGroupIds.Count == 0)
					Filter.TheatreStockGroupIds = null;
			}
		}

		/// <summary>
		/// The view's tree dialog trigger listens on this. It is raised only through ShowTreeView.
		/// </summary>
		public IInteractionRequest TreeViewRequest
		{
			get { return _treeViewRequest; }
		}

		/// <summary>
		/// Mirrors ShowMultiSelect for the tree content type. A cancelled tree dialog leaves
		/// Filter.PositionDescriptions unchanged.
		/// </summary>
		private void ShowTreeView(List<SelectedItemTreeViewModel> content, string title)
		{
			_treeViewRequest.Raise(
				new Confirmation
				{
					Title = title,
					Content = content
				},
				confirmation =>
				{
					if (confirmation.Confirmed)
					{
						// The content is the tree built in ShowPositionTree and comes back with
						// the user's ticks on it.
						HandleTreeViewResponse((List<SelectedItemTreeViewModel>)confirmation.Content);
					}
				});
		}

		private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
		{
			// Only Position is handled, since no other selection opens the tree dialog.
			switch (_selectedItemEnum)
			{
				case MultiSelectEnum.Position:
					UpdatePositionTreeFilter(response);
					break;
			}
		}

		private void ShowCurrentLocation()
		{
			// The lists arrive asynchronously from InitViewData; until then no dialog is opened.
			if (_transferPointList == null)
			{
				return;
			}
			// Set only after the guard, so a click before the list arrives leaves the record of
			// the last opened pick list as it was.
			_selectedItemEnum = MultiSelectEnum.CurrentLocation;

			// _transferPointList is filled asynchronously in InitViewData. It is null until that
			// callback has run, and no dialog is opened before then. The same applies to every
			// lookup list used by the other Show methods.
			var selectionList = new List<SelectedItemViewModel>();

			// One row per lookup entry, in the description order into which InitViewData sorted
			// the transfer points.
			foreach (var item in _transferPointList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.CurrentLocationIds != null)
			{
				// Rows are ticked by id. An id stored in the filter that no row carries ticks
				// nothing, and it is dropped when this dialog is next confirmed, because the
				// Update method rebuilds the list from rows only. Example: stored [a, x] with rows
				// a and b ticks only a, and confirming unchanged stores [a].
				foreach (var item in selectionList.Where(x => Filter.CurrentLocationIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Current Location");
		}

		/// <summary>
		/// HandleMultiSelectResponse routes here when _selectedItemEnum is CurrentLocation. The old
		/// id list is replaced, not merged with the new one.
		/// </summary>
		private void UpdateCurrentLocationFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				// When confirmed with nothing ticked, this stores an empty list and not null.
				// Search later turns that back into null.
				Filter.CurrentLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				// The filter list itself raises nothing, so this notice is what refreshes the
				// view's indicator for this pick list.
				RaisePropertyChanged(() => IsCurrentLocationSelected);
			}
		}

		public bool IsCurrentLocationSelected
		{
			// An empty list counts as not selected. This is the same rule ResetMultiSiteLists
			// uses.
			get { return Filter.CurrentLocationIds != null && Filter.CurrentLocationIds.Count > 0; }
		}

		/// <summary>
		/// Same steps as ShowCurrentLocation: guard on the loaded list, record the pick list, build
		/// rows, tick stored ids, raise the dialog. Here the source is the specialities and the
		/// target is SpecialityIds.
		/// </summary>
		private void ShowSpeciality()
		{
			if (_packSpecialities == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Speciality;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _packSpecialities)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.SpecialityIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Speciality");
		}

		/// <summary>
		/// Replaces SpecialityIds with the ticked row ids. An empty tick set gives an empty list,
		/// which Search later turns into null.
		/// </summary>
		private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsSpecialitySelected);
			}
		}

		/// <summary>
		/// True only for a non-null list with at least one id, so an empty list from a confirmed
		/// dialog shows as not selected.
		/// </summary>
		public bool IsSpecialitySelected
		{
			get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
		}

		/// <summary>
		/// Unlike most pick lists, this one puts a fixed row ahead of the loaded categories before
		/// ticking.
		/// </summary>
		private void ShowCategory()
		{
			if (_packCategories == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Category;

			var selectionList = new List<SelectedItemViewModel>();

            // A "No Category" row with Id Guid.Empty goes first, so packs without a category can
            // be picked. That id is passed to the filter like any other.
            selectionList.Add(new SelectedItemViewModel(new ForeignKeyItem { Id = Guid.Empty, Description = "No Category", IsActive = true }));

			// Categories are used in the order the lookup returned them, because InitViewData does
			// not sort them.
			foreach (var item in _packCategories)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.CategoryIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.CategoryIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Category");
		}

		/// <summary>
		/// The fixed row's id is collected like any other ticked row and stored in CategoryIds with
		/// the rest.
		/// </summary>
		private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.CategoryIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsCategorySelected);
			}
		}

		public bool IsCategorySelected
		{
			get { return Filter.CategoryIds != null && Filter.CategoryIds.Count > 0; }
		}

		/// <summary>
		/// Uses the same guard and source list as ShowCurrentLocation, but reads and writes
		/// DefaultTransferPointIds.
		/// </summary>
		private void ShowDefaultTransferPoint()
		{
			if (_transferPointList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.DefaultTransferPoint;

			var selectionList = new List<SelectedItemViewModel>();

			// Default transfer points reuse the current-location list. Both pick lists always
			// offer the same choices.
			foreach (var item in _transferPointList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.DefaultTransferPointIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.DefaultTransferPointIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Default Transfer Point");
		}

		/// <summary>
		/// Routed here for DefaultTransferPoint. The current-location ids are left untouched, even
		/// though both pick lists share one source.
		/// </summary>
		private void UpdateDefaultTransferPointFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.DefaultTransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsDefaultTransferPointSelected);
			}
		}

		public bool IsDefaultTransferPointSelected
		{
			get { return Filter.DefaultTransferPointIds != null && Filter.DefaultTransferPointIds.Count > 0; }
		}

		/// <summary>
		/// The title names the transfer point cost centre, and the ids chosen here are kept in
		/// CostCentreIds.
		/// </summary>
		private void ShowCostCentre()
		{
			if (_costCentreList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.CostCentre;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _costCentreList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.CostCentreIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.CostCentreIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Transfer Point Cost Centre");
		}

		/// <summary>
		/// Replaces CostCentreIds with the ticked ids and refreshes its indicator.
		/// </summary>
		private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.CostCentreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsCostCentreSelected);
			}
		}

		public bool IsCostCentreSelected
		{
			get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; }
		}

		/// <summary>
		/// _budgetHolderList holds an ObservableCollection set in InitViewData, but here it is only
		/// enumerated to build rows.
		/// </summary>
		private void ShowBudgetHolder()
		{
			if (_budgetHolderList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.BudgetHolder;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _budgetHolderList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.BudgetHolderIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.BudgetHolderIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Transfer Point Budget Holder");
		}

		private void UpdateBudgetHolderFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.BudgetHolderIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsBudgetHolderSelected);
			}
		}

		public bool IsBudgetHolderSelected
		{
			get { return Filter.BudgetHolderIds != null && Filter.BudgetHolderIds.Count > 0; }
		}
		
		/// <summary>
		/// Level 1 and level 2 come from separate lookups and store into separate id lists, so
		/// choosing in one does not narrow the other.
		/// </summary>
		private void ShowLevel1()
		{
			if (_levelOneList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Level1;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _levelOneList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.Level1Ids != null)
			{
				foreach (var item in selectionList.Where(x => Filter.Level1Ids.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Transfer Point Level 1");
		}

		private void UpdateLevel1Filter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.Level1Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsLevel1Selected);
			}
		}

		public bool IsLevel1Selected
		{
			get { return Filter.Level1Ids != null && Filter.Level1Ids.Count > 0; }
		}

		/// <summary>
		/// Same steps as ShowLevel1, reading _levelTwoList and Level2Ids.
		/// </summary>
		private void ShowLevel2()
		{
			if (_levelTwoList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Level2;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _levelTwoList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.Level2Ids != null)
			{
				foreach (var item in selectionList.Where(x => Filter.Level2Ids.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

            ShowMultiSelect(selectionList, "Select Transfer Point Level 2");
		}

		private void UpdateLevel2Filter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.Level2Ids = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsLevel2Selected);
			}
		}

		public bool IsLevel2Selected
		{
			get { return Filter.Level2Ids != null && Filter.Level2Ids.Count > 0; }
		}

		/// <summary>
		/// The fixed "No Group Set" row goes first, ahead of the loaded groups, as in ShowCategory.
		/// </summary>
		private void ShowTheatreStockGroups()
		{
			if (_theatreItemGroupList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.TheatreStockGroups;

			var selectionList = new List<SelectedItemViewModel>();

		    // The "No Group Set" row uses Guid.Empty to stand for packs without a theatre stock
		    // group.
		    var noItemGroup = new SelectedItemViewModel("No Group Set", Guid.Empty, true);
		    selectionList.Add(noItemGroup);

            // Loaded groups follow the fixed row, in the description order set in InitViewData.
            foreach (var item in _theatreItemGroupList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.TheatreStockGroupIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.TheatreStockGroupIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Theatre Stock Groups");
		}

		/// <summary>
		/// An empty tick set stores an empty list, and Search turns it into null through
		/// ResetMultiSiteLists.
		/// </summary>
		private void UpdateTheatreStockGroupFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.TheatreStockGroupIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsTheatreStockGroupSelected);
			}
		}

		public bool IsTheatreStockGroupSelected
		{
			get { return Filter.TheatreStockGroupIds != null && Filter.TheatreStockGroupIds.Count > 0; }
		}

		/// <summary>
		/// Owner sites and processing sites come from separate lookups, both sorted by description
		/// in InitViewData, and are stored in separate id lists.
		/// </summary>
		private void ShowOwnerSite()
		{
			if (_siteList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.OwnerSite;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _siteList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.OwnerSiteIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Owner Site");
		}

		private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsOwnerSiteSelected);
			}
		}

		public bool IsOwnerSiteSelected
		{
			get { return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0; }
		}

		/// <summary>
		/// Same steps as ShowOwnerSite, reading _processingSitesList and writing ProcessingSiteIds.
		/// </summary>
		private void ShowProcessingSite()
		{
			if (_processingSitesList == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.ProcessingSite;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _processingSitesList)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.ProcessingSiteIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Processing Site");
		}

		private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsProcessingSiteSelected);
			}
		}

		public bool IsProcessingSiteSelected
		{
			get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
		}

		/// <summary>
		/// The only pick list that uses the tree dialog. It still records its kind in
		/// _selectedItemEnum so HandleTreeViewResponse can route the answer.
		/// </summary>
		private void ShowPositionTree()
		{
			if (_packStatusArea == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Position;

			var selectionList = new List<SelectedItemTreeViewModel>();

			// The tree has two levels. Each status area is a parent and its status descriptions
			// are the children. The filter stores only child descriptions as strings.
			foreach (var area in _packStatusArea)
			{
				// A parent row carries only the area description. It has no id, and
				// UpdatePositionTreeFilter never stores it.
				var areaItem = new SelectedItemTreeViewModel();
				var childItemList = new List<SelectedItemTreeViewModel>();

				foreach (var status in area.StatusDescList)
				{
					var childItem = new SelectedItemTreeViewModel
					{
						Description = status,
						IsSelected = false
					};

					childItemList.Add(childItem);
				}

				// Children are attached after the inner loop, so each area gets its own new child
				// list.
				areaItem.Description = area.AreaDescription;
				areaItem.IsSelected = false;
				areaItem.Children = childItemList;

				selectionList.Add(areaItem);
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.PositionDescriptions != null)
			{
				// Worked example for the parent check: an area with three statuses where two
				// descriptions are stored gets those two ticked and its parent left clear; with
				// all three stored, the parent is ticked too. An area with no statuses has zero of
				// zero ticked, so its parent is ticked whenever PositionDescriptions is non-null.
				foreach (var parentItem in selectionList)
				{
					// Matching is on description text, so two statuses with the same description
					// in different areas are ticked together.
					foreach (var childItem in parentItem.Children.Where(x => Filter.PositionDescriptions.Contains(x.Description)))
					{
						childItem.IsSelected = true;
					}

					// If all Children are selected, check the parent too.
					if (parentItem.Children.Count() == parentItem.Children.Where(x => x.IsSelected).Count())
					{
						parentItem.IsSelected = true;
					}
				}
			}

			ShowTreeView(selectionList, "Select Current Position");
		}

		/// <summary>
		/// Reached only from HandleTreeViewResponse, never from the flat-list handler.
		/// </summary>
		private void UpdatePositionTreeFilter(List<SelectedItemTreeViewModel> response)
		{
			if (response != null)
			{
				// The list is rebuilt from scratch. Only ticked children are kept, and parent
				// ticks are not stored.
				Filter.PositionDescriptions = new List<string>();

				foreach (var parentItem in response)
				{
					// A ticked parent whose children are not ticked adds nothing, since only child
					// flags are read.
					foreach (var childItem in parentItem.Children)
					{
						if (childItem.IsSelected)
						{
							// A description is added once per ticked child, so two ticked children
							// with the same description in different areas put that string in the
							// list twice.
							Filter.PositionDescriptions.Add(childItem.Description);
						}
					}
				}

				// This refreshes the position indicator; the tree rows themselves are discarded
				// after this point.
				RaisePropertyChanged(() => IsPositionSelected);
			}
		}

		public bool IsPositionSelected
		{
			get { return Filter.PositionDescriptions != null && Filter.PositionDescriptions.Count > 0; }
		}

		/// <summary>
		/// Same steps as ShowCurrentLocation, reading _packRatings and RatingIds.
		/// </summary>
		private void ShowRating()
		{
			if (_packRatings == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Rating;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _packRatings)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.RatingIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.RatingIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Rating");
		}

		/// <summary>
		/// Replaces RatingIds with the ticked ids. Nothing ticked leaves an empty list for Search
		/// to null.
		/// </summary>
		private void UpdateRatingFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.RatingIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsRatingSelected);
			}
		}

		public bool IsRatingSelected
		{
			get { return Filter.RatingIds != null && Filter.RatingIds.Count > 0; }
		}

		private void ShowManualWashMethod()
		{
			if (_washMethods == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.ManualWashMethod;

			var selectionList = new List<SelectedItemViewModel>();

			// Manual, machine and ultrasonic pick lists all offer the same wash method list. Each
			// stores its choice in its own filter field.
			foreach (var item in _washMethods)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.ManualWashMethodIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.ManualWashMethodIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Manual Wash Method");
		}

		/// <summary>
		/// Stores only into ManualWashMethodIds; the machine and ultrasonic lists keep their
		/// values.
		/// </summary>
		private void UpdateManualWashMethodFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.ManualWashMethodIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsManualWashSelected);
			}
		}

		public bool IsManualWashSelected
		{
			get { return Filter.ManualWashMethodIds != null && Filter.ManualWashMethodIds.Count > 0; }
		}

		/// <summary>
		/// Uses the same wash method list as manual wash, but the ticks are read from and written
		/// to UltrasonicWashMethodIds.
		/// </summary>
		private void ShowUltrasonicWashMethod()
		{
			if (_washMethods == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.UltrasonicWashMethod;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _washMethods)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.UltrasonicWashMethodIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.UltrasonicWashMethodIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Ultrasonic Wash Option");
		}

		/// <summary>
		/// Stores only into UltrasonicWashMethodIds; the manual and machine lists are left as they
		/// were.
		/// </summary>
		private void UpdateUltrasonicWashMethodFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.UltrasonicWashMethodIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsUltrasonicWashSelected);
			}
		}

		public bool IsUltrasonicWashSelected
		{
			get { return Filter.UltrasonicWashMethodIds != null && Filter.UltrasonicWashMethodIds.Count > 0; }
		}

		/// <summary>
		/// Uses the same wash method list again, tied to MachineWashMethodIds.
		/// </summary>
		private void ShowMachineWashMethod()
		{
			if (_washMethods == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.MachineWashMethod;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _washMethods)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.MachineWashMethodIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.MachineWashMethodIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Machine Wash Method");
		}

		private void UpdateMachineWashMethodFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.MachineWashMethodIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsMachineWashSelected);
			}
		}

		public bool IsMachineWashSelected
		{
			get { return Filter.MachineWashMethodIds != null && Filter.MachineWashMethodIds.Count > 0; }
		}

		/// <summary>
		/// Same steps, reading _sterileMethods and SterileMethodIds.
		/// </summary>
		private void ShowSterileMethod()
		{
			if (_sterileMethods == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.SterileMethod;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _sterileMethods)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.SterileMethodIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.SterileMethodIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Sterile Method");
		}

		/// <summary>
		/// Replaces SterileMethodIds with the ticked ids and refreshes its indicator.
		/// </summary>
		private void UpdateSterileMethodFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.SterileMethodIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsSterileMethodSelected);
			}
		}

		public bool IsSterileMethodSelected
		{
			get { return Filter.SterileMethodIds != null && Filter.SterileMethodIds.Count > 0; }
		}

		/// <summary>
		/// Suppliers keep the order the lookup returned. Unlike the site and transfer-point lists,
		/// they are not sorted in InitViewData.
		/// </summary>
		private void ShowSuppliers()
		{
			if (_suppliers == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.Suppliers;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _suppliers)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.SupplierIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.SupplierIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Suppliers");
		}

		/// <summary>
		/// Replaces SupplierIds with the ticked ids and refreshes its indicator.
		/// </summary>
		private void UpdateSuppliersFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.SupplierIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsSuppliersSelected);
			}
		}

		public bool IsSuppliersSelected
		{
			get { return Filter.SupplierIds != null && Filter.SupplierIds.Count > 0; }
		}

		/// <summary>
		/// Rows are built here rather than loaded, so there is no null guard and the dialog can
		/// open at any time.
		/// </summary>
		private void ShowLoanPackType()
		{
			_selectedItemEnum = MultiSelectEnum.LoanPackType;

			var selectionList = new List<SelectedItemViewModel>();

			// Only add 3rd party loan option if licensed.
			if (AuthorizationService.IsLoanKitModuleLicenced)
			{
				// Each row's Name is the enum member name from ToString. Worked example: with the
				// licence there are two rows, third-party first and then non-loan; without it
				// there is only the non-loan row.
				selectionList.Add(new SelectedItemViewModel("Third party loan packs", LoanTypeEnum.ThirdPartyLoanPack.ToString(), true));
			}

			selectionList.Add(new SelectedItemViewModel("Non-loan packs", LoanTypeEnum.NonLoanPack.ToString(), true));

			// If any items are selected, check them.
			if (Filter != null && Filter.LoanPackTypes != null)
			{
				foreach (var item in Filter.LoanPackTypes)
				{
					// Each stored loan type is matched by its enum name to a row built above. If a
					// stored type has no row, for example third-party loan packs once the loan kit
					// licence is gone, FirstOrDefault returns null and setting IsSelected throws.
					selectionList.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Loan Pack Types");
		}

		/// <summary>
		/// Routed here for LoanPackType; the stored list is rebuilt from the ticked rows.
		/// </summary>
		private void UpdateLoanPackTypeFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				// A new list each time, so loan types not ticked on this confirmation are dropped.
				// Nothing ticked leaves an empty list for Search to null.
				Filter.LoanPackTypes = new List<LoanTypeEnum>();

				foreach (var item in response.Where(x => x.IsSelected))
				{
					// Enum.Parse reverses the ToString() used when the row was built. A row whose
					// Name is not a LoanTypeEnum member name would throw here.
					Filter.LoanPackTypes.Add((LoanTypeEnum)Enum.Parse(typeof(LoanTypeEnum), item.Name));
				}

				RaisePropertyChanged(() => IsLoanPackTypeSelected);
			}
		}

		public bool IsLoanPackTypeSelected
		{
			get { return Filter.LoanPackTypes != null && Filter.LoanPackTypes.Count > 0; }
		}

		/// <summary>
		/// Same steps, reading _skillLevels and SkillLevelIds.
		/// </summary>
		private void ShowSkillLevels()
		{
			if (_skillLevels == null)
			{
				return;
			}
			_selectedItemEnum = MultiSelectEnum.SkillLevel;

			var selectionList = new List<SelectedItemViewModel>();

			foreach (var item in _skillLevels)
			{
				selectionList.Add(new SelectedItemViewModel(item));
			}

			// If any items are selected, check them.
			if (Filter != null && Filter.SkillLevelIds != null)
			{
				foreach (var item in selectionList.Where(x => Filter.SkillLevelIds.Contains(x.Id)))
				{
					item.IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Skill Levels");
		}

		/// <summary>
		/// Replaces SkillLevelIds with the ticked ids and refreshes its indicator.
		/// </summary>
		private void UpdateSkillLevelsFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				Filter.SkillLevelIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
				RaisePropertyChanged(() => IsSkillLevelSelected);
			}
		}

		public bool IsSkillLevelSelected
		{
			get { return Filter.SkillLevelIds != null && Filter.SkillLevelIds.Count > 0; }
		}

		/// <summary>
		/// No loaded list is needed, so like ShowLoanPackType it has no null guard.
		/// </summary>
		private void ShowPriority()
		{
			_selectedItemEnum = MultiSelectEnum.Priority;

			var selectionList = new List<SelectedItemViewModel>();

			// Priority rows are fixed here rather than loaded, and each row's Name is the enum
			// member name.
			selectionList.Add(new SelectedItemViewModel("None", PackPriorityEnum.None.ToString(), true));
			selectionList.Add(new SelectedItemViewModel("Permanent", PackPriorityEnum.Permanent.ToString(), true));
			selectionList.Add(new SelectedItemViewModel("Temporary", PackPriorityEnum.Temporary.ToString(), true));

			// If any items are selected, check them.
			if (Filter != null && Filter.PackPriorities != null)
			{
				foreach (var item in Filter.PackPriorities)
				{
					// Stored priorities are matched by enum name to the three fixed rows, so each
					// row's Name must stay equal to the PackPriorityEnum.ToString() value it was
					// built from.
					selectionList.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
				}
			}

			ShowMultiSelect(selectionList, "Select Priority");
		}

		private void UpdatePriorityFilter(List<SelectedItemViewModel> response)
		{
			if (response != null)
			{
				// A new list each time. With nothing ticked it stays empty until Search turns it
				// into null.
				Filter.PackPriorities = new List<PackPriorityEnum>();

				foreach (var item in response.Where(x => x.IsSelected))
				{
					// Enum.Parse reverses the ToString() used when the row was built, so renaming
					// an enum member keeps the two in step. A Name that matches no member throws.
					Filter.PackPriorities.Add((PackPriorityEnum)Enum.Parse(typeof(PackPriorityEnum), item.Name));
				}

				RaisePropertyChanged(() => IsPrioritySelected);
			}
		}

		public bool IsPrioritySelected
		{
			get { return Filter.PackPriorities != null && Filter.PackPriorities.Count > 0; }
		}

		/// <summary>
		/// The lookups load asynchronously, each callback filling its own field. Bound collections
		/// are set through properties so the view updates, while pick-list sources stay private
		/// until a Show method reads them.
		/// </summary>
		protected override void InitViewData()
		{
			// The two writes just below read Filter, so Filter must already be set when the base
			// call returns.
			base.InitViewData();

			// Set latest scan date filter back to null, it defaults to current date as end date as opposed to no end date
			Filter.LatestScanDate = null;

			// Clear whatever the DTO defaults this to.
			Filter.PackStatusToExclude = null;

			// No request here waits on another. Each callback fills only its own member, so the
			// order in which they complete does not change the end state.
			_dataService.GetAllPackItemTypes(
				list => PackItems = new ObservableCollection<LookupHeaderDTO>(list), false);
			_dataService.GetAllInstrumentPackItemTypes(
				list => InstrumentPackItemTypes = new ObservableCollection<LookupHeaderDTO>(list), false);
			_dataService.GetAllLimitedUsePackItemTypes(
				list => LimitedUsePackItemTypes = new ObservableCollection<LookupHeaderDTO>(list), false);
			_dataService.GetAllImplantPackItemTypes(
				list => ImplantPackItemTypes = new ObservableCollection<LookupHeaderDTO>(list), false);
			_dataService.GetAllPackGroups(
				list => PackGroups = new ObservableCollection<LookupHeaderDTO>(list), false);
			// Manufacturers and the site and transfer-point lists are sorted by description on the
			// client. The other lookups keep the order they arrive in.
			_dataService.GetAllPackManufacturers(
				list => PackManufacturers = new ObservableCollection<LookupHeaderDTO>(
					list.OrderBy(x => x.Description)), false);
			_dataService.GetAllPackModels(
				list => PackModels = new ObservableCollection<LookupHeaderDTO>(list), false);
			_dataService.GetAllInstrumentPackItemSizes(
				list => InstrumentPackItemSizes = new ObservableCollection<LookupHeaderDTO>(list), false);
			_dataService.GetAllLimitedUsePackItemSizes(
				list => LimitedUsePackItemSizes = new ObservableCollection<LookupHeaderDTO>(list), false);
			_dataService.GetAllImplantPackItemSizes(
				list => ImplantPackItemSizes = new ObservableCollection<LookupHeaderDTO>(list), false);
			// These four pick-list sources are copied into new lists sorted by description, and
			// the pick lists show their rows in that order.
			_dataService.GetAllSiteLocations(
				list => _siteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), false);
			_dataService.GetAllProcessingSiteLocations(
				list => _processingSitesList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), false);
			_dataService.GetAllTransferPoints(
				list => _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), false);
			_dataService.GetAllTheatreItemGroups(
				list => _theatreItemGroupList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), false);
			// Categories, specialities, ratings, wash methods, sterile methods, skill levels, cost
			// centres and both level lists are copied in the order the lookup returned them.
			_dataService.GetAllPackCategories(
				list => _packCategories = new List<LookupHeaderDTO>(list), false);
			_dataService.GetAllPackSpecialities(
				list => _packSpecialities = new List<LookupHeaderDTO>(list), false);
			_dataService.GetAllPackRatings(
				list => _packRatings = new List<LookupHeaderDTO>(list), false);
			_dataService.GetAllPackWashMethods(
				list => _washMethods = new List<LookupHeaderDTO>(list), false);
			_dataService.GetAllPackSterileMethods(
				list => _sterileMethods = new List<LookupHeaderDTO>(list), false);
			// These two requests pass only a callback, unlike the calls around them.
			_dataService.GetTrackingStatusAreaList(
				list => _packStatusArea = new List<TrackingStatusAreaDTO>(list));
			_dataService.GetSuppliers(
				list => _suppliers = new List<ForeignKeyItem>(list));
			_dataService.GetAllPackSkillLevels(
				list => _skillLevels = new List<LookupHeaderDTO>(list), false);
            _dataService.GetAllCostCentres(
                list => _costCentreList = new List<LookupHeaderDTO>(list), false);
			_dataService.GetAllLevel1s(
				list => _levelOneList = new List<LookupHeaderDTO>(list), false);
			_dataService.GetAllLevel2s(
				list => _levelTwoList = new List<LookupHeaderDTO>(list), false);
            // This source is held as an ObservableCollection, though ShowBudgetHolder is its only
            // reader and just enumerates it.
            _dataService.GetAllBudgetHolders(
                list => _budgetHolderList = new ObservableCollection<LookupHeaderDTO>(list), false);
		}

		/// <summary>
		/// Worked example: SpecialityIds of [] goes out as null, SpecialityIds of [a, b] goes out
		/// unchanged, and PackDetailIds is null in every case.
		/// </summary>
		protected override void Search()
		{
			// Empty id lists become null before the base search runs, so a pick list confirmed
			// with nothing ticked is sent as "no restriction on this field". A list is only ever
			// set to an empty list by the Update methods.
			ResetMultiSiteLists(false);
			// PackDetailIds is cleared on every search, so nothing set on it beforehand is ever
			// carried into a search from this screen.
			Filter.PackDetailIds = null;

			// The base search runs last, so it sees the cleaned lists.
			base.Search();
		}

		protected override void CreateDefaultFilter(Action<PackFilterDTO> callback)
		{
			// The base default is built first. The lines after it read and adjust Filter, so
			// Filter must be set by then.
			base.CreateDefaultFilter(callback);

			// Templates are left out by default. This runs after the base default is built, so it
			// overrides whatever the DTO sets.
			Filter.IsTemplate = false;
			// Raised so a bound check box shows the new false at once.
			RaisePropertyChanged(() => IsTemplate);

			// Force a new copy to be taken after this extra binding in createdefaultfilter path.
			OriginalFilter = (PackFilterDTO)Filter.Clone();
		}
	}
}
