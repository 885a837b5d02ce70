// The start: plays an Animator controller's part, which the engine stand-in doesn't simulate: the controller's states
// with their StateMachineBehaviours, and the moves between them on the Animator's parameters. The Animator enters the
// default state (the first) on its first update, after the scripts' Start; then each frame the driver follows a state
// the code played, or takes the first move from the current state whose conditions all hold, calling the states'
// behaviours as Unity's Animator would; the current state's behaviours then get OnStateUpdate. The behaviours are
// made in Start, once the scene's objects are awake. Used by the title screen, the field menus, combat and the field
// enemies' AI.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorStates : MonoBehaviour
{
	readonly List<string> names = new List<string>();
	readonly Dictionary<string, Func<StateMachineBehaviour>[]> makers = new Dictionary<string, Func<StateMachineBehaviour>[]>();
	readonly Dictionary<string, StateMachineBehaviour[]> behaviours = new Dictionary<string, StateMachineBehaviour[]>();
	readonly List<string[]> moves = new List<string[]>();
	Animator anim;

	public string Current { get; private set; }

	// The first state is the default one.
	public AnimatorStates State(string name, params Func<StateMachineBehaviour>[] make)
	{
		names.Add(name);
		makers[name] = make;
		return this;
	}

	// Conditions, space-separated, all of which must hold: a trigger (consumed), "?Bool" (the bool is true), "!Bool" (it
	// is false); or null (at once). A null to only consumes the triggers and stays.
	public AnimatorStates Move(string from, string condition, string to)
	{
		moves.Add(new[] { from, condition, to });
		return this;
	}

	void Start()
	{
		anim = GetComponent<Animator>();
		foreach (string n in names)
			behaviours[n] = Array.ConvertAll(makers[n], m => m());
	}

	bool Holds(string condition)
	{
		if (condition == null)
			return true;
		foreach (string c in condition.Split(' '))
			if (c[0] == '!' ? anim.GetBool(c.Substring(1)) : !anim.GetBool(c.TrimStart('?')))
				return false;
		return true;
	}

	// A disabled Animator runs no states.
	void LateUpdate()
	{
		if (!anim.enabled)
			return;
		if (Current == null)
		{
			anim.Play(names[0]);
			Go(names[0]);
			return;
		}
		AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
		string played = names.Find(n => info.IsName(n));
		if (played != null && played != Current)
			Go(played);
		foreach (string[] m in moves)
		{
			if (m[0] == Current && Holds(m[1]))
			{
				if (m[1] != null)
					foreach (string c in m[1].Split(' '))
						if (c[0] != '?' && c[0] != '!')
							anim.ResetTrigger(c);
				if (m[2] == null)
					break;
				anim.Play(m[2]);
				Go(m[2]);
				break;
			}
		}
		foreach (StateMachineBehaviour b in behaviours[Current])
			b.OnStateUpdate(anim, anim.GetCurrentAnimatorStateInfo(0), 0);
	}

	// As a transition without duration does: the last state is exited and the next one entered in the same update, with
	// the Animator already in the next state (as the behaviours' checks in OnStateExit expect).
	void Go(string next)
	{
		string last = Current;
		Current = next;
		if (last != null)
			foreach (StateMachineBehaviour b in behaviours[last])
				b.OnStateExit(anim, anim.GetCurrentAnimatorStateInfo(0), 0);
		foreach (StateMachineBehaviour b in behaviours[next])
			b.OnStateEnter(anim, anim.GetCurrentAnimatorStateInfo(0), 0);
	}
}
