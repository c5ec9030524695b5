/*
 * Registers the loan kit module with Prism through MEF; it is a login-dependant module that hands
 * its base class the LoanKit module identifier and the menu item view type.
 */
namespace SyvaVan.Client.Modules.LoanKit
{
    using System;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.MefExtensions.Modularity;
    using SyvaVan.Client.Infrastructure.Modules;
    using SyvaVan.Common.Enums;

    [ModuleExport(typeof(LoanKitModule))]
    public class LoanKitModule : LoginDependantModule
    {
        protected override ModuleEnum Module
        {
            get { return ModuleEnum.LoanKit; }
        }

        protected override Type MenuItemView
        {
            get { return typeof(Views.MenuItemView); }
        }
    }
}
