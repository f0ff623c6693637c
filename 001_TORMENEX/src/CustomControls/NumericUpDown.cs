/*
 * Builds its own content in code: a text box two-way bound to Value, beside a column of two repeat
 * buttons that add or subtract Increment for as long as they are held. Every write to Value passes
 * through CoerceValue. Changing Minimum or Maximum runs that coercion again, so Value stays
 * clamped when the range moves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace TORMENEX.CustomControls
{
    /// <summary>
    /// A spin box: a number field with up and down buttons that step Value by Increment within Minimum..Maximum.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        /// <summary>
        /// Two-way by default, so an outside binding receives both clicks and typed numbers.
        /// CoerceValue clamps each new value: with range 0..100 and Increment 1, an up click at
        /// 99.5 gives 100.5, which is stored as 100.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(0.0, RangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(100.0, RangeChanged));

        /// <summary>
        /// Increment itself is not limited; a negative Increment makes the up button step down.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            nameof(Increment), typeof(double), typeof(NumericUpDown), new PropertyMetadata(1.0));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public NumericUpDown()
        {
            var textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            // Source = this binds to this control rather than to whatever DataContext the text box
            // inherits; the binding converts between text and double.
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(Value)) { Source = this, Mode = BindingMode.TwoWay });

            var upButton = new RepeatButton { Content = "\u25B2", FontSize = 7 };
            upButton.Click += (s, e) => Value += Increment;
            var downButton = new RepeatButton { Content = "\u25BC", FontSize = 7 };
            downButton.Click += (s, e) => Value -= Increment;

            var buttons = new UniformGrid { Rows = 2, Columns = 1 };
            buttons.Children.Add(upButton);
            buttons.Children.Add(downButton);
            Grid.SetColumn(buttons, 1);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(textBox);
            grid.Children.Add(buttons);
            Content = grid;
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var spin = (NumericUpDown)d;
            // If Minimum exceeds Maximum, Minimum wins: with min 10, max 5 and value 7, Max(10,
            // Min(5, 7)) gives 10.
            return Math.Max(spin.Minimum, Math.Min(spin.Maximum, (double)baseValue));
        }

        private static void RangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs the registered CoerceValue callback again against the current base value, so
            // the clamp follows the new range.
            d.CoerceValue(ValueProperty);
        }
    }
}
