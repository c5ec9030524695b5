/*
 * Code-behind for the view exported to MEF as "StockManagePickListView". It loads its XAML and
 * uses the imported view model as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for StockManagePickListView.xaml
/// </summary>
[Export("StockManagePickListView")]
public partial class StockManagePickListView
{
    public StockManagePickListView()
    {
        InitializeComponent();
    }

    [Import]
    public IStockManagePickListViewModel ViewModel
    {
        set => DataContext = value;
    }
}
