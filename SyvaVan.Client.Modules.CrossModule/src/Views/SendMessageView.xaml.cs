/*
 * Loads the message XAML and makes the MEF-imported ISendMessageViewModel its DataContext; the
 * code-behind holds no other logic.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for SendMessageView.xaml
    /// </summary>
    [Export("SendMessageView")]
    public partial class SendMessageView : UserControl
    {
        public SendMessageView()
        {
            // Creates the named elements declared in XAML before MEF sets the view model.
            InitializeComponent();
        }
        [Import]
        public ISendMessageViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
