/*
 * Code-behind for the view exported as "StockProducePickListView". It loads its XAML, and the view
 * model that MEF imports is assigned to its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for StockProducePickListView.xaml
/// </summary>
[Export("StockProducePickListView")]
public partial class StockProducePickListView
{
    public StockProducePickListView()
    {
        InitializeComponent();
    }

    [Import]
    public IStockProducePickListViewModel ViewModel
    {
        set => DataContext = value;
    }
}
