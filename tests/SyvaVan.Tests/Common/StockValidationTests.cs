/*
 * Covers the stock validators for receipts, issued-item receipt edits, stock areas, item sites,
 * stock items, manufacturers, suppliers, store locations and transfers. StockCheck implements the
 * custom stock validator interfaces these validators take, and Pass and Fail build it with a
 * predicate that returns true or false, so a test controls each external lookup.
 * StockItemValidator also reads a Settings object whose Flags decide whether ProductCode is
 * required. Assertions name either the failing property or the exact message. FailsNot checks that
 * a rule stays silent for the given state.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class StockValidationTests
	{
		/// <summary>
		/// A single class for all six interfaces lets the same instance be passed to any of the
		/// stock validator constructors.
		/// </summary>
		private sealed class StockCheck : Check, IStockAreaLocationNameValidator, IStockItemGS1Validator, IStockItemProductCodeValidator,
			IStockManufacturerNameValidator, IStockSupplierNameValidator, IStoreLocationLevelValidator
		{
			public StockCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static StockCheck Pass() => new StockCheck(v => true);
		private static StockCheck Fail() => new StockCheck(v => false);

		[Fact]
		public void Receipt_needs_location_or_rejection_reason_and_a_quantity()
		{
			var v = new ReceiveStockItemValidator();
			// With IsRejected unset, a receipt needs a store location and a quantity above zero,
			// and no rejection reason is asked for.
			var result = Run.All(v, new ReceiveStockFullDTO { ReceivedQuantity = 0 });
			result.Fails("StoreLocationId", "ReceivedQuantity");
			result.FailsNot("RejectionReasonId");

			// Rejecting reverses the requirements: a reason is needed, and location and quantity
			// are no longer checked.
			result = Run.All(v, new ReceiveStockFullDTO { IsRejected = true });
			result.Fails("RejectionReasonId");
			result.FailsNot("StoreLocationId", "ReceivedQuantity");

			Run.All(v, new ReceiveStockFullDTO { StoreLocationId = Guid.NewGuid(), ReceivedQuantity = 5, RemainingQuantity = 5 }).Passes();
			// A remaining quantity of 6 against a received quantity of 5 fails; equal values pass
			// above, so the bound is inclusive.
			Run.All(v, new ReceiveStockFullDTO { StoreLocationId = Guid.NewGuid(), ReceivedQuantity = 5, RemainingQuantity = 6 })
				.Says("Remaining quantity must be less than or equals to received quantity");
		}

		[Fact]
		public void Receipt_production_date_is_not_in_the_future_and_expiry_not_before_it()
		{
			var v = new ReceiveStockItemValidator();
			// A production date one day ahead counts as in the future; matching on the prefix
			// accepts any error key that starts with ProductionDate.
			var dto = new ReceiveStockFullDTO { StoreLocationId = Guid.NewGuid(), ReceivedQuantity = 1, ProductionDate = DateTime.Now.AddDays(1) };
			Assert.Contains(Run.All(v, dto).Errors, e => e.PropertyName.StartsWith("ProductionDate"));

			System.Threading.Thread.Sleep(20);
			dto.ProductionDate = DateTime.Now;
			Run.All(v, dto).Passes();

			// An expiry one day before production fails, while an expiry equal to production
			// passes.
			dto.ProductionDate = DateTime.Today.AddDays(-10);
			dto.ExpiryDate = DateTime.Today.AddDays(-11);
			Assert.Contains(Run.All(v, dto).Errors, e => e.PropertyName.StartsWith("ExpiryDate"));
			dto.ExpiryDate = dto.ProductionDate;
			Run.All(v, dto).Passes();

			// The issued-item validator applies the same two date rules to
			// ReceiveEditStockItemDTO. An expiry in the past with no production date passes, so a
			// past expiry on its own is not an error.
			var issued = new ReceiveIssuedStockItemValidator();
			Assert.Contains(Run.All(issued, new ReceiveEditStockItemDTO { ProductionDate = DateTime.Now.AddDays(1) }).Errors, e => e.PropertyName.StartsWith("ProductionDate"));
			Assert.Contains(Run.All(issued, new ReceiveEditStockItemDTO { ProductionDate = DateTime.Today, ExpiryDate = DateTime.Today.AddDays(-1) }).Errors, e => e.PropertyName.StartsWith("ExpiryDate"));
			Run.All(issued, new ReceiveEditStockItemDTO { ExpiryDate = DateTime.Today.AddDays(-1) }).Passes();
		}

		[Fact]
		public void Stock_area_needs_names_labels_and_no_negative_charges()
		{
			var ok = new StockAreaLocationFullDTO { LocationName = "Store", Level1Label = "Aisle", Level2Label = "Shelf", Level3Label = "Bin" };
			// The same valid area passes or fails on LocationName depending on the custom check.
			Run.All(new StockAreaLocationValidator(Pass()), ok).Passes();
			Run.All(new StockAreaLocationValidator(Fail()), ok).Fails("LocationName");

			// A 51-character location name, an empty Level1Label and a 26-character Level2Label
			// fail. The unset Level3Label is required, and -1 fails for each count or charge.
			var result = Run.All(new StockAreaLocationValidator(Pass()), new StockAreaLocationFullDTO
			{
				LocationName = new string('l', 51), Level1Label = "", Level2Label = new string('s', 26),
				IssueNoteCopies = -1, DeliveryCharge = -1, ExtraCharge = -1, CostModifier = -1,
			});
			result.Fails("LocationName", "Level1Label", "Level2Label", "Level3Label", "IssueNoteCopies", "DeliveryCharge", "ExtraCharge", "CostModifier");
		}

		[Fact]
		public void Stock_item_site_values_are_not_negative()
		{
			Run.All(new StockItemSiteValidator(), new StockItemSiteDTO { MinimumStockLevel = -1, CaseCost = -1, UnitCost = -1 }).Fails("MinimumStockLevel", "CaseCost", "UnitCost");
			// A default StockItemSiteDTO passes, so the default values are accepted.
			Run.All(new StockItemSiteValidator(), new StockItemSiteDTO()).Passes();
		}

		/// <summary>
		/// Builds the smallest stock item the tests treat as valid; the ProductCode and GS1 tests
		/// start from it.
		/// </summary>
		private static StockItemFullDTO Item()
		{
			return new StockItemFullDTO { StockTypeName = "Swab", Description = "Swab 10cm", ManufacturerName = "Acme", SupplierName = "Acme" };
		}

		[Fact]
		public void Stock_item_needs_names_and_in_range_values()
		{
			// The constructor takes the settings, then the check used for product codes, then the
			// check used for GS1, as the product-code test below shows.
			var v = new StockItemValidator(new Settings(), Pass(), Pass());
			Run.All(v, Item()).Passes();

			// The unset ManufacturerName and SupplierName are required. 201, 61 and 51 characters
			// each fail the Description, SupplierSKU and GS1 limits, and -1 fails ShelfLife and
			// CaseQuantity.
			var result = Run.All(v, new StockItemFullDTO
			{
				StockTypeName = "", Description = new string('d', 201), SupplierSKU = new string('s', 61),
				GS1 = new string('g', 51), ShelfLife = -1, CaseQuantity = -1,
			});
			result.Fails("StockTypeName", "Description", "ManufacturerName", "SupplierName", "SupplierSKU", "GS1", "ShelfLife", "CaseQuantity");
		}

		[Fact]
		public void Stock_item_product_code_and_GS1()
		{
			var settings = new Settings();
			// Turning on the product-code flag makes an item with no ProductCode fail.
			settings.Flags[SettingEnum.StockModuleRequiredFieldProductCode] = true;
			Run.All(new StockItemValidator(settings, Pass(), Pass()), Item()).Fails("ProductCode");

			// A failing product-code check rejects the item even with the flag off and no code
			// set.
			Run.All(new StockItemValidator(new Settings(), Fail(), Pass()), Item()).Fails("ProductCode");
			// A failing GS1 check has no effect while GS1 is unset, and takes effect once a value
			// is given.
			Run.All(new StockItemValidator(new Settings(), Pass(), Fail()), Item()).Passes();
			var item = Item();
			item.GS1 = "0101234";
			Run.All(new StockItemValidator(new Settings(), Pass(), Fail()), item).Fails("GS1");
		}

		[Fact]
		public void Manufacturer_and_supplier_need_a_free_description()
		{
			// An empty CoreCode passes, so it is optional, but 51 characters fails.
			Run.All(new StockManufacturerValidator(Pass()), new StockManufacturerFullDTO { Description = "", CoreCode = new string('c', 51) }).Fails("Description", "CoreCode");
			Run.All(new StockManufacturerValidator(Pass()), new StockManufacturerFullDTO { Description = "Acme", CoreCode = "" }).Passes();
			// A failing name check rejects an otherwise valid Description.
			Run.All(new StockManufacturerValidator(Fail()), new StockManufacturerFullDTO { Description = "Acme" }).Fails("Description");

			Run.All(new StockSupplierValidator(Pass()), new StockSupplierFullDTO { Description = new string('d', 51), CoreCode = new string('c', 51) }).Fails("Description", "CoreCode");
			Run.All(new StockSupplierValidator(Fail()), new StockSupplierFullDTO { Description = "Acme" }).Fails("Description");
		}

		[Fact]
		public void Store_location_levels_use_the_screen_labels()
		{
			// label1 to label3 carry the screen labels that the messages use, so the message text
			// follows whichever labels are set.
			var v = new StoreLocationValidator(Pass());
			Run.All(v, new StoreLocationFullDTO { label1 = "Aisle" }).Says("Aisle should not be empty.");
			Run.All(v, new StoreLocationFullDTO { label1 = "Aisle", StoreLocationLevel1 = new string('a', 26) }).Says("Aisle must be between 1 and 25 characters.");
			// Level 3 set while level 2 is empty or unset gives the same ordering message, naming
			// both labels.
			Run.All(v, new StoreLocationFullDTO { label2 = "Shelf", label3 = "Bin", StoreLocationLevel1 = "A", StoreLocationLevel2 = "", StoreLocationLevel3 = "B1" })
				.Says("Shelf must be selected before Bin is selected");
			Run.All(v, new StoreLocationFullDTO { label2 = "Shelf", label3 = "Bin", StoreLocationLevel1 = "A", StoreLocationLevel3 = "B1" })
				.Says("Shelf must be selected before Bin is selected");
			// An empty level 2 with no level 3 passes.
			Run.All(v, new StoreLocationFullDTO { StoreLocationLevel1 = "A", StoreLocationLevel2 = "" }).Passes();
			// A failing store-location check is reported on StoreLocationLevel1.
			Run.All(new StoreLocationValidator(Fail()), new StoreLocationFullDTO { StoreLocationLevel1 = "A" }).Fails("StoreLocationLevel1");
		}

		[Fact]
		public void Transfer_needs_another_location_and_a_quantity_within_remaining()
		{
			var v = new TransferStockItemValidator();
			var from = Guid.NewGuid();
			Run.All(v, new TransferStockItemDTO { FromStoreLocationId = from, ToStoreLocationId = Guid.NewGuid(), Quantity = 5, RemainingQuantity = 5 }).Passes();

			// The same from and to location, together with a quantity of 6 against 5 remaining,
			// gives both messages; a quantity of 5 with 5 remaining passes above.
			Run.All(v, new TransferStockItemDTO { FromStoreLocationId = from, ToStoreLocationId = from, Quantity = 6, RemainingQuantity = 5 }).Says("To Store Location cannot be same as From Store Location", "Transfer quantity must be less than or equals to remaining quantity");
			// A quantity of 0 fails.
			Run.All(v, new TransferStockItemDTO { ToStoreLocationId = Guid.NewGuid(), Quantity = 0 }).Fails("Quantity");
		}
	}
}
