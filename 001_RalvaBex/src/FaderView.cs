/*
 * Plays a fade effect on demand as a coroutine and tracks whether the fader is active. isActive
 * becomes true as soon as a fade-in is requested. It becomes false only after any running effect
 * ends and a fade-out begins. Start just waits for the player group to load.
 */
using UnityEngine;
using System.Collections;
using FENRIREX;

public class FaderView : MonoBehaviour
{
    [SerializeField] private TSEffectsGroup fadingEffect;

    public bool isActive { get; private set; }

    IEnumerator Start()
    {
        yield return SingleSceneSingleton<PlayerGroupManager>.WaitForLoaded();

        while(PlayerGroup == null) {
            yield return null;
        }
    }

    public Coroutine Fade(bool fadeIn)
    {
        return StartCoroutine(FadeRoutine(fadeIn));
    }

    private IEnumerator FadeRoutine(bool fadeIn) {
        if (fadeIn) {
            isActive = true;
        }

        // Lets a running fade finish first, so two plays never overlap.
        while (fadingEffect.IsPlaying) {
            yield return null;
        }

        if (!fadeIn) {
            isActive = false;
        }

        fadingEffect.Play(fadeIn);

        while (fadingEffect.IsPlaying) {
            yield return null;
        }
    }

    private PlayerGroup PlayerGroup { get { return PlayerGroupManager.PlayerGroup; } }

    private PlayerStamina PlayerStamina { get { return PlayerGroup.playerStamina; } }
}
