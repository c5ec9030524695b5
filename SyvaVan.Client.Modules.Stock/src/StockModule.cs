/*
 * Registers the stock module with Prism through a MEF module export. It gives its login-dependent
 * base class the Stock module identifier and MenuItemView as the view type for the module's menu
 * entry.
 */
namespace SyvaVan.Client.Modules.Stock
{
  using System;
  using Microsoft.Practices.Prism.MefExtensions.Modularity;
  using SyvaVan.Client.Infrastructure.Modules;
  using Common.Enums;
  using SyvaVan.Client.Modules.Stock.Views;

  [ModuleExport(typeof(StockModule))]
  public sealed class StockModule : LoginDependantModule
  {
    #region Overrides of LoginDependantModule

    protected override ModuleEnum Module
    {
      get { return ModuleEnum.Stock; }
    }

    protected override Type MenuItemView
    {
      get { return typeof(MenuItemView); }
    }

    #endregion Overrides of LoginDependantModule
  }
}
