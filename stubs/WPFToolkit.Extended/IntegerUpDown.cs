// Stand-in for the Extended WPF Toolkit's IntegerUpDown: a plain TextBox that holds a whole
// number in Value, never below Minimum, stepped by one with the Up and Down keys.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// A text box for a whole number. Text that reads as a number sets Value; empty text clears
    /// it; other text leaves Value as it was and is put back to Value when focus leaves.
    /// </summary>
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(int), typeof(IntegerUpDown),
                new PropertyMetadata(int.MinValue, OnMinimumChanged));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The lowest value; a lower one is raised to it.
        /// </summary>
        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            int number;
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = null;
            }
            else if (int.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out number))
            {
                Value = number;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            ShowValue();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            var current = Value ?? 0;
            if (e.Key == Key.Up && current < int.MaxValue)
            {
                Value = current + 1;
                ShowValue();
                e.Handled = true;
            }
            else if (e.Key == Key.Down && current > int.MinValue)
            {
                Value = current - 1;
                ShowValue();
                e.Handled = true;
            }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var value = (int?)baseValue;
            var minimum = ((IntegerUpDown)d).Minimum;
            return value.HasValue && value.Value < minimum ? minimum : value;
        }

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        /// <summary>
        /// A new Value is written into the text, unless the text already reads as that value (as it
        /// does while it is being typed).
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (IntegerUpDown)d;
            int number;
            var textValue = int.TryParse(upDown.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out number) ? number : (int?)null;
            if (textValue != upDown.Value)
            {
                upDown.ShowValue();
            }
        }

        private void ShowValue()
        {
            var text = Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            if (Text != text)
            {
                Text = text;
            }
        }
    }
}
