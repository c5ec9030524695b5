/*
 * Code-behind for the view exported as "PackDecontaminationView". It loads its XAML, adjusts the
 * tabDetails tabs, and brings the first tab forward each time the view loads.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for PackDecontaminationView.xaml
/// </summary>
[Export("PackDecontaminationView")]
public partial class PackDecontaminationView
{
    public PackDecontaminationView()
    {
        InitializeComponent();
        tabDetails.FixTabItemSizes();
        // Loaded can fire again when the view is added back to the visual tree, so the first tab
        // is selected again on each load.
        Loaded += OnLoad;
    }

    [Import]
    public IPackDecontaminationViewModel ViewModel
    {
        set => DataContext = value;
    }

    private void OnLoad(object sender, RoutedEventArgs args)
    {
        // This expects the first item of tabDetails to be a TabItem.
        var firstTab = tabDetails.Items[0] as TabItem;
        firstTab.IsSelected = true;
    }
}
