using System;
using System.Globalization;

namespace controller
{
    /// <summary>
    /// Formats "{0:T}" with its first letter capitalised and "{0:L}" in lower case; other items as
    /// usual.
    /// </summary>
    public class CustomStringFormat : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            string text = arg == null ? string.Empty : arg.ToString();
            switch (format)
            {
                case "T":
                    return text.Length == 0 ? text : char.ToUpper(text[0]) + text.Substring(1);
                case "L":
                    return text.ToLower();
                default:
                    IFormattable formattable = arg as IFormattable;
                    return formattable != null ? formattable.ToString(format, CultureInfo.CurrentCulture) : text;
            }
        }
    }
}
