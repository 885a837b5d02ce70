/*
 * Closed, Serializable subclasses of the generic SerializableDictionary and its Storage type, one
 * per key and value combination used elsewhere. Unity's serializer, in many versions, skips fields
 * of generic type, so each combination gets its own concrete class to show in the inspector and be
 * saved with assets.
 */
using System;
using System.Collections.Generic;
using ArticyEnums;
using Core;
using Field;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Video;

// Needs to be in a separate file because of some serializable reference Unity bullhsit
[Serializable]
public class StringStringDictionary : SerializableDictionary<string, string>
{
}

[Serializable]
public class StringFloatDictionary : SerializableDictionary<string, float>
{
}

[Serializable]
public class StringGameObjectDictionary :
    SerializableDictionary<string, GameObject>
{
}

[Serializable]
public class FormulaApplicationColorDictionary :
    SerializableDictionary<FormulaApplication, Color>
{
}

/// <summary>
/// Two-level table: a DamageHealing key leads to an inner dictionary from FormulaApplication to
/// Color.
/// </summary>
[Serializable]
public class DamageHealing2DDictionary :
    SerializableDictionary<DamageHealing, FormulaApplicationColorDictionary>
{
}

/// <summary>
/// Storage subclasses carry list-typed values, since Unity cannot serialize a list held directly
/// inside another serialized collection; the list-valued dictionaries below name one as their third
/// type argument.
/// </summary>
[Serializable]
public class ListStringStorage :
    SerializableDictionary.Storage<List<string>>
{
}

[Serializable]
public class ListStatsStorage :
    SerializableDictionary.Storage<List<StatsSerialized>>
{
}

[Serializable]
public class StringListStringDictionary :
    SerializableDictionary<string, List<string>, ListStringStorage>
{
}

[Serializable]
public class StringListStatsDictionary :
    SerializableDictionary<string, List<StatsSerialized>, ListStatsStorage>
{
}

[Serializable]
public class StringStatsDictionary :
    SerializableDictionary<string, StatsSerialized>
{
}

[Serializable]
public class EffectPolarityStringDictionary :
    SerializableDictionary<EffectPolarity, string>
{
}

[Serializable]
public class StringCharGraphicsDictionary :
    SerializableDictionary<string, PartyCharacter.Graphics>
{
}

[Serializable]
public class StringMapWarpDictionary :
    SerializableDictionary<string, MapWarp>
{
}

[Serializable]
public class StringAnimationCurveDictionary :
    SerializableDictionary<string, AnimationCurve>
{
}

[Serializable]
public class ItemTypeGameObjectDictionary :
    SerializableDictionary<ItemType, GameObject>
{
}

[Serializable]
public class ModifierGameObjectDictionary :
    SerializableDictionary<ModBehavior, GameObject>
{
}

[Serializable]
public class AssetReferenceTVideoClipStorage :
    SerializableDictionary.Storage<AssetReferenceT<VideoClip>>
{
}
