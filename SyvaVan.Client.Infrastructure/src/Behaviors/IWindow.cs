/*
 * Window abstraction offering show, close, focus, style, an object-typed owner and content, and a
 * Closed event to subscribe to.
 */
using System;
using System.Windows;

namespace SyvaVan.Client.Infrastructure.Behaviors
{
    public interface IWindow
    {
        event EventHandler Closed;

        object Content { get; set; }

        object Owner { get; set; }

        Style Style { get; set; }

        void Show();

        void Close();

        bool Focus();
    }
}
