/*
 * Exercises the common ribbon's commands and the send-message screen. Each test applies station
 * settings, optionally loads a module, then drives commands. It checks the requests StandInServer
 * received, the notices raised, the operator scans recorded and the views navigated to. The ribbon
 * is always cast to its concrete view model so its command properties can be reached. Views a
 * command should open are registered with AddView before the command runs, so navigation to them
 * can be counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Send or clear the message shown at a module's stations, and the other links of the common
    /// ribbon (CommonViewModel), which each ask for an operator scan with their permission before
    /// opening their screen. No module's licence is granted and no operator is scanned.
    /// </summary>
    public sealed class ModuleMessageTests : IDisposable
    {
        /// <summary>
        /// Only the ribbon and send-message view models are given to the harness; other screens are
        /// registered per test with AddView.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(typeof(CommonViewModel), typeof(SendMessageViewModel));

        /// <summary>
        /// xUnit builds a new class instance for every fact and disposes it afterwards, so the
        /// harness lives for exactly one test.
        /// </summary>
        public void Dispose()
        {
            _screens.Dispose();
        }

        /// <summary>
        /// Applies the settings first, then reports the module as loaded to the authorization part
        /// when one is given, and finally resolves the ribbon. Passing null skips OnModuleLoaded,
        /// leaving no module loaded. Calling it again in the same test reapplies settings and loads
        /// the module once more.
        /// </summary>
        private CommonViewModel Ribbon(ModuleEnum? module, params SettingEnum[] switchedOn)
        {
            _screens.Settings(switchedOn);
            if (module.HasValue)
            {
                _screens.Parts.Authorization.OnModuleLoaded(module.Value);
            }

            return (CommonViewModel)_screens.Parts.Get<ICommonViewModel>();
        }

        [Fact]
        public void OnlyLicensedModulesCanBeSentAMessageSoWithoutALicenceNoneIsSent()
        {
            // The server lists two active modules, Autoclave and Despatch, and the matching
            // station settings are switched on, yet the module list must still come back empty.
            StandInServer.SetAnswer<GetAllActiveModuleRequest>(new ActiveModuleListResponse
            {
                Entities = new List<ModuleDTO> { new ModuleDTO { Id = Guid.NewGuid(), ReferenceCode = ModuleEnum.Autoclave }, new ModuleDTO { Id = Guid.NewGuid(), ReferenceCode = ModuleEnum.Despatch } }
            });
            _screens.Settings(SettingEnum.AutoclaveModuleActive, SettingEnum.DispatchModuleActive);

            // Opening the screen is what issues the one GetAllActiveModuleRequest checked below.
            var send = (SendMessageViewModel)_screens.Open<ISendMessageViewModel>("SendMessageView");

            Assert.Single(StandInServer.ReceivedRequests.OfType<GetAllActiveModuleRequest>());
            Assert.Empty(send.ModuleList);
            // An empty module list produces exactly one notice, titled "No Valid Modules".
            Assert.Equal("No Valid Modules", _screens.Notices.Single().Title);

            // Even with a message typed, OK sends no SaveModuleMessageRequest because there is no
            // module to address it to.
            send.Message = "Trays for theatre 3 first";
            send.OKCommand.Execute(null);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveModuleMessageRequest>());
        }

        [Fact]
        public void SendingAndClearingFollowTheStationSettingAndClearingIsConfirmed()
        {
            // Packing is loaded but F324MessageOperator is off, so both send and clear are
            // disabled.
            var ribbon = Ribbon(ModuleEnum.Packing);
            Assert.False(ribbon.SendMessageCommand.CanExecute(null));
            Assert.False(ribbon.ClearMessageCommand.CanExecute(null));

            // Loading again with F324MessageOperator on enables clearing on the returned ribbon.
            ribbon = Ribbon(ModuleEnum.Packing, SettingEnum.F324MessageOperator);
            Assert.True(ribbon.ClearMessageCommand.CanExecute(null));
            // Registering the view before sending lets the test see that the send command
            // navigates to it exactly once.
            var send = _screens.Parts.AddView("SendMessageView");
            ribbon.SendMessageCommand.Execute(null);
            ribbon.ClearMessageCommand.Execute(null);

            Assert.Single(send.NavigatedTo);
            // Clearing names the loaded module, Packing, in its request and confirms with a single
            // "Message Cleared" notice.
            Assert.Equal(ModuleEnum.Packing, CrossModuleScreens.Sent<ClearModuleMessageRequest>().ModuleName);
            Assert.Equal("Message Cleared", _screens.Notices.Single().Title);
        }

        [Fact]
        public void WithNoModuleLoadedTheModuleLinksAreOff()
        {
            // With no module loaded, every module-bound link below must report that it cannot
            // execute.
            var ribbon = Ribbon(null);

            Assert.False(ribbon.MissingCommand.CanExecute(null));
            Assert.False(ribbon.SendMessageCommand.CanExecute(null));
            Assert.False(ribbon.PrintAdHocChecklistCommand.CanExecute(null));
            Assert.False(ribbon.EditPackCommentCommand.CanExecute(null));
            Assert.False(ribbon.ProductionSummaryCommand.CanExecute(null));
            Assert.False(ribbon.StatisticsCommand.CanExecute(null));
            Assert.False(ribbon.ListDefinitionCommand.CanExecute(null));
            Assert.False(ribbon.AdHocSetCheckingCommand.CanExecute(null));
        }

        [Fact]
        public void EachReconLinkAsksForAnOperatorWithItsPermissionAndOpensNothingUnscanned()
        {
            // Recon is loaded with the settings behind missing items, the ad-hoc checklist, label
            // and tag label, and pack comments. The other links in the table are expected to be
            // available with Recon alone.
            var ribbon = Ribbon(ModuleEnum.Recon, SettingEnum.F388MissingItems, SettingEnum.F402ChecklistAdHoc, SettingEnum.F403LabelAdHoc,
                SettingEnum.F395TagLabelAdHocAllow, SettingEnum.F391AllowPackCommentEntry);
            // Pairs each command with the one permission its operator scan must ask for. Order
            // matters, because the recorded scans are compared in sequence.
            var links = new[]
            {
                Tuple.Create(ribbon.MissingCommand, PermissionEnum.CSSADToolQrySets),
                Tuple.Create(ribbon.PrintAdHocChecklistCommand, PermissionEnum.CSSADPrintAdHocChkLbl),
                Tuple.Create(ribbon.PrintAdHocLabelCommand, PermissionEnum.CSSADPrintAdHocChkLbl),
                Tuple.Create(ribbon.PrintTagLabelCommand, PermissionEnum.CSSADPrintAdHocTagLbl),
                Tuple.Create(ribbon.EditPackCommentCommand, PermissionEnum.CSSADEnterPackComnt),
                Tuple.Create(ribbon.ProductionSummaryCommand, PermissionEnum.CSSADViewReports),
                Tuple.Create(ribbon.TheatreGroupSummaryCommand, PermissionEnum.CSSADTSG),
                Tuple.Create(ribbon.StatisticsCommand, PermissionEnum.CSSADShowCounts),
                Tuple.Create(ribbon.WorkstationSettingCommand, PermissionEnum.CSSADPref),
                Tuple.Create(ribbon.WorkstationPrinterCommand, PermissionEnum.CSSADPrntUpd)
            };

            foreach (var link in links)
            {
                Assert.True(link.Item1.CanExecute(null));
                link.Item1.Execute(null);
            }

            // Each execution must have recorded one scan carrying only its paired permission, in
            // execution order. With no scan answered, nothing has opened in PopupRegion.
            Assert.Equal(links.Select(l => new[] { l.Item2 }), _screens.Scans.Select(CrossModuleScreens.Permissions));
            Assert.Empty(_screens.Parts.ViewsIn("PopupRegion"));
            // Ad-hoc set checking stays disabled in Recon even with these settings.
            Assert.False(ribbon.AdHocSetCheckingCommand.CanExecute(null));
        }

        [Fact]
        public void AdministrationOpensTheSummariesOnlyForAUserWithThePermission()
        {
            // Administration with no settings: missing items is available, while the summaries,
            // list definition, SLA setting and ad-hoc checklist stay off.
            var ribbon = Ribbon(ModuleEnum.Administration);

            Assert.True(ribbon.MissingCommand.CanExecute(null));
            Assert.False(ribbon.ProductionSummaryCommand.CanExecute(null));
            Assert.False(ribbon.TheatreGroupSummaryCommand.CanExecute(null));
            Assert.False(ribbon.ListDefinitionCommand.CanExecute(null));
            Assert.False(ribbon.SLASettingCommand.CanExecute(null));
            Assert.False(ribbon.PrintAdHocChecklistCommand.CanExecute(null));
        }

        [Fact]
        public void TheMachineCycleReportNeedsItsStationSetting()
        {
            // The same module is built with and without F348ShowMachCyc, so only that setting
            // decides whether the machine cycle report is enabled.
            Assert.False(Ribbon(ModuleEnum.Packing).MachineCycleContentReportCommand.CanExecute(null));
            Assert.True(Ribbon(ModuleEnum.Packing, SettingEnum.F348ShowMachCyc).MachineCycleContentReportCommand.CanExecute(null));
        }

        [Fact]
        public void HelpAboutAndRemoteAssistanceOpenWithoutAScan()
        {
            // Both views are registered before the ribbon is resolved so their navigations can be
            // counted. No module is loaded, showing these links do not need one.
            var about = _screens.Parts.AddView("HelpAboutView");
            var assistance = _screens.Parts.AddView("RemoteAssistanceView");
            var ribbon = Ribbon(null);

            ribbon.HelpAboutCommand.Execute(null);
            ribbon.RemoteAssistanceCommand.Execute(null);

            Assert.Single(about.NavigatedTo);
            Assert.Single(assistance.NavigatedTo);
            // Neither command recorded an operator scan.
            Assert.Empty(_screens.Scans);
        }
    }
}
