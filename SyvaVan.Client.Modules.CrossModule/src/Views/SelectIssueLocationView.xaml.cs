/*
 * Code-behind for the view exported as "SelectIssueLocationView". It loads its XAML, and the view
 * model that MEF imports is set as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for SelectIssueLocationView.xaml
/// </summary>
[Export("SelectIssueLocationView")]
public partial class SelectIssueLocationView
{
    public SelectIssueLocationView()
    {
        InitializeComponent();
    }

    [Import]
    public ISelectIssueLocationViewModel ViewModel
    {
        set => DataContext = value;
    }
}
