/*
 * Exports the Despatch module to Prism's MEF module catalogue and gives its base class two values:
 * the module's enum identity and the view type for its menu entry.
 */
namespace SyvaVan.Client.Modules.Despatch
{
    using System;
    using Infrastructure.Modules;
    using Microsoft.Practices.Prism.MefExtensions.Modularity;
    using SyvaVan.Common.Enums;
    using Views;

    /// <summary>
    /// The module class for module Despatch.
    /// </summary>
    [ModuleExport(typeof(DespatchModule))]
    public sealed class DespatchModule : LoginDependantModule
    {
        protected override ModuleEnum Module
        {
            get
            {
                return ModuleEnum.Despatch;
            }
        }

        protected override Type MenuItemView
        {
            get
            {
                // Returns the type, not an instance; MenuItemView is itself a MEF export whose
                // view model is imported when it is composed.
                return typeof(MenuItemView);
            }
        }
    }
}
