/*
 * Exports "PackPriorityAddView", a UserControl that loads its XAML and binds to the
 * IPackPriorityAddViewModel that MEF injects into DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
   [Export("PackPriorityAddView")]
    public partial class PackPriorityAddView : UserControl
    {
        public PackPriorityAddView()
        {
            InitializeComponent();
        }

      [Import]
      public IPackPriorityAddViewModel ViewModel
      {
         set { DataContext = value; }
      }
    }
}
