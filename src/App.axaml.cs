/*
 * Starts the Avalonia app by loading its XAML, then creating a MainWindow bound to a new
 * MainViewModel as the desktop window or single view.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Calculator.ViewModels;
using Calculator.Views;

namespace Calculator
{
    public sealed partial class App : Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public override void OnFrameworkInitializationCompleted()
        {
            // Any other lifetime matches neither case, so no window or view is created.
            switch(ApplicationLifetime)
            {
                case IClassicDesktopStyleApplicationLifetime desktop:
                    desktop.MainWindow = new MainWindow
                    {
                        DataContext = new MainViewModel()
                    };
                    break;
                case ISingleViewApplicationLifetime singleViewPlatform:
                    // Each branch builds its own MainViewModel, so state is not shared between
                    // lifetimes.
                    singleViewPlatform.MainView = new MainWindow
                    {
                        DataContext = new MainViewModel()
                    };
                    break;
            }
            // The base call runs after the window or view is assigned.
            base.OnFrameworkInitializationCompleted();
        }
    }
}
