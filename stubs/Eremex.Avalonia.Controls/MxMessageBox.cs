// Stand-in for the Eremex message box (the Eremex Avalonia controls are not served by any registry).
// Show opens a modal box and runs a nested dispatcher loop until a button closes it, so it answers
// synchronously; ShowAsync shows the same box from the dispatcher's queue and completes once it
// is answered.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Layout;
using Avalonia.Threading;

namespace Eremex.AvaloniaUI.Controls;

public enum MessageBoxButtons { Ok, OkCancel, YesNo, YesNoCancel }

public enum MessageBoxIcon { None, Information, Question, Warning, Error }

public enum MessageBoxResult { None, Ok, Cancel, Yes, No, Abort, Retry, Ignore }

public static class MxMessageBox
{
    public static MessageBoxResult Show(Window? owner, string text, string caption, MessageBoxButtons buttons,
        MessageBoxIcon icon, MessageBoxResult defaultResult, object? options = null)
    {
        var result = MessageBoxResult.None;
        var box = new Window
        {
            Title = caption,
            SizeToContent = SizeToContent.WidthAndHeight,
            MinWidth = 320,
            CanResize = false,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };
        var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right };
        foreach (var answer in Answers(buttons))
        {
            var button = new Button { Name = answer.ToString(), Content = answer.ToString(), IsDefault = answer == defaultResult };
            button.Click += (_, _) =>
            {
                result = answer;
                box.Close();
            };
            buttonPanel.Children.Add(button);
        }

        box.Content = new StackPanel
        {
            Margin = new Thickness(16),
            Spacing = 16,
            Children =
            {
                new TextBlock { Text = icon == MessageBoxIcon.None ? text : $"{IconText(icon)}  {text}", TextWrapping = Avalonia.Media.TextWrapping.Wrap, MaxWidth = 480 },
                buttonPanel
            }
        };

        using var closed = new CancellationTokenSource();
        box.Closed += (_, _) => closed.Cancel();
        owner ??= (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
        if (owner is { IsVisible: true })
            box.ShowDialog(owner);
        else
            box.Show();
        Dispatcher.UIThread.MainLoop(closed.Token);
        return result;
    }

    public static Task<MessageBoxResult> ShowAsync(Window? owner, string text, string caption, MessageBoxButtons buttons,
        MessageBoxIcon icon, MessageBoxResult defaultResult, object? options = null)
        => Dispatcher.UIThread.InvokeAsync(() => Show(owner, text, caption, buttons, icon, defaultResult, options)).GetTask();

    private static MessageBoxResult[] Answers(MessageBoxButtons buttons) => buttons switch
    {
        MessageBoxButtons.OkCancel => [MessageBoxResult.Ok, MessageBoxResult.Cancel],
        MessageBoxButtons.YesNo => [MessageBoxResult.Yes, MessageBoxResult.No],
        MessageBoxButtons.YesNoCancel => [MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel],
        _ => [MessageBoxResult.Ok]
    };

    private static string IconText(MessageBoxIcon icon) => icon switch
    {
        MessageBoxIcon.Question => "?",
        MessageBoxIcon.Warning => "!",
        MessageBoxIcon.Error => "✖",
        _ => "i"
    };
}
