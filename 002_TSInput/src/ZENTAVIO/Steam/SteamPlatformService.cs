using System.Collections;

namespace ZENTAVIO.Steam
{
    /// <summary>
    /// The Steam back end: the base providers with Steam's achievements, leaderboards and lobby in
    /// place, the lobby callback handler on the PSI object, and each player's data kept in files.
    /// </summary>
    public class SteamPlatformService : BasePlatformService
    {
        private FilePlatformServiceDataProvider fileProvider = new FilePlatformServiceDataProvider();

        public override BasePlatformServiceDataProvider GetPlatformServiceDataProvider()
        {
            return fileProvider;
        }

        public override IEnumerator InitializeAsync()
        {
            yield return base.InitializeAsync();

            achievementsProvider = new SteamAchievementsProvider();
            leaderboardsProvider = new SteamLeaderboardsProvider();
            lobbyProvider = new SteamLobbyProvider();

            PSI.InternalInstance.gameObject.AddComponent<SteamCallbackHandler>();
        }
    }
}
