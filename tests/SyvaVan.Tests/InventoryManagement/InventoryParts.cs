/*
 * Base for the inventory screen tests. It builds a ClientParts container from the shared services
 * and validators plus the screens a subclass passes in, with MainRegion and PopupRegion as
 * single-active regions. It also answers the site settings request before any screen asks for it.
 * Subclasses open screens with Screen, set further answers, and read what was sent with Sent.
 * Dispose clears the settings cache and the server state when each test ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.CustomValidation;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;

namespace SyvaVan.Tests.InventoryScreens
{
    /// <summary>
    /// The inventory screens and the real services they import, composed by MEF with the server
    /// stand-in; regions as the shell names them.
    /// </summary>
    public abstract class InventoryParts : IDisposable
    {
        /// <summary>
        /// The services, print services and validators the inventory screens import; each subclass
        /// adds only its own screens.
        /// </summary>
        protected static readonly Type[] Services =
        {
            typeof(LookupsDataService), typeof(SyncLookupsDataService), typeof(PackItemTypeService),
            typeof(InventoryPrintService), typeof(InventoryManagementDataService), typeof(InventoryLeavePendingService),
            typeof(CommonViewModel), typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
            typeof(EmbeddedPrintDisplayService), typeof(EmbeddedPrintDirectService), typeof(BarcodeService), typeof(BackgroundProcessService),
            typeof(LookupValidator), typeof(PackUserCodeValidator), typeof(PackGIAICodeValidator), typeof(PackItemGIAICodeValidator),
            typeof(PackDescriptionLengthValidator), typeof(DuplicatePackDescriptionLengthValidator)
        };

        protected readonly ClientParts Parts;

        protected InventoryParts(params Type[] screens)
        {
            // Reset comes first so that answers and recorded requests from an earlier test do not
            // carry over into this one.
            StandInServer.Reset();
            Parts = new ClientParts(Services.Concat(screens).ToArray(), "MainRegion", "PopupRegion");
            SiteSettings();
        }

        /// <summary>
        /// The site keeps no settings of its own (every one takes its default) and short item
        /// descriptions.
        /// </summary>
        private void SiteSettings()
        {
            // The settings service keeps its own cache, which is emptied so that the site settings
            // answered below are the ones read.
            Parts.Get<ISettingsService>().ClearSettingsCache();
            var systemSettings = new List<SystemSettingDTO>
            {
                new SystemSettingDTO { SystemSetting = SystemSettingEnum.LongPackDescription, Value = "False" },
                new SystemSettingDTO { SystemSetting = SystemSettingEnum.InstLongDescription, Value = "False" }
            };
            // Only the two description switches are set, both to False, so descriptions are the
            // short kind.
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>(), SystemSettings = systemSettings }
            });
        }

        public void Dispose()
        {
            // xUnit disposes each test object, so this runs after every test and the next test
            // sees none of this one's cached settings or answers.
            Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }

        protected static T Sent<T>()
        {
            // Single throws when no request of that type was sent, or more than one was, so each
            // use also asserts exactly one.
            return StandInServer.ReceivedRequests.OfType<T>().Single();
        }

        /// <summary>
        /// Every lookup list is answered empty (the stand-in's own answer holds no list).
        /// </summary>
        protected static void AnswerEmptyLookupLists()
        {
            // Finds the SetAnswer overload that takes a CustomResponse, a generic method
            // definition that is closed below once per request type.
            var setAnswer = typeof(StandInServer).GetMethod("SetAnswer", new[] { typeof(CustomResponse) });
            // IsSubclassOf also matches indirect subclasses, so every lookup list request in that
            // assembly is covered.
            foreach (var lookup in typeof(GetLookupListRequest).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(GetLookupListRequest))))
            {
                // Invoked with a null target because the method is static. A test that wants a
                // particular list sets its answer after this call.
                setAnswer.MakeGenericMethod(lookup).Invoke(null, new object[] { new LookupListResponse { Entities = new List<LookupHeaderDTO>() } });
            }
        }

        /// <summary>
        /// The screen as MEF builds it, exported under its view name so navigations reach it.
        /// </summary>
        protected T Screen<T>(string viewName)
        {
            // Exported under the view name, so a navigation to that name reaches the same instance
            // the test holds.
            return Parts.AddView(viewName, Parts.Get<T>());
        }
    }
}
