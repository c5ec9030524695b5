/*
 * Declares a single call that returns a list of ribbon tab view models for the administration
 * menu.
 */
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.ViewModels.Ribbon;

namespace SyvaVan.Client.Modules.Administration.Services
{
    public interface IAdministrationMenuService
    {
        IList<TabViewModel> GetAvailableTabs();
    }
}
