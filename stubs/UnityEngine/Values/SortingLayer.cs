// Stands in for UnityEngine.SortingLayer: the project's sorting layers, by name and id (the id is the position in the list).
namespace UnityEngine
{
	public struct SortingLayer
	{
		// The sorting layer names that src/ and its sequences use, back to front; "Default" is id 0.
		internal static readonly string[] names = new string[]
		{
			"Default", "Background", "Wall", "Entity", "Pillar", "Player", "Foreground",
			"BehindIndoorBackground0", "BehindIndoorObjects0", "BehindIndoorBackground1", "BehindIndoorObjects1",
			"BehindIndoorBackground2", "BehindIndoorObjects2", "BehindIndoorBackground3", "BehindIndoorObjects3",
			"Objects", "Indoor", "IndoorBackground", "IndoorObjects", "IndoorHighBackground", "IndoorHighObjects",
			"FrontIndoorBackground0", "FrontIndoorObjects0", "FrontIndoorBackground1", "FrontIndoorObjects1",
			"FrontIndoorBackground2", "FrontIndoorObjects2", "FrontIndoorBackground3", "FrontIndoorObjects3",
			"ExteriorBlack", "IndoorBlack0", "IndoorBlack1", "OverlayScreen"
		};

		// An unknown name gives 0, the Default layer, as in Unity.
		public static int NameToID(string name)
		{
			int i = System.Array.IndexOf(names, name);
			return i < 0 ? 0 : i;
		}

		internal static string IDToName(int id)
		{
			return id >= 0 && id < names.Length ? names[id] : null;
		}
	}
}
