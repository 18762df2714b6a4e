/*
 * Stand-in for the MiniJSON helper: a small working JSON reader and writer. Deserialize gives
 * Dictionary<string, object> for objects, List<object> for arrays, long or double for numbers,
 * string, bool or null, and null for text that is not valid JSON. Serialize writes dictionaries,
 * lists and other enumerables, strings, chars, bools, numbers and null; anything else is written
 * as its string form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            Parser parser = new Parser(json);
            try
            {
                object value = parser.ParseValue();
                parser.SkipWhitespace();
                if (!parser.AtEnd)
                {
                    return null;
                }
                return value;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            StringBuilder builder = new StringBuilder();
            WriteValue(builder, obj);
            return builder.ToString();
        }

        private static void WriteValue(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string)
            {
                WriteString(builder, (string)value);
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is char)
            {
                WriteString(builder, value.ToString());
            }
            else if (value is IDictionary)
            {
                WriteObject(builder, (IDictionary)value);
            }
            else if (value is IEnumerable)
            {
                WriteArray(builder, (IEnumerable)value);
            }
            else if (value is float)
            {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is decimal)
            {
                builder.Append(((decimal)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int
                || value is uint || value is long || value is ulong)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(builder, value.ToString());
            }
        }

        private static void WriteObject(StringBuilder builder, IDictionary dictionary)
        {
            builder.Append('{');
            bool first = true;
            foreach (DictionaryEntry entry in dictionary)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                WriteString(builder, entry.Key.ToString());
                builder.Append(':');
                WriteValue(builder, entry.Value);
            }
            builder.Append('}');
        }

        private static void WriteArray(StringBuilder builder, IEnumerable items)
        {
            builder.Append('[');
            bool first = true;
            foreach (object item in items)
            {
                if (!first)
                {
                    builder.Append(',');
                }
                first = false;
                WriteValue(builder, item);
            }
            builder.Append(']');
        }

        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"':
                        builder.Append("\\\"");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\b':
                        builder.Append("\\b");
                        break;
                    case '\f':
                        builder.Append("\\f");
                        break;
                    case '\n':
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\t':
                        builder.Append("\\t");
                        break;
                    default:
                        if (c < ' ' || c > '~')
                        {
                            builder.Append("\\u");
                            builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            builder.Append('"');
        }

        private sealed class Parser
        {
            private readonly string _json;
            private int _position;

            public Parser(string json)
            {
                _json = json;
            }

            public bool AtEnd
            {
                get { return _position >= _json.Length; }
            }

            public void SkipWhitespace()
            {
                while (!AtEnd && char.IsWhiteSpace(_json[_position]))
                {
                    _position++;
                }
            }

            public object ParseValue()
            {
                SkipWhitespace();
                if (AtEnd)
                {
                    throw new FormatException();
                }
                char c = _json[_position];
                switch (c)
                {
                    case '{':
                        return ParseObject();
                    case '[':
                        return ParseArray();
                    case '"':
                        return ParseString();
                    case 't':
                        ExpectWord("true");
                        return true;
                    case 'f':
                        ExpectWord("false");
                        return false;
                    case 'n':
                        ExpectWord("null");
                        return null;
                    default:
                        if (c == '-' || (c >= '0' && c <= '9'))
                        {
                            return ParseNumber();
                        }
                        throw new FormatException();
                }
            }

            private Dictionary<string, object> ParseObject()
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                _position++;
                SkipWhitespace();
                if (!AtEnd && _json[_position] == '}')
                {
                    _position++;
                    return result;
                }
                while (true)
                {
                    SkipWhitespace();
                    if (AtEnd || _json[_position] != '"')
                    {
                        throw new FormatException();
                    }
                    string key = ParseString();
                    SkipWhitespace();
                    Expect(':');
                    result[key] = ParseValue();
                    SkipWhitespace();
                    if (AtEnd)
                    {
                        throw new FormatException();
                    }
                    char c = _json[_position++];
                    if (c == '}')
                    {
                        return result;
                    }
                    if (c != ',')
                    {
                        throw new FormatException();
                    }
                }
            }

            private List<object> ParseArray()
            {
                List<object> result = new List<object>();
                _position++;
                SkipWhitespace();
                if (!AtEnd && _json[_position] == ']')
                {
                    _position++;
                    return result;
                }
                while (true)
                {
                    result.Add(ParseValue());
                    SkipWhitespace();
                    if (AtEnd)
                    {
                        throw new FormatException();
                    }
                    char c = _json[_position++];
                    if (c == ']')
                    {
                        return result;
                    }
                    if (c != ',')
                    {
                        throw new FormatException();
                    }
                }
            }

            private string ParseString()
            {
                StringBuilder builder = new StringBuilder();
                _position++;
                while (true)
                {
                    if (AtEnd)
                    {
                        throw new FormatException();
                    }
                    char c = _json[_position++];
                    if (c == '"')
                    {
                        return builder.ToString();
                    }
                    if (c != '\\')
                    {
                        builder.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        throw new FormatException();
                    }
                    char escaped = _json[_position++];
                    switch (escaped)
                    {
                        case '"':
                        case '\\':
                        case '/':
                            builder.Append(escaped);
                            break;
                        case 'b':
                            builder.Append('\b');
                            break;
                        case 'f':
                            builder.Append('\f');
                            break;
                        case 'n':
                            builder.Append('\n');
                            break;
                        case 'r':
                            builder.Append('\r');
                            break;
                        case 't':
                            builder.Append('\t');
                            break;
                        case 'u':
                            if (_position + 4 > _json.Length)
                            {
                                throw new FormatException();
                            }
                            int code;
                            if (!int.TryParse(_json.Substring(_position, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                throw new FormatException();
                            }
                            builder.Append((char)code);
                            _position += 4;
                            break;
                        default:
                            throw new FormatException();
                    }
                }
            }

            private object ParseNumber()
            {
                int start = _position;
                while (!AtEnd && "+-0123456789.eE".IndexOf(_json[_position]) >= 0)
                {
                    _position++;
                }
                string text = _json.Substring(start, _position - start);
                if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
                {
                    long integer;
                    if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out integer))
                    {
                        return integer;
                    }
                }
                double number;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return number;
                }
                throw new FormatException();
            }

            private void ExpectWord(string word)
            {
                if (string.CompareOrdinal(_json, _position, word, 0, word.Length) != 0)
                {
                    throw new FormatException();
                }
                _position += word.Length;
            }

            private void Expect(char expected)
            {
                if (AtEnd || _json[_position] != expected)
                {
                    throw new FormatException();
                }
                _position++;
            }
        }
    }
}
