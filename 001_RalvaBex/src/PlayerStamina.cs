using System.Collections;
using UnityEngine;

/// <summary>
/// The player's stamina, kept in PlayerData as seconds of activity left: a full bar lasts the
/// difficulty's staminaDepletionTime. Sleeping (at a bed, or passing out when it runs empty)
/// skips fullRecoverSleepTime game hours behind a fade and fills it again; a player who passes out
/// wakes at the last bed. Jobs such as the tutorial pause the depletion.
/// </summary>
public class PlayerStamina : MonoBehaviour
{
    [SerializeField] private PlayerGroup playerGroup;
    [HideInInspector] public Transform punishmentSleepResetPoint;
    [Tooltip("Game hours a sleep takes.")]
    public float fullRecoverSleepTime = 8f;

    private bool isDepletionPaused;
    private bool isSleeping;

    private void Awake()
    {
        if (playerGroup == null)
        {
            playerGroup = GetComponentInParent<PlayerGroup>();
        }
    }

    private void Update()
    {
        if (isSleeping || isDepletionPaused || playerGroup.PlayerData == null)
        {
            return;
        }

        PlayerData data = playerGroup.PlayerData;
        data.currentStaminaAmount = Mathf.Max(0f, data.currentStaminaAmount - Time.deltaTime);
        if (data.currentStaminaAmount <= 0f)
        {
            SetSleeping(true, true);
        }
    }

    /// <summary>
    /// Starts a sleep (punished: the player passed out); false wakes the player at once.
    /// </summary>
    public void SetSleeping(bool sleeping, bool punished)
    {
        if (sleeping == isSleeping)
        {
            return;
        }

        isSleeping = sleeping;
        if (sleeping)
        {
            StartCoroutine(SleepRoutine(punished));
        }
    }

    private IEnumerator SleepRoutine(bool punished)
    {
        if (SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            yield return SingleSceneSingleton<InGameGUIManager>.Instance.FadeIn();
        }

        if (punished && punishmentSleepResetPoint != null)
        {
            playerGroup.EnterFirstPerson(punishmentSleepResetPoint.position);
        }

        if (SingleSceneSingleton<TimeManager>.Exists)
        {
            SingleSceneSingleton<TimeManager>.Instance.AddHours(fullRecoverSleepTime);
        }

        playerGroup.PlayerData.currentStaminaAmount = MaxStamina;

        if (SingleSceneSingleton<InGameGUIManager>.Exists)
        {
            yield return SingleSceneSingleton<InGameGUIManager>.Instance.FadeOut();
        }

        isSleeping = false;
    }

    public float GetCurrentStaminaPercentage()
    {
        if (playerGroup.PlayerData == null)
        {
            return 1f;
        }
        return Mathf.Clamp01(playerGroup.PlayerData.currentStaminaAmount / MaxStamina);
    }

    public void PauseStaminaDepletion()
    {
        isDepletionPaused = true;
    }

    public void ResumeStaminaDepletion()
    {
        isDepletionPaused = false;
    }

    private float MaxStamina
    {
        get { return SingleSceneSingleton<PlaySettingsManager>.Instance.CurrentDifficultyData.staminaDepletionTime; }
    }
}
