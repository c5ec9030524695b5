/*
 * Code-behind for the view exported as "TheatreGroupSummaryItemView". It loads its XAML, and MEF
 * supplies the view model that is stored as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for TheatreGroupSummaryItemView.xaml
/// </summary>
[Export("TheatreGroupSummaryItemView")]
public partial class TheatreGroupSummaryItemView
{
    public TheatreGroupSummaryItemView()
    {
        InitializeComponent();
    }

    [Import]
    public ITheatreGroupSummaryItemViewModel ViewModel
    {
        set => DataContext = value;
    }
}
