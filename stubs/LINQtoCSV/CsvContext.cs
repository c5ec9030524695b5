// Replacement for LINQtoCSV's CsvContext (LINQtoCSV is served by no registry): reads a CSV file
// into objects, one per row, by the properties' CsvColumn attributes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace LINQtoCSV
{
    public class CsvContext
    {
        /// <summary>
        /// Reads the file lazily: nothing is opened until the result is enumerated. Rows with errors
        /// are not returned; their errors are collected and thrown as one AggregatedException once
        /// MaximumNbrExceptions are reached or the file ends.
        /// </summary>
        public IEnumerable<T> Read<T>(string fileName, CsvFileDescription fileDescription) where T : class, new()
        {
            List<Column> columns = GetColumns(typeof(T), fileDescription.EnforceCsvColumnAttribute);
            AggregatedException aggregated = new AggregatedException(typeof(T).ToString(), fileName, fileDescription.MaximumNbrExceptions);

            // The encoding is fixed to UTF-8 with byte order mark detection in this stub, where
            // LINQtoCSV takes it from the file description's TextEncoding and
            // DetectEncodingFromByteOrderMarks.
            using (StreamReader reader = new StreamReader(fileName, Encoding.UTF8, true))
            {
                RecordReader records = new RecordReader(reader, fileDescription.SeparatorChar);
                List<string> fields;
                int lineNbr;

                // Position i of a row goes to columnAtPosition[i]; null means the field maps to no column.
                List<Column> columnAtPosition = columns;

                if (fileDescription.FirstLineHasColumnNames && records.ReadRecord(out fields, out lineNbr)
                    && !fileDescription.UseFieldIndexForReadingData)
                {
                    columnAtPosition = new List<Column>();
                    foreach (string header in fields)
                    {
                        Column column = columns.FirstOrDefault(c => c.Name == header);
                        if (column == null && !fileDescription.IgnoreUnknownColumns)
                        {
                            // LINQtoCSV reports a header name that maps to no property as a
                            // NameNotInTypeException, but this stub throws the base
                            // LINQtoCSVException, so a catch clause for the specific type will not
                            // see it.
                            throw new LINQtoCSVException(string.Format("The column name \"{0}\" in the first line of file \"{1}\" is not a column of type {2}.", header, fileName, typeof(T)));
                        }
                        columnAtPosition.Add(column);
                    }
                }

                while (records.ReadRecord(out fields, out lineNbr))
                {
                    T item = new T();
                    List<Exception> errors = FillItem(item, fields, lineNbr, columns, columnAtPosition, fileName, fileDescription);

                    foreach (Exception error in errors)
                    {
                        aggregated.AddException(error);
                        if (aggregated.m_InnerExceptionsList.Count >= fileDescription.MaximumNbrExceptions)
                        {
                            throw aggregated;
                        }
                    }

                    if (errors.Count == 0)
                    {
                        yield return item;
                    }
                }
            }

            if (aggregated.m_InnerExceptionsList.Count > 0)
            {
                throw aggregated;
            }
        }

        private static List<Exception> FillItem<T>(T item, List<string> fields, int lineNbr, List<Column> columns, List<Column> columnAtPosition, string fileName, CsvFileDescription fileDescription)
        {
            List<Exception> errors = new List<Exception>();
            Dictionary<Column, string> values = new Dictionary<Column, string>();

            for (int i = 0; i < fields.Count; i++)
            {
                Column column = i < columnAtPosition.Count ? columnAtPosition[i] : null;
                if (column != null)
                {
                    values[column] = fields[i];
                }
                else if (i >= columnAtPosition.Count && !fileDescription.IgnoreUnknownColumns)
                {
                    // LINQtoCSV reports surplus fields in a row as a TooManyDataFieldsException,
                    // but this stub records a plain LINQtoCSVException.
                    errors.Add(new LINQtoCSVException(string.Format("Line {0} of file \"{1}\" has {2} fields, but only {3} columns are known.", lineNbr, fileName, fields.Count, columnAtPosition.Count)));
                    break;
                }
            }

            foreach (Column column in columns)
            {
                string value;
                values.TryGetValue(column, out value);
                Type propertyType = column.Property.PropertyType;

                if (string.IsNullOrEmpty(value))
                {
                    // A type that cannot hold null needs a value whatever CanBeNull says.
                    if (!column.CanBeNull || (propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null))
                    {
                        errors.Add(new MissingRequiredFieldException(fileName, lineNbr, column.Name));
                    }
                    continue;
                }

                try
                {
                    column.Property.SetValue(item, ConvertValue(value, propertyType, column.NumberStyle), null);
                }
                catch (Exception ex)
                {
                    if (ex is TargetInvocationException && ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                    }
                    errors.Add(new WrongDataFormatException(fileName, lineNbr, column.Name, value, propertyType, ex));
                }
            }

            return errors;
        }

        private static object ConvertValue(string value, Type propertyType, NumberStyles numberStyle)
        {
            Type type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            if (type == typeof(string))
            {
                return value;
            }

            if (type.IsEnum)
            {
                object enumValue = Enum.Parse(type, value.Trim(), true);
                if (!Enum.IsDefined(type, enumValue))
                {
                    throw new FormatException(string.Format("\"{0}\" is not a value of {1}.", value, type.Name));
                }
                return enumValue;
            }

            // Numeric types are parsed with the column's NumberStyle.
            MethodInfo parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string), typeof(NumberStyles), typeof(IFormatProvider) }, null);
            if (parse != null)
            {
                // This stub parses values with the current culture, here and in the converter
                // fallback below, where LINQtoCSV uses the culture named by the file description's
                // FileCultureName.
                return parse.Invoke(null, new object[] { value, numberStyle, CultureInfo.CurrentCulture });
            }

            return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.CurrentCulture, value);
        }

        /// <summary>
        /// The type's columns in FieldIndex order (declaration order among equal indexes).
        /// </summary>
        private static List<Column> GetColumns(Type type, bool enforceCsvColumnAttribute)
        {
            List<Column> columns = new List<Column>();

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).OrderBy(p => p.MetadataToken))
            {
                CsvColumnAttribute attribute = (CsvColumnAttribute)Attribute.GetCustomAttribute(property, typeof(CsvColumnAttribute), true);
                if (!property.CanWrite || (attribute == null && enforceCsvColumnAttribute))
                {
                    continue;
                }

                attribute = attribute ?? new CsvColumnAttribute();
                columns.Add(new Column
                {
                    Property = property,
                    Name = attribute.Name ?? property.Name,
                    FieldIndex = attribute.FieldIndex,
                    CanBeNull = attribute.CanBeNull,
                    NumberStyle = attribute.NumberStyle
                });
            }

            return columns.Select((c, i) => new { Column = c, Order = i })
                .OrderBy(x => x.Column.FieldIndex).ThenBy(x => x.Order)
                .Select(x => x.Column).ToList();
        }

        private sealed class Column
        {
            public PropertyInfo Property;
            public string Name;
            public int FieldIndex;
            public bool CanBeNull;
            public NumberStyles NumberStyle;
        }

        /// <summary>
        /// Splits the text into records: fields are parted by the separator, a field in double
        /// quotes may hold separators, line breaks and doubled quotes, and empty lines are skipped.
        /// </summary>
        private sealed class RecordReader
        {
            private readonly TextReader _reader;
            private readonly char _separator;
            private int _line = 1;

            public RecordReader(TextReader reader, char separator)
            {
                _reader = reader;
                _separator = separator;
            }

            public bool ReadRecord(out List<string> fields, out int lineNbr)
            {
                fields = new List<string>();
                lineNbr = _line;
                StringBuilder field = new StringBuilder();
                bool inQuotes = false;
                bool wasQuoted = false;

                while (true)
                {
                    int read = _reader.Read();

                    if (read == -1)
                    {
                        if (fields.Count == 0 && field.Length == 0 && !wasQuoted)
                        {
                            return false;
                        }
                        fields.Add(field.ToString());
                        return true;
                    }

                    char c = (char)read;

                    if (inQuotes)
                    {
                        if (c == '"')
                        {
                            if (_reader.Peek() == '"')
                            {
                                _reader.Read();
                                field.Append('"');
                            }
                            else
                            {
                                inQuotes = false;
                            }
                        }
                        else
                        {
                            if (c == '\n')
                            {
                                _line++;
                            }
                            field.Append(c);
                        }
                    }
                    else if (c == '"' && field.Length == 0 && !wasQuoted)
                    {
                        inQuotes = true;
                        wasQuoted = true;
                    }
                    else if (c == _separator)
                    {
                        fields.Add(field.ToString());
                        field.Clear();
                        wasQuoted = false;
                    }
                    else if (c == '\r' || c == '\n')
                    {
                        if (c == '\r' && _reader.Peek() == '\n')
                        {
                            _reader.Read();
                        }
                        _line++;

                        if (fields.Count == 0 && field.Length == 0 && !wasQuoted)
                        {
                            // An empty line: the record starts on the next one.
                            lineNbr = _line;
                            continue;
                        }

                        fields.Add(field.ToString());
                        return true;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
            }
        }
    }
}
