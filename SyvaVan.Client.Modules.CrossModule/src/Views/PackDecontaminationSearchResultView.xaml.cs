/*
 * Shows search results in resultDataGrid and passes the grid's selection to the imported view
 * model. MEF sets ViewModel, which is stored as the DataContext. The selection handler reads it
 * back through the getter, so the handler relies on the import having already run.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views;

/// <summary>
/// Interaction logic for PackDecontaminationSearchResultView.xaml
/// </summary>
[Export("PackDecontaminationSearchResultView")]
public partial class PackDecontaminationSearchResultView
{
    public PackDecontaminationSearchResultView()
    {
        InitializeComponent();
    }

    [Import]
    public IPackDecontaminationSearchResultViewModel ViewModel
    {
        get => (IPackDecontaminationSearchResultViewModel) DataContext;
        set => DataContext = value;
    }

    private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        IList selectedItems = resultDataGrid.SelectedItems;
        // This passes the grid's whole current selection, not just the rows added or removed in e.
        // For example, selecting a third row sends all three selected rows.
        ViewModel.SetSelectedResults(selectedItems);
    }
}
