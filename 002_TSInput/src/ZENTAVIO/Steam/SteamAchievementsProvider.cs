/*
 * Loads achievement data through the base provider and then mirrors it to Steam. Once the base
 * load succeeds, each achievement the base recorded as completed for the main player is set on
 * Steam, provided Steam knows the achievement and reports it as not yet achieved. Completion
 * queries check the base record first and ask Steam only when the base has none. Completing an
 * achievement records it in the base and, for boolean achievements, also sets it on Steam; both
 * queries and completion first require the player identifier to be registered with PSI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using ZENTAVIO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZENTAVIO.Steam
{
    public class SteamAchievementsProvider : BaseAchievementsProvider
    {
        public SteamAchievementsProvider() : base()
        {
        }

        protected override global::System.Collections.IEnumerator LoadDataAsyncRoutine(global::System.Action<bool> onFinishedLoading, bool forceReload)
        {
            // The load fails at once, before the base routine runs, when the PSI instance, its
            // platform service or its game data provider is missing.
            if (PSI.InternalInstance == null || PSI.InternalInstance.PlatformService == null || PSI.InternalInstance.GameDataProvider == null)
            {
                onFinishedLoading(false);
                yield break;
            }
            bool didLoad = false;
            // The base load runs as a nested coroutine and reports through the lambda into
            // didLoad, so the Steam sync below starts only after the base data is in place.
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
            // Steam achievements don't need extra calculations
            // However.. they need to be unlocked
            string localIdentifier = PSI.InternalInstance.PlayerProfile.GetMainPlayerIdentifier();
            bool isCompletedOnSteam = false;
            // CompletedAchievements is keyed by player identifier, and only the main player's list
            // is pushed, because SteamUserStats works on the signed-in Steam user.
            foreach (var item in this.CompletedAchievements)
            {
                if (item.Key == localIdentifier)
                {
                    foreach (var achievementIdentifier in item.Value)
                    {
                        // A false return from GetAchievement, for an unknown name or unavailable
                        // stats, skips the entry; SetAchievement runs only for achievements that
                        // Steam shows as not achieved.
                        if (global::Steamworks.SteamUserStats.GetAchievement(achievementIdentifier, out isCompletedOnSteam))
                        {
                            if (!isCompletedOnSteam)
                            {
                                global::Steamworks.SteamUserStats.SetAchievement(achievementIdentifier);
                            }
                        }
                    }
                }
            }
            if (onFinishedLoading != null)
            {
                onFinishedLoading(true);
            }
            yield return null;
        }

        public override bool TryGetAchievementCompleted(string playerIdentifier, string achievementIdentifier, out bool completed)
        {
            // An unregistered player gets "not found" without asking the base or Steam.
            if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
            {
                completed = false;
                return false;
            }
            bool ret;
            ret = base.TryGetAchievementCompleted(playerIdentifier, achievementIdentifier, out completed);
            // The || short-circuits, so Steam is asked only when the base has no record; if the
            // base finds the achievement, its completed value stands even when it is false.
            ret = ret || global::Steamworks.SteamUserStats.GetAchievement(achievementIdentifier, out completed);
            return ret;
        }

        protected override void CompleteAchievement(string playerIdentifier, Achievement achievement)
        {
            // Without an initialized SteamManager nothing is recorded, not even in the base
            // provider.
            if (!global::SteamManager.Initialized)
            {
                PSIDebug.LogWarning("SteamAchievementsProvider::CompleteAchievement: SteamManager was not initialized.");
                return;
            }
            if (!PSI.InternalInstance.CheckPlayerIdentifierRegistration(playerIdentifier))
            {
                return;
            }
            if (achievement == null)
            {
                return;
            }
            base.CompleteAchievement(playerIdentifier, achievement);
            // Non-boolean achievements are recorded only by the base call above; Steam is told
            // only about boolean ones.
            if (achievement.IsBooleanAchievement)
            {
                global::Steamworks.SteamUserStats.SetAchievement(achievement.identifier);
            }
        }

        public override void ResetCompletedAchievementCache(string playerIdentifier)
        {
            PSIDebug.LogWarning(">>> SteamAchievementsProvider::ResetCompletedAchievementCache is not implemented");
        }

        public override void LaunchNativeAchievementsUI(string playerIdentifier)
        {
            // Opens the Steam overlay on its "Achievements" page for the current Steam user; the
            // player identifier is not used.
            global::Steamworks.SteamFriends.ActivateGameOverlay("Achievements");
        }
    }
} // Namespace
