/*
 * Code-behind for the view exported to MEF as "ScanTrolleyLookUpView". It loads its XAML and binds
 * to the imported view model through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for ScanTrolleyLookUpView.xaml
/// </summary>
[Export("ScanTrolleyLookUpView")]
public partial class ScanTrolleyLookUpView
{
    public ScanTrolleyLookUpView()
    {
        InitializeComponent();
    }

    [Import]
    public IScanTrolleyLookUpViewModel ViewModel
    {
        set => DataContext = value;
    }
}
