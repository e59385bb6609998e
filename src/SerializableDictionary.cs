/*
 * A Dictionary that Unity's serializer could store (Pattern's ObjectMap); here a plain Dictionary.
 */
using System.Collections.Generic;

[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
