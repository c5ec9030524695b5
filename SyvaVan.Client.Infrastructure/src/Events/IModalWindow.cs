/*
 * Modal window contract with a nullable dialog result, a data context, show, close and a Closed
 * event.
 */
using System;
namespace SyvaVan.Client.Infrastructure.Events {
    public interface IModalWindow {
        bool? DialogResult { get; set; }

        event EventHandler Closed;

        void Show();

        object DataContext { get; set; }

        void Close();
    }
}
