/*
 * Pairs the ModulePackPriorityView XAML with the IModulePackPriorityViewModel supplied by MEF; all
 * behaviour lives in bindings to that view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for ModulePackPriorityView.xaml
    /// </summary>
    [Export("ModulePackPriorityView")]
    public partial class ModulePackPriorityView : UserControl
    {
        public ModulePackPriorityView()
        {
            InitializeComponent();
        }
        [Import]
        public IModulePackPriorityViewModel ViewModel
        {
            set
            {
                // Assigning DataContext re-evaluates every binding in the control against the new
                // view model.
                this.DataContext = value;
            }
        }
    }
}
