/*
 * Declares the booking feature as a Prism module exported through MEF, overriding its base class's
 * members to supply the Booking module value and the menu item view type.
 */
using System;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Booking
{
    [ModuleExport(typeof(BookingModule))]
    public class BookingModule : LoginDependantModule
    {
        protected override ModuleEnum Module
        {
            get { return ModuleEnum.Booking; }
        }

        protected override Type MenuItemView
        {
            get { return typeof(Views.MenuItemView); }
        }
    }
}
