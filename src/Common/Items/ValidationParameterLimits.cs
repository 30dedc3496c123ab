/*
 * Holds constant validation limits; LimitDevices is an int, the other limits are doubles.
 */
namespace Calculator.Common.Items;

/// <summary>
/// Ограничения параметров для проверки
/// </summary>
internal static class ValidationParameterLimits
{
    public const double LimitI = 250;
    public const double LimitR = 200;
    public const double LimitV = 6;
    public const int LimitDevices = 255;
    public const double LimitLineCableLength = 3000;
}
