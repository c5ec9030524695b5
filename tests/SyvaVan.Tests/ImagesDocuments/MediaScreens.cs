using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Services;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;

namespace SyvaVan.Tests.ImagesDocuments
{
    /// <summary>
    /// The module's popups composed by MEF from the real parts, opened in the shell's popup region
    /// (an ItemsControl, so every popup opened stays active) as the other modules open them, with
    /// the notices and operator-scan requests they raise.
    /// </summary>
    internal sealed class MediaScreens
    {
        public MediaScreens(params Type[] screens)
        {
            StandInServer.Reset();
            Parts = new ClientParts(screens.Concat(new[] { typeof(InventoryManagementDataService), typeof(LookupsDataService), typeof(MediaUploader) }).ToArray());
            Parts.Regions.Regions.Add(new AllActiveRegion { Name = "PopupRegion" });
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => Notices.Add(n));
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => Scans.Add(r));
        }

        public ClientParts Parts { get; }

        public List<ShowNotificationEventArgs> Notices { get; } = new List<ShowNotificationEventArgs>();

        public List<OperatorRequirements> Scans { get; } = new List<OperatorRequirements>();

        /// <summary>
        /// Opens the view model exported as TContract under the view name, with the region context
        /// and navigation parameters its opener gives.
        /// </summary>
        public TScreen Open<TContract, TScreen>(string viewName, object context, UriQuery query = null)
        {
            var screen = (TScreen)(object)Parts.AddView(viewName, Parts.Get<TContract>());
            Parts.Regions.Regions["PopupRegion"].Context = context;
            Parts.Navigate("PopupRegion", viewName + (query != null ? query.ToString() : string.Empty));
            return screen;
        }

        /// <summary>
        /// The site's settings, none of them set (so every switch reads as off).
        /// </summary>
        public static void NoSiteSettings()
        {
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>(), SystemSettings = new List<SystemSettingDTO>() }
            });
        }

        public static UriQuery Ids(IEnumerable<Guid> ids, params string[] more)
        {
            var query = new UriQuery();
            foreach (var id in ids)
            {
                query.Add("id", id.ToString());
            }
            for (int i = 0; i + 1 < more.Length; i += 2)
            {
                query.Add(more[i], more[i + 1]);
            }
            return query;
        }
    }
}
