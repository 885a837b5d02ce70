// Stands in for Rewired's ReInput (the input manager): the players and the controller connect/disconnect events.
// Its state lives as long as a hidden manager object; once the engine has destroyed that object (a reset),
// the next use starts with fresh players and no handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		static Manager manager;
		static readonly Dictionary<int, Player> playersById = new Dictionary<int, Player>();
		static Action<ControllerStatusChangedEventArgs> connected;
		static Action<ControllerStatusChangedEventArgs> disconnected;

		public static PlayerHelper players
		{
			get { Ensure(); return PlayerHelper.instance; }
		}

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent
		{
			add { Ensure(); connected += value; }
			remove { connected -= value; }
		}

		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent
		{
			add { Ensure(); disconnected += value; }
			remove { disconnected -= value; }
		}

		static void Ensure()
		{
			if (manager != null)
				return;
			playersById.Clear();
			connected = null;
			disconnected = null;
			GameObject go = new GameObject("Rewired Input Manager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			manager = go.AddComponent<Manager>();
		}

		public sealed class PlayerHelper
		{
			internal static readonly PlayerHelper instance = new PlayerHelper();

			public Player GetPlayer(int playerId)
			{
				if (!playersById.TryGetValue(playerId, out Player player))
				{
					player = new Player();
					playersById[playerId] = player;
				}
				return player;
			}
		}

		// Sends the input events of each frame to the delegates that the players hold.
		sealed class Manager : MonoBehaviour
		{
			void Update()
			{
				foreach (Player player in new List<Player>(playersById.Values))
					player.SendInputEvents();
			}
		}
	}

	public enum UpdateLoopType
	{
		Update
	}

	public sealed class ControllerStatusChangedEventArgs : EventArgs
	{
		public ControllerStatusChangedEventArgs(Controller controller)
		{
			this.controller = controller;
		}

		public Controller controller { get; }
	}
}
