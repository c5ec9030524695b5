namespace SyvaVan.Client.Infrastructure.Extensions
{
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// Tab headers of a details screen share one width, the widest header's, once the tab control
    /// has loaded.
    /// </summary>
    public static class TabControlExtensions
    {
        public static void FixTabItemSizes(this TabControl tabControl)
        {
            tabControl.Loaded += (sender, e) =>
            {
                var items = tabControl.Items.OfType<TabItem>().ToList();
                if (items.Count == 0)
                {
                    return;
                }

                var width = items.Max(item => item.ActualWidth);
                foreach (var item in items)
                {
                    item.Width = width;
                }
            };
        }
    }
}
