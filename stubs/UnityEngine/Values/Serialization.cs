// Stands in for namespace UnityEngine.Serialization, which src/ only imports; its one type is the field-rename marker.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : Attribute
	{
	}
}
