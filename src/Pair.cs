/*
 * Mutable two-value holder; PairStringString is its concrete Serializable string form.
 */
using System;
using UnityEngine;

public class Pair<T1, T2>
{
	public T1 first;
	public T2 second;

	public Pair(T1 item1, T2 item2)
	{
		first = item1;
		second = item2;
	}
}

[Serializable]
public class PairStringString : Pair<string, string>
{
	public PairStringString(string i1, string i2) : base(i1, i2)
	{
	}
}
