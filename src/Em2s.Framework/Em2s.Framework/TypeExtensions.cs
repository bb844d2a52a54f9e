/*
 * Tells whether the type itself, or one of its interfaces, closes the given open generic; base
 * classes are not checked.
 */
namespace FendaVia.Em2s;

public static class TypeExtensions {
    public static bool IsAssignableFromGenericType(this Type type, Type openGeneric) {
        return type.GetInterfaces().Prepend(type).Any(t => t.IsGenericType && t.GetGenericTypeDefinition() == openGeneric);
    }
}
