/*
 * Exercises the login, login administration, operator and role screens by opening each view model
 * into the popup region through ScreenKit, scripting replies with StandInServer.SetAnswer, then
 * driving commands and Save. Results are checked against the requests ScreenKit.Sent recorded.
 * Every list screen sends its search while opening, so answers are set before Open, and the search
 * counts asserted are the opening search plus one more after each save or status change. OpenList
 * registers the add/edit view model under its view name so Add and Edit can navigate to it, and
 * Edit then fetches that opened screen back out of the region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.UserManagement.CustomValidation;
using SyvaVan.Client.Modules.UserManagement.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.UserManagement
{
    /// <summary>
    /// The User Management tab's screens (login, operator and role management, login
    /// administration) and the add/edit screens they open, through their view models, the real
    /// services and the server stand-in. The tab's buttons open them by name in the popup region;
    /// nobody is signed in or scanned here, so the buttons themselves refuse, and each screen is
    /// opened by the name its button navigates to. Every confirmation is answered yes.
    /// </summary>
    public sealed class UserManagementTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test and disposes it afterwards, so
        /// each test gets its own kit composed from these parts, with PopupRegion as the only
        /// region name given.
        /// </summary>
        private readonly ScreenKit _kit = new ScreenKit(new[]
        {
            typeof(LoginManagementViewModel), typeof(LoginAddViewModel), typeof(LoginAdminViewModel),
            typeof(OperatorManagementViewModel), typeof(OperatorAddEditViewModel), typeof(OperatorUsernameValidator), typeof(OperatorPackerRefValidator),
            typeof(RoleManagementViewModel), typeof(RoleAddEditViewModel), typeof(RoleDescriptionValidator), typeof(LookupsDataService)
        }, "PopupRegion");

        public void Dispose()
        {
            // Called by xUnit after each test because the class implements IDisposable; tearing
            // down what the kit composed is left to ScreenKit.Dispose.
            _kit.Dispose();
        }

        /// <summary>
        /// Navigates the popup region to the named view and returns the view model resolved as T.
        /// Null goes where other tests hand over a row object, and the query string is passed
        /// through unchanged.
        /// </summary>
        private T Open<T>(string viewName, string query = "")
        {
            return _kit.Open<T>("PopupRegion", viewName, null, query);
        }

        /// <summary>
        /// The list screen over the answer given to its search, with its add/edit screen exported
        /// under that screen's view name.
        /// </summary>
        private TList OpenList<TList, TEdit>(string viewName, string editViewName)
        {
            // Registration has to come before the list opens. The list's Add and Edit commands
            // navigate to editViewName in the popup region, and Edit can only find the screen
            // there if this view was registered first.
            _kit.Parts.AddView(editViewName, _kit.Parts.Get<TEdit>());
            return Open<TList>(viewName);
        }

        private TEdit Edit<TEdit>()
        {
            // Single throws unless exactly one TEdit is in the popup region. A command that failed
            // to navigate, or navigated twice, therefore fails the test here rather than later.
            return (TEdit)_kit.Parts.ViewsIn("PopupRegion").Single(v => v is TEdit);
        }

        private static string ErrorOf(object screen, string property)
        {
            // Reads the validation message through the IDataErrorInfo indexer. The tests treat
            // null as no error and any non-null string as an error on that property.
            return ((IDataErrorInfo)screen)[property];
        }

        #region Login Management

        [Fact]
        public void LoginManagementSearchesWithItsFilterAndListsTheLogins()
        {
            var login = new LoginHeaderDTO { Id = Guid.NewGuid(), Username = "nurse", IsActive = true };
            StandInServer.SetAnswer<SearchLoginRequest>(new LoginSearchResponse { Entities = new List<LoginHeaderDTO> { login } });

            // The search goes out during opening, so exactly one SearchLoginRequest is already
            // recorded by the next line.
            var screen = Open<ILoginManagementViewModel>("LoginManagementView");

            // Same rather than Equal: the request carries the screen's own Filter instance. By
            // default that filter leaves inactive logins out.
            Assert.Same(screen.Filter, ScreenKit.Sent<SearchLoginRequest>().Single().EntityFilter);
            Assert.False(screen.Filter.IncludeInactive);
            Assert.Same(login, screen.Results.Single());
        }

        [Fact]
        public void AddOpensLoginAddViewForAnActiveLoginAndTheListIsSearchedAgainOnceSaved()
        {
            // A successful save reply is scripted. The two searches counted at the end are the
            // opening search and the refresh that follows this save.
            StandInServer.SetAnswer<SaveLoginRequest>(new LoginResponse { IsSuccess = true });
            var screen = OpenList<ILoginManagementViewModel, ILoginAddViewModel>("LoginManagementView", "LoginAddView");

            screen.AddCommand.Execute(null);
            var add = Edit<LoginAddViewModel>();
            // Password and confirmation get the same value. Together with the username, the test
            // relies on this being enough for the add screen's validation to let the save through.
            add.Model.Username = "nurse";
            add.Model.LoginPassword = "Pa55word";
            add.Model.ConfirmPassword = "Pa55word";
            add.Save();

            Assert.Equal("Add Login", add.Title);
            var sent = ScreenKit.Sent<SaveLoginRequest>().Single().Entity;
            Assert.Equal("nurse", sent.Username);
            // Nothing on the add screen set IsActive, yet the new login is sent active.
            Assert.True(sent.IsActive);
            Assert.Equal(2, ScreenKit.Sent<SearchLoginRequest>().Length);
        }

        [Fact]
        public void EditLoadsTheSelectedLoginThroughGetLoginRequestAndSavesItWithoutANewPassword()
        {
            // The list row carries only the Id. Everything the edit screen shows comes from the
            // LoginFullDTO answered to GetLoginRequest.
            var row = new LoginHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            var login = new LoginFullDTO { Id = row.Id, Username = "nurse", IsActive = true };
            StandInServer.SetAnswer<GetLoginRequest>(new LoginResponse { Entity = login });
            var screen = OpenList<ILoginManagementViewModel, ILoginAddViewModel>("LoginManagementView", "LoginAddView");

            screen.SelectedResult = row;
            screen.EditCommand.Execute(null);
            var edit = Edit<LoginAddViewModel>();
            edit.Model.FullName = "Ward Nurse";
            // No password fields are filled, yet the save goes out and no notice is raised, so
            // editing does not require a new password.
            edit.Save();

            Assert.Equal(row.Id, ScreenKit.Sent<GetLoginRequest>().Single().EntityId);
            Assert.Equal("Edit Login", edit.Title);
            Assert.Equal("Ward Nurse", ScreenKit.Sent<SaveLoginRequest>().Single().Entity.FullName);
            Assert.Empty(_kit.Notices);
        }

        [Fact]
        public void LoginManagementDeactivatesTheSelectedActiveLoginAndReactivatesAnInactiveOne()
        {
            // No search answer is scripted, and the screen still opens. The three searches counted
            // at the end are the opening one plus one after each status change.
            var screen = Open<ILoginManagementViewModel>("LoginManagementView");
            var active = new LoginHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            // IsActive defaults to false, so this row counts as inactive.
            var inactive = new LoginHeaderDTO { Id = Guid.NewGuid() };

            screen.SelectedResult = active;
            // Activate is refused for an active row, and Edit is refused below for an inactive
            // one, so both commands follow the selected row's IsActive.
            Assert.False(screen.ActivateCommand.CanExecute(null));
            screen.DeactivateCommand.Execute(null);
            screen.SelectedResult = inactive;
            Assert.False(screen.EditCommand.CanExecute(null));
            screen.ActivateCommand.Execute(null);

            Assert.Equal(active.Id, ScreenKit.Sent<RemoveLoginRequest>().Single().EntityId);
            Assert.Equal(inactive.Id, ScreenKit.Sent<RecoverLoginRequest>().Single().EntityId);
            Assert.Equal(3, ScreenKit.Sent<SearchLoginRequest>().Length);
        }

        #endregion

        #region Login Administration

        [Fact]
        public void LoginAdministrationListsTheLockedLoginsAndUnlocksTheSelectedOne()
        {
            // A non-null LockedPeriod is what lets this row be unlocked; the next test leaves it
            // null and the command is refused.
            var locked = new LoginHeaderDTO { Id = Guid.NewGuid(), Username = "nurse", IsActive = true, LockedPeriod = DateTime.Now };
            StandInServer.SetAnswer<SearchLoginRequest>(new LoginSearchResponse { Entities = new List<LoginHeaderDTO> { locked } });
            var screen = Open<ILoginAdminViewModel>("LoginAdminView");

            // The admin screen asks for locked logins by setting IsLocked on its filter.
            Assert.True(ScreenKit.Sent<SearchLoginRequest>().Single().EntityFilter.IsLocked);
            Assert.Same(locked, screen.Results.Single());
            screen.SelectedResult = locked;
            screen.UnlockCommand.Execute(null);

            Assert.Equal(locked.Id, ScreenKit.Sent<UnlockLoginRequest>().Single().EntityId);
            // Two searches: the one sent on opening and the refresh after unlocking.
            Assert.Equal(2, ScreenKit.Sent<SearchLoginRequest>().Length);
        }

        [Fact]
        public void ALoginWithoutALockedPeriodCannotBeUnlocked()
        {
            var screen = Open<ILoginAdminViewModel>("LoginAdminView");

            screen.SelectedResult = new LoginHeaderDTO { Id = Guid.NewGuid(), IsActive = true };

            Assert.False(screen.UnlockCommand.CanExecute(null));
        }

        #endregion

        #region Operator Management

        [Fact]
        public void OperatorManagementSearchesWithItsFilterAndListsTheOperators()
        {
            var packer = new OperatorHeaderDTO { Id = Guid.NewGuid(), Username = "packer", IsActive = true };
            StandInServer.SetAnswer<SearchOperatorRequest>(new OperatorSearchResponse { Entities = new List<OperatorHeaderDTO> { packer } });

            var screen = Open<IOperatorManagementViewModel>("OperatorManagementView");

            // As with logins, the request carries the screen's own Filter instance.
            Assert.Same(screen.Filter, ScreenKit.Sent<SearchOperatorRequest>().Single().EntityFilter);
            Assert.Same(packer, screen.Results.Single());
        }

        [Fact]
        public void ANewOperatorIsSentWithWhatWasTypedAndTheRolesGiven()
        {
            var packing = new ForeignKeyItem(Guid.NewGuid(), "Packing", true);
            // This is the only role GetAllRoleRequest returns, so AvailableRoles.Single() below
            // picks it.
            StandInServer.SetAnswer<GetAllRoleRequest>(new RoleListResponse { Entities = new List<ForeignKeyItem> { packing } });
            var screen = OpenList<IOperatorManagementViewModel, IOperatorAddEditViewModel>("OperatorManagementView", "OperatorAddEditView");

            screen.AddCommand.Execute(null);
            var add = Edit<OperatorAddEditViewModel>();
            add.Username = "packer";
            add.FullName = "Pat Packer";
            add.SkillLevel = 3;
            add.PackerRef = "PP";
            // A role is only attached once it is selected and AddRoleCommand runs. The next test
            // shows a save without a role is refused.
            add.SelectedRole = add.AvailableRoles.Single();
            add.AddRoleCommand.Execute(null);
            add.Save();

            var sent = ScreenKit.Sent<SaveOperatorRequest>().Single().Entity;
            // SkillLevel is given as 3L because the transfer object's value boxes as a long. A
            // boxed int 3 would not be equal to it in this element-by-element object array
            // comparison.
            Assert.Equal(new object[] { "packer", "Pat Packer", 3L, "PP", true }, new object[] { sent.Username, sent.FullName, sent.SkillLevel, sent.PackerRef, sent.IsActive });
            Assert.Same(packing, sent.Roles.Single());
            Assert.Equal(2, ScreenKit.Sent<SearchOperatorRequest>().Length);
        }

        [Fact]
        public void AnOperatorWithoutAUsernameOrARoleIsNotSaved()
        {
            // Opened on its own, with no list behind it, and left without a username or any role.
            var add = (OperatorAddEditViewModel)Open<IOperatorAddEditViewModel>("OperatorAddEditView");
            add.FullName = "Pat Packer";
            add.SkillLevel = 3;

            // Save validates first. With Username empty and no role nothing is sent, and the
            // errors remain readable through IDataErrorInfo; FullName was given, so its error is
            // null.
            add.Save();

            Assert.Empty(ScreenKit.Sent<SaveOperatorRequest>());
            Assert.NotNull(ErrorOf(add, "Username"));
            Assert.Null(ErrorOf(add, "FullName"));
            Assert.NotNull(ErrorOf(add, "Roles"));
        }

        [Fact]
        public void EditLoadsTheSelectedOperatorThroughGetOperatorRequestAndATakenRoleIsNotSent()
        {
            var packing = new ForeignKeyItem(Guid.NewGuid(), "Packing", true);
            var washing = new ForeignKeyItem(Guid.NewGuid(), "Washing", true);
            var row = new OperatorHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            // The operator is loaded with two roles. Removing Washing before saving leaves Packing
            // as the only role sent.
            StandInServer.SetAnswer<GetOperatorRequest>(new OperatorResponse
            {
                Entity = new OperatorFullDTO { Id = row.Id, Username = "packer", FullName = "Pat Packer", SkillLevel = 2, IsActive = true, Roles = new List<ForeignKeyItem> { packing, washing } }
            });
            var screen = OpenList<IOperatorManagementViewModel, IOperatorAddEditViewModel>("OperatorManagementView", "OperatorAddEditView");

            screen.SelectedResult = row;
            screen.EditCommand.Execute(null);
            var edit = Edit<OperatorAddEditViewModel>();
            edit.SelectedRole = washing;
            edit.RemoveRoleCommand.Execute(null);
            edit.Save();

            Assert.Equal(row.Id, ScreenKit.Sent<GetOperatorRequest>().Single().EntityId);
            Assert.Equal("Edit Operator", edit.Title);
            var sent = ScreenKit.Sent<SaveOperatorRequest>().Single().Entity;
            Assert.Equal(row.Id, sent.Id);
            // Same checks identity: the role sent is the ForeignKeyItem instance that came back
            // from GetOperatorRequest.
            Assert.Same(packing, sent.Roles.Single());
        }

        [Fact]
        public void OperatorManagementDeactivatesTheSelectedActiveOperatorAndReactivatesAnInactiveOne()
        {
            var screen = Open<IOperatorManagementViewModel>("OperatorManagementView");
            var active = new OperatorHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            var inactive = new OperatorHeaderDTO { Id = Guid.NewGuid() };

            screen.SelectedResult = active;
            Assert.False(screen.ActivateCommand.CanExecute(null));
            screen.DeactivateCommand.Execute(null);
            screen.SelectedResult = inactive;
            // Deactivate is refused for a row whose IsActive is false, matching Activate being
            // refused for an active one.
            Assert.False(screen.DeactivateCommand.CanExecute(null));
            screen.ActivateCommand.Execute(null);

            Assert.Equal(active.Id, ScreenKit.Sent<RemoveOperatorRequest>().Single().EntityId);
            Assert.Equal(inactive.Id, ScreenKit.Sent<RecoverOperatorRequest>().Single().EntityId);
        }

        #endregion

        #region Role Management

        [Fact]
        public void RoleManagementSearchesWithItsFilterAndListsTheRoles()
        {
            var packing = new RoleHeaderDTO { Id = Guid.NewGuid(), Description = "Packing", IsActive = true };
            StandInServer.SetAnswer<SearchRoleRequest>(new RoleSearchResponse { Entities = new List<RoleHeaderDTO> { packing } });

            var screen = Open<IRoleManagementViewModel>("RoleManagementView");

            // The role search also carries the screen's own Filter instance.
            Assert.Same(screen.Filter, ScreenKit.Sent<SearchRoleRequest>().Single().EntityFilter);
            Assert.Same(packing, screen.Results.Single());
        }

        [Fact]
        public void ANewRoleIsSentWithItsDescriptionAndThePermissionsGranted()
        {
            var view = new ForeignKeyItem(Guid.NewGuid(), "LoginManagerView", true);
            // This is the single permission GetAllPermissionRequest returns, so
            // AvailablePermissions.Single() picks it.
            StandInServer.SetAnswer<GetAllPermissionRequest>(new PermissionListResponse { Entities = new List<ForeignKeyItem> { view } });
            var screen = OpenList<IRoleManagementViewModel, IRoleAddEditViewModel>("RoleManagementView", "RoleAddEditView");

            screen.AddCommand.Execute(null);
            var add = Edit<RoleAddEditViewModel>();
            add.Description = "Supervisor";
            add.SelectedPermission = add.AvailablePermissions.Single();
            add.AddPermissionCommand.Execute(null);
            // AddPermissionCommand runs twice with the same selection, yet Permissions.Single()
            // below passes, so the screen keeps one entry per permission.
            add.AddPermissionCommand.Execute(null);
            add.Save();

            var sent = ScreenKit.Sent<SaveRoleRequest>().Single().Entity;
            Assert.Equal("Supervisor", sent.Description);
            Assert.Same(view, sent.Permissions.Single());
            Assert.Equal(2, ScreenKit.Sent<SearchRoleRequest>().Length);
        }

        [Fact]
        public void ARoleWithoutADescriptionIsNotSaved()
        {
            // A permission is added so that Permissions carries no error, leaving the empty
            // Description as the only thing stopping the save.
            StandInServer.SetAnswer<GetAllPermissionRequest>(new PermissionListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "LoginManagerView", true) } });
            var add = (RoleAddEditViewModel)Open<IRoleAddEditViewModel>("RoleAddEditView");
            add.SelectedPermission = add.AvailablePermissions.Single();
            add.AddPermissionCommand.Execute(null);

            add.Save();

            Assert.Empty(ScreenKit.Sent<SaveRoleRequest>());
            Assert.NotNull(ErrorOf(add, "Description"));
            Assert.Null(ErrorOf(add, "Permissions"));
        }

        [Fact]
        public void EditLoadsTheSelectedRoleThroughGetRoleRequest()
        {
            var row = new RoleHeaderDTO { Id = Guid.NewGuid(), IsActive = true };
            // One permission is given so that only the description differs between loading and
            // saving.
            var role = new RoleFullDTO { Id = row.Id, Description = "Packing", IsActive = true, Permissions = new List<ForeignKeyItem> { new ForeignKeyItem() } };
            StandInServer.SetAnswer<GetRoleRequest>(new RoleResponse { Entity = role });
            var screen = OpenList<IRoleManagementViewModel, IRoleAddEditViewModel>("RoleManagementView", "RoleAddEditView");

            screen.SelectedResult = row;
            screen.EditCommand.Execute(null);
            var edit = Edit<RoleAddEditViewModel>();
            edit.Description = "Packing Room";
            edit.Save();

            Assert.Equal(row.Id, ScreenKit.Sent<GetRoleRequest>().Single().EntityId);
            Assert.Equal("Edit Role", edit.Title);
            // Same object: the edit screen changes the loaded RoleFullDTO in place and sends it
            // back, which is why setting Description on the screen changed role itself.
            Assert.Same(role, ScreenKit.Sent<SaveRoleRequest>().Single().Entity);
            Assert.Equal("Packing Room", role.Description);
        }

        [Fact]
        public void RoleManagementDeactivatesTheSelectedRoleAndHasNoReactivation()
        {
            var screen = Open<IRoleManagementViewModel>("RoleManagementView");
            var active = new RoleHeaderDTO { Id = Guid.NewGuid(), IsActive = true };

            screen.SelectedResult = active;
            screen.DeactivateCommand.Execute(null);
            // Selecting an inactive row: Activate stays refused because the role list has no
            // reactivation, and Deactivate is refused because the row is not active.
            screen.SelectedResult = new RoleHeaderDTO { Id = Guid.NewGuid() };

            Assert.Equal(active.Id, ScreenKit.Sent<RemoveRoleRequest>().Single().EntityId);
            Assert.False(screen.ActivateCommand.CanExecute(null));
            Assert.False(screen.DeactivateCommand.CanExecute(null));
        }

        #endregion
    }
}
