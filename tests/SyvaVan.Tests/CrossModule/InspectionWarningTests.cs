using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Inspect packs in the wash room: a pack scanned with a warning the operator acknowledges.
    /// The inspection screen sets WPF colour converters up in its constructor, so it is made
    /// without it, with the collections and the scan notice that constructor would make.
    /// </summary>
    public sealed class InspectionWarningTests : IDisposable
    {
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(typeof(PackAlertService));

        public void Dispose()
        {
            _jobs.Dispose();
        }

        [Fact]
        public void AnAcknowledgedWarningIsSavedWithThePackItWasRaisedFor()
        {
            _jobs.Parts.Authorization.OnModuleLoaded(ModuleEnum.WashRoom);
            var pack = new PackInspectionDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY1", IsTrackable = true };
            StandInServer.SetAnswer<GetPackForWashAreaInspectionRequest>(new WashAreaInspectionScannedPackResponse { ScanPackResult = new ScanPackInspectionDTO { Status = ScanStatusEnum.Warning, Pack = pack } });
            StandInServer.SetAnswer<GetWarningsRequest>(new GetWarningResponse { Entity = new WarningDTO() });
            _jobs.Parts.AddView("WarningView");
            var screen = _jobs.Parts.WithoutItsConstructor<InspectionViewModel>();
            typeof(InspectionViewModel).GetField("_ItemsToInspect", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, new ObservableCollection<InspectionViewModel.InspectionItemViewModel>());
            typeof(InspectionViewModel).GetProperty("ScannedCodeValidated").SetValue(screen, new InteractionRequest<Notification>());
            _jobs.Parts.Regions.Regions.Add(new SingleActiveRegion { Name = "MainRegion" });
            _jobs.Parts.AddView("InspectionView", screen);
            _jobs.Parts.Navigate("MainRegion", "InspectionView");

            screen.ScannedCode = "TRAY1";
            typeof(InspectionViewModel).GetMethod("ScannedPackRequest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
            var warning = (WarningDTO)_jobs.Parts.Regions.Regions["PopupRegion"].Context;
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(warning);

            var saved = CrossModuleJobs.Sent<SaveWarningRequest>().Entity;
            Assert.Equal("TRAY1", saved.PackCode);
            Assert.Equal(ModuleEnum.WashRoom, saved.Module);
            Assert.Equal(pack.Id, screen.ItemsToInspect.Single().InspectionPack.Id);
        }
    }
}
