/*
 * Base for stock screen tests, built on InventoryParts. The constructor composes the stock
 * services and validators together with the screens the derived test names. It then answers the
 * site settings with a background trigger of 0 and answers every stock lookup with an empty list.
 * Finally it records each notification, confirmation and operator scan the screens publish in its
 * own lists. A test may call Settings again to change the trigger or add site settings before
 * opening a screen. AllSent reads the requests StandInServer recorded without asserting that any
 * exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.InventoryScreens;
using SyvaVanServer;
using StockManagement = SyvaVan.Client.Modules.StockManagement;
using StockModule = SyvaVan.Client.Modules.StockModuleManagement;
using Stock = SyvaVan.Client.Modules.Stock;

namespace SyvaVan.Tests.StockArea
{
    /// <summary>
    /// The inventory parts with the stock modules' own services and validators; the site counts in
    /// pounds and runs every update directly (no background trigger) unless a test says otherwise.
    /// Notices, questions and operator scans the screens raise are kept.
    /// </summary>
    public abstract class StockParts : InventoryParts
    {
        /// <summary>
        /// Passed to InventoryParts ahead of the derived test's screens, so these exports are
        /// composed for every stock test.
        /// </summary>
        private static readonly Type[] StockServices =
        {
            typeof(StockManagement.Services.StockManagementDataService), typeof(StockManagement.CustomValidation.StockUserCodeValidator),
            typeof(StockManagement.CustomValidation.StockDescriptionLengthValidator),
            typeof(StockModule.Services.StockModuleManagementDataService), typeof(StockModule.Services.StockModuleManagementPrintService),
            typeof(StockModule.CustomValidation.StockAreaLocationNameValidator), typeof(StockModule.CustomValidation.StockItemGS1Validator),
            typeof(StockModule.CustomValidation.StockItemProductCodeValidator), typeof(StockModule.CustomValidation.StockManufacturerNameValidator),
            typeof(StockModule.CustomValidation.StockSupplierNameValidator), typeof(StockModule.CustomValidation.StoreLocationLevelValidator),
            typeof(Stock.Services.StockDataService), typeof(Stock.Services.StockPrintService)
        };

        /// <summary>
        /// Filled in publish order; tests inspect these after acting.
        /// </summary>
        protected readonly List<ShowNotificationEventArgs> Notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Confirmations are only stored, never answered, so a screen's callback runs only if a
        /// test invokes it from here.
        /// </summary>
        protected readonly List<ShowConfirmationEventArgs> Questions = new List<ShowConfirmationEventArgs>();
        protected readonly List<OperatorRequirements> OperatorScans = new List<OperatorRequirements>();

        protected StockParts(params Type[] screens)
            : base(StockServices.Concat(screens).ToArray())
        {
            // Called after the base constructor so the ISettingsService it clears is the composed
            // one.
            Settings(0);
            NoLookups();
            // Subscribed last; anything published while composing the base is not recorded.
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => Notices.Add(n));
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => Questions.Add(q));
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => OperatorScans.Add(r));
        }

        /// <summary>
        /// The trigger is written as its decimal text, e.g. 5 becomes "5"; the settings default to
        /// an empty list. The cache is cleared first so the next read fetches this answer rather
        /// than one kept from earlier.
        /// </summary>
        protected void Settings(int backgroundTrigger, params SettingDTO[] settings)
        {
            Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    Settings = settings.ToList(),
                    SystemSettings = new List<SystemSettingDTO>
                    {
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.SsCurrencyCultureInfo, Value = "en-GB" },
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.CurrencyCulture, Value = "en-GB" },
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.AltLongDescription, Value = "False" },
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.reimplemented_stock_add_or_edit, Value = "False" },
                        new SystemSettingDTO { SystemSetting = SystemSettingEnum.BackgroundProcessTrigger, Value = backgroundTrigger.ToString() }
                    }
                }
            });
        }

        /// <summary>
        /// The stock lookups hold no entries (the stand-in's own answers hold no list at all).
        /// </summary>
        private static void NoLookups()
        {
            // Each lookup gets an empty Entities list, so screens load empty pick lists.
            StandInServer.SetAnswer<GetStockItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStockItemCategoryLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStockItemProductCodeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStockItemSizeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStockItemExpenseCodeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStockItemDepotLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStockItemCaseNameLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetPackManufacturerLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            // Suppliers are answered as ForeignKeyItem entries, unlike the lookups above.
            StandInServer.SetAnswer<GetAllSupplierRequest>(new SupplierListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetStockModuleRejectionReasonLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStockModuleItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStoreLocationLevel1LookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStoreLocationLevel2LookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetStoreLocationLevel3LookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            // The stock manufacturer, supplier, store and area lists use their own header types
            // and are also empty.
            StandInServer.SetAnswer<GetAllStockManufacturerRequest>(new StockManufacturerListResponse { Entities = new List<StockManufacturerHeaderDTO>() });
            StandInServer.SetAnswer<GetAllStockSupplierRequest>(new StockSupplierListResponse { Entities = new List<StockSupplierHeaderDTO>() });
            StandInServer.SetAnswer<GetStoreLocationsForCurrentSettingRequest>(new StoreLocationListResponse { Entities = new List<StoreLocationHeaderDTO>() });
            StandInServer.SetAnswer<GetStockAreaLocationsRequest>(new StockAreaLocationListResponse { Entities = new List<StockAreaLocationHeaderDTO>() });
        }

        protected static IEnumerable<T> AllSent<T>()
        {
            // OfType is deferred, so the filter runs against ReceivedRequests when the result is
            // enumerated, not when AllSent is called; it yields nothing if no such request was
            // received.
            return StandInServer.ReceivedRequests.OfType<T>();
        }
    }
}
