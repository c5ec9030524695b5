/*
 * MEF exports this view as WasherCartFilterView; after construction, composition injects the view
 * model, which becomes the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("WasherCartFilterView")]
  public partial class WasherCartFilterView : UserControl
  {
    #region Constructor

    public WasherCartFilterView()
    {
      // Creates the XAML elements before any view model is assigned.
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IWasherCartFilterViewModel ViewModel
    {
      set
      {
        DataContext = value;
      }
    }

    #endregion
  }
}
