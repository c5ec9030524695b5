/*
 * Checks AuthorizationService after OnLoggedIn with a login whose Modules hold one active Theatre
 * module and whose LicencedModules list changes from test to test. A module counts as licenced
 * only when LicencedModules names it. LoginHasModule is true only when the module is both among
 * the login's Modules and licenced.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using Xunit;

namespace SyvaVan.Tests.Infrastructure
{
    /// <summary>
    /// The licence check itself: AuthorizationService takes a module's licence from the login's
    /// LicencedModules and from nothing else, and a login's module needs that licence.
    /// </summary>
    public sealed class AuthorizationServiceLicenceTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets a fresh service with its
        /// own EventAggregator.
        /// </summary>
        private readonly AuthorizationService _authorization = new AuthorizationService(new EventAggregator());

        /// <summary>
        /// Every login built here holds only Theatre, active; only the licence list varies.
        /// </summary>
        private static LoginModulesDTO Login(List<ModuleEnum> licenced)
        {
            return new LoginModulesDTO
            {
                Modules = new List<ModuleDTO> { new ModuleDTO { ReferenceCode = ModuleEnum.Theatre, IsActive = true } },
                LicencedModules = licenced
            };
        }

        [Fact]
        public void AModuleOfTheLoginThatLicencedModulesDoesNotNameIsNotLicenced()
        {
            _authorization.OnLoggedIn(Login(new List<ModuleEnum> { ModuleEnum.IAP }));

            Assert.True(_authorization.IsLoggedIn);
            Assert.False(_authorization.IsTheatreModuleLicenced);
            Assert.False(_authorization.LoginHasModule(ModuleEnum.Theatre));
        }

        [Fact]
        public void AModuleOfTheLoginThatLicencedModulesNamesIsLicencedAndUsable()
        {
            _authorization.OnLoggedIn(Login(new List<ModuleEnum> { ModuleEnum.Theatre }));

            Assert.True(_authorization.IsTheatreModuleLicenced);
            Assert.True(_authorization.LoginHasModule(ModuleEnum.Theatre));
        }

        /// <summary>
        /// IAP is licenced but absent from Modules, so LoginHasModule returns false for it.
        /// </summary>
        [Fact]
        public void ALicencedModuleThatTheLoginDoesNotHaveIsNotUsable()
        {
            _authorization.OnLoggedIn(Login(new List<ModuleEnum> { ModuleEnum.Theatre, ModuleEnum.IAP }));

            Assert.True(_authorization.IsIAPModuleLicenced);
            Assert.False(_authorization.LoginHasModule(ModuleEnum.IAP));
        }
    }
}
