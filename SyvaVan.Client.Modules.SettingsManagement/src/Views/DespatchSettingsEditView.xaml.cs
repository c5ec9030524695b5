/*
 * MEF exports this view under the contract name DespatchSettingsEditView and, after construction,
 * sets the imported view model as the DataContext for its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("DespatchSettingsEditView")]
  public partial class DespatchSettingsEditView : UserControl
  {
    #region Constructor

    public DespatchSettingsEditView()
    {
      this.InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IDespatchSettingsEditViewModel ViewModel
    {
      // Write-only; the view model is kept only as DataContext and cannot be read back through
      // this property.
      set
      {
        DataContext = value;
      }
    }

    #endregion
  }
}
