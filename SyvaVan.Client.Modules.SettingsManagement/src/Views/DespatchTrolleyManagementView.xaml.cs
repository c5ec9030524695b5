using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("DespatchTrolleyManagementView")]
  public partial class DespatchTrolleyManagementView : UserControl
  {
    #region Constructor

    /// <summary>
    /// Exported under a string contract name, so composition finds this view by that name.
    /// </summary>
    public DespatchTrolleyManagementView()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IDespatchTrolleyManagementViewModel ViewModel
    {
      get
      {
        // Returns null before the import is set and throws if DataContext holds another type.
        return (IDespatchTrolleyManagementViewModel)DataContext;
      }
      set
      {
        DataContext = value;
      }
    }

    #endregion

    #region Event Handlers

    #region SelectionChanged

    /// <summary>
    /// Handles the SelectionChanged event of the resultDataGrid control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
    private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // SelectedItems holds all selected rows, so the full selection is forwarded on every change.
      var selectedItems = resultDataGrid.SelectedItems as IList;
      // Null until MEF sets the import, so a selection change raised earlier would fail here.
      this.ViewModel.SetSelectedResults(selectedItems);
    }

    #endregion

    #endregion
  }
}
