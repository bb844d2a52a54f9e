/*
 * Formats a composite format string with its arguments, using the current culture's rules.
 */
using System.Globalization;

namespace FendaVia.Em2s;

public static class StringExtensions {
    public static string FormatCurrentCulture(this string format, params object[] args) {
        return string.Format(CultureInfo.CurrentCulture, format, args);
    }
}
