/*
 * Code-behind for the view exported to MEF as "PickListFilterView". It loads its XAML and uses the
 * imported view model as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for PickListFilterView.xaml
/// </summary>
[Export("PickListFilterView")]
public partial class PickListFilterView
{
    public PickListFilterView()
    {
        InitializeComponent();
    }

    [Import]
    public IPickListFilterViewModel ViewModel
    {
        set => DataContext = value;
    }
}
