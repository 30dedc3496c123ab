/*
 * One row of the report's information table: a label, its value, its limit, and an indent level
 * that is 0 unless set.
 */
namespace Calculator.Models.Report;

/// <summary>
/// Информация
/// </summary>
internal sealed class PanelInfo
{
    #region Properties

    /// <summary>
    /// Уровень
    /// </summary>
    public int Level { get; set; }

    public string Property { get; set; } = string.Empty;

    public double Value { get; set; }

    public double MaxValue { get; set; }

    #endregion
}
