/*
 * Multi-value converter that adds the first and last bound doubles and returns the sum rounded to
 * two places as text in the current culture. For example, 1.234 and 2.5 give "3.73".
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Calculator.Common.Converters
{
    internal sealed class ValuesDoubleAdditionToStringConverter : MarkupExtension, IMultiValueConverter
    {
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            // Fewer than two values, or any unset binding, gives null. With more than two values,
            // the middle ones are ignored.
            if (values.Count < 2 || values.Any(it => it == AvaloniaProperty.UnsetValue))
            {
                return null;
            }

            return $"{Math.Round((double)(values.FirstOrDefault() ?? 0d) + (double)(values.LastOrDefault() ?? 0d), 2)}";
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
