/*
 * Guards arguments by turning a failed check into a DomainException that carries the message, HTTP
 * status and optional error code; ThrowIfZero reduces a value to pass or fail and hands that to
 * Assert to throw.
 */
using System.Diagnostics.CodeAnalysis;

namespace Sytadex.Mis.Core.Common.Exceptions.Tools;

/// <summary>
/// Проверка на нулевое значение переменных
/// </summary>
public static class ArgumentChecker
{
    public static void ThrowIfZero([NotNull] object? obj, string message, int statusCode = 400, int? errorCode = null)
    {
        var assert = obj switch
        {
            null => false,
            string str => !string.IsNullOrWhiteSpace(str),
            Guid id => id != Guid.Empty,
            IComparable comparable => comparable.CompareTo(Activator.CreateInstance(obj.GetType())) > 0,
            _ => true
        };

        Assert(assert, message, statusCode, errorCode);
    }

    public static void Assert([DoesNotReturnIf(false)] bool condition, string message, int statusCode = 400, int? errorCode = null)
    {
        if (!condition)
            throw new DomainException(message, statusCode, errorCode);
    }
}
