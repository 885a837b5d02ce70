// Stands in for UnityEngine.Rendering.SortingGroup and CompareFunction: sorting values kept, nothing drawn.
namespace UnityEngine.Rendering
{
	public enum CompareFunction
	{
		Disabled,
		Never,
		Less,
		Equal,
		LessEqual,
		Greater,
		NotEqual,
		GreaterEqual,
		Always
	}

	public class SortingGroup : Behaviour
	{
		int layerID;

		public int sortingOrder { get; set; }

		public string sortingLayerName
		{
			get { return SortingLayer.IDToName(layerID); }
			set { layerID = SortingLayer.NameToID(value); }
		}
	}
}
