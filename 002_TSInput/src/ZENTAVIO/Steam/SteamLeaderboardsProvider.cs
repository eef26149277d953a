/*
 * Connects the PSI leaderboard provider to Steam leaderboards. Loading runs the base load, then
 * for each known leaderboard downloads the page around the main player from Steam and reconciles
 * that player's Steam entry with the local one. It keeps the higher score locally or submits it to
 * Steam, and it waits until a counter of pending downloads drops back to zero. Queries map PSI
 * filter types to Steam request kinds and fall back to the base provider, while submissions go to
 * the base and, when Steam is up, to Steam with keep-best uploads. Each Steam leaderboard is
 * wrapped in a lazily created SteamLeaderboard, which finds its handle asynchronously and queues
 * uploads and downloads until the handle arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZENTAVIO.Steam
{
    public class SteamLeaderboardsProvider : BaseLeaderboardsProvider
    {
        public SteamLeaderboardsProvider() : base()
        {
        }

        /// <summary>
        /// Number of merge downloads that the load routine has started and that have not been
        /// answered yet. The load increments it once per leaderboard, each OnMergeScore call
        /// decrements it once, and the load waits for zero.
        /// </summary>
        private int leaderboardDownloadCounter = 0;
        /// <summary>
        /// SteamLeaderboard wrappers keyed by leaderboard name. SubmitScore, GetScore,
        /// GetGlobalRank or the private TryGetScores create one on first use, and each creation
        /// starts a Steam find-or-create request.
        /// </summary>
        private Dictionary<string, SteamLeaderboard> leaderboards = new Dictionary<string, SteamLeaderboard>();


        protected override global::System.Collections.IEnumerator LoadDataAsyncRoutine(global::System.Action<bool> onFinishedLoading, bool forceReload)
        {
            if (PSI.InternalInstance == null || PSI.InternalInstance.PlatformService == null || PSI.InternalInstance.GameDataProvider == null)
            {
                onFinishedLoading(false);
                yield break;
            }
            // Without an initialized SteamManager the load fails before any base data is read.
            if (!global::SteamManager.Initialized)
            {
                if (onFinishedLoading != null)
                {
                    onFinishedLoading(false);
                }
                yield break;
            }
            bool didLoad = false;
            yield return base.LoadDataAsyncRoutine(
                (bool loaded) => {
                    didLoad = loaded;
                },
                forceReload
            );

            if (!didLoad)
            {
                if (onFinishedLoading != null)
                {
                    onFinishedLoading(false);
                }
                yield break;
            }
            // Merge in-game scores with steam scores, refresh the local scores
            string mainPlayerId = PSI.InternalInstance.PlayerProfile.GetMainPlayerIdentifier();
            // A request around the main player, so that the page holds the player's entry wherever
            // it ranks; only that entry from the result is used for the merge.
            BaseLeaderboardFilter filter = new BaseLeaderboardFilter(LeaderboardFilterType.GlobalAroundUser, 0u, 1u);
            // When the callback runs synchronously, as on the unregistered-player path,
            // OnMergeScore decrements before this increment; the counter briefly goes to -1 but
            // still ends at zero.
            foreach (var leaderboard in this.Leaderboards)
            {
                TryGetScores(mainPlayerId, leaderboard.leaderboardIdentifier, filter, OnMergeScore);
                this.leaderboardDownloadCounter++;
            }
            // Polling once per frame keeps the routine here until every started download has been
            // answered through OnMergeScore.
            while(this.leaderboardDownloadCounter > 0)
            {                
                yield return null;
            }
            if (onFinishedLoading != null)
            {
                onFinishedLoading(true);
            }
            yield break;
        }

        /// <summary>
        /// Every path through this handler decrements leaderboardDownloadCounter exactly once: on a
        /// failed result, when neither entry exists, or at the end.
        /// </summary>
        private void OnMergeScore(string leaderboardIdentifier, BaseLeaderboardFilter filter, LeaderboardScoreResult result, List<Leaderboard.Entry> scores)
        {
            if(result != LeaderboardScoreResult.Success)
            {
                leaderboardDownloadCounter--;
                return;
            }

            Leaderboard leaderboard = this.Leaderboards.Find((Leaderboard x) => { return x.leaderboardIdentifier == leaderboardIdentifier; });
            string localPlayerIdentifier = PSI.InternalInstance.PlayerProfile.GetMainPlayerIdentifier();
            // Steam entries carry the Steam ID as decimal text as their player identifier, so this
            // match finds the player only when the main player identifier is that same text.
            Leaderboard.Entry localEntrySteam = scores.Find((Leaderboard.Entry x) => { return x.playerIdentifier == localPlayerIdentifier; });
            Leaderboard.Entry localEntryPSI = leaderboard.entries.Find((Leaderboard.Entry x) => { return x.playerIdentifier == localPlayerIdentifier; });

            if(localEntrySteam == null && localEntryPSI == null)
            {
                // Player is not in steam leaderboards yet
                leaderboardDownloadCounter--;
                return;
            }

            // With a Steam entry but no local one, the Steam entry is adopted into the local list
            // as is.
            if(localEntrySteam != null && localEntryPSI == null)
            {
                leaderboard.entries.Add(localEntrySteam);
            }
            else if(localEntrySteam == null && localEntryPSI != null)
            {
                // Remote players score was retrieved, submit local score instead
                SubmitScore(localEntryPSI.playerIdentifier, localEntryPSI.leaderboardIdentifier, localEntryPSI.score);
            }
            else if(localEntrySteam != null && localEntryPSI != null)
            {
                // Score which has the most progress is valid
                if (localEntryPSI.score < localEntrySteam.score)
                {
                    // Example: a local score of 120 against a Steam score of 150 raises the local
                    // entry to 150; 200 against 150 submits 200; equal scores change nothing.
                    localEntryPSI.score = localEntrySteam.score;
                }
                else if (localEntryPSI.score > localEntrySteam.score)
                {
                    SubmitScore(localEntryPSI.playerIdentifier, localEntryPSI.leaderboardIdentifier, localEntryPSI.score);

                }
            }
            leaderboardDownloadCounter--;
        }

        /// <summary>
        /// Results arrive through the callback, later for Steam downloads and before returning for
        /// UserOnly, unregistered players and many base paths. The return value only says whether a
        /// request was made or answered.
        /// </summary>
        public override bool TryGetScores(string playerIdentifier, string leaderboardIdentifier, BaseLeaderboardFilter filter, BaseLeaderboardsProvider.ScoresResult callback)
        {
            // An unregistered player gets an Exception result and an empty list, and Steam is not
            // asked.
            if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
            {
                if (callback != null)
                {
                    callback(leaderboardIdentifier, filter, LeaderboardScoreResult.Exception, new List<Leaderboard.Entry>());
                }
                return false;
            }
            bool ret = false;
            if (global::SteamManager.Initialized)
            {
                // Global, GlobalAroundUser and Friends start a Steam download; the private
                // TryGetScores always returns true, so these paths never fall back to the base.
                switch (filter.leaderboardType)
                {
                    case LeaderboardFilterType.Global:
                        ret = TryGetScores(leaderboardIdentifier, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, callback);
                        break;
                    case LeaderboardFilterType.GlobalAroundUser:
                        ret = TryGetScores(leaderboardIdentifier, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, callback);
                        break;
                    case LeaderboardFilterType.Friends:
                        ret = TryGetScores(leaderboardIdentifier, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, callback);
                        break;
                    case LeaderboardFilterType.UserOnly:
                        // UserOnly is answered at once from the cached entries. Score and rank are
                        // -1 while the player has no cached entry, and in that case GetScore
                        // starts a Friends download so that a later call can find the entry.
                        int mePlayerScore = this.GetScore(leaderboardIdentifier);
                        int localGlobalRank = this.GetGlobalRank(leaderboardIdentifier);
                        List<Leaderboard.Entry> values = new List<Leaderboard.Entry>();
                        values.Add(new Leaderboard.Entry(leaderboardIdentifier, PSI.Instance.PlayerProfile.GetPlayerIdentifier(0), mePlayerScore, localGlobalRank));
                        if(callback != null)
                        {
                            callback(leaderboardIdentifier, filter, LeaderboardScoreResult.Success, values);
                        }
                        return true;
                    default:
                        break;
                }
            }
            // ret is false here only when Steam is not initialized or the filter type reaches the
            // default case, and then the base provider answers.
            if (!ret)
            {
                return base.TryGetScores(playerIdentifier, leaderboardIdentifier, filter, callback);
            }
            return ret;
        }

        /// <summary>
        /// The base result is returned; the Steam upload happens in addition and uses keep-best by
        /// default, so Steam keeps the higher of its stored score and this one.
        /// </summary>
        public override bool SubmitScore(string playerIdentifier, string leaderboardIdentifier, int score)
        {
            if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
            {
                return false;
            }
            bool ret = base.SubmitScore(playerIdentifier, leaderboardIdentifier, score);
            if (!global::SteamManager.Initialized)
            {
                return ret;
            }
            // A new wrapper starts its find request, and the upload below waits in its queue until
            // the handle arrives.
            if (!leaderboards.ContainsKey(leaderboardIdentifier))
            {
                var leaderboard = new SteamLeaderboard(leaderboardIdentifier);
                leaderboards.Add(leaderboardIdentifier, leaderboard);
            }
            SteamLeaderboard steamLeaderboard = leaderboards[leaderboardIdentifier];
            steamLeaderboard.UploadScore(score);
            return ret;
        }

        /// <summary>
        /// Maps a PSI filter type to a Steam request kind; unknown types become Global.
        /// </summary>
        private static Steamworks.ELeaderboardDataRequest GetSteamRequestType(LeaderboardFilterType filterType)
        {
            switch (filterType)
            {
                case LeaderboardFilterType.UserOnly:
                    return Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestUsers;
                case LeaderboardFilterType.Global:
                    return Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
                case LeaderboardFilterType.GlobalAroundUser:
                    return Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
                case LeaderboardFilterType.Friends:
                    return Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
                default:
                    return Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
            }
        }

        /// <summary>
        /// Inverse of GetSteamRequestType, used to label downloaded results. Unknown Steam kinds
        /// map to Global.
        /// </summary>
        private static LeaderboardFilterType GetPSIFilterType(Steamworks.ELeaderboardDataRequest steamType)
        {
            switch (steamType)
            {
                case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestUsers:
                    return LeaderboardFilterType.UserOnly;
                case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                    return LeaderboardFilterType.Global;
                case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                    return LeaderboardFilterType.GlobalAroundUser;
                case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                    return LeaderboardFilterType.Friends;
                default:
                    return LeaderboardFilterType.Global;
            }
        }

        /// <summary>
        /// Returns the current user's cached score, or -1 when the cache has no entry for the user.
        /// In that case it starts a Friends download with no callback so that the cache can fill
        /// for a later call.
        /// </summary>
        private int GetScore(string leaderboardIdentifier)
        {
            if (!leaderboards.ContainsKey(leaderboardIdentifier))
            {
                var leaderboard = new SteamLeaderboard(leaderboardIdentifier);
                leaderboards.Add(leaderboardIdentifier, leaderboard);
            }
            SteamLeaderboard steamLeaderboard = leaderboards[leaderboardIdentifier];

            if (steamLeaderboard.CurrentUserEntry.m_nGlobalRank == -1)
            {
                steamLeaderboard.DownloadLeaderboardEntries(null, Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends);
                return -1;
            }
            else
            {
                    return steamLeaderboard.CurrentUserEntry.m_nScore;
            }
        }

        private int GetGlobalRank(string leaderboardIdentifier)
        {
            if (!leaderboards.ContainsKey(leaderboardIdentifier))
            {
                var leaderboard = new SteamLeaderboard(leaderboardIdentifier);
                leaderboards.Add(leaderboardIdentifier, leaderboard);
            }

            // -1 when the current user has no cached entry, the default set in CurrentUserEntry.
            return leaderboards[leaderboardIdentifier].CurrentUserEntry.m_nGlobalRank;
        }

        /// <summary>
        /// Always returns true, since the download either starts now or waits in the wrapper's
        /// queue for the handle; results reach onDownloadDelegate once Steam answers.
        /// </summary>
        private bool TryGetScores(string leaderboardIdentifier, Steamworks.ELeaderboardDataRequest requestType, BaseLeaderboardsProvider.ScoresResult onDownloadDelegate)
        {
            if (!leaderboards.ContainsKey(leaderboardIdentifier))
            {
                var leaderboard = new SteamLeaderboard(leaderboardIdentifier);
                leaderboards.Add(leaderboardIdentifier, leaderboard);
            }
            leaderboards[leaderboardIdentifier].DownloadLeaderboardEntries(onDownloadDelegate, requestType);
            return true;
        }

        public override int GetTotalLeaderboardEntries(string leaderboardIdentifier)
        {
            PSIDebug.LogWarning(">>> SteamLeaderboardsProvider::GetTotalLeaderboardEntries is not implemented");
            return 0;
        }

        /// <summary>
        /// Wraps one Steam leaderboard: its name, its handle once found, and the entries from the
        /// most recently completed download. Uploads and downloads requested before the handle is
        /// known are queued and replayed when the find result arrives.
        /// </summary>
        private class SteamLeaderboard
        {
            public SteamLeaderboard(string leaderboardIdentifier, Steamworks.ELeaderboardSortMethod sortMethod = Steamworks.ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, Steamworks.ELeaderboardDisplayType displayType = Steamworks.ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric)
            {
                this.LeaderboardIdentifier = leaderboardIdentifier;
                // A handle of 0 marks the leaderboard as not found yet; UploadScore and
                // DownloadLeaderboardEntries test for it.
                this.Leaderboard = new Steamworks.SteamLeaderboard_t(0);
                this.LeaderboardEntries = new List<Steamworks.LeaderboardEntry_t>();
                // The CallResult is kept in a field so it stays referenced while the find request
                // is pending. The leaderboard is found or created with descending numeric sorting
                // unless the caller says otherwise.
                LeaderboardFindResult = Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
                var handle = Steamworks.SteamUserStats.FindOrCreateLeaderboard(leaderboardIdentifier, sortMethod, displayType);
                LeaderboardFindResult.Set(handle);
            }
            public string LeaderboardIdentifier { get; private set; }
            public Steamworks.SteamLeaderboard_t Leaderboard { get; private set; }
            public List<Steamworks.LeaderboardEntry_t> LeaderboardEntries { get; private set; }
            /// <summary>
            /// Builds a default entry for the current Steam user with score 0 and rank -1, then
            /// replaces it with the first cached entry that has the same Steam ID. The cache holds
            /// whatever download finished last, of any request type.
            /// </summary>
            public Steamworks.LeaderboardEntry_t CurrentUserEntry
            {
                get
                {
                    Steamworks.LeaderboardEntry_t ret = new Steamworks.LeaderboardEntry_t();
                    ret.m_steamIDUser = Steamworks.SteamUser.GetSteamID();
                    ret.m_nScore = 0;
                    ret.m_nGlobalRank = -1;
                    ret.m_cDetails = 0;
                    ret.m_hUGC = new Steamworks.UGCHandle_t(0);
                    foreach (var item in this.LeaderboardEntries)
                    {
                        if(item.m_steamIDUser == ret.m_steamIDUser)
                        {
                            ret = item;
                            break;
                        }
                    }
                    return ret;
                }
            }

            private void OnLeaderboardFindResult(Steamworks.LeaderboardFindResult_t pCallback, bool bIOFailure)
            {
                // Only a found leaderboard updates the handle; otherwise the handle stays 0 and
                // all queued work stays queued.
                if(pCallback.m_bLeaderboardFound != 0)
                {
                    this.Leaderboard = pCallback.m_hSteamLeaderboard;
                    if(this.Leaderboard.m_SteamLeaderboard != 0)
                    {
                        // The queues are never cleared, so a second find result would upload these
                        // scores and start these downloads again.
                        this.scoreUploadQueue.ForEach((ScoreUploads x) => { this.UploadScore(x.score, x.uploadMethod); });
                        this.downloadQueue.ForEach((Action x) => { x(); });
                    }
                    // After any pending work replays, a GlobalAroundUser download with no callback
                    // fills the entry cache around the current user.
                    DownloadLeaderboardEntries(null);
                }
            }

            public void DownloadLeaderboardEntries(BaseLeaderboardsProvider.ScoresResult OnLeaderboardsDownloaded, Steamworks.ELeaderboardDataRequest dataRequest = Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
            {
                // Until the find result gives the handle, downloads wait in a queue, as uploads do.
                if (this.Leaderboard.m_SteamLeaderboard == 0)
                {
                    this.downloadQueue.Add(() => { this.DownloadLeaderboardEntries(OnLeaderboardsDownloaded, dataRequest); });
                    return;
                }
                // Each download gets its own downloader, so overlapping requests keep separate
                // CallResults and callbacks. The downloaders list keeps each one referenced until
                // it removes itself on completion.
                LeaderboardDataDownloader downloader = new LeaderboardDataDownloader(this, OnLeaderboardsDownloaded);
                this.downloaders.Add(downloader);
                downloader.DownloadLeaderboardEntries(OnLeaderboardsDownloaded, dataRequest);
            }

            public void UploadScore(int score, Steamworks.ELeaderboardUploadScoreMethod uploadMethod = Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest)
            {
                // Before the handle is known, the score and upload method are queued and replayed
                // by OnLeaderboardFindResult.
                if (this.Leaderboard.m_SteamLeaderboard == 0)
                {
                    ScoreUploads scoreEntry = new ScoreUploads();
                    scoreEntry.score = score;
                    scoreEntry.uploadMethod = uploadMethod;
                    this.scoreUploadQueue.Add(scoreEntry);
                }
                else
                {
                    Steamworks.SteamUserStats.UploadLeaderboardScore(this.Leaderboard, uploadMethod, score, null, 0);
                }
            }
            
            private List<LeaderboardDataDownloader> downloaders = new List<LeaderboardDataDownloader>();

            private List<ScoreUploads> scoreUploadQueue = new List<ScoreUploads>();

            private List<Action> downloadQueue = new List<Action>();

            private class ScoreUploads
            {
                public int score;
                public Steamworks.ELeaderboardUploadScoreMethod uploadMethod = Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
            }

            private class LeaderboardDataDownloader
            {
                public LeaderboardDataDownloader(SteamLeaderboard leaderboard, BaseLeaderboardsProvider.ScoresResult callback)
                {
                    this.leaderboard = leaderboard;
                    this.OnLeaderboardsDownloaded = callback;
                    LeaderboardScoresDownloaded = Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
                }

                /// <summary>
                /// Stores the callback and request type so that the completion handler can report
                /// and label the result.
                /// </summary>
                public void DownloadLeaderboardEntries(BaseLeaderboardsProvider.ScoresResult OnLeaderboardsDownloaded, Steamworks.ELeaderboardDataRequest dataRequest)
                {
                    this.OnLeaderboardsDownloaded = OnLeaderboardsDownloaded;
                    this.lastDownloadRequestType = dataRequest;
                    // For GlobalAroundUser the range is an offset around the user, so -10 to 10
                    // asks for up to 21 entries centred on the player. Global switches the start
                    // to 0 to ask for the top ranks, and Steam ignores the range for Friends.
                    int rangeStart = -10;
                    int rangeEnd = 10;
                    switch (dataRequest)
                    {
                        case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestUsers:
                            break;
                        case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                            {
                                rangeStart = 0;
                                break;
                            }
                        case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                            break;
                        case Steamworks.ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends:
                            break;
                        default:
                            break;
                    }
                    Steamworks.SteamAPICall_t hSteamAPICall = Steamworks.SteamUserStats.DownloadLeaderboardEntries(this.leaderboard.Leaderboard, dataRequest, rangeStart, rangeEnd);
                    LeaderboardScoresDownloaded.Set(hSteamAPICall);
                }

                private void OnLeaderboardScoresDownloaded(Steamworks.LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
                {
                    // Each completed download replaces the shared entry cache wholesale, which is
                    // what CurrentUserEntry, GetScore and GetGlobalRank read.
                    this.leaderboard.LeaderboardEntries.Clear();
                    for (int i = 0; i < pCallback.m_cEntryCount; i++)
                    {
                        Steamworks.LeaderboardEntry_t pLeaderboardEntry = new Steamworks.LeaderboardEntry_t();
                        Steamworks.SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out pLeaderboardEntry, null, 0);
                        this.leaderboard.LeaderboardEntries.Add(pLeaderboardEntry);
                    }
                    if (this.OnLeaderboardsDownloaded != null)
                    {
                        // Convert entries to PSI.Leaderboards.Entries
                        LeaderboardFilterType filterType = SteamLeaderboardsProvider.GetPSIFilterType(lastDownloadRequestType);
                        // The callback receives a filter rebuilt from the Steam request type, not
                        // the filter object that the caller passed in.
                        BaseLeaderboardFilter filter = new BaseLeaderboardFilter(filterType, 0, 1);
                        List<ZENTAVIO.Leaderboard.Entry> entries = new List<ZENTAVIO.Leaderboard.Entry>();
                        foreach (var item in this.leaderboard.LeaderboardEntries)
                        {
                            // Player identifiers become the 64-bit Steam ID as decimal text;
                            // scores and global ranks are copied unchanged.
                            entries.Add(new ZENTAVIO.Leaderboard.Entry(this.leaderboard.LeaderboardIdentifier, item.m_steamIDUser.m_SteamID.ToString(), item.m_nScore, item.m_nGlobalRank));
                        }

                        // Execute callback
                        this.OnLeaderboardsDownloaded(this.leaderboard.LeaderboardIdentifier, filter, LeaderboardScoreResult.Success, entries);
                        // The callback is cleared after one use, and the downloader then drops
                        // itself from its leaderboard's list.
                        this.OnLeaderboardsDownloaded = null;
                    }
                    this.leaderboard.downloaders.Remove(this);
                }

                private SteamLeaderboard leaderboard;
                private BaseLeaderboardsProvider.ScoresResult OnLeaderboardsDownloaded;
                private Steamworks.CallResult<Steamworks.LeaderboardScoresDownloaded_t> LeaderboardScoresDownloaded;
                private Steamworks.ELeaderboardDataRequest lastDownloadRequestType;
            }
            private Steamworks.CallResult<Steamworks.LeaderboardFindResult_t> LeaderboardFindResult;
        }
    }
} // Namespace
