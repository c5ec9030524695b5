/*
 * Code-behind for the view exported as "ScanStoreLocationLookUpView". It loads its XAML, and MEF
 * supplies the view model that it uses as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for ScanStoreLocationLookUpView.xaml
/// </summary>
[Export("ScanStoreLocationLookUpView")]
public partial class ScanStoreLocationLookUpView
{
    public ScanStoreLocationLookUpView()
    {
        InitializeComponent();
    }

    [Import]
    public IScanStoreLocationLookUpViewModel ViewModel
    {
        set => DataContext = value;
    }
}
