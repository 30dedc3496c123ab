/*
 * One cable row of the cable report; a row left at its defaults, with NaN length and empty texts,
 * separates panels.
 */
namespace Calculator.Models.Report;

/// <summary>
/// Данные кабеля для отчета
/// </summary>
internal sealed class ReportCableData
{
    public double Length { get; set; } = double.NaN;

    public string CableParameters { get; set; } = string.Empty;

    public string CableBrand { get; set; } = string.Empty;

    public string StartingDevice { get; set; } = string.Empty;

    public string EndingDevice { get; set; } = string.Empty;
}
