/*
 * Registers the compliance module with Prism through MEF and gives its LoginDependantModule base
 * the two values it asks for: the ModuleEnum it stands for and the type of view used as its menu
 * item.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.Compliance.Views;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Client.Modules.Compliance
{
    [ModuleExport(typeof(ComplianceModule))]
    public class ComplianceModule : LoginDependantModule
    {
        protected override ModuleEnum Module
        {
            get { return ModuleEnum.Compliance; }
        }

        /// <summary>
        /// Returns a Type rather than an instance, so the MEF-exported MenuItemView can be created
        /// by composition.
        /// </summary>
        protected override Type MenuItemView
        {
            get { return typeof(MenuItemView); }
        }
    }
}
