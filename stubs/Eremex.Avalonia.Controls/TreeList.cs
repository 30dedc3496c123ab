// Stand-in for the Eremex tree list (the Eremex Avalonia controls are not served by any registry),
// built on Avalonia's TreeView: dragging a node raises StartDrag, then DragOver and Drop over the
// target node, then CompleteDragDrop. The stand-in makes no move of its own: the handlers do it.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace Eremex.AvaloniaUI.Controls.TreeList;

public sealed class TreeListNode(object? content)
{
    public object? Content { get; } = content;
}

public sealed class TreeListStartDragEventArgs(IReadOnlyList<TreeListNode> nodes) : EventArgs
{
    public IReadOnlyList<TreeListNode> Nodes { get; } = nodes;

    public DragDropEffects Effects { get; set; } = DragDropEffects.Move;

    public bool Handled { get; set; }
}

public sealed class TreeListDragEventArgs(TreeListNode? targetNode) : EventArgs
{
    public TreeListNode? TargetNode { get; } = targetNode;

    public DragDropEffects Effects { get; set; } = DragDropEffects.Move;
}

public sealed class TreeListCompleteDragDropEventArgs : EventArgs
{
    public bool Handled { get; set; }
}

public class TreeListControl : TreeView
{
    private const string DragFormat = "Eremex.TreeListNodes";
    private Point? pressPoint;
    private object? pressedContent;

    protected override Type StyleKeyOverride => typeof(TreeView);

    public event EventHandler<TreeListStartDragEventArgs>? StartDrag;
    public event EventHandler<TreeListDragEventArgs>? DragOver;
    public event EventHandler<TreeListDragEventArgs>? Drop;
    public event EventHandler<TreeListCompleteDragDropEventArgs>? CompleteDragDrop;

    public TreeListControl()
    {
        DragDrop.SetAllowDrop(this, true);
        AddHandler(PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel, true);
        AddHandler(PointerMovedEvent, OnPointerMoved, RoutingStrategies.Tunnel, true);
        AddHandler(PointerReleasedEvent, (_, _) => pressPoint = null, RoutingStrategies.Tunnel, true);
        AddHandler(DragDrop.DragOverEvent, OnDragOver);
        AddHandler(DragDrop.DropEvent, OnDrop);
    }

    private static object? NodeContent(object? source)
        => (source as Visual)?.FindAncestorOfType<TreeViewItem>(true)?.DataContext;

    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        pressedContent = NodeContent(e.Source);
        pressPoint = e.GetCurrentPoint(this).Properties.IsLeftButtonPressed && pressedContent is not null ? e.GetPosition(this) : null;
    }

    private async void OnPointerMoved(object? sender, PointerEventArgs e)
    {
        if (pressPoint is not { } start || !e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
            return;
        var delta = e.GetPosition(this) - start;
        if (Math.Abs(delta.X) + Math.Abs(delta.Y) < 6)
            return;

        pressPoint = null;
        var contents = SelectedItems.Cast<object>().Contains(pressedContent) ? SelectedItems.Cast<object>() : [pressedContent!];
        var args = new TreeListStartDragEventArgs(contents.Select(content => new TreeListNode(content)).ToList());
        StartDrag?.Invoke(this, args);
        if (args.Handled && args.Effects == DragDropEffects.None)
            return;

        var data = new DataObject();
        data.Set(DragFormat, args.Nodes);
        await DragDrop.DoDragDrop(e, data, args.Effects);
    }

    private void OnDragOver(object? sender, DragEventArgs e)
    {
        if (!e.Data.Contains(DragFormat))
            return;
        var args = new TreeListDragEventArgs(NodeContent(e.Source) is { } content ? new TreeListNode(content) : null);
        DragOver?.Invoke(this, args);
        e.DragEffects = args.Effects;
        e.Handled = true;
    }

    private void OnDrop(object? sender, DragEventArgs e)
    {
        if (!e.Data.Contains(DragFormat))
            return;
        var args = new TreeListDragEventArgs(NodeContent(e.Source) is { } content ? new TreeListNode(content) : null);
        DragOver?.Invoke(this, args);
        if (args.Effects != DragDropEffects.None)
            Drop?.Invoke(this, args);
        CompleteDragDrop?.Invoke(this, new TreeListCompleteDragDropEventArgs());
        e.Handled = true;
    }
}
