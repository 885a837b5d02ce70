// Stands in for UnityEngine.LayerMask: a bit mask of physics layers, and the project's physics layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the user layers that src/ and its sequences name, and the start's houses' Indoor.
		static readonly string[] names = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Background", "Wall", "Entity", "Player", "Foreground", "Dummy", "Indoor", null,
			null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null
		};

		int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int(LayerMask m)
		{
			return m.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < names.Length; i++)
				if (names[i] == layerName)
					return i;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= names.Length)
				return "";
			return names[layer] ?? "";
		}
	}
}
