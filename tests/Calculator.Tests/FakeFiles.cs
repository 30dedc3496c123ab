using System.Reflection;
using Avalonia.Controls;
using Avalonia.Platform.Storage;

namespace Calculator.Tests;

/// <summary>
/// The file pickers a user answers, put on a window: each open or save picker takes the next
/// path queued in Picks, or is cancelled when none is queued. Avalonia's storage interfaces are
/// closed to user classes, so the answers are runtime proxies.
/// </summary>
public class FakeFiles : DispatchProxy
{
    public static readonly Queue<string> Picks = new();

    private string? path;

    public static void Install(TopLevel topLevel)
    {
        var field = typeof(TopLevel).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .First(f => f.FieldType == typeof(IStorageProvider));
        field.SetValue(topLevel, Create<IStorageProvider, FakeFiles>());
    }

    private static IStorageFile File(string path)
    {
        var file = Create<IStorageFile, FakeFiles>();
        ((FakeFiles)(object)file).path = path;
        return file;
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
    {
        nameof(IStorageProvider.OpenFilePickerAsync) => Task.FromResult<IReadOnlyList<IStorageFile>>(Picks.Count > 0 ? [File(Picks.Dequeue())] : []),
        nameof(IStorageProvider.SaveFilePickerAsync) => Task.FromResult(Picks.Count > 0 ? File(Picks.Dequeue()) : null),
        "get_Path" => new Uri(path!),
        "get_Name" => System.IO.Path.GetFileName(path),
        nameof(IStorageFile.OpenWriteAsync) => Task.FromResult<Stream>(new FileStream(path!, FileMode.Create, FileAccess.Write)),
        nameof(IStorageFile.OpenReadAsync) => Task.FromResult<Stream>(System.IO.File.OpenRead(path!)),
        "Dispose" => null,
        _ => throw new NotSupportedException(method.Name)
    };
}
