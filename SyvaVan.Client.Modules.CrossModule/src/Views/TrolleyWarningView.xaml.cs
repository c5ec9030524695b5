/*
 * Code-behind for the view exported as "TrolleyWarningView". It loads its XAML and takes its
 * DataContext from the MEF-imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for TrolleyWarningView.xaml
/// </summary>
[Export("TrolleyWarningView")]
public partial class TrolleyWarningView
{
    public TrolleyWarningView()
    {
        InitializeComponent();
    }

    [Import]
    public ITrolleyWarningViewModel ViewModel
    {
        set => DataContext = value;
    }
}
