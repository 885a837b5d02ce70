// Stands in for the GOG Galaxy SDK (Galaxy.Api), a store and sign-in service that is not rebuilt: sign-in, the
// stats/achievements request and each store succeed through the registered listeners on the next
// ProcessData; the stats and achievements that the game sets are kept.
using System;
using System.Collections.Generic;

namespace Galaxy.Api
{
	public static class GalaxyInstance
	{
		static readonly List<Action> pending = new List<Action>();
		static readonly List<string> unlockedSinceStore = new List<string>();
		static readonly Session session = new Session();
		internal static readonly List<object> listeners = new List<object>();

		// Stand-in only: the stats and achievements that the game has set.
		public static readonly Dictionary<string, int> StatValues = new Dictionary<string, int>();
		public static readonly HashSet<string> Achievements = new HashSet<string>();

		public class Error : Exception
		{
			public Error(string message)
				: base(message)
			{
			}
		}

		// Each Init begins a new session of the stand-in: no listeners, nothing pending, no stats kept.
		public static void Init(InitParams initParams)
		{
			listeners.Clear();
			pending.Clear();
			unlockedSinceStore.Clear();
			StatValues.Clear();
			Achievements.Clear();
		}

		public static IUser User()
		{
			return session;
		}

		public static IStats Stats()
		{
			return session;
		}

		public static void ShutdownEx(ShutdownParams shutdownParams)
		{
			pending.Clear();
		}

		public static void Shutdown()
		{
			pending.Clear();
		}

		// Delivers what was asked since the last call; what the listeners ask now waits for the next one.
		public static void ProcessData()
		{
			Action[] due = pending.ToArray();
			pending.Clear();
			foreach (Action action in due)
				action();
		}

		static List<T> Listeners<T>()
		{
			List<T> found = new List<T>();
			foreach (object listener in listeners)
				if (listener is T t)
					found.Add(t);
			return found;
		}

		sealed class Session : IUser, IStats
		{
			readonly GalaxyID id = new GalaxyID(1);

			public void SignInGalaxy()
			{
				pending.Add(() =>
				{
					foreach (GlobalGogServicesConnectionStateListener l in Listeners<GlobalGogServicesConnectionStateListener>())
						l.OnConnectionStateChange(GogServicesConnectionState.GOG_SERVICES_CONNECTION_STATE_CONNECTED);
					foreach (GlobalAuthListener l in Listeners<GlobalAuthListener>())
						l.OnAuthSuccess();
				});
			}

			public GalaxyID GetGalaxyID()
			{
				return id;
			}

			public void RequestUserStatsAndAchievements()
			{
				pending.Add(() =>
				{
					foreach (GlobalUserStatsAndAchievementsRetrieveListener l in Listeners<GlobalUserStatsAndAchievementsRetrieveListener>())
						l.OnUserStatsAndAchievementsRetrieveSuccess(id);
				});
			}

			public void SetStatInt(string name, int value)
			{
				StatValues[name] = value;
			}

			public void SetAchievement(string name)
			{
				if (Achievements.Add(name))
					unlockedSinceStore.Add(name);
			}

			public void StoreStatsAndAchievements()
			{
				string[] unlocked = unlockedSinceStore.ToArray();
				unlockedSinceStore.Clear();
				pending.Add(() =>
				{
					foreach (GlobalStatsAndAchievementsStoreListener l in Listeners<GlobalStatsAndAchievementsStoreListener>())
						l.OnUserStatsAndAchievementsStoreSuccess();
					foreach (string name in unlocked)
						foreach (GlobalAchievementChangeListener l in Listeners<GlobalAchievementChangeListener>())
							l.OnAchievementUnlocked(name);
				});
			}

			public void ResetStatsAndAchievements()
			{
				StatValues.Clear();
				Achievements.Clear();
				unlockedSinceStore.Clear();
			}
		}
	}

	public interface IUser
	{
		void SignInGalaxy();
		GalaxyID GetGalaxyID();
	}

	public interface IStats
	{
		void RequestUserStatsAndAchievements();
		void SetStatInt(string name, int value);
		void SetAchievement(string name);
		void StoreStatsAndAchievements();
		void ResetStatsAndAchievements();
	}

	public class InitParams
	{
		public InitParams(string clientID, string clientSecret)
		{
		}
	}

	public class ShutdownParams
	{
		public ShutdownParams(bool preserveStaticObjects)
		{
		}
	}

	public class GalaxyID
	{
		readonly ulong value;

		public GalaxyID(ulong value)
		{
			this.value = value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	public enum GogServicesConnectionState
	{
		GOG_SERVICES_CONNECTION_STATE_CONNECTED
	}
}
