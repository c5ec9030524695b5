/*
 * Code-behind for the view exported as "NonConformanceAddView". It loads its XAML, then adjusts
 * the tab items of tabDetails. MEF sets the imported view model as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for NonConformanceAddView.xaml
/// </summary>
[Export("NonConformanceAddView")]
public partial class NonConformanceAddView
{
    public NonConformanceAddView()
    {
        InitializeComponent();
        // This must come after InitializeComponent, because InitializeComponent assigns the
        // tabDetails field from the XAML.
        tabDetails.FixTabItemSizes();
    }

    [Import]
    public INonConformanceAddViewModel ViewModel
    {
        set => DataContext = value;
    }
}
