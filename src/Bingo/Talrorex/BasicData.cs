/*
 * Keeps one shared registry of records keyed by name and converts each record's public properties
 * to and from a string-keyed map by reflection. Get fetches or creates a registered record, and
 * both the CSV loader and the PlayerPrefs loader obtain records through it. Serialize and
 * Deserialize carry that map to and from MiniJSON.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;

namespace Bingo.Talrorex
{
    public abstract class BasicData : IData, IInfo
    {
        /// <summary>
        /// Created by the first Get. One map serves every record type, so a name belongs to at most
        /// one record.
        /// </summary>
        public static Dictionary<string, IData> dataMap { get; protected set; }
        public static T Get<T>(string name) where T : IData, new()
		{
            return Get<T>(name, false); 
        }
        /// <summary>
        /// With isNew, a free name is found by suffixing the base name: if 'hero' and 'hero_0' are
        /// taken, the record is registered as 'hero_1'. Otherwise, a record already stored under
        /// the name is cast to T, which throws InvalidCastException if it is of another type.
        /// </summary>
        public static T Get<T>(string name, bool isNew) where T : IData, new()
        {
            if (dataMap == null)
                dataMap = new Dictionary<string, IData>();

            T idLite;
            if (isNew)
            {
                string newName = name;
                int i = 0;
                while (dataMap.ContainsKey(newName))
                {
                    newName = string.Format("{0}_{1}", name, i);
                    i++;
                }
                idLite = new T();
                // The assignment sets the record's name and also yields it as the key, so name and
                // key start out equal.
                dataMap.Add(idLite.name = newName, idLite);

            }
            else if (dataMap.ContainsKey(name))
                idLite = (T)dataMap[name];
            else
            {
                idLite = new T();
                dataMap.Add(idLite.name = name, idLite);
            }

            return idLite;
        }

        string _defaultCsvFileName = "AllInfoListing";
        public BasicData() { }
        public BasicData(string name) { this.name = name; }

        public string rID { get; set; }
        public virtual string name { get; set; }
        public virtual string defaultCsvFileName
        {
            get { return _defaultCsvFileName; }
            set { _defaultCsvFileName = value; }
        }

        public virtual Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            PropertyInfo[] properties = this.GetType().GetProperties();

            foreach (PropertyInfo p in properties)
            {
                map.Add(p.Name, p.GetValue(this, null));
            }
            return map;
        }
        /// <summary>
        /// MiniJSON yields integers as long, fractions as double and arrays as List&lt;object&gt;.
        /// Each value therefore goes through Convert.ChangeType to the property's type, so a stored
        /// long 3 becomes an int 3.
        /// </summary>
        public virtual void Deserialize(Dictionary<string, object> idLiteMap)
        {
            PropertyInfo[] properties = this.GetType().GetProperties();
            foreach (PropertyInfo p in properties)
            {
                // If there is no same key of the property, just skip.
                if (!idLiteMap.ContainsKey(p.Name))
                    continue;
                var value = idLiteMap[p.Name];
                var type = p.PropertyType;

                // A list or map saved as null loads back as null.
                if (value == null && type.IsGenericType)
                    p.SetValue(this, null, null);
                else if (type.IsGenericType)
                {
                    var definition = type.GetGenericTypeDefinition();
                    if (definition == typeof(List<>))
                    {
                        List<object> values = value as List<object>;
                        var valueType = type.GetGenericArguments()[0];
                        IList constructedList = (IList)Activator.CreateInstance(type);
                        foreach (var item in values)
                        {
                            constructedList.Add(Convert.ChangeType(item, valueType));
                        }
                        p.SetValue(this, constructedList, null);
                    }
                    else if (definition == typeof(Dictionary<,>))
                    {
                        // Keys are added as the strings MiniJSON produced, so only string-keyed
                        // dictionary properties load.
                        Dictionary<string, object> values = value as Dictionary<string, object>;
                        var valueType = type.GetGenericArguments()[1];
                        IDictionary constructedDic = (IDictionary)Activator.CreateInstance(type);
                        foreach (var keyValue in values)
                        {
                            constructedDic.Add(keyValue.Key, Convert.ChangeType(keyValue.Value, valueType));
                        }
                        p.SetValue(this, constructedDic, null);
                    }
                }
                else
                    p.SetValue(this, Convert.ChangeType(value, type), null);
			}
        }
    }
}
