/*
 * Maps action keys to delegates so callers can run a registered handler by key and get its boolean
 * result; a second Register with the same key keeps the first delegate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calculator.Common.Enums;

namespace Calculator.Common;

/// <summary>
/// Класс менеджер действий
/// </summary>
internal static class ActionManager
{
    private static readonly Dictionary<EActionManager, Delegate> ActionMap = new();

    public static void Register(EActionManager key, Delegate d)
    {
        ActionMap.TryAdd(key, d);
    }

    public static async Task<bool> ExecuteAndResult<T>(EActionManager key, T data)
    {
        if (!ActionMap.TryGetValue(key, out var handler))
        {
            return false;
        }

        var result = false;
        // A handler that is not a Func<T, Task<bool>> for the caller's T is not run, so false
        // comes back.
        if (handler is Func<T, Task<bool>> f)
        {
            result = await f(data);
        }

        return result;
    }
}
