using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Calculator.Common;
using Calculator.Common.Enums;
using Eremex.AvaloniaUI.Controls.Common;

namespace Calculator.Views;

internal sealed partial class MainWindow : MxWindow
{
    public MainWindow()
    {
        InitializeComponent();
        // Every dialog a view model opens is shown modally over this window; the dialog's
        // Close(true) or Close(false) is the answer.
        ActionManager.Register(EActionManager.WindowDialog, new Func<Window, Task<bool>>(dialog => dialog.ShowDialog<bool>(this)));
    }
}
