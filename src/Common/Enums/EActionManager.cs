namespace Calculator.Common.Enums;

/// <summary>
/// Действия на странице "Конструктор"
/// </summary>
internal enum EActionManager
{
    /// <summary>
    /// Открытие окна с добавлением оборудования в указанную линию
    /// </summary>
    WindowDialog
}
