/*
 * Exercises the list definition screens of Administration: the management list, its filter dialog
 * and the add/edit dialog. Each test gets a CrossModuleScreens and loads the Administration
 * module. The speciality lookup is answered with two active entries and one inactive, and the list
 * and filter tests count against these three. Screens are opened with Open, and results are read
 * from sent requests, navigation and the recorded operator scans. Since no scan is answered, Add
 * stays disabled and saving stops at a permission request without sending a save request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Maintain the list definitions (lookups) from the Administration module: the lists of each
    /// functional area, and adding or editing an entry. No operator holds the list permissions.
    /// </summary>
    public sealed class ListDefinitionTests : IDisposable
    {
        /// <summary>
        /// Built from the three list definition view models only.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(typeof(ListDefinitionManagementViewModel), typeof(ListDefinitionAddEditViewModel), typeof(ListDefinitionFilterViewModel));

        public ListDefinitionTests()
        {
            // Administration is loaded before any screen opens; the last test loads a different
            // module on top of it.
            _screens.Parts.Authorization.OnModuleLoaded(ModuleEnum.Administration);
            // Dental is inactive, so it shows only when inactive entries are included, and the
            // three entries give the 3 in "Showing 1 of 3".
            StandInServer.SetAnswer<GetPackSpecialityLookupListRequest>(new LookupListResponse
            {
                Entities = new List<LookupHeaderDTO>
                {
                    new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Orthopaedics", IsActive = true },
                    new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "General", IsActive = true },
                    new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Dental", IsActive = false }
                }
            });
        }

        public void Dispose()
        {
            _screens.Dispose();
        }

        private ListDefinitionManagementViewModel OpenLists()
        {
            return (ListDefinitionManagementViewModel)_screens.Open<IListDefinitionManagementViewModel>("ListDefinitionManagementView");
        }

        [Fact]
        public void TheListsOpenOnTheFirstTitleOfTheFirstAreaShowingItsActiveEntries()
        {
            var lists = OpenLists();

            // The first area is Tray Set Management and its first title is PackSpeciality, so
            // opening sends the speciality request with inactive records included but shows only
            // the two active entries, ordered by description.
            Assert.Equal("Tray Set Management", lists.FunctionList.First().FunctionDescription);
            Assert.Equal(LookupTypeEnum.PackSpeciality, lists.SelectedTitle);
            Assert.True(CrossModuleScreens.Sent<GetPackSpecialityLookupListRequest>().IncludeInactiveRecords);
            Assert.Equal(new[] { "General", "Orthopaedics" }, lists.Results.Select(r => r.Description));
            // Add stays disabled while no operator permission is held.
            Assert.False(lists.AddCommand.CanExecute(null));
        }

        [Fact]
        public void ChoosingAnAreaFetchesItsFirstListAndTheFilterOpensWithTheCurrentFilter()
        {
            StandInServer.SetAnswer<GetPackSterileMethodLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            var lists = OpenLists();

            // Choosing AutoclaveManagement and then PackSterileMethod sends exactly one sterile
            // method request, and this list shows a base type column headed "Icon Type".
            lists.SelectedFunction = LookupFunctionalAreaEnum.AutoclaveManagement;
            lists.SelectedTitle = LookupTypeEnum.PackSterileMethod;

            Assert.Single(StandInServer.ReceivedRequests.OfType<GetPackSterileMethodLookupListRequest>());
            Assert.True(lists.ShowBaseType);
            Assert.Equal("Icon Type", lists.BaseHeader);
            Assert.Empty(lists.Results);

            var filter = _screens.Parts.AddView("ListDefinitionFilterView");
            // The filter view is navigated to once, with the list's own Filter object as the popup
            // region's context, so the dialog edits that same filter.
            lists.FilterListDefinitionCommand.Execute(null);
            Assert.Single(filter.NavigatedTo);
            Assert.Same(lists.Filter, _screens.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void TheFilterNarrowsTheListByDescriptionAndCanShowInactiveEntries()
        {
            var lists = OpenLists();
            _screens.Parts.AddView("ListDefinitionFilterView", _screens.Parts.Get<IListDefinitionFilterViewModel>());
            lists.FilterListDefinitionCommand.Execute(null);
            var filter = (ListDefinitionFilterViewModel)_screens.Parts.Get<IListDefinitionFilterViewModel>();
            Assert.Same(lists.Filter, filter.Filter);

            // "ORTH" matches Orthopaedics regardless of case; including inactive entries shows the
            // Active column, but Dental is still excluded by description, giving 1 of 3.
            filter.Description = "ORTH";
            filter.IncludeInactive = true;
            filter.SearchCommand.Execute(null);

            // Searching returns the popup region to the list.
            Assert.Contains(lists, _screens.Parts.ViewsIn("PopupRegion"));
            Assert.Equal(new[] { "Orthopaedics" }, lists.Results.Select(r => r.Description));
            Assert.True(lists.ShowActiveColumn);
            Assert.Equal("Showing 1 of 3. Filtering descriptions by \"ORTH\"", lists.FilterMessage);
        }

        [Fact]
        public void ANewEntryNeedsADescriptionAndAnOperatorWhoMayCreateLookups()
        {
            var existing = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "General", true) };
            // The query names the list and its type and allows base type editing; the existing
            // entries are passed as region context.
            var add = (ListDefinitionAddEditViewModel)_screens.Open<IListDefinitionAddEditViewModel>("ListDefinitionAddEditView",
                new UriQuery { { "LookupName", "Speciality" }, { "LookupType", LookupTypeEnum.PackSpeciality.ToString() }, { "CanEditBaseType", "True" } }, existing);

            Assert.Equal("Add to Speciality list", add.Title);
            // The speciality list shows no base type even though CanEditBaseType is True, unlike
            // the pack item type below.
            Assert.False(add.IsBaseTypeVisible);
            Assert.False(add.CanSave());

            // Typing a description enables CanSave; Save then asks for CreateLookupDefinitionValue
            // and sends no save request.
            add.Description = "Cardiac";
            Assert.True(add.CanSave());
            add.SaveCommand.Execute();

            Assert.Equal(new[] { PermissionEnum.CreateLookupDefinitionValue }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveLookupPackSpecialityRequest>());
        }

        [Fact]
        public void AnExistingEntryIsLoadedForEditingAndAPackItemTypeLoadsItsBaseTypes()
        {
            var id = Guid.NewGuid();
            // An id in the query makes the dialog load that entry, and a PackItemType also loads
            // its base type list, which is shown but locked because CanEditBaseType is False.
            StandInServer.SetAnswer<GetLookupEntityRequest>(new LookupEntityResponse { Entity = new LookupFullDTO { Id = id, Description = "Forceps" } });
            StandInServer.SetAnswer<GetInstrumentPackItemTypeBaseLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });

            var edit = (ListDefinitionAddEditViewModel)_screens.Open<IListDefinitionAddEditViewModel>("ListDefinitionAddEditView",
                new UriQuery { { "LookupName", "Pack Item Type" }, { "LookupType", LookupTypeEnum.PackItemType.ToString() }, { "id", id.ToString() }, { "CanEditBaseType", "False" } },
                new List<ForeignKeyItem>());

            Assert.Equal(id, CrossModuleScreens.Sent<GetLookupEntityRequest>().EntityId);
            Assert.Equal("Forceps", edit.Description);
            Assert.True(edit.IsBaseTypeVisible);
            Assert.False(edit.IsBaseTypeEnabled);
            Assert.NotNull(edit.BaseTypeList);
            // Saving an existing entry asks for UpdateLookupDefinitionValue instead.
            edit.SaveCommand.Execute();
            Assert.Equal(new[] { PermissionEnum.UpdateLookupDefinitionValue }, CrossModuleScreens.Permissions(_screens.Scans.Single()));
        }

        [Fact]
        public void TheListDefinitionsOfAStationWithoutAModuleOpenEmpty()
        {
            // Loading CSSD_ModuleNotSpecified after Administration still opens the management
            // screen in the popup region, but with no titles to choose.
            _screens.Parts.Authorization.OnModuleLoaded(ModuleEnum.CSSD_ModuleNotSpecified);

            var lists = (ListDefinitionManagementViewModel)_screens.Open<IListDefinitionManagementViewModel>("ListDefinitionManagementView");

            Assert.Contains(lists, _screens.Parts.ViewsIn("PopupRegion"));
            Assert.Empty(lists.SelectedTitleList);
        }
    }
}
