using Avalonia;
using Avalonia.Headless;
using Calculator.Tests;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Calculator.Tests;

/// <summary>The program's own App with its App.axaml, on Avalonia's headless platform.</summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
