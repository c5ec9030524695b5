/*
 * Pairs the pack comment editor XAML with the IPackCommentEditViewModel that MEF supplies, which
 * becomes the DataContext for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for PackCommentEditView.xaml
    /// </summary>
    [Export("PackCommentEditView")]
    public partial class PackCommentEditView : UserControl
    {
        public PackCommentEditView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Filled by MEF when the exported view is composed; it has no getter, so read DataContext
        /// instead.
        /// </summary>
        [Import]
        public IPackCommentEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
