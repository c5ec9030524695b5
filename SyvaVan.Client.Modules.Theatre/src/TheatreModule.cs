using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Modules.Theatre.Views;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Theatre
{
    /// <summary>
    /// Module implementation for the Theatre module.
    /// </summary>
    [ModuleExport(typeof(TheatreModule))]
    public sealed class TheatreModule : LoginDependantModule
    {
        /// <summary>
        /// The module represented by this class.
        /// </summary>
        protected override ModuleEnum Module
        {
            // This module is the Theatre entry of ModuleEnum, used by the login-dependent base for
            // this module's registration.
            get { return ModuleEnum.Theatre; }
        }

        /// <summary>
        /// Gets the type of view to be registered as the menu item view.
        /// </summary>
        protected override Type MenuItemView
        {
            // The menu item view that the base class registers for this module.
            get { return typeof(MenuItemView); }
        }
    }
}
