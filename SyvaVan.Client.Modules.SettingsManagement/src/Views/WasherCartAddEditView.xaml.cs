/*
 * MEF exports this view as WasherCartAddEditView and, once constructed, sets the imported view
 * model as the DataContext for its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("WasherCartAddEditView")]
  public partial class WasherCartAddEditView : UserControl
  {
    #region Constructor

    public WasherCartAddEditView()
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
    public IWasherCartAddEditViewModel ViewModel
    {
      // Write-only; the view model cannot be read back from this property.
      set
      {
        this.DataContext = value;
      }
    }

    #endregion
  }
}
