// Stands in for UnityEngine.Animator, AnimatorStateInfo, AnimatorUpdateMode and StateMachineBehaviour.
// Controllers, states and transitions are engine assets and are not rebuilt: the Animator keeps its
// parameters, layer weights and the state last played on each layer; the start or a test plays the
// controller's part (Play, and the StateMachineBehaviour callbacks) as Unity's Animator would.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode
	{
		Normal,
		AnimatePhysics,
		UnscaledTime
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal float stateTime;

		public bool IsName(string name)
		{
			return stateName != null && (name == stateName || name == "Base Layer." + stateName);
		}

		// The placeholder clips have no length.
		public float length { get { return 0f; } }
		public float normalizedTime { get { return stateTime; } }
		public int shortNameHash { get { return Animator.Hash(stateName ?? ""); } }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class Animator : Behaviour
	{
		class LayerState
		{
			public string state;
			public float startNormalized;
			public double startClock;
			public float extraTime;
			public float weight;
		}

		static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		// Layer names in index order; "Base Layer" is 0, the others are numbered as the callers first name them.
		readonly List<string> layerNames = new List<string> { "Base Layer" };
		readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();

		RuntimeAnimatorController controller;

		public AnimatorUpdateMode updateMode { get; set; }
		public bool keepAnimatorStateOnDisable { get; set; }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				// A new controller starts over from its default state, as in Unity.
				controller = value;
				RestartLayers();
			}
		}

		public int layerCount { get { return layerNames.Count; } }

		// Stand-in only: a stable hash of a state name (what Unity's StringToHash gives is not needed here).
		internal static int Hash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name)
					h = (h ^ c) * 16777619;
				int hash = (int)h;
				hashNames[hash] = name;
				return hash;
			}
		}

		double Clock()
		{
			return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
		}

		LayerState Layer(int index)
		{
			if (index < 0)
				index = 0;
			LayerState l;
			if (!layers.TryGetValue(index, out l))
			{
				l = new LayerState { weight = index == 0 ? 1f : 0f, startClock = Clock() };
				layers[index] = l;
			}
			return l;
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		// A trigger stays set until it is reset (a transition that consumes it is played by the start or a test).
		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }

		public int GetLayerIndex(string layerName)
		{
			int i = layerNames.IndexOf(layerName);
			if (i < 0)
			{
				layerNames.Add(layerName);
				i = layerNames.Count - 1;
			}
			return i;
		}

		public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }
		public float GetLayerWeight(int layerIndex) { return Layer(layerIndex).weight; }

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		// Without a normalized time the state starts over unless it is already the current one.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			LayerState l = Layer(layer);
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (l.state == stateName)
					return;
				normalizedTime = 0f;
			}
			l.state = stateName;
			l.startNormalized = normalizedTime;
			l.startClock = Clock();
			l.extraTime = 0f;
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			string name;
			hashNames.TryGetValue(stateNameHash, out name);
			Play(name ?? "", layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			LayerState l = Layer(layerIndex);
			float elapsed = (float)(Clock() - l.startClock) + l.extraTime;
			// The placeholder clips have length 0: a state has played through as soon as time has passed.
			float t = elapsed > 0f ? float.PositiveInfinity : l.startNormalized;
			return new AnimatorStateInfo { stateName = l.state, stateTime = t };
		}

		// No transitions are rebuilt, so none is ever in progress.
		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		// Back to the default state and parameter values.
		public void Rebind()
		{
			bools.Clear();
			ints.Clear();
			floats.Clear();
			RestartLayers();
		}

		void RestartLayers()
		{
			foreach (LayerState l in layers.Values)
			{
				l.state = null;
				l.startNormalized = 0f;
				l.extraTime = 0f;
				l.startClock = Clock();
			}
		}

		public void Update(float deltaTime)
		{
			foreach (LayerState l in layers.Values)
				l.extraTime += deltaTime;
		}
	}
}
