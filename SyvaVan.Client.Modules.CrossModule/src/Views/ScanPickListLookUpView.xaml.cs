/*
 * Code-behind for the view exported as "ScanPickListLookUpView". It loads its XAML, and MEF
 * injects the view model that becomes its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for ScanPickListLookUpView.xaml
/// </summary>
[Export("ScanPickListLookUpView")]
public partial class ScanPickListLookUpView
{
    public ScanPickListLookUpView()
    {
        InitializeComponent();
    }

    [Import]
    public IScanPickListLookUpViewModel ViewModel
    {
        set => DataContext = value;
    }
}
