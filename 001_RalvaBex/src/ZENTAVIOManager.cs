/*
 * Starts the PSI platform service with the Steam platform and the game's achievement definitions,
 * and holds back scene initialization until the service reports that it was created.
 * ZENTAVIOSettings gives that service a list of boolean achievements, no stats, no leaderboards
 * and a settings dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using ZENTAVIO;
using UnityEngine;

public class ZENTAVIOManager : MonoBehaviour
{
    [SerializeField]
    private SceneInitializer sceneInitializer;

    private string sceneInitializerIdentifier;

    private void Awake()
    {
        // The object name is the key for both WaitForCompletion and Complete, so both calls must
        // use the same string.
        sceneInitializerIdentifier = this.name.ToString();
        sceneInitializer.WaitForCompletion(sceneInitializerIdentifier);
    }


    private IEnumerator Start()
    {
        Debug.Log("ZENTAVIOManager::Start");

        //Wait pls
        bool waitForPSIInit = true;
        PSI.CreateServiceAsync<ZENTAVIO.Steam.SteamPlatformService, ZENTAVIOSettings>(
            DebugLogLevels.All,
            (platform)=>
            {
                waitForPSIInit = false;
            }
            );

        while(waitForPSIInit)
        {
            yield return null;
        }

        Debug.Log("ZENTAVIOManager::Done");

        sceneInitializer.Complete(sceneInitializerIdentifier);
    }
}

public class ZENTAVIOSettings : IGameDataProvider
{
    /// <summary>
    /// These 15 identifiers are the same ones ZENTAVIOAchievementsManager submits.
    /// </summary>
    public List<Achievement> GetAchievements()
    {
        List<Achievement> achievements = new List<Achievement>();
        achievements.Add(Achievement.Boolean("learn_basics", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("own_vehicles_1", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("own_attachments_1", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("purchase_farm_career", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("own_fields_1", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("debt_paid_off_career", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("one_job_farmers_countryside", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("own_equipment_1", string.Empty, string.Empty, true));
        achievements.Add(Achievement.Boolean("work_fields_time_1", string.Empty, string.Empty, true));
        achievements.Add(Achievement.Boolean("workers_atsametime_1", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("complete_jobs_1", string.Empty, string.Empty, true));
        achievements.Add(Achievement.Boolean("complete_jobs_2", string.Empty, string.Empty, true));
        achievements.Add(Achievement.Boolean("own_all_fields_countryside", string.Empty, string.Empty, true));
        achievements.Add(Achievement.Boolean("own_money_1", string.Empty, string.Empty, false));
        achievements.Add(Achievement.Boolean("own_money_2", string.Empty, string.Empty, false));

        return achievements;
    }

    public Dictionary<string, UserStat> GetDefaultStats()
    {
        // Empty; no stats or leaderboards are defined for the service.
        Dictionary<string, UserStat> stats = new Dictionary<string, UserStat>();
        return stats;
    }

    public List<Leaderboard> GetLeaderboards()
    {
        List<Leaderboard> leaderboards = new List<Leaderboard>();
        return leaderboards;
    }

    public Dictionary<string, object> GetPSISettings()
    {
        Dictionary<string, object> PSISettings = new Dictionary<string, object>();
        uint SteamAppID = 0u;
        // The app id is stored as a uint under the SteamAppID key.
        PSISettings.Add("SteamAppID", SteamAppID);
        return PSISettings;
    }
}
