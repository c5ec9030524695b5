/*
 * Code-behind for the view exported to MEF as "TheatreGroupSummaryView". It loads its XAML and
 * binds to the imported view model through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for TheatreGroupSummaryView.xaml
/// </summary>
[Export("TheatreGroupSummaryView")]
public partial class TheatreGroupSummaryView
{
    public TheatreGroupSummaryView()
    {
        InitializeComponent();
    }

    [Import]
    public ITheatreGroupSummaryViewModel ViewModel
    {
        set => DataContext = value;
    }
}
