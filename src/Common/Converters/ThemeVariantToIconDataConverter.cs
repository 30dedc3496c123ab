/*
 * Multi-value Avalonia converter that picks between two bound values by theme. The first binding
 * is the current ThemeVariant, the second is the Light choice and the third is the Dark one.
 */
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Calculator.Common.Converters
{
    internal sealed class ThemeVariantToIconDataConverter : MarkupExtension, IMultiValueConverter
    {
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            // Exactly three values are required. A null or unset theme, or any variant other than
            // Light or Dark, gives null.
            if (values[0] is null || values[0] == AvaloniaProperty.UnsetValue || values.Count != 3)
            {
                return null;
            }

            ThemeVariant? variant = (ThemeVariant)values[0]!;

            return variant switch
            {
                var _ when variant == ThemeVariant.Light => values[1],
                var _ when variant == ThemeVariant.Dark => values[2],
                _ => null,
            };
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
