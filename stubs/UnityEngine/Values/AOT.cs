// Stands in for AOT.MonoPInvokeCallbackAttribute: marks a method handed to native code as a callback (a marker here).
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
