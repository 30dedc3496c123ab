/*
 * Drives the main view model through saving and reopening a configuration, opening a file that is
 * not a configuration, closing with and without unsaved changes, and writing the PDF and Excel
 * reports. TwoUnits builds the common starting point: a ring unit and a two-line unit with a
 * branch. File pickers are answered from the static FakeFiles.Picks queue, one path per picker in
 * order, so each Enqueue comes before the command it answers. Dialog answers are set up before the
 * command that opens the dialog, and the captured values are checked after the command finishes.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using ClosedXML.Excel;
using Calculator.Common.Enums;
using Calculator.ViewModels;
using Xunit;

namespace Calculator.Tests;

/// <summary>Jobs 5, 6 and 11: configuration files, closing with changes, and the reports.</summary>
public class FileAndReportTests
{
    /// <summary>
    /// A GUID in the N format, which has no hyphens, keeps the files of different tests and runs
    /// apart; the files stay in the system temp folder afterwards.
    /// </summary>
    private static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), $"calc-{Guid.NewGuid():N}{extension}");

    /// <summary>A ring unit with one MC and a two-line unit with an ISO-FP-T branch.</summary>
    private static async Task<MainViewModel> TwoUnits()
    {
        var main = new MainViewModel();
        FakeFiles.Install(Ui.Main(main));
        // With true the ring unit has one channel, and with false it has Line1 and Line2, as
        // AddPanel_RingAndTwoLines_AddDisabledOnEmptyName checks.
        var ring = await Ui.AddPanel(main, "Ring", true);
        // 3100 is past the 3000 that Validate_AtLimitPasses treats as the edge, so the xlsx report
        // colours this value.
        await Ui.AddDevices(ring, EDeviceType.MC, length: 3100);
        var lines = await Ui.AddPanel(main, "Lines", false);
        await Ui.AddDevices(lines, EDeviceType.ISO_FP_T, length: 20);
        // With the isolator selected, the next AddDevices puts the AM_NO into its branch instead
        // of onto the line; the round trip reads it back as Children.Single().
        lines.SelectedElement = lines.Panel.Channels[0].Children[0];
        await Ui.AddDevices(lines, EDeviceType.AM_NO, length: 5, inverted: true);
        return main;
    }

    /// <summary>
    /// The constructor is not public, so reflection calls it with the WindowClosing reason and
    /// false for its flag; a fresh instance starts with Cancel false.
    /// </summary>
    private static WindowClosingEventArgs ClosingArgs()
        => (WindowClosingEventArgs)Activator.CreateInstance(typeof(WindowClosingEventArgs),
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
            [WindowCloseReason.WindowClosing, false], null)!;

    [AvaloniaFact]
    public async Task SaveAndOpen_RoundTrip()
    {
        var saved = await TwoUnits();
        var path = TempFile(".txt");
        // The path is passed directly, so no picker answer is queued for the save.
        await saved.SaveConfigurationCommand.ExecuteAsync(path);

        var opened = new MainViewModel();
        var window = Ui.Main(opened);
        // Queued before the command so that the open picker returns the file just saved.
        FakeFiles.Picks.Enqueue(path);
        await opened.OpenConfigurationCommand.ExecuteAsync(window);

        Assert.Equal(["Ring", "Lines"], opened.Panels.Select(panel => panel.Name));
        Assert.Same(opened.Panels[0], opened.SelectedPanel);
        Assert.NotNull(opened.SelectedView);
        // The branch device keeps its inverted flag, and its cable is found in the reopened
        // catalogue's Cables.
        var branch = opened.Panels[1].Panel.Channels[0].Children[0].Children.Single();
        Assert.True(branch.IsInverted);
        Assert.Contains(branch.Cable, opened.CurrentConfiguration.Cables);
        Assert.Equal(saved.Panels[0].LineRCommon, opened.Panels[0].LineRCommon);
        Assert.Equal(saved.Panels[1].LineICommon, opened.Panels[1].LineICommon);
        // FilePath takes the opened path, which a later save or a Yes on closing writes to.
        Assert.Equal(path, opened.FilePath);
    }

    [AvaloniaFact]
    public async Task Open_NotAConfiguration_ShowsErrorAndKeepsConfiguration()
    {
        var main = await TwoUnits();
        var path = TempFile(".txt");
        File.WriteAllText(path, "not a configuration");
        string? message = null;
        Ui.Then(window =>
        {
            // The message box's content is a StackPanel whose first child is the text block
            // holding the message.
            message = ((TextBlock)((StackPanel)window.Content!).Children[0]).Text;
            Ui.Click(window, "Ok");
        });
        FakeFiles.Picks.Enqueue(path);

        await main.OpenConfigurationCommand.ExecuteAsync(Ui.Main(main));

        Assert.Contains("Не удалось открыть файл", message);
        // Both units remain, so a failed open leaves the current configuration in place.
        Assert.Equal(2, main.Panels.Count);
    }

    [AvaloniaFact]
    public async Task Closing_UnchangedClosesAtOnce_ChangedAsksYesNoCancel()
    {
        var main = await TwoUnits();
        var path = TempFile(".txt");
        // Saving makes the current state the unchanged one, so the first close goes through with
        // Cancel left false.
        await main.SaveConfigurationCommand.ExecuteAsync(path);

        var unchanged = ClosingArgs();
        await main.ClosingCommand.ExecuteAsync(unchanged);
        Assert.False(unchanged.Cancel);

        main.Panels[0].Panel.Channels[0].Children[0].LineLength = 7;
        // The close is held while the question waits for its answer.
        var cancel = ClosingArgs();
        Ui.ThenPress("Cancel");
        var closing = main.ClosingCommand.ExecuteAsync(cancel);
        // Cancel is already true when ExecuteAsync returns its unfinished task, before the dialog
        // is answered, and pressing Cancel keeps it true.
        Assert.True(cancel.Cancel);
        await closing;
        Assert.True(cancel.Cancel);

        Ui.ThenPress("Yes");
        await main.ClosingCommand.ExecuteAsync(ClosingArgs());
        // Yes writes to FilePath before the window closes; the file text holds the edited length
        // as 7.0.
        Assert.Contains("\"LineLength\": 7.0", File.ReadAllText(path));

        // A deleted file still gets the question; No leaves it unsaved and the next close asks nothing.
        main.Panels[0].Panel.Channels[0].Children[0].LineLength = 8;
        File.Delete(path);
        var asked = false;
        Ui.Then(window => { asked = true; Ui.Click(window, "No"); });
        await main.ClosingCommand.ExecuteAsync(ClosingArgs());
        Assert.True(asked);
        // No writes nothing, so the deleted file is not created again.
        Assert.False(File.Exists(path));
        var again = ClosingArgs();
        await main.ClosingCommand.ExecuteAsync(again);
        Assert.False(again.Cancel);
    }

    [AvaloniaFact]
    public async Task Reports_PdfXlsxAndCablesJournal()
    {
        var main = await TwoUnits();
        var window = Ui.Main(main);
        // Three paths, queued in the order of the three report commands, because each save picker
        // dequeues one.
        var (pdf, xlsx, cables) = (TempFile(".pdf"), TempFile(".xlsx"), TempFile(".xlsx"));

        FakeFiles.Picks.Enqueue(pdf);
        await main.PdfReportCommand.ExecuteAsync(window);
        FakeFiles.Picks.Enqueue(xlsx);
        await main.XlsxReportCommand.ExecuteAsync(window);
        FakeFiles.Picks.Enqueue(cables);
        await main.XlsxCablesReportCommand.ExecuteAsync(window);

        // A PDF file begins with the %PDF header.
        Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        using var report = new XLWorkbook(xlsx);
        // Every used cell of the first sheet is collected so that the checks do not depend on
        // where a value sits.
        var cells = report.Worksheet(1).CellsUsed().ToList();
        Assert.Contains(cells, cell => cell.GetString() == "Ring");
        Assert.Contains(cells, cell => cell.GetString().EndsWith("(инв.) (отв.)"));
        // The cell to the right of the line-length label holds the ring's 3100, and its fill
        // colour marks it as over the limit.
        var overLimit = cells.First(cell => cell.GetString().StartsWith("Длина линии")).CellRight();
        Assert.Equal(3100, overLimit.GetDouble());
        Assert.NotEqual(XLColor.NoColor, overLimit.Style.Fill.BackgroundColor);
        using var journal = new XLWorkbook(cables);
        // Each used row of the cable journal becomes its first five cells joined by '|', so an
        // empty cell leaves an empty field.
        var rows = journal.Worksheet(1).RowsUsed().Select(row => string.Join("|", row.Cells(1, 5).Select(cell => cell.GetString()))).ToList();
        Assert.Contains("Кольцо Ring|МС||1x2x0,35; D=0,67 мм|3100", rows);
    }

    [AvaloniaFact]
    public async Task Report_OntoUnwritableFile_ShowsErrorBox()
    {
        var main = await TwoUnits();
        string? title = null;
        Ui.Then(window =>
        {
            title = window.Title;
            Ui.Click(window, "Ok");
        });
        // FakeFiles opens a FileStream on this path, and that fails because the folder does not
        // exist.
        FakeFiles.Picks.Enqueue("/nonexistent-folder/report.xlsx");

        await main.XlsxReportCommand.ExecuteAsync(Ui.Main(main));

        // The failure ends in a message box with the error title, not in an exception from the
        // awaited command.
        Assert.Equal("Ошибка!", title);
    }
}
