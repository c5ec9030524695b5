using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.Reporting.CustomValidation;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;
using SyvaVan.Client.Modules.Reporting.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Reporting
{
    /// <summary>
    /// The report settings: the production-hour bands of the operator's site and the filters
    /// saved for a report.
    /// </summary>
    public sealed class ReportSettingsTests : IDisposable
    {
        /// <summary>
        /// These parts are added to the ones ReportKit always composes: the reporting menu, the
        /// common view model, the lookups service and the embedded report service. xUnit builds a
        /// new instance for each test, so no composed state carries from one test to the next.
        /// </summary>
        private readonly ReportKit _kit = new ReportKit(
            typeof(ReportingProductionHoursManagementViewModel), typeof(ReportingProductionHoursAddEditViewModel), typeof(ReportProductionHoursFromValidator),
            typeof(StockModuleStockCostReportFilterViewModel), typeof(ReportRemoveFilterViewModel));

        public void Dispose()
        {
            _kit.Dispose();
        }

        [Fact]
        public void ProductionHoursSettingListsTheBandsOfTheSiteAndLeavesChangesToPermittedOperators()
        {
            var band = new ProductionHoursSettingHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            // The answer is set before the menu command runs, so the search the screen sends gets
            // exactly this one band back.
            StandInServer.SetAnswer<SearchReportProductionHoursRequest>(new ReportProductionHoursSearchResponse { Entities = new List<ProductionHoursSettingHeaderDTO> { band }, TotalNumberOfRecords = 1 });
            var screen = (ReportingProductionHoursManagementViewModel)_kit.Kit.Parts.AddView("ReportingProductionHoursManagementView", _kit.Kit.Parts.Get<IReportingProductionHoursManagementViewModel>());

            _kit.Menu.ProductionHoursSettingCommand.Execute(null);

            // The search filter carries the authorization's default site location id, so only that
            // site's bands are asked for.
            Assert.Equal(_kit.Kit.Parts.Authorization.DefaultSiteLocationId, ScreenKit.Sent<SearchReportProductionHoursRequest>().Single().EntityFilter.SiteLocationId);
            Assert.Same(band, screen.Results.Single());
            screen.SelectedResult = band;
            // Even with a band selected, neither Add nor Edit can execute for the kit's operator.
            Assert.False(screen.AddCommand.CanExecute(null));
            Assert.False(screen.EditCommand.CanExecute(null));
        }

        [Fact]
        public void ABandFromAnHourAnotherBandStartsAtIsAnError()
        {
            var screen = _kit.Kit.Open<IReportingProductionHoursAddEditViewModel>("PopupRegion", "ReportingProductionHoursAddEditView");
            var add = (ReportingProductionHoursAddEditViewModel)screen;
            StandInServer.SetAnswer<GetReportProductionHoursByFromRequest>(new ReportProductionHoursResponse { Entity = new ProductionHoursSettingFullDTO { Id = Guid.NewGuid(), From = 8 } });

            // Setting From sends a lookup by that hour, and the band it returns is what raises the
            // error.
            add.From = 8;

            Assert.Equal("Add Report Banding", add.Title);
            // Both error keys are read and joined, so the check holds whichever of "Model.From" or
            // "From" the validator reports under.
            Assert.Contains("already in use", ((IDataErrorInfo)add)["Model.From"] + ((IDataErrorInfo)add)["From"]);
            Assert.Equal(8, ScreenKit.Sent<GetReportProductionHoursByFromRequest>().Last().From);
        }

        /// <summary>
        /// Sets the saved filters as the answer, records every removed id through the event,
        /// exports the remove screen, then opens the stock cost filter in PopupRegion and runs its
        /// remove command; the caller gets the remove screen to pick a filter.
        /// </summary>
        private ReportRemoveFilterViewModel OpenRemoveFilter(List<Guid> removedIds, params ReportFilterParameterDTO[] saved)
        {
            StandInServer.SetAnswer<GetAllReportFilterByReportRequest>(new ReportFilterParameterListResponse { Entities = saved.ToList() });
            _kit.Kit.Parts.Events.GetEvent<ReportFilterRemovedEvent>().Subscribe(removedIds.Add);
            var removing = (ReportRemoveFilterViewModel)_kit.Kit.Parts.AddView("ReportRemoveFilterView", _kit.Kit.Parts.Get<IReportRemoveFilterViewModel>());
            var filter = (StockModuleStockCostReportFilterViewModel)_kit.Kit.Open<IStockModuleStockCostReportFilterViewModel>("PopupRegion", "StockModuleStockCostReportFilterView");
            filter.RemoveFilterParametersCommand.Execute(null);
            return removing;
        }

        [Fact]
        public void ASavedFilterIsRemovedFromItsReportFilterAfterConfirming()
        {
            var kept = new ReportFilterParameterDTO { Id = Guid.NewGuid(), FileName = "Theatres", IsActive = true };
            var removed = new ReportFilterParameterDTO { Id = Guid.NewGuid(), FileName = "Ward A", IsActive = true };
            StandInServer.SetAnswer<RemoveReportFilterRequest>(new EmptyResponse { IsSuccess = true });
            var removedIds = new List<Guid>();

            var removing = OpenRemoveFilter(removedIds, removed, kept);

            Assert.Equal(ReportFilterNameEnum.StockModuleStockCost, ScreenKit.Sent<GetAllReportFilterByReportRequest>().Single().ReportFilterName);
            // The list shows each filter's FileName; "Ward A" was passed first, yet it comes after
            // "Theatres".
            Assert.Equal(new[] { "Theatres", "Ward A" }, removing.ReportFilterList.Select(f => f.Description));
            // Remove cannot execute until a filter id is chosen.
            Assert.False(removing.RemoveCommand.CanExecute(null));
            removing.ReportFilterId = removed.Id;
            removing.RemoveCommand.Execute(null);

            Assert.Equal(removed.Id, ScreenKit.Sent<RemoveReportFilterRequest>().Single().EntityId);
            // The success notice is titled with the removed filter's FileName.
            Assert.Equal("Your report filter has been removed", _kit.Kit.Notices.Single(n => n.Title == "Ward A").Content);
            Assert.Equal(new[] { removed.Id }, removedIds);
        }

        [Fact]
        public void AFailedRemovalIsReportedAndNoFilterIsTakenForRemoved()
        {
            var saved = new ReportFilterParameterDTO { Id = Guid.NewGuid(), FileName = "Ward A", IsActive = true };
            // A failed response's reason becomes the content of the "Remove Failed" notice, and no
            // removal event is raised.
            StandInServer.SetAnswer<RemoveReportFilterRequest>(new EmptyResponse { IsSuccess = false, FailureReason = "In use" });
            var removedIds = new List<Guid>();
            var removing = OpenRemoveFilter(removedIds, saved);

            removing.ReportFilterId = saved.Id;
            removing.RemoveCommand.Execute(null);

            Assert.Equal("In use", _kit.Kit.Notices.Single(n => n.Title == "Remove Failed").Content);
            Assert.Empty(removedIds);
        }
    }
}
