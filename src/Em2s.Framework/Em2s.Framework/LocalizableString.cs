/*
 * Immutable string wrapper, created only through FromString (which refuses null) or the shared
 * Empty instance, that converts implicitly to its string.
 */
namespace FendaVia.Em2s;

public sealed class LocalizableString {
    private LocalizableString(string value) {
        Value = value;
    }

    public static LocalizableString Empty { get; } = new(string.Empty);

    public string Value { get; }

    public static LocalizableString FromString(string value) {
        ValidationHelper.IsNotNull(value);

        return new LocalizableString(value);
    }

    public static implicit operator string(LocalizableString value) {
        return value.Value;
    }

    public override string ToString() {
        return Value;
    }
}
