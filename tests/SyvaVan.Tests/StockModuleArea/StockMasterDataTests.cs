/*
 * Tests the stock module's master-data screens. Most tests navigate a management list into
 * MainRegion and an add or edit popup into PopupRegion with ?id=. They then check the search and
 * get requests sent, call Save, and read the one permission the resulting operator scan asks for.
 * The CSV import screen's type is reached by its assembly-qualified name. That screen is driven by
 * reflection on its FileName, IgnoreHeaderRow and Model properties, with a temporary file standing
 * as the chosen file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyvaVan.Client.Modules.StockModuleManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Tests.StockArea;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.StockModuleArea
{
    /// <summary>
    /// The stock module's master data (opened from the stock module behind an operator scan):
    /// stock items, CSV import, cost adjustments, manufacturers, suppliers, area and store
    /// locations, required-field settings. Nobody is signed in, so the lists offer no add or edit
    /// and every save waits for an operator with the right permission.
    /// </summary>
    public sealed class StockMasterDataTests : StockParts
    {
        /// <summary>
        /// Found by assembly-qualified name. The same Type is used in the base constructor's list
        /// and for the reflection in Read and Model.
        /// </summary>
        private static readonly Type ImportScreen = Type.GetType("SyvaVan.Client.Modules.StockModuleManagement.ViewModels.ImportCSVStockViewModel, SyvaVan.Client.Modules.StockModuleManagement");
        private static readonly Guid Id = Guid.NewGuid();
        /// <summary>
        /// Path.GetTempFileName creates an empty file. xUnit makes a new instance for each test, so
        /// each test gets its own file. The CSV tests delete it when done.
        /// </summary>
        private readonly string _csv = Path.GetTempFileName();

        public StockMasterDataTests()
            : base(typeof(StockItemManagementViewModel), typeof(StockItemAddEditViewModel), ImportScreen, typeof(StockCostAdjustmentManagementViewModel),
                   typeof(StockCostAdjustmentAddViewModel), typeof(StockManufacturerManagementViewModel), typeof(StockManufacturerAddEditViewModel),
                   typeof(StockSupplierManagementViewModel), typeof(StockSupplierAddEditViewModel), typeof(StockAreaLocationManagementViewModel),
                   typeof(StockAreaLocationAddEditViewModel), typeof(StockStoreLocationManagementViewModel), typeof(StockStoreLocationAddEditViewModel),
                   typeof(StockModuleSettingsEditViewModel))
        {
        }

        private PermissionEnum AskedPermission
        {
            // Single twice, so this throws unless exactly one scan was asked for, naming exactly
            // one permission.
            get { return OperatorScans.Single().PermissionsRequired.Single(); }
        }

        [Fact]
        public void StockItemsAreSearchedAndAnItemLoadedForEditingIsSavedByAnOperatorWhoMayEditItems()
        {
            var list = (StockItemManagementViewModel)Screen<IStockItemManagementViewModel>("StockItemManagementView");
            var editor = (StockItemAddEditViewModel)Screen<IStockItemAddEditViewModel>("StockItemAddEditView");
            StandInServer.SetAnswer<GetStockItemRequest>(new StockItemResponse
            {
                Entity = new StockItemFullDTO { Id = Id, StockTypeName = "Swab", Description = "Gauze Swab", ManufacturerName = "Acme", SupplierName = "Acme" }
            });

            Parts.Navigate("MainRegion", "StockItemManagementView");
            Parts.Navigate("PopupRegion", "StockItemAddEditView?id=" + Id);

            // Opening the list sends one search. Its AddCommand is disabled with nobody signed in.
            Assert.Single(AllSent<SearchStockItemRequest>());
            Assert.False(list.AddCommand.CanExecute(null));
            Assert.Equal(Id, Sent<GetStockItemRequest>().EntityId);
            // Saving the loaded item asks for StockItemEdit and sends no SaveStockItemRequest.
            editor.Save();
            Assert.Equal(PermissionEnum.StockItemEdit, AskedPermission);
            Assert.Empty(AllSent<SaveStockItemRequest>());
        }

        private IImportCSVStockViewModel Import()
        {
            var screen = Screen<IImportCSVStockViewModel>("ImportCSVStockView");
            Parts.Navigate("PopupRegion", "ImportCSVStockView");
            return screen;
        }

        /// <summary>
        /// The file as if chosen in the open-file dialog, read with its header row ignored.
        /// </summary>
        private void Read(IImportCSVStockViewModel screen, params string[] lines)
        {
            // The file is written before FileName is set, so it already holds these lines when the
            // screen is given its name.
            File.WriteAllLines(_csv, lines);
            // Clearing both properties first means the next assignments set different values, even
            // when Read is called again with the same path. The refused-file test does this three
            // times.
            ImportScreen.GetProperty("FileName").SetValue(screen, string.Empty);
            ImportScreen.GetProperty("IgnoreHeaderRow").SetValue(screen, false);
            ImportScreen.GetProperty("FileName").SetValue(screen, _csv);
            ImportScreen.GetProperty("IgnoreHeaderRow").SetValue(screen, true);
        }

        private static ImportCSVStockDTO Model(IImportCSVStockViewModel screen)
        {
            return (ImportCSVStockDTO)ImportScreen.GetProperty("Model").GetValue(screen);
        }

        [Fact]
        public void ACsvFileOfStockIsReadPastItsHeaderAndOnlyAnOperatorWhoMayImportCanSaveIt()
        {
            var screen = Import();
            // A header row, then two rows. The second row's cost is "x".
            Read(screen, "Barcode,Description,Type,GS1,Supplier,Cost", "5012345,Gauze Swab,Swab,,Acme,2.50", "5012346,Crepe Bandage,Dressing,,Acme,x");

            var read = Model(screen).StockVersion1List;
            Assert.Equal(new[] { "Gauze Swab", "Crepe Bandage" }, read.Select(s => s.Description));
            // The unreadable cost "x" is read as 0.
            Assert.Equal(new[] { 2.50m, 0m }, read.Select(s => s.CaseCost));
            Assert.StartsWith("File has passed basic validation and can be imported.", (string)Notices.Single().Content);
            // The file passes validation, yet it cannot be saved with no operator signed in.
            Assert.False(screen.CanSave());
            File.Delete(_csv);
        }

        [Fact]
        public void ACsvFileWithTheWrongColumnsOrNoDescriptionsIsRefused()
        {
            var screen = Import();
            // Three files in turn: only 3 columns, a row with an empty description, and a header
            // with no rows. Each raises one notice, checked in that order by its first line.
            Read(screen, "Barcode,Description,Type", "5012345,Gauze Swab,Swab");
            Read(screen, "Barcode,Description,Type,GS1,Supplier,Cost", "5012345,,Swab,,Acme,2.50");
            Read(screen, "Barcode,Description,Type,GS1,Supplier,Cost");
            File.Delete(_csv);

            Assert.Equal(new[]
            {
                "The file has an error:", "The file has been loaded but fails basic validation",
                "The file has been loaded but there are no valid records found in the file."
            }, Notices.Select(n => ((string)n.Content).Split('\r', '\n')[0]));
            Assert.Contains("The file has 3 columns when 6 were expected.", (string)Notices[0].Content);
            Assert.Contains("1 record has a missing description", (string)Notices[1].Content);
            // After the last, empty file, the screen holds no StockVersion1List.
            Assert.Null(Model(screen).StockVersion1List);
        }

        [Fact]
        public void CostAdjustmentsAreSearchedAndANewOneOfAChosenKindIsSavedByAnOperator()
        {
            var list = (StockCostAdjustmentManagementViewModel)Screen<IStockCostAdjustmentManagementViewModel>("StockCostAdjustmentManagementView");
            var adjustment = (StockCostAdjustmentAddViewModel)Screen<IStockCostAdjustmentAddViewModel>("StockCostAdjustmentAddView");
            Parts.Navigate("MainRegion", "StockCostAdjustmentManagementView");
            // The cost adjustment popup is given a StockItemFilterDTO as its region Context before
            // navigating.
            Parts.Regions.Regions["PopupRegion"].Context = new StockItemFilterDTO();
            Parts.Navigate("PopupRegion", "StockCostAdjustmentAddView");

            Assert.Single(AllSent<SearchStockCostAdjustmentRequest>());
            Assert.False(list.AddCommand.CanExecute(null));
            adjustment.Adjustment = 5;
            // An adjustment of 5 alone cannot be saved. Once IsPercent is chosen, the save reaches
            // the operator scan.
            Assert.False(adjustment.CanSave());
            adjustment.IsPercent = true;
            adjustment.Save();

            Assert.Equal(PermissionEnum.SaveEditStockCostAdjustment, AskedPermission);
        }

        [Fact]
        public void ManufacturersAreSearchedAndOneLoadedForEditingIsSavedByAnOperator()
        {
            Screen<IStockManufacturerManagementViewModel>("StockManufacturerManagementView");
            var editor = (StockManufacturerAddEditViewModel)Screen<IStockManufacturerAddEditViewModel>("StockManufacturerAddEditView");
            StandInServer.SetAnswer<GetStockManufacturerRequest>(new StockManufacturerResponse { Entity = new StockManufacturerFullDTO { Id = Id, Description = "Acme", IsActive = true } });

            Parts.Navigate("MainRegion", "StockManufacturerManagementView");
            Parts.Navigate("PopupRegion", "StockManufacturerAddEditView?id=" + Id);
            // Saving the loaded manufacturer asks for UpdateStockManufacturer.
            editor.Save();

            Assert.Single(AllSent<SearchStockManufacturerRequest>());
            Assert.Equal(Id, Sent<GetStockManufacturerRequest>().EntityId);
            Assert.Equal(PermissionEnum.UpdateStockManufacturer, AskedPermission);
        }

        [Fact]
        public void SuppliersAreSearchedAndOneLoadedForEditingIsSavedByAnOperator()
        {
            Screen<IStockSupplierManagementViewModel>("StockSupplierManagementView");
            var editor = (StockSupplierAddEditViewModel)Screen<IStockSupplierAddEditViewModel>("StockSupplierAddEditView");
            StandInServer.SetAnswer<GetStockSupplierRequest>(new StockSupplierResponse { Entity = new StockSupplierFullDTO { Id = Id, Description = "Acme", IsActive = true } });

            Parts.Navigate("MainRegion", "StockSupplierManagementView");
            Parts.Navigate("PopupRegion", "StockSupplierAddEditView?id=" + Id);
            // Saving the loaded supplier asks for SaveEditStockSupplier.
            editor.Save();

            Assert.Single(AllSent<SearchStockSupplierRequest>());
            Assert.Equal(Id, Sent<GetStockSupplierRequest>().EntityId);
            Assert.Equal(PermissionEnum.SaveEditStockSupplier, AskedPermission);
        }

        [Fact]
        public void AreaLocationsAreSearchedAndOneLoadedForEditingIsSavedByAnOperator()
        {
            var list = (StockAreaLocationManagementViewModel)Screen<IStockAreaLocationManagementViewModel>("StockAreaLocationManagementView");
            var editor = (StockAreaLocationAddEditViewModel)Screen<IStockAreaLocationAddEditViewModel>("StockAreaLocationAddEditView");
            StandInServer.SetAnswer<GetStockAreaLocationRequest>(new StockAreaLocationResponse
            {
                Entity = new StockAreaLocationFullDTO { Id = Id, LocationName = "Theatres", Level1Label = "Room", Level2Label = "Rack", Level3Label = "Shelf", AddVAT = false, IsActive = true }
            });

            Parts.Navigate("MainRegion", "StockAreaLocationManagementView");
            Parts.Navigate("PopupRegion", "StockAreaLocationAddEditView?id=" + Id);
            editor.Save();

            Assert.Single(AllSent<SearchStockAreaLocationRequest>());
            // Creating areas from theatres is disabled, as adding is on the other lists.
            Assert.False(list.CreateFromTheatreCommand.CanExecute(null));
            Assert.Equal(Id, Sent<GetStockAreaLocationRequest>().EntityId);
            Assert.Equal(PermissionEnum.UpdateStockArea, AskedPermission);
        }

        [Fact]
        public void StoreLocationsAreSearchedAndOneLoadedForEditingIsSavedAndNextByAnOperator()
        {
            Screen<IStockStoreLocationManagementViewModel>("StockStoreLocationManagementView");
            var editor = (StockStoreLocationAddEditViewModel)Screen<IStockStoreLocationAddEditViewModel>("StockStoreLocationAddEditView");
            StandInServer.SetAnswer<GetStoreLocationRequest>(new StoreLocationResponse
            {
                Entity = new StoreLocationFullDTO { Id = Id, StockAreaLocationId = Guid.NewGuid(), StoreLocationLevel1 = "Room 1", IsActive = true }
            });

            Parts.Navigate("MainRegion", "StockStoreLocationManagementView");
            Parts.Navigate("PopupRegion", "StockStoreLocationAddEditView?id=" + Id);
            // SaveAndNextCommand asks for the Edit permission.
            editor.SaveAndNextCommand.Execute(null);

            Assert.Single(AllSent<SearchStoreLocationRequest>());
            Assert.Equal(Id, Sent<GetStoreLocationRequest>().EntityId);
            Assert.Equal(PermissionEnum.Edit, AskedPermission);
        }

        [Fact]
        public void TheSitesRequiredFieldsAreLoadedAndAChangeIsSavedByAnOperator()
        {
            var screen = (StockModuleSettingsEditViewModel)Screen<IStockModuleSettingsEditViewModel>("StockModuleSettingsEditView");
            // The product-code setting starts false. Making the product code required should flip
            // it.
            var productCode = new SettingDTO { BooleanValue = false, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = SettingEnum.IsProductCodeVisible } };
            StandInServer.SetAnswer<GetSiteSettingsUpdateRequest>(new SiteSettingsUpdateResponse { Entity = new SiteSettingsUpdateDTO { Settings = new List<SettingDTO> { productCode } } });

            Parts.Navigate("PopupRegion", "StockModuleSettingsEditView");
            // The screen loads the ItemRequired settings group.
            Assert.Equal(SettingGroupEnum.ItemRequired, Sent<GetSiteSettingsUpdateRequest>().GroupType);
            screen.Setting.RequiredProductCode = true;
            screen.Save();

            // Save writes RequiredProductCode back into the setting and marks it changed before
            // the operator scan, though no SaveSiteSettingsUpdateRequest is sent.
            Assert.True(productCode.BooleanValue);
            Assert.True(productCode.IsChanged);
            Assert.Equal(PermissionEnum.ItemRequiredFieldEdit, AskedPermission);
            Assert.Empty(AllSent<SaveSiteSettingsUpdateRequest>());
        }
    }
}
