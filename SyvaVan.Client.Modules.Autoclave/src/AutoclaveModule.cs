/*
 * Declares the autoclave client module for Prism's MEF module catalog and gives its base class two
 * values: the ModuleEnum entry that identifies it and the type of its menu view.
 */
using System;

using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Modules.Autoclave.ViewModels;
using SyvaVan.Client.Modules.Autoclave.Views;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.Autoclave
{
    [ModuleExport(typeof(AutoclaveModule))]
    public class AutoclaveModule : LoginDependantModule
    {
        protected override ModuleEnum Module
        {
            get { return ModuleEnum.Autoclave; }
        }

        /// <summary>
        /// Only the type is handed over here; no view instance is created in this class.
        /// </summary>
        protected override Type MenuItemView
        {
            get { return typeof(MenuItemView); }
        }
    }
}
