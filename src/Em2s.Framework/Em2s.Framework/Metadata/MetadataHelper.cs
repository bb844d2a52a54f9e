/*
 * Reads the Name and Namespace of a type's DataContract attribute, giving null when the attribute
 * is absent, and joins a namespace and a name with a dot, e.g. "Tests" and "Machine" give
 * "Tests.Machine".
 */
using System.Reflection;
using System.Runtime.Serialization;

namespace FendaVia.Em2s.Metadata;

public static class MetadataHelper {
    public static string? GetDataContractName(Type type) {
        return type.GetCustomAttribute<DataContractAttribute>()?.Name;
    }

    public static string? GetDataContractNamespace(Type type) {
        return type.GetCustomAttribute<DataContractAttribute>()?.Namespace;
    }

    public static string GetDataContractFullName(string ns, string name) {
        return $"{ns}.{name}";
    }
}
