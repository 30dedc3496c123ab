/*
 * Avalonia converter that shows a dash for a double zero and passes every other value through.
 * ProvideValue returns the instance itself, so XAML can use it inline.
 */
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using System;
using System.Globalization;

namespace Calculator.Common.Converters
{
    internal sealed class NumericConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Only a boxed double matches, so an int 0 stays as 0.
            return value is double doubleValue && doubleValue == 0 ? "-" : value;
        }

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // One-way only: a value edited back yields null.
            return null;
        }
    }
}
