/*
 * Declares the wash area main screen's commands for returns, active washers, active chambers,
 * today's report, cycle reset and active washer carts. Because it extends Prism's
 * INavigationAware, every implementer also receives the callbacks Prism makes when the screen is
 * navigated to or away from.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IWashAreaViewModel : INavigationAware
    {
        System.Windows.Input.ICommand ReturnsCommand { get; }
        System.Windows.Input.ICommand ActiveWashersCommand { get; }
        System.Windows.Input.ICommand ActiveChambersCommand { get; }
        System.Windows.Input.ICommand TodayReportCommand { get; }
        System.Windows.Input.ICommand ResetCycleCommand { get; }
        System.Windows.Input.ICommand ActiveWasherCartCommand { get; }

    }
}
