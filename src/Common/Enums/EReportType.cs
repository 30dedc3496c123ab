namespace Calculator.Common.Enums;

/// <summary>
/// Типы отчетов
/// </summary>
internal enum EReportType
{
    /// <summary>
    /// Отчет о конфигурации
    /// </summary>
    ConfigurationReport,

    /// <summary>
    /// Отчет о в сегментах
    /// </summary>
    CablesReport
}
