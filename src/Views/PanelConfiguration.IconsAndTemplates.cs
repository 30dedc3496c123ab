/*
 * Builds the visuals the panel configuration grid creates in code: small icon images, a control
 * template for column headers, and data templates for editable numeric cells. Each icon factory
 * wraps one icon-set image in a new Image control. The header template places a centered content
 * presenter and a right-aligned resize thumb in one grid cell, inside a border whose thickness,
 * brush and background follow the templated control. String headers render as bold, wrapping text.
 * All three cell templates share one builder that binds a text editor two-way to a named row
 * property and shows that property's first error.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Eremex.AvaloniaUI.Controls.Common;
using Eremex.AvaloniaUI.Controls.Editors;
using Eremex.AvaloniaUI.Icons;
namespace Calculator.Views
{
    internal sealed partial class PanelConfiguration : UserControl
    {
        private static Control CreateIcon(IImage source)
        {
            // Each call returns a new Image, because an Avalonia control can have only one visual
            // parent and so cannot be shared between buttons.
            return new Image { Source = source };
        }

        internal static Control CreateAddIcon() => CreateIcon(Other._12.Add);

        internal static Control CreateMinimizeIcon() => CreateIcon(Other._12.Minimize_Window);

        internal static Control CreateEditIcon() => CreateIcon(Other._12.Edit);

        internal static Control CreateArrowUpIcon() => CreateIcon(Other._12.Arrow_Up);

        internal static Control CreateArrowDownIcon() => CreateIcon(Other._12.Arrow_Down);

        internal static Control CreateReverseIcon() => CreateIcon(CAM.Reverse);

        internal static Control CreateLineNumberingIcon() => CreateIcon(Office.Line_Numbering);

        internal static IControlTemplate CreateColumnHeaderTemplate()
        {
            return new FuncControlTemplate((parent, scope) =>
            {
                var presenter = new ContentPresenter
                {
                    VerticalAlignment = VerticalAlignment.Center
                };
                // These template bindings pass the header's Content and ContentTemplate through to
                // the presenter.
                presenter.Bind(ContentPresenter.ContentProperty, (IBinding)new TemplateBinding(ContentControl.ContentProperty));
                presenter.Bind(ContentPresenter.ContentTemplateProperty, (IBinding)new TemplateBinding(ContentControl.ContentTemplateProperty));
                // When no ContentTemplate is set, string content is matched by this data template
                // and rendered by CreateHeaderText.
                presenter.DataTemplates.Add(new FuncDataTemplate<string>((_, _) => CreateHeaderText()));

                var contentGrid = new Grid
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // The header's Padding becomes the margin of the content grid, which insets the
                // text inside the border.
                contentGrid.Bind(Layoutable.MarginProperty, (IBinding)new TemplateBinding(TemplatedControl.PaddingProperty));
                contentGrid.Children.Add(presenter);

                var resizeGrip = new Thumb
                {
                    Name = "PART_ColumnResizeGrip",
                    HorizontalAlignment = HorizontalAlignment.Right
                };
                // Registering the thumb in the template name scope makes it findable by this exact
                // string.
                scope.Register("PART_ColumnResizeGrip", resizeGrip);

                var innerGrid = new Grid();
                innerGrid.Children.Add(contentGrid);
                // Both children share the single grid cell, and the thumb is added last, so it
                // draws above the content at the right edge.
                innerGrid.Children.Add(resizeGrip);

                var headerBorder = new Border
                {
                    Name = "HeaderBorder"
                };
                scope.Register("HeaderBorder", headerBorder);
                headerBorder.Bind(Border.BorderThicknessProperty, (IBinding)new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                headerBorder.Bind(Border.BorderBrushProperty, (IBinding)new TemplateBinding(TemplatedControl.BorderBrushProperty));
                headerBorder.Bind(Border.BackgroundProperty, (IBinding)new TemplateBinding(TemplatedControl.BackgroundProperty));
                headerBorder.Child = innerGrid;

                var root = new Grid
                {
                    Background = Brushes.Transparent
                };
                root.Children.Add(headerBorder);
                return root;
            });
        }

        private static Control CreateHeaderText()
        {
            var text = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                FontWeight = FontWeight.SemiBold,
                TextWrapping = TextWrapping.Wrap
            };
            // The "." path binds to the data context itself, which is the string header.
            text.Bind(TextBlock.TextProperty, new Binding("."));
            // When the wrapped text is still trimmed, a tooltip shows the full header.
            text.SetValue(TextBlockHelper.ShowTooltipWhenTrimmingProperty, true);
            return text;
        }

        internal static IDataTemplate CreateTotalLengthCellTemplate()
        {
            // The data item is ignored; the editor's bindings resolve against the cell's data
            // context instead.
            return new FuncDataTemplate<object>((_, scope) => CreateCellEditor("TotalLength", scope));
        }

        internal static IDataTemplate CreateTotalResistanceCellTemplate()
        {
            return new FuncDataTemplate<object>((_, scope) => CreateCellEditor("TotalResistance", scope));
        }

        internal static IDataTemplate CreateFullLineResistanceCellTemplate()
        {
            return new FuncDataTemplate<object>((_, scope) => CreateCellEditor("FullLineResistance", scope));
        }

        private static Control CreateCellEditor(string propertyName, INameScope scope)
        {
            var editor = new TextEditor
            {
                Name = "PART_Editor",
                HorizontalContentAlignment = HorizontalAlignment.Right
            };
            scope.Register("PART_Editor", editor);
            // For example, "TotalLength" gives the path "Row.TotalLength". The PropertyChanged
            // trigger pushes every edit to the row immediately, without waiting for focus loss.
            editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row." + propertyName)
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // For "TotalLength" this reads "Row.PropertyErrors[TotalLength][0]", the first error
            // message stored for that property.
            editor.Bind(BaseEditor.ErrorTextProperty, new Binding("Row.PropertyErrors[" + propertyName + "][0]")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            return editor;
        }
    }
}
