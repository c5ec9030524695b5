/*
 * Code-behind for the view exported to MEF as "NonConformanceBulkPackFailView". It loads its XAML
 * and binds to whichever view model MEF imports, by setting that view model as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for NonConformanceBulkPackFailView.xaml
/// </summary>
[Export("NonConformanceBulkPackFailView")]
public partial class NonConformanceBulkPackFailView
{
    public NonConformanceBulkPackFailView()
    {
        InitializeComponent();
    }

    [Import]
    public INonConformanceBulkPackFailViewModel ViewModel
    {
        set => DataContext = value;
    }
}
