/*
 * Hosts one persistent Unity object that creates a platform service and a game data provider,
 * starts them up through coroutines and drives the service every frame. CreateServiceAsync makes
 * the hosting GameObject on first use, and CreateServiceAsyncInternal then stores the caller's
 * callback and starts the creation routine. That routine builds both objects, feeds the data
 * provider's settings to the service, waits for InitializeAsync and then for
 * LoadAllProvidersAsync. Only when loading completes does the static isInitialized flag turn true,
 * so Instance stays null until then. The provider accessors return null while no service exists.
 */
using System;
using System.Collections;

using UnityEngine;

namespace ZENTAVIO {
    public class PSI : MonoBehaviour {
        /// <summary>
        /// Unlike Instance, this skips the isInitialized check, so it returns the object while
        /// creation is still running.
        /// </summary>
        public static PSI InternalInstance {
            get {
                if (isApplicationQuitting) {
                    return null;
                }

                return instance;
            }
        }

        public static PSI Instance {
            get {
                if (isApplicationQuitting) {
                    return null;
                }

                if (isInitialized == false) {
                    return null;
                }

                return instance;
            }
        }

        /// <summary>
        /// The first PSI to wake becomes the shared instance and survives scene loads; any later
        /// copy destroys its whole GameObject at once, so only one host exists.
        /// </summary>
        public void Awake() {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else if (instance != this) {
                DestroyImmediate(gameObject);
            }
        }

        public void OnDisable() {
            // The callback field is set when a creation starts and cleared by the success handler,
            // so a non-null value here means the object is being disabled mid-creation.
            if (onPSIServiceCreatedAsync != null) {
                PSIDebug.LogError("PSI is being disabled while Creating PlatformService, this should never occur!");
            }
        }

        public void OnDestroy() {
            // The static is cleared only if this object owns it, so destroying a duplicate leaves
            // the real singleton in place.
            if (instance == this) {
                instance = null;
            }
        }

        // Called when game is quit
        public void OnApplicationQuit() {
            // Nothing in this class resets the flag, so both instance getters, CreateServiceAsync
            // and Update stop working from here on.
            isApplicationQuitting = true;
        }

        public BasePlatformService PlatformService {
            get {
                return platformService;
            }
        }

        public IGameDataProvider GameDataProvider {
            get {
                return gameDataProvider;
            }
        }

        public BaseAchievementsProvider Achievements {
            get {
                // Each provider accessor returns null until the routine has constructed the
                // service. After that it returns the service's field, even if loading has not
                // finished.
                if (platformService == null) {
                    return null;
                }

                return platformService.achievementsProvider;
            }
        }

        public BaseLeaderboardsProvider Leaderboards {
            get {
                if (platformService == null) {
                    return null;
                }

                return platformService.leaderboardsProvider;
            }
        }

        public BasePlayerProfileProvider PlayerProfile {
            get {
                if (platformService == null) {
                    return null;
                }

                return platformService.playerProfileProvider;
            }
        }

        public BaseUserStatsProvider UserStats {
            get {
                if (platformService == null) {
                    return null;
                }

                return platformService.userStatsProvider;
            }
        }

        public BaseLobbyProvider Lobby {
            get {
                if (platformService == null) {
                    return null;
                }

                return platformService.lobbyProvider;
            }
        }

        private void Update() {
            if (isApplicationQuitting) {
                return;
            }

            if (instance == null) {
                return;
            }

            // This does not check isInitialized, so the service gets Update calls while its
            // initialization and loading are still under way.
            if (platformService != null) {
                platformService.Update();
            }
        }

        /// <summary>
        ///  Creates a service async
        /// </summary>
        /// <param name="callback"></param>
        public static Coroutine CreateServiceAsync<PlatformServiceType, AchievementProvider>(DebugLogLevels debugLevel, System.Action<BasePlatformService> callback)
            where PlatformServiceType : BasePlatformService, new()
            where AchievementProvider : IGameDataProvider, new() {
            if (isApplicationQuitting) {
                return null;
            }

            // The debug level is applied only when the object is first made; later calls ignore
            // debugLevel unless SetDebugLevel is used.
            if (instance == null) {
                GameObject newPSIGameObject = new GameObject("ZENTAVIO (Singleton)");
                instance = newPSIGameObject.AddComponent<PSI>();
                PSIDebug.DebugLevel = debugLevel;
            }

            return instance.CreateServiceAsyncInternal<PlatformServiceType, AchievementProvider>(callback);
        }

        /// <summary>
        ///  Creates a service async
        /// </summary>
        /// <param name="callback"></param>
        internal Coroutine CreateServiceAsyncInternal<PlatformServiceType, AchievementProvider>(System.Action<BasePlatformService> callback)
        where PlatformServiceType : BasePlatformService, new()
        where AchievementProvider : IGameDataProvider, new() {
            // Only one callback is held in this field; each routine captures its own callback as
            // it starts.
            onPSIServiceCreatedAsync = callback;
            return StartCoroutinePSI(CreateServiceAsyncRoutine<PlatformServiceType, AchievementProvider>());
        }

        internal IEnumerator CreateServiceAsyncRoutine<PlatformServiceType, AchievementProvider>()
            where PlatformServiceType : BasePlatformService, new()
            where AchievementProvider : IGameDataProvider, new() {
            // The callback is copied now because a second creation call overwrites the field and
            // would otherwise redirect this routine's completion.
            Action<BasePlatformService> onCreated = onPSIServiceCreatedAsync;
            PSIDebug.Log("ZENTAVIO: Creating platform service: " + typeof(PlatformServiceType) + ", and achievement provider: " + typeof(AchievementProvider), true);

            // The data provider is built first because its settings are applied to the service
            // before initialization.
            gameDataProvider = new AchievementProvider();
            platformService = new PlatformServiceType();

            PSIDebug.Log("ZENTAVIO: Applying Settings", false);
            platformService.ApplyPSISettings(gameDataProvider.GetPSISettings());

            PSIDebug.Log("ZENTAVIO: Initializing async", false);
            yield return platformService.InitializeAsync();

            PSIDebug.Log("ZENTAVIO: Loading data async", false);
            // The routine waits for the provider load to finish, and only its completion handler
            // marks the system initialized and invokes the captured callback.
            yield return StartCoroutinePSI(platformService.LoadAllProvidersAsync(() => {
                PSIDebug.Log("ZENTAVIO: Success", true);
                isInitialized = true;

                if (onCreated != null) {
                    onCreated.Invoke(platformService);
                }
                // The field is cleared only if no newer call has replaced it. For example, if call
                // A starts and then call B starts, the field holds B's callback when A finishes,
                // so it stays set for B.
                if (onPSIServiceCreatedAsync == onCreated) {
                    onPSIServiceCreatedAsync = null;
                }
            }, false));
        }

        public void SetDebugLevel(DebugLogLevels level) {
            PSIDebug.DebugLevel = level;
        }

        public static Coroutine StartCoroutinePSI(IEnumerator routine) {
            // With no instance, the routine is not started: an error is logged and null is
            // returned, which callers yield on as a plain one-frame wait.
            if (instance != null) {
                return instance.StartCoroutine(routine);
            } else {
                PSIDebug.LogError("Failed to StartCoroutine, PSI does not yet exist!");
            }

            return null;
        }

        /// <summary>
        /// Actively check player identifier registration
        /// </summary>
        public bool CheckPlayerIdentifierRegistration(string playerIdentifier) {
            // Returns false for a null or empty identifier or when no profile provider exists;
            // otherwise the provider decides.
            if (string.IsNullOrEmpty(playerIdentifier)) {
                return false;
            }

            if (PlayerProfile == null) {
                return false;
            }

            return PlayerProfile.CheckPlayerIdentifierRegistration(playerIdentifier);
        }

        /// <summary>
        /// This static flag is shared, and nothing in this class sets it back to false, even when
        /// the instance is destroyed.
        /// </summary>
        private static bool isInitialized = false;
        private static bool isApplicationQuitting = false;

        private static PSI instance = null;
        private Action<BasePlatformService> onPSIServiceCreatedAsync = null;

        private BasePlatformService platformService = null;
        private IGameDataProvider gameDataProvider = null;
    }
}
