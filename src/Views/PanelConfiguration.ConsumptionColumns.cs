/*
 * Builds the Avalonia controls for the consumption columns of a device table. Header grids show
 * captions looked up as resources, and cell grids show three right-aligned values bound to the
 * row. Both use the same three equal-width columns, so each caption sits over its value. Every
 * call creates new controls, and nothing is shared between calls.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Calculator.Common.Converters;

namespace Calculator.Views {
    internal sealed partial class PanelConfiguration : UserControl {
        private partial class DeviceColumnTemplates {
            public static object BuildDeviceConsumptionHeader(IServiceProvider serviceProvider) {
                return CreateHeaderGrid("Consumption");
            }

            /// <summary>
            /// The Row paths in the bindings resolve against the DataContext the cell inherits.
            /// </summary>
            public static object BuildDeviceConsumptionCell(IServiceProvider serviceProvider) {
                var grid = new Grid {
                    ColumnDefinitions = new ColumnDefinitions("*,*,*"),
                    Margin = new Thickness(10d, 0d, 10d, 0d)
                };

                // The norm and alarm columns get no converter, so the binding's default conversion
                // produces their text.
                grid.Children.Add(CreateValueCell("Row.DeviceItemNormalConsumption", 0, null));
                grid.Children.Add(CreateValueCell("Row.DeviceItemConsumptionAlarm", 1, null));
                // NumericConverter is turned into a converter by calling ProvideValue with this
                // service provider. The cast throws if the result is not an IValueConverter. Only
                // the short-circuit column uses it.
                var converter = (IValueConverter)new NumericConverter().ProvideValue(serviceProvider);
                // This path goes through DeviceItem, while the first two values are read from
                // properties directly on Row.
                grid.Children.Add(CreateValueCell("Row.DeviceItem.ConsumptionFaultProtection", 2, converter));

                return grid;
            }

            public static object BuildLineConsumptionHeader(IServiceProvider serviceProvider) {
                // Shares the device header layout and changes only the title key, so both headers
                // show the same three sub-captions.
                return CreateHeaderGrid("ConsumptionPanel");
            }

            /// <summary>
            /// Row 0 holds the title across all three columns. Row 1 holds Norm, Alarm and short
            /// circuit in columns 0 to 2, the same order as the value cells in
            /// BuildDeviceConsumptionCell.
            /// </summary>
            private static Grid CreateHeaderGrid(string titleKey) {
                var grid = new Grid {
                    RowDefinitions = new RowDefinitions("*,*"),
                    ColumnDefinitions = new ColumnDefinitions("*,*,*"),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };

                grid.Children.Add(CreateCaption(titleKey, 0, 0, 3));
                grid.Children.Add(CreateCaption("Norm", 1, 0, 1));
                grid.Children.Add(CreateCaption("Alarm", 1, 1, 1));
                grid.Children.Add(CreateCaption("ShortСircuit", 1, 2, 1));

                return grid;
            }

            private static TextBlock CreateCaption(string resourceKey, int row, int column, int columnSpan) {
                var caption = new TextBlock {
                    TextWrapping = TextWrapping.Wrap,
                    FontWeight = FontWeight.SemiBold,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                Grid.SetRow(caption, row);
                // A spanning caption gets no column, so it stays at the default column 0. The
                // title is placed at row 0, column 0, with a span of 3, and fills the whole row.
                if (columnSpan > 1) {
                    Grid.SetColumnSpan(caption, columnSpan);
                } else {
                    Grid.SetColumn(caption, column);
                }
                // Binding to the resource observable means the text updates whenever the resource
                // for the key changes.
                caption.Bind(TextBlock.TextProperty, caption.GetResourceObservable(resourceKey));
                return caption;
            }

            private static TextBlock CreateValueCell(string path, int column, IValueConverter converter) {
                var cell = new TextBlock {
                    TextAlignment = TextAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Right
                };
                Grid.SetColumn(cell, column);
                var binding = new Binding(path);
                // With a null converter the binding keeps its default conversion.
                if (converter != null) {
                    binding.Converter = converter;
                }
                cell.Bind(TextBlock.TextProperty, binding);
                return cell;
            }
        }
    }
}
