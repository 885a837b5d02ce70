using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary that Unity can serialize. Each concrete key and value pair gets its own
/// [Serializable] subclass (see Dictionaries.cs), because Unity cannot serialize an open generic.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}

/// <summary>
/// The same, for values that Unity only serializes inside a wrapper, such as lists. The wrapper is
/// a SerializableDictionary.Storage subclass holding one value.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue, TValueStorage> : Dictionary<TKey, TValue>
    where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
}
