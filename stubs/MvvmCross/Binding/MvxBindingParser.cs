// Stands in for MvvmCross's parser of MvxBind text ("Text Name; Visibility IsShown, Converter=Visibility").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MvvmCross.Binding
{
    /// <summary>
    /// Only three modes exist here; MvvmCross's MvxBindingMode also has OneTime and OneWayToSource,
    /// so Mode=OneTime makes Enum.Parse throw in this parser.
    /// </summary>
    public enum MvxBindingMode
    {
        Default,
        OneWay,
        TwoWay
    }

    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public string Converter { get; set; }
        public string ConverterParameter { get; set; }
        public MvxBindingMode Mode { get; set; }
    }

    public static class MvxBindingParser
    {
        // Clauses split at ';', each "Target SourcePath[, Converter=X][, ConverterParameter=Y][, Mode=TwoWay]".
        public static List<MvxBindingDescription> Parse(string text)
        {
            var result = new List<MvxBindingDescription>();
            foreach (var clause in Split(text, ';'))
            {
                var parts = Split(clause, ',');
                var head = parts[0].Trim();
                if (head.Length == 0)
                    continue;
                var space = head.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var description = new MvxBindingDescription
                {
                    TargetName = space < 0 ? head : head.Substring(0, space),
                    SourcePath = space < 0 ? "" : head.Substring(space).Trim()
                };
                foreach (var option in parts.Skip(1))
                {
                    var equals = option.IndexOf('=');
                    var key = equals < 0 ? option.Trim() : option.Substring(0, equals).Trim();
                    var value = equals < 0 ? null : Unquote(option.Substring(equals + 1).Trim());
                    switch (key)
                    {
                        case "Converter": description.Converter = value; break;
                        // The parameter stays text here, so ConverterParameter=5 gives the string
                        // "5", while MvvmCross's parser reads an unquoted number as a numeric
                        // value.
                        case "ConverterParameter": description.ConverterParameter = value; break;
                        case "Mode": description.Mode = Enum.Parse<MvxBindingMode>(value); break;
                        // Options that MvvmCross accepts, such as FallbackValue and
                        // CommandParameter, throw FormatException here.
                        default: throw new FormatException($"Unknown binding option '{option.Trim()}' in '{text}'");
                    }
                }
                result.Add(description);
            }
            return result;
        }

        // Splits at the separator where it is not inside quotes.
        private static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            char quote = '\0';
            foreach (var c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                    quote = c;
                else if (c == separator)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        private static string Unquote(string value)
            => value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0] ? value.Substring(1, value.Length - 2) : value;
    }
}
