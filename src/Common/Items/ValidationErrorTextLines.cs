/*
 * Holds fixed Russian validation error messages: element parameters, children's parameters, and an
 * exceeded limit.
 */
namespace Calculator.Common.Items;

/// <summary>
/// Текстовые строки ошибок валидации
/// </summary>
internal static class ValidationErrorTextLines
{
    public const string GeneralElementError = "У элемента некорректные параметры!";
    public const string GeneralChildrenElementError = "У дочерних элементов некорректные параметры!";
    public const string ErrorParameterTooHigh = "Превышен допустимый параметр!";
}
