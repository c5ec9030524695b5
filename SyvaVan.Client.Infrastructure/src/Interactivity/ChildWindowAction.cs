using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// Shows a plain child window for any notification: its Title as the caption and the
    /// notification itself as content, laid out by ContentTemplate (the shell's dialog templates in
    /// the client's Resources.xaml).
    /// </summary>
    public sealed class ChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ChildWindowAction), null);

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            return new ChildWindow
            {
                Caption = notification.Title,
                Content = notification,
                ContentTemplate = ContentTemplate,
                DataContext = notification
            };
        }
    }
}
