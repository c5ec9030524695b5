/*
 * Composes the compliance filter with its lookups, menu and common parts through ClientParts, and
 * answers each server request with a canned StandInServer response. Tests then drive commands and
 * navigation and check the requests sent, the notifications raised and the saved filter file. The
 * constructor clears StandInServer and the settings cache and sets the site-settings answer before
 * the filter view is added. The 25 answered as MinimumRecordsPerPage is the PageSize the save test
 * reads back. Each test starts and ends with no saved filter file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Compliance.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Compliance;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Compliance
{
    /// <summary>
    /// The SLA filter, composed by MEF from the real parts with the server stand-in. The board
    /// (ComplianceViewModel) sets WPF converters up in its constructor, so it is made here without
    /// that constructor (its base class's constructor and MEF's imports run).
    /// </summary>
    public sealed class ComplianceTests : IDisposable
    {
        private readonly ClientParts _parts;
        private readonly ComplianceFilterViewModel _filter;

        public ComplianceTests()
        {
            StandInServer.Reset();
            // Composes four part types with the PopupRegion and MainRegion regions; each test adds
            // the board itself.
            _parts = new ClientParts(new[] { typeof(ComplianceFilterViewModel), typeof(LookupsDataService), typeof(MenuItemViewModel), typeof(CommonViewModel) }, "PopupRegion", "MainRegion");
            // Clearing the cache makes the settings service ask for settings again instead of
            // reusing an earlier test's answer.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            var pageSize = new SystemSettingDTO { SystemSetting = SystemSettingEnum.MinimumRecordsPerPage, Value = "25" };
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>(), SystemSettings = new List<SystemSettingDTO> { pageSize } } });
            // Registering the filter as ComplianceFilterView lets navigation to PopupRegion find
            // this instance.
            _filter = _parts.AddView("ComplianceFilterView", (ComplianceFilterViewModel)_parts.Get<IComplianceFilterViewModel>());
            StandInServer.SetAnswer<GetPackSpecialityLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetCombinedPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetTrackingStatusAreaRequest>(new TrackingStatusAreaListResponse { Entities = new List<TrackingStatusAreaDTO>() });
            StandInServer.SetAnswer<GetAllTransferSLARequest>(new TransferPointWithCodeListResponse { Entities = new List<ForeignKeyItemWithCode>() });
            File.Delete(SavedFilter);
        }

        public void Dispose()
        {
            // Undoes the shared settings cache, StandInServer answers and saved file that the
            // constructor and tests touched, so they do not reach the next test.
            _parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
            File.Delete(SavedFilter);
        }

        /// <summary>
        /// Where the filter and the board keep the saved filter.
        /// </summary>
        private static string SavedFilter
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyvaVan") + "\\SLAFilterData.xml"; }
        }

        [Fact]
        public void WithoutALicenceTheMenuEntryDoesNotOpenTheBoard()
        {
            var board = _parts.AddView("ComplianceView");
            // told stays null unless ShowNotifcationEvent is published, so the Title assert also
            // shows that a notice was raised.
            ShowNotificationEventArgs told = null;
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => told = n);

            ((MenuItemViewModel)_parts.Get<IMenuItemViewModel>()).ShowComplianceCommand.Execute(null);

            Assert.Empty(board.NavigatedTo);
            Assert.Equal("Module Not Licensed", told.Title);
        }

        [Fact]
        public void TheFilterIsSavedToALocalFileWithoutItsDatesAndResetRemovesIt()
        {
            var notices = new List<string>();
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(e => notices.Add((string)e.Content));
            _parts.Navigate("PopupRegion", "ComplianceFilterView");
            // Opening the filter asks the server for transfer SLAs.
            Assert.Contains(StandInServer.ReceivedRequests, r => r is GetAllTransferSLARequest);
            _filter.Description = "Ortho";
            _filter.Filter.BreachDateFrom = DateTime.Today;

            _filter.SaveFilterCommand.Execute(null);

            // The file is read back with XmlSerializer: Description survives, BreachDateFrom is
            // dropped, and PageSize carries the 25 from site settings.
            var saved = (CompliancePackFilterDTO)new XmlSerializer(typeof(CompliancePackFilterDTO)).Deserialize(new StringReader(File.ReadAllText(SavedFilter)));
            Assert.Equal("Ortho", saved.Description);
            Assert.Null(saved.BreachDateFrom);
            Assert.Equal(25, saved.PageSize);

            _filter.ResetSavedFilterCommand.Execute(null);

            Assert.False(File.Exists(SavedFilter));
            Assert.Null(_filter.Description);
            // Notices are compared in the order raised, with their trailing spaces.
            Assert.Equal(new[] { "Filter settings has been saved. ", "Filter settings has been removed. " }, notices);
        }

        [Fact]
        public void AWorkstationWithoutSLASettingsIsToldSoOnceAndItsStatusIsNotPolledAgain()
        {
            // The answered system settings hold only page sizes and refresh rates. Opening the
            // board with them raises exactly one notice, titled Settings, and the board's tooltip
            // reports the status timer stopped.
            var settings = new List<SystemSettingDTO>
            {
                new SystemSettingDTO { SystemSetting = SystemSettingEnum.MinimumRecordsPerPage, Value = "25" },
                new SystemSettingDTO { SystemSetting = SystemSettingEnum.DefaultGridPageSize, Value = "25" },
                new SystemSettingDTO { SystemSetting = SystemSettingEnum.BookedPackGridSecondsRefresh, Value = "60" },
                new SystemSettingDTO { SystemSetting = SystemSettingEnum.ComplianceStatusRefreshRate, Value = "60" }
            };
            _parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = new List<SettingDTO>(), SystemSettings = settings } });
            var notices = new List<string>();
            _parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(e => notices.Add(e.Title));
            var board = _parts.AddView("ComplianceView", _parts.WithoutItsConstructor<ComplianceViewModel>());

            _parts.Navigate("MainRegion", "ComplianceView");

            // The status request is still sent on navigation.
            Assert.Contains(StandInServer.ReceivedRequests, r => r is SyvaVan.Common.Requests.Compliance.GetComplianceStatusRequest);
            Assert.Equal(new[] { "Settings" }, notices);
            Assert.EndsWith("Status Timer stopped.", board.GridTimerToolTip);
        }
    }
}
