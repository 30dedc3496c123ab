/*
 * Backs the main calculator window: it holds one Configuration of cables, cable brands and panels,
 * and mirrors each panel as a PanelConfigurationViewModel with its own PanelConfiguration view.
 * Opening a file replaces the configuration and rebuilds both mirrors. Adding, pasting and
 * removing panels change the configuration and the mirrors together, so Panels, views and
 * CurrentConfiguration.Panels stay matched one to one. Saving writes the configuration as indented
 * JSON with reference metadata. Closing compares that same serialization against the file on disk
 * to decide whether to ask about saving. Reports load an embedded layout, feed it JSON built from
 * Panels, export to PDF or XLSX and open the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DevExpress.DataAccess.Json;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Eremex.AvaloniaUI.Controls;
using Eremex.AvaloniaUI.Controls.Common;
using Newtonsoft.Json;
using Calculator.Assets.Languages;
using Calculator.Common;
using Calculator.Common.Enums;
using Calculator.Common.Enums.Extensions;
using Calculator.Common.Items;
using Calculator.Models;
using Calculator.Views;

namespace Calculator.ViewModels;

internal sealed partial class MainViewModel : ViewModelBase
{
    /// <summary>
    /// Starting configuration, used until a file is opened: five cable types with their
    /// resistivity, four brand names and no panels.
    /// </summary>
    [ObservableProperty]
    private Configuration currentConfiguration = new()
    {
        Cables =
        [
            new Cable { Name = ELineType.L067.GetNameAttribute(), Resistivity = 0.126 },
            new Cable { Name = ELineType.L080.GetNameAttribute(), Resistivity = 0.0748 },
            new Cable { Name = ELineType.L098.GetNameAttribute(), Resistivity = 0.051 },
            new Cable { Name = ELineType.L11.GetNameAttribute(), Resistivity = 0.0376 },
            new Cable { Name = ELineType.L14.GetNameAttribute(), Resistivity = 0.0252 },
        ],
        CableBrands =
        [
            "КПСнг(А)-frls",
            "КПСЭнг(А)-frls",
            "КПСнг(А)-frhf",
            "КПСЭнг(А)-frhf",
        ]
    };

    /// <summary>
    /// Empty means no file has been opened or saved yet. A change re-evaluates the
    /// save-to-current-file command.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCurrentFileConfigurationCommand))]
    private string filePath = string.Empty;

    /// <summary>
    /// Every assignment shown here stores the full local path, the same value as FilePath.
    /// </summary>
    [ObservableProperty]
    private string fileName = string.Empty;

    [ObservableProperty]
    private List<ThemeVariantInfo> themeVariants = new([
        new ThemeVariantInfo(
            name: "Light",
            themeVariant: ThemeVariant.Light,
            toolTip: ResManager.LightThemeToolTip),

        new ThemeVariantInfo(
            name: "Dark",
            themeVariant: ThemeVariant.Dark,
            toolTip: ResManager.DarkThemeToolTip),
    ]);

    [ObservableProperty]
    private ThemeVariant selectedThemeVariant = ThemeVariant.Light;

    /// <summary>
    /// Maps each panel view model to its view, keyed by instance. OnSelectedPanelChanged indexes it
    /// directly, so every item placed in Panels must get an entry first, or selecting it throws
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<PanelConfigurationViewModel, PanelConfiguration> views = new();

    [ObservableProperty]
    private ObservableCollection<PanelConfigurationViewModel> panels = [];

    /// <summary>
    /// Changing the selection also swaps SelectedView and re-evaluates the remove and copy
    /// commands.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(RemovePanelCommand), nameof(CopyPanelCommand))]
    private PanelConfigurationViewModel? selectedPanel;

    [ObservableProperty]
    private PanelConfiguration? selectedView;

    /// <summary>
    /// Holds a reference to the copied panel, not a snapshot. The clone is made at paste time, so
    /// edits made after copying are included.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(PastePanelCommand))]
    private PanelConfigurationViewModel? copyViewPanel;

    /// <summary>
    /// avares URIs point to layouts embedded in the application assembly and are read through
    /// AssetLoader.
    /// </summary>
    private const string ConfigurationReportFile = "avares://Calculator/Assets/Report/Report.repx";
    private const string CablesReportFile = "avares://Calculator/Assets/Report/ReportCables.repx";

    /// <summary>
    /// Applies the chosen theme to the whole application. Application.Current must already exist.
    /// </summary>
    partial void OnSelectedThemeVariantChanged(ThemeVariant value)
        => Application.Current!.RequestedThemeVariant = value;

    /// <summary>
    /// A null selection clears the displayed view.
    /// </summary>
    partial void OnSelectedPanelChanged(PanelConfigurationViewModel? value)
        => SelectedView = value is not null ? views[value] : null;

    [RelayCommand]
    private async Task OpenConfiguration(MxWindow window)
    {
        var storageProvider = window.StorageProvider;
        var option = new FilePickerOpenOptions
        {
            Title = "Open GFG file",
            FileTypeFilter = [new FilePickerFileType("CFG files(*.txt)") { Patterns = ["*.txt"] }]
        };

        var files = await storageProvider.OpenFilePickerAsync(option);
        // A cancelled picker returns an empty list, and the current state is left untouched.
        if (files.Count == 0)
            return;

        string path = files[0].Path.LocalPath;
        try
        {
            using StreamReader reader = new(new FileStream(path, FileMode.Open), Encoding.UTF8);
            string json = await reader.ReadToEndAsync();
            // Deserialization yields null for a file holding only the JSON literal null. That is
            // treated like a parse error by throwing into the catch below.
            if (JsonConvert.DeserializeObject<Configuration>(json) is Configuration configuration)
            {
                // Both mirrors are cleared before the new configuration is assigned, so no view
                // model or view of the old configuration survives.
                Panels.Clear();
                views.Clear();
                CurrentConfiguration = configuration;

                // Every view model gets the configuration's own Cables list, so panels and the
                // cables window work on the same list.
                foreach (var item in CurrentConfiguration.Panels.Select(currentConfigurationPanel =>
                             new PanelConfigurationViewModel(currentConfigurationPanel, CurrentConfiguration.Cables)))
                {
                    Panels.Add(item);
                    views[item] = new PanelConfiguration { DataContext = item };
                }

                // Selecting the first panel fills SelectedView through OnSelectedPanelChanged. A
                // configuration with no panels leaves both null.
                SelectedPanel = Panels.FirstOrDefault();

                FilePath = path;
                FileName = path;
            }
            else throw new Exception();
        }
        catch
        {
            await MxMessageBox.ShowAsync(null, "Не удалось открыть файл", "ERROR", MessageBoxButtons.Ok, MessageBoxIcon.Error,
                MessageBoxResult.Ok);
        }
    }

    [RelayCommand(CanExecute = nameof(CanSave))]
    private async Task<string> SaveConfiguration(string? path = null)
    {
        if (string.IsNullOrEmpty(path))
        {
            if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: not null } lifetime)
            {
                var storageProvider = lifetime.MainWindow.StorageProvider;
                var option = new FilePickerSaveOptions
                {
                    Title = "Save CFG file",
                    FileTypeChoices = [new FilePickerFileType("CFG files(*.txt)") { Patterns = ["*.txt"] }]
                };

                var file = await storageProvider.SaveFilePickerAsync(option);
                if (file is null)
                    return string.Empty;

                path = file.Path.LocalPath;
            }
        }

        // The existing file is deleted because FileMode.CreateNew below fails on a file that
        // already exists.
        if (File.Exists(path))
            File.Delete(path);

        await using StreamWriter writer = new(new FileStream(path!, FileMode.CreateNew), Encoding.UTF8);
        // PreserveReferencesHandling.Objects writes an object reached more than once in full the
        // first time and as a $ref after that. CheckConfiguration repeats these exact settings.
        await writer.WriteAsync(JsonConvert.SerializeObject(CurrentConfiguration, Formatting.Indented,
            new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects }));

        FileName = FilePath = path!;
        return path!;
    }

    [RelayCommand(CanExecute = nameof(CanSave))]
    private async Task SaveCurrentFileConfiguration()
    {
        if (string.IsNullOrEmpty(FilePath))
        {
            if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: not null } lifetime)
            {
                var storageProvider = lifetime.MainWindow.StorageProvider;
                var option = new FilePickerSaveOptions
                {
                    Title = "Save CFG file",
                    FileTypeChoices = [new FilePickerFileType("CFG files(*.txt)") { Patterns = ["*.txt"] }]
                };

                var file = await storageProvider.SaveFilePickerAsync(option);
                if (file is null)
                    return;

                FilePath = file.Path.LocalPath;
            }
        }

        if (File.Exists(FilePath))
            File.Delete(FilePath);

        await using StreamWriter writer = new(new FileStream(FilePath, FileMode.CreateNew), Encoding.UTF8);
        // The format and settings must stay identical to SaveConfiguration and CheckConfiguration,
        // or closing right after a save would report changes.
        await writer.WriteAsync(JsonConvert.SerializeObject(CurrentConfiguration, Formatting.Indented,
            new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects }));

        FileName = FilePath;
    }

    /// <summary>
    /// Saving is allowed once a file is known or at least one panel exists. A fresh session with
    /// zero panels and no file cannot save.
    /// </summary>
    private bool CanSave()
        => !string.IsNullOrEmpty(FilePath) || Panels.Count > 0;

    [RelayCommand]
    private void Exit(Avalonia.Controls.Window window)
        => window.Close();

    [RelayCommand]
    private async Task ShowCables()
        => await ActionManager.ExecuteAndResult<CablesWindow>(EActionManager.WindowDialog,
            new CablesWindow { DataContext = new CablesWindowViewModel(CurrentConfiguration, Panels) });

    [RelayCommand]
    private async Task ShowAboutWindow()
        => await ActionManager.ExecuteAndResult<AboutWindow>(EActionManager.WindowDialog,
            new AboutWindow() { DataContext = new AboutWindowViewModel() });

    [RelayCommand(CanExecute = nameof(CanAddPanel))]
    private async Task AddPanel()
    {
        // The dialog receives the configuration and returns true on success. A false or cancelled
        // result adds nothing.
        if (!await ActionManager.ExecuteAndResult<AddPanelWindow>(EActionManager.WindowDialog,
                new AddPanelWindow { DataContext = new AddPanelWindowViewModel(CurrentConfiguration) }))
            return;

        // The new panel is taken as the configuration's last one, so a true result from the dialog
        // must mean a panel was appended there.
        var newPanel = new PanelConfigurationViewModel(CurrentConfiguration.Panels.Last(), CurrentConfiguration.Cables);
        views[newPanel] = new PanelConfiguration { DataContext = newPanel };

        Panels.Add(newPanel);

        SelectedPanel = Panels.Last();

        // Panel count changed, so the add and paste limits and the save rule must be re-evaluated.
        AddPanelCommand.NotifyCanExecuteChanged();
        PastePanelCommand.NotifyCanExecuteChanged();
        SaveConfigurationCommand.NotifyCanExecuteChanged();
        SaveCurrentFileConfigurationCommand.NotifyCanExecuteChanged();
    }
    /// <summary>
    /// With 127 panels present, adding is disabled. CanPaste uses the same limit.
    /// </summary>
    private bool CanAddPanel()
        => Panels.Count < 127;

    [RelayCommand(CanExecute = nameof(CanRemovePanel))]
    private void RemovePanel()
    {
        // Nothing is removed unless the user answers Yes.
        if (MxMessageBox.Show(null, "Вы действительно хотите удалить данный ЦБ?", "Удалить", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes)
            return;

        // The removal is posted to the dispatcher, so it runs after this method returns. The two
        // notifications follow it inside the posted call.
        Dispatcher.UIThread.Post(() =>
        {
            // The view entry is removed while SelectedPanel still points at the panel. Then the
            // model panel goes, and finally the view-model item, so all three collections lose the
            // same panel.
            views.Remove(SelectedPanel!);
            CurrentConfiguration.Panels.Remove(SelectedPanel!.Panel);
            Panels.Remove(SelectedPanel!);

            // Reselecting the first remaining panel runs after views.Remove, so
            // OnSelectedPanelChanged never looks up the removed key. An emptied list gives a null
            // selection and view.
            SelectedPanel = Panels.FirstOrDefault();
            AddPanelCommand.NotifyCanExecuteChanged();
            PastePanelCommand.NotifyCanExecuteChanged();
        });
    }
    private bool CanRemovePanel
        => SelectedPanel is not null;

    [RelayCommand(CanExecute = nameof(CanCopy))]
    private void CopyPanel()
        => CopyViewPanel = SelectedPanel;
    private bool CanCopy()
        => SelectedPanel is not null;

    [RelayCommand(CanExecute = nameof(CanPaste))]
    private void PastePanel()
    {
        // The clone is appended to the configuration first, so Last() on the next line returns it.
        var clone = CopyViewPanel!.Panel.Clone();
        CurrentConfiguration.Panels.Add(clone);

        var viewPanel = new PanelConfigurationViewModel(CurrentConfiguration.Panels.Last(), CurrentConfiguration.Cables);
        views[viewPanel] = new PanelConfiguration { DataContext = viewPanel };

        Panels.Add(viewPanel);
        SelectedPanel = Panels.Last();

        AddPanelCommand.NotifyCanExecuteChanged();
        PastePanelCommand.NotifyCanExecuteChanged();
    }
    /// <summary>
    /// Pasting needs something copied and stays under the same 127-panel limit as adding.
    /// </summary>
    private bool CanPaste()
        => CopyViewPanel is not null && Panels.Count < 127;

    /// <summary>
    /// Set once the user chose to close without saving, so the close that follows asks nothing.
    /// </summary>
    private bool closeWithoutSaving;

    [RelayCommand]
    private async Task Closing(WindowClosingEventArgs e)
    {
        // Set by SaveConfig after a No-type answer, so the repeated close goes through.
        if (closeWithoutSaving) return;
        if (!string.IsNullOrEmpty(FilePath))
        {
            // When the file on disk matches the current configuration exactly, the close proceeds
            // without a question.
            if (CheckConfiguration()) return;

            await SaveConfig(e, FilePath);
        }
        else if (CurrentConfiguration.Panels.Any())
            await SaveConfig(e);
    }

    private async Task SaveConfig(CancelEventArgs e, string? path = null)
    {
        // The close is cancelled before the question, because the event does not wait for the
        // answer. Yes and No close the window again once the answer is in.
        e.Cancel = true;
        switch (await MxMessageBox.ShowAsync(null, "Сохранить изменения?", "INFO", MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question, MessageBoxResult.Yes))
        {
            case MessageBoxResult.Yes:
                // After a successful save the window is closed again. That second pass finds the
                // file identical to the configuration and closes without asking.
                // An empty result means the save picker was cancelled, so the window stays open.
                if (!string.IsNullOrEmpty(await SaveConfiguration(path)))
                    if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: not null } lifetime)
                        lifetime.MainWindow.Close();
                break;
            // Cancel keeps the close cancelled, and the window stays open.
            case MessageBoxResult.Cancel: e.Cancel = true; break;

            case MessageBoxResult.No:
            case MessageBoxResult.Ok:
            case MessageBoxResult.Abort:
            case MessageBoxResult.Retry:
            case MessageBoxResult.Ignore:
            // These results close the window again without saving.
            case MessageBoxResult.None:
                closeWithoutSaving = true;
                if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: not null } desktop)
                    desktop.MainWindow.Close();
                break;

            // Reached only by a MessageBoxResult value not listed above.
            default: throw new ArgumentOutOfRangeException();
        }
    }

    private bool CheckConfiguration()
    {
        try
        {
            using StreamReader reader = new(new FileStream(FilePath, FileMode.Open), Encoding.UTF8);
            string readFile = reader.ReadToEnd();
            string json = JsonConvert.SerializeObject(CurrentConfiguration, Formatting.Indented,
                new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects });

            // Ordinal comparison counts any difference in order, whitespace or $id numbering as a
            // change.
            return string.Equals(readFile, json, StringComparison.Ordinal);
        }
        catch
        {
            // An unreadable or deleted file counts as changed, so closing offers to save.
            return false;
        }
    }


    [RelayCommand]
    private async Task PdfReport(TopLevel window)
    {
        var storageProvider = window.StorageProvider;
        var option = new FilePickerSaveOptions
        {
            Title = "Save a PDF",
            FileTypeChoices = [new FilePickerFileType("PDF files(*.pdf)") { Patterns = ["*.pdf"] }]
        };

        var file = await storageProvider.SaveFilePickerAsync(option);
        // A cancelled picker returns null, and nothing is built.
        if (file is null)
            return;      

        var report = GetReport(EReportType.ConfigurationReport);
        using var ms = new MemoryStream();
        await report.ExportToPdfAsync(ms);
        await SaveReportToFile(ms, file);
    }

    [RelayCommand]
    private async Task XlsxReport(TopLevel window)
    {
        var storageProvider = window.StorageProvider;
        var option = new FilePickerSaveOptions
        {
            Title = "Save a XLSX",
            FileTypeChoices = [new FilePickerFileType("XLSX files(*.xlsx)") { Patterns = ["*.xlsx"] }]
        };

        var file = await storageProvider.SaveFilePickerAsync(option);
        if (file is null)
            return;

        var report = GetReport(EReportType.ConfigurationReport);
        using var ms = new MemoryStream();
        await report.ExportToXlsxAsync(ms);
        await SaveReportToFile(ms, file);
    }

    [RelayCommand]
    private async Task XlsxCablesReport(TopLevel window)
    {
        var storageProvider = window.StorageProvider;
        var option = new FilePickerSaveOptions
        {
            Title = "Save a XLSX",
            FileTypeChoices = [new FilePickerFileType("XLSX files(*.xlsx)") { Patterns = ["*.xlsx"] }]
        };

        var file = await storageProvider.SaveFilePickerAsync(option);
        if (file is null)
            return;

        var report = GetReport(EReportType.CablesReport);
        using var ms = new MemoryStream();
        await report.ExportToXlsxAsync(ms);
        await SaveReportToFile(ms, file);
    }

    private static async Task SaveReportToFile(MemoryStream ms, IStorageFile file)
    {
        ms.Position = 0;

        try
        {
            // OpenWriteAsync goes through the storage provider, which returned this file from the
            // picker.
            var stream = await file.OpenWriteAsync();
            await using (stream)
            {
                await stream.WriteAsync(ms.ToArray());
            }

            // The file is closed before it is opened. UseShellExecute is needed to open a document
            // path with its associated program rather than run it as an executable.
            Process.Start(new ProcessStartInfo(file.Path.LocalPath) { UseShellExecute = true });
        }
        catch (IOException)
        {
            // An IOException, such as a target locked by another program, shows the in-use
            // message. Any other failure, including one from Process.Start after the file was
            // written, shows the generic message.
            await MxMessageBox.ShowAsync(null, ResManager.ReportFileIsAlreadyInUseError,
                                         ResManager.ErrorMessageBoxTitle, MessageBoxButtons.Ok,
                                         MessageBoxIcon.Error, MessageBoxResult.None, null);
        }
        catch (Exception)
        {
            await MxMessageBox.ShowAsync(null, ResManager.ReportFileUnknownError,
                                         ResManager.ErrorMessageBoxTitle, MessageBoxButtons.Ok,
                                         MessageBoxIcon.Error, MessageBoxResult.None, null);
        }
    }

    private XtraReport GetReport(EReportType reportType)
    {
        XtraReport report = new();

        Stream layout;
        string json;
        switch (reportType)
        {
            case EReportType.ConfigurationReport:
                layout = AssetLoader.Open(new Uri(ConfigurationReportFile));
                // One report entry is built per panel, in the order of Panels.
                json = JsonConvert.SerializeObject(Panels.Select(item => new Models.Report.Configuration(item)).ToList(),
                    Formatting.Indented);
                break;
            case EReportType.CablesReport:
                layout = AssetLoader.Open(new Uri(CablesReportFile));
                json = JsonConvert.SerializeObject(new Models.Report.CablesReport(Panels), Formatting.Indented);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The asset stream is disposed as soon as the layout is loaded. The report keeps only the
        // parsed layout.
        using (layout)
            report.LoadLayoutFromXml(layout);
        JsonDataSource source = new()
        {
            JsonSource = new CustomJsonSource(json)
        };

        // Fill parses the JSON into the data source before the report uses it, so the fields bound
        // in the layout resolve on export.
        source.Fill();
        report.DataSource = source;
        return report;
    }
}
