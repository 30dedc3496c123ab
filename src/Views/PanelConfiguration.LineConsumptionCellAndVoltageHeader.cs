/*
 * Builds two Avalonia controls in code for device table columns. The first is a cell holding three
 * right-aligned text editors in equal-width columns. Each editor is two-way bound to a property
 * under the data context's Row and shows the first error message recorded for that property. The
 * second is a two-row header with a title spanning both columns above two sub-labels, whose text
 * comes from resources by key. Neither builder uses its service provider argument.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Eremex.AvaloniaUI.Controls.Editors;
using System;

namespace Calculator.Views;

internal sealed partial class PanelConfiguration : UserControl
{
    private partial class DeviceColumnTemplates
    {
        public static object BuildLineConsumptionCell(IServiceProvider serviceProvider)
        {
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,*,*"),
                Margin = new Thickness(10, 0, 10, 0)
            };

            grid.Children.Add(CreateEditor("Consumption", 0));
            grid.Children.Add(CreateEditor("ConsumptionAlarm", 1));
            grid.Children.Add(CreateEditor("ConsumptionFaultProtection", 2));
            return grid;

            static TextEditor CreateEditor(string property, int column)
            {
                var editor = new TextEditor
                {
                    Background = Brushes.Transparent,
                    BorderBrush = Brushes.Transparent,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Right
                };
                // Column indexes 0 to 2 match the three star columns, so each editor gets an equal
                // third of the width.
                Grid.SetColumn(editor, column);

                // Pushing each change to the source as it happens lets the error binding below
                // refresh while the user edits.
                editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row." + property)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                // For "Consumption" the path is Row.PropertyErrors[Consumption][0], so only the
                // first message for that property is shown.
                editor.Bind(BaseEditor.ErrorTextProperty, new Binding("Row.PropertyErrors[" + property + "][0]")
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                return editor;
            }
        }

        public static object BuildVoltageDropHeader(IServiceProvider serviceProvider)
        {
            var grid = new Grid
            {
                RowDefinitions = new RowDefinitions("*,*"),
                ColumnDefinitions = new ColumnDefinitions("*,*"),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var header = CreateHeader("VoltageDrop");
            Grid.SetRow(header, 0);
            // Spanning both columns centres the title above the Norm and Alarm labels in row 1.
            Grid.SetColumnSpan(header, 2);
            grid.Children.Add(header);

            var norm = CreateHeader("Norm");
            Grid.SetRow(norm, 1);
            Grid.SetColumn(norm, 0);
            grid.Children.Add(norm);

            var alarm = CreateHeader("Alarm");
            Grid.SetRow(alarm, 1);
            Grid.SetColumn(alarm, 1);
            grid.Children.Add(alarm);

            return grid;

            static TextBlock CreateHeader(string resourceKey)
            {
                var textBlock = new TextBlock
                {
                    FontWeight = FontWeight.SemiBold,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    TextWrapping = TextWrapping.Wrap
                };
                // Binding to the resource observable keeps the text in step if the resource value
                // changes after the header is built.
                textBlock.Bind(TextBlock.TextProperty, textBlock.GetResourceObservable(resourceKey));
                return textBlock;
            }
        }
    }
}
