// Stand-in for Xceed.Wpf.Toolkit.DoubleUpDown (the Xceed WPF toolkit is not served here): a text
// box that holds a double, kept between Minimum and Maximum, raising ValueChanged when the value
// changes. Increment is held; there are no spin buttons.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DoubleUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(DoubleUpDown), new PropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(DoubleUpDown), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(
            "Increment", typeof(double), typeof(DoubleUpDown), new PropertyMetadata(1.0));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DoubleUpDown));

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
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

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        static object CoerceValue(DependencyObject d, object value)
        {
            DoubleUpDown upDown = (DoubleUpDown)d;
            if (value == null) return null;
            double v = (double)value;
            if (v < upDown.Minimum) v = upDown.Minimum;
            if (v > upDown.Maximum) v = upDown.Maximum;
            return v;
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DoubleUpDown upDown = (DoubleUpDown)d;
            upDown.Text = e.NewValue == null ? "" : e.NewValue.ToString();
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            double v;
            if (Text == "") Value = null;
            else if (double.TryParse(Text, out v)) Value = v;
            else Text = Value == null ? "" : Value.ToString();
            base.OnLostFocus(e);
        }
    }
}
