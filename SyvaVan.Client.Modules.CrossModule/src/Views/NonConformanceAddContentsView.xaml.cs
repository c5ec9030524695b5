/*
 * Code-behind for the view exported to MEF under the contract name
 * "NonConformanceAddContentsView". It loads its XAML, and the imported view model becomes its
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for NonConformanceAddContentsView.xaml
/// </summary>
[Export("NonConformanceAddContentsView")]
public partial class NonConformanceAddContentsView
{
    public NonConformanceAddContentsView()
    {
        InitializeComponent();
    }

    [Import]
    public INonConformanceAddContentsViewModel ViewModel
    {
        set => DataContext = value;
    }
}
