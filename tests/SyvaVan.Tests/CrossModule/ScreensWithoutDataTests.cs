using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Screens opened where there is nothing to show: the list definitions at a station whose
    /// module has no lists, and a decontamination certificate for a pack the server no longer finds.
    /// </summary>
    public sealed class ScreensWithoutDataTests : IDisposable
    {
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(CrossModuleJobs.PrintParts.Concat(new[]
        {
            typeof(ListDefinitionManagementViewModel), typeof(PackDecontaminationViewModel)
        }).ToArray());

        public void Dispose()
        {
            _jobs.Dispose();
        }

        [Fact]
        public void TheListDefinitionsOfAStationWithoutAModuleOpenEmpty()
        {
            _jobs.Parts.Authorization.OnModuleLoaded(ModuleEnum.CSSD_ModuleNotSpecified);

            var lists = (ListDefinitionManagementViewModel)_jobs.Open<IListDefinitionManagementViewModel>("ListDefinitionManagementView");

            Assert.Contains(lists, _jobs.Parts.ViewsIn("PopupRegion"));
            Assert.Empty(lists.SelectedTitleList);
        }

        [Fact]
        public void ACertificateForAPackNoLongerFoundOpensWithoutIt()
        {
            StandInServer.SetAnswer<GetAllRepairServiceLocationRequest>(new RepairServiceLocationListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetContaminationTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetPackForDecontaminationRequest>(new PackDecontaminationResponse());

            var screen = (PackDecontaminationViewModel)_jobs.Open<IPackDecontaminationViewModel>("PackDecontaminationView", new UriQuery { { "id", Guid.NewGuid().ToString() }, { "LotNumber", "12" } });

            Assert.Contains(screen, _jobs.Parts.ViewsIn("PopupRegion"));
            Assert.Null(screen.Model.Reference);
        }
    }
}
