/*
 * MEF exports this view under the contract name DespatchTrolleyAddEditView and injects the
 * matching view model, which becomes the DataContext for its XAML bindings.
 */
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("DespatchTrolleyAddEditView")]
  public partial class DespatchTrolleyAddEditView : UserControl
  {
    #region Constructor

    public DespatchTrolleyAddEditView()
    {
      // Creates the XAML elements; their bindings have no source until MEF sets the view model.
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IDespatchTrolleyAddEditViewModel ViewModel
    {
      set
      {
        DataContext = value;
      }
    }

    #endregion
  }
}
