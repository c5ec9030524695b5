/*
 * MEF exports this view as RepairServiceLocationFilterView; composition injects the imported view
 * model after construction, and it serves as the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("RepairServiceLocationFilterView")]
  public partial class RepairServiceLocationFilterView : UserControl
  {
    #region Constructor

    public RepairServiceLocationFilterView()
    {
      // Loads the XAML; its bindings resolve once the view model is set.
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IRepairServiceLocationFilterViewModel ViewModel
    {
      set
      {
        DataContext = value;
      }
    }

    #endregion
  }
}
