// Stands in for the GOG Galaxy SDK's global listeners: each registers itself with the SDK when made and is
// removed on Dispose; the SDK calls their callbacks from ProcessData.
using System;

namespace Galaxy.Api
{
	public abstract class GlobalAuthListener : IDisposable
	{
		protected GlobalAuthListener()
		{
			GalaxyInstance.listeners.Add(this);
		}

		public void Dispose()
		{
			GalaxyInstance.listeners.Remove(this);
		}

		/// <summary>
		/// Empty here, unlike the Galaxy SDK, whose failure reason enums name the reasons.
		/// </summary>
		public enum FailureReason
		{
		}

		public abstract void OnAuthSuccess();
		public abstract void OnAuthFailure(FailureReason failureReason);
		public abstract void OnAuthLost();
	}

	public abstract class GlobalUserStatsAndAchievementsRetrieveListener : IDisposable
	{
		protected GlobalUserStatsAndAchievementsRetrieveListener()
		{
			GalaxyInstance.listeners.Add(this);
		}

		public void Dispose()
		{
			GalaxyInstance.listeners.Remove(this);
		}

		public enum FailureReason
		{
		}

		public abstract void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID);
		public abstract void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason);
	}

	public abstract class GlobalStatsAndAchievementsStoreListener : IDisposable
	{
		protected GlobalStatsAndAchievementsStoreListener()
		{
			GalaxyInstance.listeners.Add(this);
		}

		public void Dispose()
		{
			GalaxyInstance.listeners.Remove(this);
		}

		public enum FailureReason
		{
		}

		public abstract void OnUserStatsAndAchievementsStoreSuccess();
		public abstract void OnUserStatsAndAchievementsStoreFailure(FailureReason failureReason);
	}

	public abstract class GlobalAchievementChangeListener : IDisposable
	{
		protected GlobalAchievementChangeListener()
		{
			GalaxyInstance.listeners.Add(this);
		}

		public void Dispose()
		{
			GalaxyInstance.listeners.Remove(this);
		}

		public abstract void OnAchievementUnlocked(string name);
	}

	public abstract class GlobalGogServicesConnectionStateListener : IDisposable
	{
		protected GlobalGogServicesConnectionStateListener()
		{
			GalaxyInstance.listeners.Add(this);
		}

		public void Dispose()
		{
			GalaxyInstance.listeners.Remove(this);
		}

		public abstract void OnConnectionStateChange(GogServicesConnectionState connected);
	}
}
