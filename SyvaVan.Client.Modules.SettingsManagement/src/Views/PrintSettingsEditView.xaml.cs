/*
 * MEF exports this view as PrintSettingsEditView; construction loads the XAML and adjusts
 * tabDetails, and composition then supplies the view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
  [Export("PrintSettingsEditView")]
  public partial class PrintSettingsEditView : UserControl
  {
    #region Constructor

    public PrintSettingsEditView()
    {
      this.InitializeComponent();
      // Runs after InitializeComponent because tabDetails exists only once the XAML has been
      // loaded.
      tabDetails.FixTabItemSizes();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Sets the view model.
    /// </summary>
    /// <value>The view model.</value>
    [Import]
    public IPrintSettingsEditViewModel ViewModel
    {
      set
      {
        DataContext = value;
      }
    }

    #endregion
  }
}
