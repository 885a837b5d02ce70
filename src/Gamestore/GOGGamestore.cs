/*
 * Connects the game to the GOG Galaxy SDK to record stats and unlock achievements. Init starts the
 * SDK, creates the callback listeners and begins an asynchronous sign-in. Update must then run
 * every frame, because ProcessData is what delivers the SDK's callbacks to those listeners. When
 * authentication succeeds, the nested AuthenticationListener records the user ID and requests the
 * user's stats and achievements. SetStat and PopAchievement write a value and store it to the
 * backend at once. Until Init succeeds, and again after Shutdown, the initialized flag makes
 * Update, Shutdown, SetStat and PopAchievement return without touching the SDK.
 */
using UnityEngine;
using Galaxy.Api;

namespace Gamestore
{
    public class GOGGamestore : Gamestore
    {
        public const string clientID = "YOUR_GOG_CLIENT_ID";
        public const string clientSecret = "YOUR_GOG_CLIENT_SECRET";

        /// <summary>
        /// Static because the nested AuthenticationListener has no reference to a store instance
        /// and writes it on sign-in. It is shared across instances, and Shutdown does not clear it.
        /// </summary>
        private static GalaxyID userID = null;
        /// <summary>
        /// Set only at the end of a successful Init and cleared at the end of Shutdown.
        /// </summary>
        private bool initialized = false;

        private UserStatsAndAchievementsRetrieveListener achievementRetrieveListener;
        private AchievementChangeListener achievementChangeListener;
        private StatsAndAchievementsStoreListener achievementStoreListener;
        public AuthenticationListener authListener;
        public GogServicesConnectionStateListener gogServicesConnectionStateListener;

        public void Init()
        {
            try
            {
                // On failure this throws GalaxyInstance.Error. The catch below then returns before
                // initialized is set, which leaves the store inert.
                GalaxyInstance.Init(new InitParams(GOGGamestore.clientID, GOGGamestore.clientSecret));

                this.achievementRetrieveListener = new UserStatsAndAchievementsRetrieveListener();
                this.achievementChangeListener = new AchievementChangeListener();
                this.achievementStoreListener = new StatsAndAchievementsStoreListener();
                this.authListener = new AuthenticationListener();
                this.gogServicesConnectionStateListener = new GogServicesConnectionStateListener();

                // Sign-in completes asynchronously. Its result reaches AuthenticationListener only
                // after Update has called ProcessData.
                GalaxyInstance.User().SignInGalaxy();
            }
            catch (GalaxyInstance.Error error)
            {
                Debug.LogError("Failed to initialize GOG Galaxy: Error = " + error);
                return;
            }

            Debug.Log($"GOG Galaxy SDK was initialized");
            this.initialized = true;
        }

        /// <summary>
        /// Static so that AuthenticationListener.OnAuthSuccess can call it. The request is
        /// asynchronous, and its outcome arrives in UserStatsAndAchievementsRetrieveListener. An
        /// immediate error is only logged.
        /// </summary>
        private static void InitStatsAndAchievements()
        {
            try
            {
                GalaxyInstance.Stats().RequestUserStatsAndAchievements();
            }
            catch (GalaxyInstance.Error error)
            {
                Debug.LogWarning("GOG: Achievements definitions could not be retrieved for reason: " + error);
            }
        }

        public void Shutdown()
        {
            if (this.initialized == false)
            {
                return;
            }

            // Inside the editor the SDK is shut down through ShutdownEx with its flag set, while a
            // built player uses plain Shutdown.
            if (Application.isEditor)
            {
                GalaxyInstance.ShutdownEx(new ShutdownParams(true));
            }
            else
            {
                GalaxyInstance.Shutdown();
            }

            // The listeners are disposed after the SDK has shut down. They are then nulled and the
            // flag is cleared, so a later Init creates a fresh set.
            this.achievementRetrieveListener.Dispose();
            this.achievementChangeListener.Dispose();
            this.achievementStoreListener.Dispose();
            this.authListener.Dispose();
            this.gogServicesConnectionStateListener.Dispose();

            this.achievementRetrieveListener = null;
            this.achievementChangeListener = null;
            this.achievementStoreListener = null;
            this.authListener = null;
            this.gogServicesConnectionStateListener = null;
            this.initialized = false;
        }

        public void Update()
        {
            if (this.initialized == false)
            {
                return;
            }

            GalaxyInstance.ProcessData();
        }
        public void SetStat(string statName, int statValue)
        {
            if (this.initialized == false)
            {
                return;
            }

            // Every call stores to the backend at once, so setting several stats in a row sends
            // one store request per stat. Errors thrown here are logged and swallowed.
            // Asynchronous store failures go to StatsAndAchievementsStoreListener.
            try
            {
                // Setting unrestricted int value
                GalaxyInstance.Stats().SetStatInt(statName, statValue);
                // Sharing data with the backend
                GalaxyInstance.Stats().StoreStatsAndAchievements();
            }
            catch (GalaxyInstance.Error error)
            {
                Debug.LogWarning("GOG: Could not set value of statistic " + statName + " for reason: " + error);
            }
        }
        public void PopAchievement(string achievementName)
        {
            if (this.initialized == false)
            {
                return;
            }

            // Errors thrown by either call are logged as warnings and not rethrown. A reported
            // unlock is logged later by AchievementChangeListener.
            try
            {
                // Unlocking achievement
                GalaxyInstance.Stats().SetAchievement(achievementName);
                // Sharing data with the backend
                GalaxyInstance.Stats().StoreStatsAndAchievements();
            }
            catch (GalaxyInstance.Error error)
            {
                Debug.LogWarning("GOG: Achievement " + achievementName + " could not be unlocked for reason: " + error);
            }
        }
        
        public void Reset(){
            // This method does not check initialized, so it calls the SDK directly, and any
            // GalaxyInstance.Error reaches the caller.
            GalaxyInstance.Stats().ResetStatsAndAchievements();
        }

        public class AuthenticationListener : GlobalAuthListener
        {
            public override void OnAuthSuccess()
            {
                // Stats are requested only here, after sign-in has succeeded. Before this point,
                // userID is still null.
                GOGGamestore.userID = GalaxyInstance.User().GetGalaxyID();
                Debug.Log("GOG: Successfully signed in as user: " + GOGGamestore.userID);
                GOGGamestore.InitStatsAndAchievements();
            }

            public override void OnAuthFailure(FailureReason failureReason)
            {
                Debug.LogWarning("GOG: Failed to sign in for reason " + failureReason);
            }

            public override void OnAuthLost()
            {
                Debug.LogWarning("GOG: Authorization lost");
            }
        }

        private class UserStatsAndAchievementsRetrieveListener : GlobalUserStatsAndAchievementsRetrieveListener
        {
            /// <summary>
            /// True after the latest retrieval succeeded and false after a failure; each callback
            /// overwrites it.
            /// </summary>
            public bool retrieved = false;

            public override void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID)
            {
                this.retrieved = true;
                 Debug.Log("GOG: User " + userID + " stats and achievements retrieved");
            }

            public override void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason)
            {
                this.retrieved = false;
                Debug.LogWarning("GOG: User " + userID + " stats and achievements could not be retrieved, for reason " + failureReason);
            }
        }

        private class StatsAndAchievementsStoreListener : GlobalStatsAndAchievementsStoreListener
        {
            public override void OnUserStatsAndAchievementsStoreFailure(FailureReason failureReason)
            {
                Debug.LogWarning("GOG: OnUserStatsAndAchievementsStoreFailure: " + failureReason);
            }

            public override void OnUserStatsAndAchievementsStoreSuccess()
            {
            }
        }

        private class AchievementChangeListener : GlobalAchievementChangeListener
        {
            public override void OnAchievementUnlocked(string name)
            {
                Debug.Log("GOG: Achievement \"" + name + "\" unlocked");
            }
        }

        public class GogServicesConnectionStateListener : GlobalGogServicesConnectionStateListener
        {
            public override void OnConnectionStateChange(GogServicesConnectionState connected)
            {
                Debug.Log("GOG: Connection state to GOG services changed to " + connected);
            }
        }
    }
}
