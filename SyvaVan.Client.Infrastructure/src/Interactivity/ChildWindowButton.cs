/*
 * Confirms is an attached property. Setting it on a button hooks OnClick. The click walks up from
 * the button to its enclosing ChildWindow, stores the button's Confirms value on that window's
 * Confirmation and closes the window.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Infrastructure.Interactivity
{
    /// <summary>
    /// Makes a button of a child window answer it: a click sets the Confirmed of the window's
    /// Confirmation (where its DataContext is one) to the value given, then closes the window.
    /// </summary>
    public static class ChildWindowButton
    {
        public static readonly DependencyProperty ConfirmsProperty =
            DependencyProperty.RegisterAttached("Confirms", typeof(bool?), typeof(ChildWindowButton),
                new PropertyMetadata(null, OnConfirmsSet));

        public static bool? GetConfirms(DependencyObject button)
        {
            return (bool?)button.GetValue(ConfirmsProperty);
        }

        public static void SetConfirms(DependencyObject button, bool? value)
        {
            button.SetValue(ConfirmsProperty, value);
        }

        private static void OnConfirmsSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (ButtonBase)d;
            // Removing before adding keeps one handler per button when Confirms is set again.
            // Setting it on anything but a ButtonBase throws InvalidCastException.
            button.Click -= OnClick;
            button.Click += OnClick;
        }

        private static void OnClick(object sender, RoutedEventArgs e)
        {
            DependencyObject element = (DependencyObject)sender;
            while (element != null && !(element is ChildWindow))
            {
                // Falls back to the logical parent where the visual parent is null, so the walk
                // can still reach the window's content owner.
                element = VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            }

            var window = (ChildWindow)element;
            var confirmation = window.DataContext as Confirmation;
            if (confirmation != null)
            {
                // A null Confirms counts as false; only an explicit true confirms.
                confirmation.Confirmed = GetConfirms((DependencyObject)sender) == true;
            }

            window.Close();
        }
    }
}
