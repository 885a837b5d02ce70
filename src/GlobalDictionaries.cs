using System;
using UnityEngine.AddressableAssets;
using UnityEngine.Video;

// Beside Dictionaries.cs: the dictionaries that the Global objects' inspectors fill.
[Serializable]
public class IntegerStringDictionary : SerializableDictionary<int, string>
{
}

/// <summary>
/// Hot tip video references by name; the values serialize through AssetReferenceTVideoClipStorage.
/// </summary>
[Serializable]
public class StringVideoDictionary :
    SerializableDictionary<string, AssetReferenceT<VideoClip>, AssetReferenceTVideoClipStorage>
{
}
