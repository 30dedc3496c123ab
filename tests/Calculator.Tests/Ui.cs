using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Calculator.Common.Enums;
using Calculator.ViewModels;
using Calculator.Views;

namespace Calculator.Tests;

/// <summary>
/// Drives the program's windows as a user would: the main window joined to its view model, and
/// the answers given to each dialog or message box in the order they open.
/// </summary>
internal static class Ui
{
    private static readonly Queue<Action<Window>> Answers = new();
    private static MainWindow? mainWindow;

    static Ui()
    {
        Window.WindowOpenedEvent.AddClassHandler<Window>((window, _) =>
        {
            if (window is MainWindow)
                return;
            // A window nobody expected is closed, so the test fails instead of waiting.
            Action<Window> answer = Answers.Count > 0 ? Answers.Dequeue() : unexpected => unexpected.Close();
            Dispatcher.UIThread.Post(() => answer(window));
        });
    }

    /// <summary>The main window, shown once: it registers the dialog handler the view models call.</summary>
    public static MainWindow Main(MainViewModel viewModel)
    {
        mainWindow ??= new MainWindow();
        mainWindow.DataContext = viewModel;
        mainWindow.Show();
        return mainWindow;
    }

    public static void Then(Action<Window> answer) => Answers.Enqueue(answer);

    /// <summary>Answers the next message box with the button of that result.</summary>
    public static void ThenPress(string button) => Then(window => Click(window, button));

    public static T Find<T>(Window window, string name) where T : Control
        => window.GetLogicalDescendants().OfType<T>().First(control => control.Name == name);

    public static void Click(Window window, string buttonName)
        => Find<Button>(window, buttonName).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    public static void Press(Window window, string buttonName)
    {
        var button = Find<Button>(window, buttonName);
        button.Command!.Execute(button.CommandParameter);
    }

    public static async Task<PanelConfigurationViewModel> AddPanel(MainViewModel main, string name, bool loop)
    {
        Then(window =>
        {
            Find<TextBox>(window, "PanelNameBox").Text = name;
            Find<CheckBox>(window, "LoopBox").IsChecked = loop;
            Press(window, "AddButton");
        });
        await main.AddPanelCommand.ExecuteAsync(null);
        return main.SelectedPanel!;
    }

    /// <summary>Adds devices through the add-device dialog into the selected line or branch.</summary>
    public static async Task AddDevices(PanelConfigurationViewModel panel, EDeviceType type, int count = 1, double length = 10,
        bool inverted = false, int? addresses = null)
    {
        Then(window =>
        {
            var dialog = (AddDeviceWindowViewModel)window.DataContext!;
            dialog.Type = type;
            dialog.Count = count;
            dialog.LineLength = length;
            dialog.IsInverted = inverted;
            dialog.AddressesUsed = addresses ?? dialog.AddressesUsed;
            Press(window, "AddButton");
        });
        await panel.AddDeviceCommand.ExecuteAsync(null);
    }

    public static void Pump() => Dispatcher.UIThread.RunJobs();
}
