/*
 * Turns text resources into typed records. Each file is loaded once and cached as raw rows, and
 * its first row supplies property names. Every later row becomes a registry record whose first
 * value is its name. GetInfo and GetInfoList both read rows through GetCsvRows and then call
 * ConvertValues, which fetches or creates the record through BasicData.Get and fills matching
 * properties by reflection. ConvertType parses each cell; inside a cell, '|' separates list,
 * vector and dictionary items, and ':' separates a dictionary key from its value.
 */
using UnityEngine;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Bingo.Talrorex
{
    /// <summary>
    /// Parsed row arrays stay cached for the life of the app domain, and every caller gets the same
    /// array, so callers must not modify the arrays they receive.
    /// </summary>
    public static class CSVHandler
    {
        // This map contains all of the CSV-file-name as keys
        static Dictionary<string, string[]> _csvRowsMap = new Dictionary<string, string[]>();
        /// <summary>
        /// Prefixed to the file name for Resources.Load, which takes the path without extension, so
        /// 'Test' loads Resources/CSV/Test.
        /// </summary>
        const string ResourcePath = "CSV/";

        // T must be an IData.
        public static T GetInfo<T>(string fileName, string name) where T : IData, new()
        {
            //first line of the csv is the variable names.
            string[] rows = GetCsvRows(fileName);
            if (rows != null)
            {
                string[] variableNames = rows[0].SplitValues();
                //iterate every row and find the name corresponds the csv found in the name param
                for (int i = 1; i < rows.Length; i++)
                {
                    string[] values = rows[i].SplitValues();
                    // Only the first column is compared and the first match wins, so later rows
                    // with the same name are never read.
                    if (values[0] == name)
                    {
                        return ConvertValues<T>(variableNames, values);
                    }
                }
                Debug.LogWarning("There's no default value for name: '" + name + "' in CSV-file: '" + fileName + "'. Returning Null");
            }
            else
            {
                Debug.LogWarning("There's no CSV-file: '" + fileName + "'. Returning Null");
            }
            return default(T);
        }
        public static List<T> GetInfoList<T>(string fileName) where T : IData, new()
        {
            List<T> infoList = null;
            string[] rows = GetCsvRows(fileName);
            if (rows != null)
            {
                infoList = new List<T>();
                string[] variableNames = rows[0].SplitValues();
                for (int i = 1; i < rows.Length; i++)
                {
                    string[] values = rows[i].SplitValues();
                    // Rows are converted in file order. Two rows with the same first value resolve
                    // to the same registry record, so the list holds that instance twice, carrying
                    // the later row's values.
                    infoList.Add(ConvertValues<T>(variableNames, values));
                }
            }
            else
            {
                Debug.LogWarning("There's no CSV-file: '" + fileName + "'. Returning Null");
            }
            return infoList;
        }

        static string[] GetCsvRows(string fileName)
        {
            string[] rows = null; // rows[0] including the variable name.
            // A missing resource is not cached, so every later call tries Resources.Load again and
            // again gets null.
            if (!_csvRowsMap.ContainsKey(fileName))
            {
                TextAsset csvFile = Resources.Load<TextAsset>(ResourcePath + fileName);
                if (csvFile != null)
                {
                    rows = csvFile.text.SplitRows();
                    _csvRowsMap.Add(fileName, rows);
                }
            }
            else
            {
                rows = _csvRowsMap[fileName];
            }
            return rows;
        }

        // For the faster performance, just return string array.
        // To reduce the performance load, try to cache the return value.
        static string[] GetCsvValues(string filename, string name)
        {
            // Returns the raw strings of the first row whose first value equals name, with no type
            // conversion, or null when the file or the name is missing.
            string[] rows = GetCsvRows(filename);
            if (rows != null)
            {
                string[] propertyNames = rows[0].SplitValues();
                for (int i = 1; i < rows.Length; i++)
                {
                    string[] values = rows[i].SplitValues();
                    if (values[0] == name)
                        return values;
                }
            }
            return null;
        }

        static T ConvertValues<T>(string[] variableNames, string[] values) where T : IData, new()
        {
            // Reuses the registry record named by the first value if there is one, so loading the
            // same name again overwrites that shared instance in place.
            T info = BasicData.Get<T>(values[0]);
            // Value i is paired with header name i, so a row must have no more values than the
            // header. GetProperty matches public property names case-sensitively, and a column
            // with no matching property is skipped.
            for (int i = 0; i < values.Length; i++)
            {
                PropertyInfo p = info.GetType().GetProperty(variableNames[i]);
                if (p != null)
                    p.SetValue(info, ConvertType(values[i], p.PropertyType), null);
            }
            return info;
        }

        /// <summary>
        /// The int, float and double branches parse with the current culture and throw
        /// FormatException on malformed text. Any type not handled here yields null.
        /// </summary>
        static object ConvertType(string value, Type type)
        {
            if (type == typeof(string))
                return value;
            if (type == typeof(int))
                return int.Parse(value);
            if (type == typeof(float))
                return float.Parse(value);
            if (type == typeof(double))
                return double.Parse(value);
            if (type == typeof(Vector3))
            {
                // Items are read in x, y, z order, so '1|2.5|0' gives (1, 2.5, 0). Fewer than
                // three items throws IndexOutOfRangeException, and extra items are ignored.
                string[] xyz = value.SplitDefaultDelimeter();
                return new Vector3(float.Parse(xyz[0]), float.Parse(xyz[1]), float.Parse(xyz[2]));
            }
            if (type == typeof(Vector2))
            {
                string[] xyz = value.SplitDefaultDelimeter();
                return new Vector2(float.Parse(xyz[0]), float.Parse(xyz[1]));
            }
            if (type == typeof(Vector4))
            {
                string[] xyz = value.SplitDefaultDelimeter();
                return new Vector4(float.Parse(xyz[0]), float.Parse(xyz[1]), float.Parse(xyz[2]), float.Parse(xyz[3]));
            }
            if (type == typeof(Quaternion))
            {
                string[] xyz = value.SplitDefaultDelimeter();
                return new Quaternion(float.Parse(xyz[0]), float.Parse(xyz[1]), float.Parse(xyz[2]), float.Parse(xyz[3]));
            }
            // Each item is passed back through ConvertType, so element types follow the same
            // rules, including null for unsupported types.
            if (type.IsGenericType)
            {
                Type definition = type.GetGenericTypeDefinition();
                if (definition == typeof(List<>))
                {
                    string[] values = value.SplitDefaultDelimeter();
                    Type valueType = type.GetGenericArguments()[0];
                    IList constructedList = (IList)Activator.CreateInstance(type);
                    foreach (string str in values)
                    {
                        constructedList.Add(ConvertType(str, valueType));
                    }
                    return constructedList;
                }
                else if (definition == typeof(Dictionary<,>))
                {
                    // For example, 'a:1|b:2' read into Dictionary<string,int> gives {a:1, b:2}. A
                    // repeated key makes Add throw ArgumentException.
                    string[] values = value.SplitDefaultDelimeter();
                    Type keyType = type.GetGenericArguments()[0];
                    Type valueType = type.GetGenericArguments()[1];
                    IDictionary constructedDic = (IDictionary)Activator.CreateInstance(type);
                    foreach (string keyValuePair in values)
                    {
                        string[] splitted = keyValuePair.SplitDictionaryKeyValuePair();
                        constructedDic.Add(ConvertType(splitted[0], keyType), ConvertType(splitted[1], valueType));
                    }
                    return constructedDic;
                }
            }
            return null;
        }

        static string[] SplitDictionaryKeyValuePair(this string str)
        {
            str = str.Replace("\r\n", string.Empty);
            return str.Split(':');
        }
        static string[] SplitDefaultDelimeter(this string str)
        {
            str = str.Replace("\r\n", string.Empty);
            return str.Split('|');
        }
        static string[] SplitRows(this string str)
        {
            // Windows line endings become plain ones, and empty rows, such as the one after a
            // final newline, are dropped.
            str = str.Replace("\r\n", "\n");
            return str.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
        static string[] SplitValues(this string str)
        {
            str = str.Replace("\r\n", string.Empty);
            return str.Split(',');
        }
    }
}
