/*
 * MEF exports this view as WasherFilterView and, after construction, makes the imported view model
 * the DataContext its XAML bindings read from.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("WasherFilterView")]
  public partial class WasherFilterView : UserControl
  {
    #region Constructor

    public WasherFilterView()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IWasherFilterViewModel ViewModel
    {
      set
      {
        // The view model is held only here, as DataContext.
        DataContext = value;
      }
    }

    #endregion
  }
}
