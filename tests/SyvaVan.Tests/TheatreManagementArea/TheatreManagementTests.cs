/*
 * Exercises the theatre administration screens. Each test primes StandInServer answers and opens a
 * screen in PopupRegion through the local Open helper. It then checks the requests read back with
 * ScreenKit.Sent, the screen's validation state, and the permission of the operator scan a save
 * asks for. A new kit per test composes the listed view models, data service and validators. The
 * constructor answers the theatre group, hospital and supplier lookups with empty lists, so
 * screens that load them while opening get an answer. In each test that saves valid input, the
 * save stops at the operator scan, and where the test checks for it, no save request is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Client.Modules.TheatreGroupManagement.CustomValidation;
using SyvaVan.Client.Modules.TheatreManagement.CustomValidation;
using SyvaVan.Client.Modules.TheatreManagement.Services;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.TheatreManagementArea
{
    /// <summary>
    /// The theatre set-up screens the admin ribbon opens, through their view models composed by
    /// MEF with the real services and the server stand-in: theatres, theatre groups, report
    /// groups, products, product types, suppliers, users and the module settings.
    /// </summary>
    public sealed class TheatreManagementTests : IDisposable
    {
        /// <summary>
        /// A new kit is made for each test, because xUnit constructs the class once per test.
        /// </summary>
        private readonly ScreenKit _kit;

        public TheatreManagementTests()
        {
            // The name and unique-code validator types are composed alongside the screens and the
            // data services.
            _kit = new ScreenKit(new[]
            {
                typeof(TheatreManagementViewModel), typeof(TheatreAddEditViewModel), typeof(TheatreGroupManagementViewModel),
                typeof(TheatreGroupAddEditViewModel), typeof(TheatreReportGroupManagementViewModel), typeof(TheatreReportGroupAddEditViewModel),
                typeof(TheatreProductManagementViewModel), typeof(TheatreProductAddEditViewModel), typeof(TheatreProductTypeManagementViewModel),
                typeof(TheatreProductTypeAddEditViewModel), typeof(TheatreSupplierManagementViewModel), typeof(TheatreSupplierAddEditViewModel),
                typeof(TheatreUserManagementViewModel), typeof(TheatreUserAddEditViewModel), typeof(TheatreModuleSettingsViewModel),
                typeof(TheatreManagementDataService), typeof(LookupsDataService), typeof(TheatreNameValidator), typeof(TheatreProductTypeNameValidator),
                typeof(TheatreUserNameValidator), typeof(TheatreUserUniqueCodeValidator), typeof(TheatreGroupNameValidator), typeof(TheatreReportGroupNameValidator)
            }, "MainRegion", "PopupRegion");
            // The lists the screens pick from: none.
            StandInServer.SetAnswer<GetTheatreGroupListRequest>(new TheatreGroupListResponse { Entities = new List<ForeignKeyItem>() });
            // A test can replace one of these answers before opening its screen, as the
            // edit-theatre test does for the group list.
            StandInServer.SetAnswer<GetAllHospitalRequest>(new HospitalListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllSupplierRequest>(new SupplierListResponse { Entities = new List<ForeignKeyItem>() });
        }

        public void Dispose()
        {
            _kit.Dispose();
        }

        /// <summary>
        /// Every screen here opens in PopupRegion with no navigation context. An empty query opens
        /// the add form, for example with the title "Add Theatre". A query of "?id=" plus an id
        /// opens that entity for editing.
        /// </summary>
        private T Open<T>(string viewName, string query = "")
        {
            return _kit.Open<T>("PopupRegion", viewName, null, query);
        }

        [Fact]
        public void TheTheatresAreSearchedAndOnlyAnOperatorWithThePermissionMayAddOrEdit()
        {
            var theatre = new TheatreHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SearchTheatreRequest>(new TheatreSearchResponse { Entities = new List<TheatreHeaderDTO> { theatre } });

            var theatres = (TheatreManagementViewModel)Open<ITheatreManagementViewModel>("TheatreManagementView");

            Assert.Single(ScreenKit.Sent<SearchTheatreRequest>());
            Assert.Same(theatre, theatres.Results.Single());
            theatres.SelectedResult = theatre;
            // With a result selected, Add and Edit are still unavailable, because no operator
            // holding the permission is set in the kit.
            Assert.False(theatres.AddCommand.CanExecute(null));
            Assert.False(theatres.EditCommand.CanExecute(null));
            // The filter view is registered so the test can see the filter command navigate to it.
            var filter = _kit.Parts.AddView("TheatreFilterView");
            theatres.FilterCommand.Execute(null);
            Assert.Single(filter.NavigatedTo);
            // The popup region's context is the screen's own Filter object, so the filter view
            // edits that object.
            Assert.Same(theatres.Filter, _kit.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void ANewTheatreNeedsANameAndAGroupBeforeItsSaveAwaitsTheOperatorScan()
        {
            var add = (TheatreAddEditViewModel)Open<ITheatreAddEditViewModel>("TheatreAddEditView");
            Assert.Equal("Add Theatre", add.Title);
            // The add form fetches the theatre group list once while it opens.
            Assert.Single(ScreenKit.Sent<GetTheatreGroupListRequest>());

            // An empty form fails validation on save.
            add.Save();
            Assert.False(add.IsValid);

            add.Name = "Theatre 1";
            // A name alone is still not valid until a theatre group is set.
            Assert.False(add.IsValid);
            add.TheatreGroupId = Guid.NewGuid();
            add.Save();
            // With both a name and a group set, saving waits for the TheatreManagement_AddTheatre
            // scan and sends no SaveTheatreRequest.
            Assert.Equal(new[] { PermissionEnum.TheatreManagement_AddTheatre }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveTheatreRequest>());
        }

        [Fact]
        public void ATheatreWhoseGroupIsNoLongerListedGetsItsGroupAddedToTheList()
        {
            var group = new TheatreGroupFullDTO { Id = Guid.NewGuid(), Name = "Old group" };
            StandInServer.SetAnswer<GetTheatreRequest>(new TheatreResponse { Entity = new TheatreFullDTO { Id = Guid.NewGuid(), Name = "Theatre 1", TheatreGroupId = group.Id } });
            // The group list comes back empty, so the theatre's own group is not in it.
            StandInServer.SetAnswer<GetTheatreGroupListRequest>(new TheatreGroupListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetTheatreGroupRequest>(new TheatreGroupResponse { Entity = group });

            var edit = (TheatreAddEditViewModel)Open<ITheatreAddEditViewModel>("TheatreAddEditView", "?id=" + Guid.NewGuid());

            // The screen fetches the missing group by the theatre's TheatreGroupId. It adds that
            // group to the list, where it is the only entry, described by its Name.
            Assert.Equal(group.Id, ScreenKit.Sent<GetTheatreGroupRequest>().Single().EntityId);
            Assert.Equal("Old group", edit.TheatreGroupList.Single().Description);
        }

        [Fact]
        public void TheTheatreGroupsAreSearchedAndANewOneNeedsAName()
        {
            var group = new TheatreGroupHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SearchTheatreGroupRequest>(new TheatreGroupSearchResponse { Entities = new List<TheatreGroupHeaderDTO> { group } });
            var groups = (TheatreGroupManagementViewModel)Open<ITheatreGroupManagementViewModel>("TheatreGroupManagementView");
            Assert.Same(group, groups.Results.Single());
            groups.SelectedResult = group;
            // Even with a group selected, assigning workstations is not available.
            Assert.False(groups.AssignWorkstationCommand.CanExecute(null));

            var add = (TheatreGroupAddEditViewModel)Open<ITheatreGroupAddEditViewModel>("TheatreGroupAddEditView");
            // Saving without a name asks for no operator scan.
            add.Save();
            Assert.Empty(_kit.OperatorScans);

            add.Model.Name = "Group 1";
            add.Save();
            // Once a name is set, saving asks for a TheatreGroupCreate scan.
            Assert.Equal(new[] { PermissionEnum.TheatreGroupCreate }, _kit.ScannedFor());
        }

        [Fact]
        public void TheReportGroupsAreSearchedAndANewOneNeedsAName()
        {
            var group = new TheatreReportGroupHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SearchTheatreReportGroupRequest>(new TheatreReportGroupSearchResponse { Entities = new List<TheatreReportGroupHeaderDTO> { group } });
            var groups = (TheatreReportGroupManagementViewModel)Open<ITheatreReportGroupManagementViewModel>("TheatreReportGroupManagementView");
            Assert.Same(group, groups.Results.Single());

            var add = (TheatreReportGroupAddEditViewModel)Open<ITheatreReportGroupAddEditViewModel>("TheatreReportGroupAddEditView");
            add.Save();
            // As with theatre groups, an unnamed report group asks for no scan.
            Assert.Empty(_kit.OperatorScans);

            add.Model.Name = "Report group 1";
            add.Save();
            // A named report group's save asks for a TheatreReportGroupAdd scan.
            Assert.Equal(new[] { PermissionEnum.TheatreReportGroupAdd }, _kit.ScannedFor());
        }

        [Fact]
        public void TheProductsAreSearchedAndOneIsLoadedForEditing()
        {
            var product = new TheatreProductHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SearchTheatreProductRequest>(new TheatreProductSearchResponse { Entities = new List<TheatreProductHeaderDTO> { product } });
            var products = (TheatreProductManagementViewModel)Open<ITheatreProductManagementViewModel>("TheatreProductManagementView");
            Assert.Same(product, products.Results.Single());

            StandInServer.SetAnswer<GetTheatreProductRequest>(new TheatreProductResponse { Entity = new TheatreProductDTO { Id = product.Id } });
            // The id in the query makes the form load that product from the server.
            var edit = (TheatreProductAddEditViewModel)Open<ITheatreProductAddEditViewModel>("TheatreProductAddEditView", "?id=" + product.Id);

            Assert.Equal(product.Id, ScreenKit.Sent<GetTheatreProductRequest>().Single().EntityId);
            Assert.Equal(product.Id, edit.Model.Id);
            edit.Save();
            // Because the product already has an id, saving asks for the edit permission,
            // TheatreProductEdit.
            Assert.Equal(new[] { PermissionEnum.TheatreProductEdit }, _kit.ScannedFor());
        }

        [Fact]
        public void ANewProductTypeTakesTheNextKeyboardShortcutAndNeedsAName()
        {
            StandInServer.SetAnswer<SearchTheatreProductTypeRequest>(new TheatreProductTypeSearchResponse { Entities = new List<TheatreProductTypeHeaderDTO>() });
            Open<ITheatreProductTypeManagementViewModel>("TheatreProductTypeManagementView");
            Assert.Single(ScreenKit.Sent<SearchTheatreProductTypeRequest>());

            // The server's next free shortcut, 'G', is copied into the new type's model.
            StandInServer.SetAnswer<GetNextKeyboardShortcutRequest>(new NextKeyboardShortcutResponse { KeyboardShortcut = 'G' });
            var add = (TheatreProductTypeAddEditViewModel)Open<ITheatreProductTypeAddEditViewModel>("TheatreProductTypeAddEditView");

            Assert.Equal("Add Theatre Product Type", add.Title);
            Assert.Equal('G', add.Model.KeyboardShortcut);
            // The form is invalid while the type still has no name.
            Assert.False(add.IsValid);
        }

        [Fact]
        public void ANewSupplierIsPickedFromTheSuppliersNotYetInTheatre()
        {
            Open<ITheatreSupplierManagementViewModel>("TheatreSupplierManagementView");
            Assert.Single(ScreenKit.Sent<SearchSupplierRequest>());

            var available = new List<ForeignKeyItem> { new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Acme" } };
            // The add form asks for the suppliers not yet in theatre and keeps this exact list
            // instance.
            StandInServer.SetAnswer<GetSuppliersNotInTheatreRequest>(new SupplierListResponse { Entities = available });
            var add = (TheatreSupplierAddEditViewModel)Open<ITheatreSupplierAddEditViewModel>("TheatreSupplierAddEditView");

            Assert.Equal("Add Theatre Supplier", add.Title);
            Assert.Same(available, add.SuppliersNotInTheatre);
            // The new supplier is picked from the available suppliers rather than typed in.
            Assert.True(add.IsSelectAvailableSupplier);
        }

        [Fact]
        public void TheUsersAreSearchedAndANewOneNeedsANameCodeAndLevel()
        {
            StandInServer.SetAnswer<SearchTheatreUserRequest>(new TheatreUserSearchResponse { Entities = new List<TheatreUserHeaderDTO>() });
            Open<ITheatreUserManagementViewModel>("TheatreUserManagementView");
            Assert.Single(ScreenKit.Sent<SearchTheatreUserRequest>());

            var add = (TheatreUserAddEditViewModel)Open<ITheatreUserAddEditViewModel>("TheatreUserAddEditView");
            // An empty user form fails validation. It asks for no scan and sends no save.
            add.Save();

            Assert.False(add.IsValid);
            Assert.Empty(_kit.OperatorScans);
            Assert.Empty(ScreenKit.Sent<SaveTheatreUserRequest>());
        }

        [Fact]
        public void TheModuleSettingsAreReadForTheSiteAndTheirSaveAwaitsTheOperatorScan()
        {
            StandInServer.SetAnswer<GetSiteSettingsUpdateRequest>(new SiteSettingsUpdateResponse { Entity = new SiteSettingsUpdateDTO { Settings = new List<SettingDTO>() } });

            var settings = (TheatreModuleSettingsViewModel)Open<ITheatreModuleSettingsViewModel>("TheatreModuleSettingsView");

            // Only the Theatre group of the site settings is requested.
            Assert.Equal(SettingGroupEnum.Theatre, ScreenKit.Sent<GetSiteSettingsUpdateRequest>().Single().GroupType);
            settings.Save();
            // Saving waits for an Administration_SiteSettingsEdit scan, so no
            // SaveSiteSettingsUpdateRequest is sent yet.
            Assert.Equal(new[] { PermissionEnum.Administration_SiteSettingsEdit }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveSiteSettingsUpdateRequest>());
        }
    }
}
