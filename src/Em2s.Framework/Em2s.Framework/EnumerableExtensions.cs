/*
 * Sequence helpers that copy a sequence into a read-only list, or filter items by a runtime Type
 * rather than a generic argument.
 */
using System.Collections.ObjectModel;

namespace FendaVia.Em2s;

public static class EnumerableExtensions {
    public static ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> source) {
        return source.ToList().AsReadOnly();
    }

    public static IEnumerable<T> OfType<T>(this IEnumerable<T> source, Type type) {
        return source.Where(item => type.IsInstanceOfType(item));
    }
}
