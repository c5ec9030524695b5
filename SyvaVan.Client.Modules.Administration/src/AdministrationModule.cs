/*
 * Registers the Administration module with MEF and gives its login-dependent base class the module
 * identity and the view type used for its menu entry.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Modules.Administration.Views;
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Client.Modules.Administration
{
	[ModuleExport(typeof(AdministrationModule))]
	public class AdministrationModule : LoginDependantModule
	{
		protected override ModuleEnum Module
		{
			get { return ModuleEnum.Administration; }
		}

		protected override Type MenuItemView
		{
			get { return typeof(MenuItemView); }
		}
	}
}
