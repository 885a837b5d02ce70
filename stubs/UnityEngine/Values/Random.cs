// Stands in for UnityEngine.Random: Range (int: max exclusive; float: both ends inclusive) and the unit shapes, on System.Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive >= maxExclusive)
				return minInclusive;
			return rng.Next(minInclusive, maxExclusive);
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * Unit();
		}

		// A float in [0, 1], both ends included.
		static float Unit()
		{
			return (float)(rng.Next(0, 0x1000001) / (double)0x1000000);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = rng.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3((float)(rng.NextDouble() * 2 - 1), (float)(rng.NextDouble() * 2 - 1), (float)(rng.NextDouble() * 2 - 1));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}
	}
}
