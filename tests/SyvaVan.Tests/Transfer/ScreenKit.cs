using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;

namespace SyvaVan.Tests.Transfer
{
    /// <summary>
    /// A module's screens composed by MEF from their real parts, the real services and the server
    /// stand-in: the site settings the screens read, the notices, confirmations and operator scans
    /// they raise (confirmations are answered as the test says), and the requests they send.
    /// </summary>
    public sealed class ScreenKit : IDisposable
    {
        public ScreenKit(Type[] parts, params string[] regionNames)
        {
            StandInServer.Reset();
            // The shell's popup region shows every popup opened, one over the other.
            Parts = new ClientParts(parts, regionNames.Where(r => r != "PopupRegion").ToArray());
            if (regionNames.Contains("PopupRegion"))
            {
                Parts.Regions.Regions.Add(new AllActiveRegion { Name = "PopupRegion" });
            }
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => Notices.Add(n));
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(c =>
            {
                Confirmations.Add(c);
                c.CallbackWithConfirmation(ConfirmAnswer);
            });
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => OperatorScans.Add(r));
            Parts.Container.ComposeExportedValue<IEmbeddedPrintDirectService>(Printer);
            Settings();
        }

        public ClientParts Parts { get; private set; }

        /// <summary>
        /// The printer the print services send to, in place of the one that renders and prints.
        /// </summary>
        public PrintsKept Printer { get; } = new PrintsKept();

        public List<ShowNotificationEventArgs> Notices { get; } = new List<ShowNotificationEventArgs>();

        public List<ShowConfirmationEventArgs> Confirmations { get; } = new List<ShowConfirmationEventArgs>();

        public List<OperatorRequirements> OperatorScans { get; } = new List<OperatorRequirements>();

        /// <summary>
        /// The answer the user gives to every confirmation.
        /// </summary>
        public bool ConfirmAnswer { get; set; } = true;

        /// <summary>
        /// The site's settings: the system settings given, the grid sizes and refresh rates the
        /// screens read, and the site settings given (flags, or text for a string).
        /// </summary>
        public void Settings(IDictionary<SettingEnum, object> settings = null, IDictionary<SystemSettingEnum, string> system = null)
        {
            var systemSettings = new Dictionary<SystemSettingEnum, string>
            {
                { SystemSettingEnum.DataGridPageSize, "25" },
                { SystemSettingEnum.TransferGridRefreshRate, "300" },
                { SystemSettingEnum.TRANSFER_GRID_REFRESH_RATE, "300" },
                { SystemSettingEnum.SessionUserTimeout, "15" },
                { SystemSettingEnum.IsLongDescription, "False" }
            };
            foreach (var pair in system ?? new Dictionary<SystemSettingEnum, string>())
            {
                systemSettings[pair.Key] = pair.Value;
            }

            var siteSettings = new Dictionary<SettingEnum, object>
            {
                { SettingEnum.ReceiveTransferPointLevelCode, "CostCentre" },
                { SettingEnum.TransferPointLocationLevel, "CostCentre" },
                { SettingEnum.FACILITY_ITEM_TRANSFERS_FRONT_DESK_RECEIVE_LOCATION_CHECK, "CostCentre" }
            };
            foreach (var pair in settings ?? new Dictionary<SettingEnum, object>())
            {
                siteSettings[pair.Key] = pair.Value;
            }

            Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse
            {
                Entity = new SiteSettingsDTO
                {
                    SystemSettings = systemSettings.Select(s => new SystemSettingDTO { SystemSetting = s.Key, Value = s.Value }).ToList(),
                    Settings = siteSettings.Select(s => new SettingDTO
                    {
                        TextValue = s.Value as string,
                        BooleanValue = s.Value as bool?,
                        SettingDefinition = new SettingDefinitionDTO { ReferenceCode = s.Key }
                    }).ToList()
                }
            });
        }

        /// <summary>
        /// Exports the screen's view model under its view name and navigates the region to it,
        /// with data as the region context (what the opening screen hands over).
        /// </summary>
        public T Open<T>(string region, string viewName, object data = null, string query = "")
        {
            var screen = Parts.AddView(viewName, Parts.Get<T>());
            Parts.Regions.Regions[region].Context = data;
            Parts.Navigate(region, viewName + query);
            return screen;
        }

        /// <summary>
        /// The requests of that type received since the last call to Forget.
        /// </summary>
        public static T[] Sent<T>()
        {
            return StandInServer.ReceivedRequests.OfType<T>().ToArray();
        }

        /// <summary>
        /// The permissions each operator scan asked for, in order.
        /// </summary>
        public PermissionEnum[] ScannedFor()
        {
            return OperatorScans.SelectMany(r => r.PermissionsRequired).ToArray();
        }

        public void Dispose()
        {
            // The screens are closed, so no refresh timer of theirs outlives the test.
            foreach (var screen in Parts.Regions.Regions.SelectMany(r => r.Views.Cast<object>()).OfType<IActiveAware>())
            {
                screen.IsActive = false;
            }

            Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }
    }

    /// <summary>
    /// Keeps the printer and copies of each report sent to print (nothing is rendered).
    /// </summary>
    public sealed class PrintsKept : IEmbeddedPrintDirectService
    {
        public List<string> Jobs { get; } = new List<string>();

        public void Print(LocalReport report, string printer, int noCopies, bool hidePrintDialog, Action callback)
        {
            Jobs.Add(printer + "|" + noCopies);
        }

        public void Print(LocalReport report, string printer, int noCopies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
        {
            Jobs.Add(printer + "|" + noCopies);
        }

        public void Print(ref IEnumerable<LocalReport> reports, string printer, int noCopies, bool hidePrintDialog, Action callback)
        {
            Jobs.AddRange(reports.Select(r => printer + "|" + noCopies));
        }

        public void Print(ref IEnumerable<LocalReport> reports, string printer, int noCopies, bool hidePrintDialog, bool isLabel, Size? labelSettingSize, Size? labelReportSize, Action callback)
        {
            Jobs.AddRange(reports.Select(r => printer + "|" + noCopies));
        }
    }
}
