using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("WasherCartManagementView")]
  public partial class WasherCartManagementView : UserControl
  {
    #region Constructor

    /// <summary>
    /// Exported under a string contract name, so composition finds this view by that name.
    /// </summary>
    public WasherCartManagementView()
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
    public IWasherCartManagementViewModel ViewModel
    {
      // Cast back from DataContext, so this returns null before the import is set and throws if
      // DataContext is replaced by another type.
      get
      {
        return (IWasherCartManagementViewModel)DataContext;
      }
      // MEF calls this after construction; until then DataContext is null and the getter returns
      // null.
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
      // SelectedItems already holds every selected row, so the whole set is passed on each change
      // rather than only the added or removed items in e.
      var selectedItems = resultDataGrid.SelectedItems as IList;
      // Can fire during InitializeComponent or before the import is set, when ViewModel is still
      // null.
      this.ViewModel.SetSelectedResults(selectedItems);
    }

    #endregion

    #endregion
  }
}
