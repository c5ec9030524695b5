/*
 * Code-behind for the view exported under "SelectPickListStoreLocationView". It loads its XAML and
 * takes the MEF-imported view model as its DataContext, with no other logic.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for SelectPickListStoreLocationView.xaml
/// </summary>
[Export("SelectPickListStoreLocationView")]
public partial class SelectPickListStoreLocationView 
{
    public SelectPickListStoreLocationView()
    {
        InitializeComponent();
    }

    [Import]
    public ISelectPickListStoreLocationViewModel ViewModel
    {
        set => DataContext = value;
    }
}
