/*
 * Attaches the MEF-imported IPackExtraProcessViewModel to the control as DataContext after
 * InitializeComponent has built the XAML tree.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for PackExtraProcessView.xaml
    /// </summary>
    [Export("PackExtraProcessView")]
    public partial class PackExtraProcessView : UserControl
    {
        public PackExtraProcessView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A required single import: MEF composition fails if no IPackExtraProcessViewModel export,
        /// or more than one, matches.
        /// </summary>
        [Import]
        public IPackExtraProcessViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
