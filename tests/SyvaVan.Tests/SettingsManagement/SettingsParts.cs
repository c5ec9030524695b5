using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Client.Modules.SettingsManagement;
using SyvaVan.Tests.Infrastructure;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.SettingsArea
{
    /// <summary>
    /// The settings management screens with the real services they import (lookups, printing),
    /// composed by MEF with the server stand-in, which signs nobody in; regions as the shell names
    /// them. The site keeps no settings of its own.
    /// </summary>
    public abstract class SettingsParts : IDisposable
    {
        private static readonly Type[] Services =
        {
            typeof(LookupsDataService), typeof(CommonViewModel), typeof(DirectPrintService), typeof(LocalReportDataService),
            typeof(EmbeddedPrintService), typeof(EmbeddedPrintDisplayService), typeof(EmbeddedPrintDirectService), typeof(BarcodeService)
        };

        protected readonly ClientParts Parts;

        protected SettingsParts()
        {
            StandInServer.Reset();
            AnswerSiteSettings();
            Parts = new ClientParts(Services.Concat(ModuleParts()).ToArray(), "MainRegion", "PopupRegion");
            Parts.Get<ISettingsService>().ClearSettingsCache();
        }

        public void Dispose()
        {
            Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }

        /// <summary>
        /// The site keeps no settings of its own; the system settings the screens read are off.
        /// </summary>
        private static void AnswerSiteSettings()
        {
            var off = new[]
            {
                SystemSettingEnum.AllowDespatchTrolleyReset, SystemSettingEnum.EnableMultiSiteTrolley, SystemSettingEnum.GS1UseAlerternativeNameBarcode,
                SystemSettingEnum.LoggedInSiteMasterFileUpdateEnabled, SystemSettingEnum.ReportLongDescription, SystemSettingEnum.ReportsLongDescriptionsInForms,
                SystemSettingEnum.SettingsDefinitionDescription, SystemSettingEnum.TRAN_POINT_DESC_LEN, SystemSettingEnum.TrolleyDescriptionAsLongAsMoveStationDescription
            };
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    Settings = new List<SettingDTO>(),
                    SystemSettings = off.Select(s => new SystemSettingDTO { SystemSetting = s, Value = "False" }).ToList()
                }
            });
        }

        /// <summary>
        /// The module's exported parts but its views (WPF types do not load here).
        /// </summary>
        private static Type[] ModuleParts()
        {
            Type[] types;
            try
            {
                types = typeof(SettingsManagementModule).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            return types.Where(t => t.Namespace != null && !t.Namespace.EndsWith(".Views") && !t.Namespace.EndsWith(".View") && t.Name != "LogoAddEditViewModel"
                && t.GetCustomAttributes(typeof(System.ComponentModel.Composition.ExportAttribute), false).Any()).ToArray();
        }

        /// <summary>
        /// The screen, exported under its view's name and opened in the region.
        /// </summary>
        protected T Open<T>(string viewName, string query = "", string region = "PopupRegion")
        {
            var screen = Parts.AddView(viewName, Parts.Get<T>());
            Parts.Navigate(region, viewName + query);
            return screen;
        }

        protected static TRequest Sent<TRequest>()
        {
            Assert.True(StandInServer.ReceivedRequests.OfType<TRequest>().Any(), string.Join(",", StandInServer.ReceivedRequests.Select(r => r.GetType().Name)));
            return StandInServer.ReceivedRequests.OfType<TRequest>().Single();
        }
    }
}
