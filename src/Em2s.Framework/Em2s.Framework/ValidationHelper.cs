/*
 * Guard methods that throw when an argument breaks a rule and return normally otherwise. Each one
 * names the offending argument through CallerArgumentExpression, so callers pass only the value.
 */
using System.Runtime.CompilerServices;

namespace FendaVia.Em2s;

public static class ValidationHelper {
    /// <summary>
    /// paramName defaults to the caller's argument text, e.g. IsNotNull(entities) reports
    /// "entities".
    /// </summary>
    public static void IsNotNull(object? value, [CallerArgumentExpression(nameof(value))] string? paramName = null) {
        if (value == null) {
            throw new ArgumentNullException(paramName);
        }
    }

    public static void IsValidId(Guid id, [CallerArgumentExpression(nameof(id))] string? paramName = null) {
        // Only Guid.Empty fails here; any other Guid passes.
        if (id == Guid.Empty) {
            throw new ArgumentException("The id is not valid.", paramName);
        }
    }

    public static void IsNotNullOrWhiteSpace(string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null) {
        // Null gives ArgumentNullException, while empty or blank text gives ArgumentException.
        IsNotNull(value, paramName);

        if (string.IsNullOrWhiteSpace(value)) {
            throw new ArgumentException("The value is empty or white space.", paramName);
        }
    }

    public static void AllItemsAreNotNull<T>(IEnumerable<T>? items, [CallerArgumentExpression(nameof(items))] string? paramName = null) {
        IsNotNull(items, paramName);

        // Stops at the first null item; an empty collection passes.
        if (items!.Any(item => item == null)) {
            throw new ArgumentException("The collection contains a null item.", paramName);
        }
    }

    public static void IsGreaterThan<T>(T value, T limit, [CallerArgumentExpression(nameof(value))] string? paramName = null) where T : IComparable<T> {
        // The check is strict: a value equal to the limit fails, e.g. 0 against a limit of 0.
        if (value.CompareTo(limit) <= 0) {
            throw new ArgumentOutOfRangeException(paramName, value, $"The value must be greater than {limit}.");
        }
    }

    public static void IsDefined<TEnum>(TEnum value, [CallerArgumentExpression(nameof(value))] string? paramName = null) where TEnum : struct, Enum {
        // Casts to values outside the declared members fail, and so do combined flag values.
        if (!Enum.IsDefined(value)) {
            throw new ArgumentOutOfRangeException(paramName, value, "The value is not defined.");
        }
    }
}
