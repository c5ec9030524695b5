/*
 * Code-behind for the view exported under "ScanStockManufacturerLookUpView". It loads its XAML,
 * and the MEF-imported view model is assigned straight to DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for ScanStockManufacturerLookUpView.xaml
/// </summary>
[Export("ScanStockManufacturerLookUpView")]
public partial class ScanStockManufacturerLookUpView
{
    public ScanStockManufacturerLookUpView()
    {
        InitializeComponent();
    }

    [Import]
    public IScanStockManufacturerLookUpViewModel ViewModel
    {
        set => DataContext = value;
    }
}
