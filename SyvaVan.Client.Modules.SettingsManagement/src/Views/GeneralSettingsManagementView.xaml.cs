/*
 * MEF exports this view as GeneralSettingsManagementView and, after construction, injects the
 * imported view model, which becomes the DataContext that its XAML bindings read from.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("GeneralSettingsManagementView")]
  public partial class GeneralSettingsManagementView : UserControl
  {
    #region Constructor

    public GeneralSettingsManagementView()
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
    public IGeneralSettingsManagementViewModel ViewModel
    {
      // Write-only; the view model lives only in DataContext.
      set
      {
        this.DataContext = value;
      }
    }
    #endregion

  }
}
