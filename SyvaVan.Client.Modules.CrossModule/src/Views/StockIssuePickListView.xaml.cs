/*
 * Code-behind for the view exported as "StockIssuePickListView". It loads its XAML, and MEF sets
 * the imported view model as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for StockIssuePickListView.xaml
/// </summary>
[Export("StockIssuePickListView")]
public partial class StockIssuePickListView
{
    public StockIssuePickListView()
    {
        InitializeComponent();
    }

    [Import]
    public IStockIssuePickListViewModel ViewModel
    {
        set => DataContext = value;
    }
}
