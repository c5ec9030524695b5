/*
 * Code-behind for the view exported as "ScanStockSupplierLookUpView". It loads its XAML, and its
 * DataContext is whatever view model MEF imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for ScanStockSupplierLookUpView.xaml
/// </summary>
[Export("ScanStockSupplierLookUpView")]
public partial class ScanStockSupplierLookUpView
{
    public ScanStockSupplierLookUpView()
    {
        InitializeComponent();
    }

    [Import]
    public IScanStockSupplierLookUpViewModel ViewModel
    {
        set => DataContext = value;
    }
}
