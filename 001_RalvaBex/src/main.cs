/*
 * Collects small gameplay and debugging components: bounds helpers for random points and wireframe
 * drawing, a starter that launches career or free mode after the game scene loads, a world manager
 * that pauses by zeroing time scale, and simple components for inside-collider testing, scene
 * loading, first-person movement and random brush rotation. InsideCheck relies on
 * BoundsUtils.RandomPoint, and GameSceneStarter waits on the GUI manager before starting career
 * jobs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using FENRIREX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class BoundsUtils
{
	public static Vector3 Random3(Vector3 min, Vector3 max)
	{
		// Each axis draws its own random fraction, so the point is uniform within the box.
		return new Vector3(Mathf.Lerp(min.x, max.x, UnityEngine.Random.value), Mathf.Lerp(min.y, max.y, UnityEngine.Random.value), Mathf.Lerp(min.z, max.z, UnityEngine.Random.value));
	}

	public static Vector3 RandomPoint(this Bounds bounds)
	{
		return Random3(bounds.min, bounds.max);
	}

	public static void DebugDraw(this Bounds bounds, Color color, float duration, bool depthTest)
	{
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		Vector3 cornerMinMinMin = new Vector3(min.x, min.y, min.z);
		Vector3 cornerMaxMinMin = new Vector3(max.x, min.y, min.z);
		Vector3 cornerMinMaxMin = new Vector3(min.x, max.y, min.z);
		Vector3 cornerMaxMaxMin = new Vector3(max.x, max.y, min.z);
		Vector3 cornerMinMinMax = new Vector3(min.x, min.y, max.z);
		Vector3 cornerMaxMinMax = new Vector3(max.x, min.y, max.z);
		Vector3 cornerMinMaxMax = new Vector3(min.x, max.y, max.z);
		Vector3 cornerMaxMaxMax = new Vector3(max.x, max.y, max.z);
		// Twelve edges: the first four run along x, the next four along y, the last four along z.
		Debug.DrawLine(cornerMinMinMin, cornerMaxMinMin, color, duration, depthTest);
		Debug.DrawLine(cornerMinMaxMin, cornerMaxMaxMin, color, duration, depthTest);
		Debug.DrawLine(cornerMinMinMax, cornerMaxMinMax, color, duration, depthTest);
		Debug.DrawLine(cornerMinMaxMax, cornerMaxMaxMax, color, duration, depthTest);
		Debug.DrawLine(cornerMinMinMin, cornerMinMaxMin, color, duration, depthTest);
		Debug.DrawLine(cornerMaxMinMin, cornerMaxMaxMin, color, duration, depthTest);
		Debug.DrawLine(cornerMinMinMax, cornerMinMaxMax, color, duration, depthTest);
		Debug.DrawLine(cornerMaxMinMax, cornerMaxMaxMax, color, duration, depthTest);
		Debug.DrawLine(cornerMinMinMin, cornerMinMinMax, color, duration, depthTest);
		Debug.DrawLine(cornerMaxMinMin, cornerMaxMinMax, color, duration, depthTest);
		Debug.DrawLine(cornerMinMaxMin, cornerMinMaxMax, color, duration, depthTest);
		Debug.DrawLine(cornerMaxMaxMin, cornerMaxMaxMax, color, duration, depthTest);
	}

}

public class GameSceneStarter : MonoBehaviour
{
    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so switches are handled only while this
        // object lives.
        TSSceneManager.OnSwitchCompleted += new Action<SceneGroupTemplate>(OnSwitchCompleted);
    }

    private void OnDestroy()
    {
        TSSceneManager.OnSwitchCompleted -= new Action<SceneGroupTemplate>(OnSwitchCompleted);
    }

    private void OnSwitchCompleted(SceneGroupTemplate to)
	{
		// Reacts only when the switch lands on GameScene and the play settings mark a new game; a
		// loaded game starts nothing here.
		if (to.ActiveScene != "GameScene")
			return;

		GamePlayModes selectedMode = PlaySettingsManager.Instance.CurrentPlayMode;
		bool isNewGame = PlaySettingsManager.Instance.IsNewGame;
		if (isNewGame)
        {
            if(selectedMode == GamePlayModes.CareerMode)
            {
                StartCoroutine(StartCareerMode());
            }
            else if(selectedMode == GamePlayModes.FreeMode)
            {
                StartFreeMode();
            }
        }
	}

    private System.Collections.IEnumerator StartCareerMode()
    {
		// Waits frame by frame until the GUI manager exists and reports it is initialized before
		// assigning the farm owner and starting the career job.
		while (!InGameGUIManager.Exists)
			yield return null;

		while (!InGameGUIManager.Instance.IsInitialized)
			yield return null;

        FarmGroupsManager.Instance.SetFarmGroupOwner("Farm_1", "Owner_1");
        JobsManager.Instance.StartCareerJob();
    }

	private void StartFreeMode()
	{
		// Asks whether to play the tutorial; yes starts the tutorial job, no only logs.
		TSPopup.PushDoubleButtonsMessageLocalized(TSPopupPriority.Low, "tutorial_freemode_play_title",
			"tutorial_freemode_play_description", "tutorial_freemode_play_yes", "tutorial_freemode_play_no", TutorialPopup_Yes, TutorialPopup_No);
	}

	private void TutorialPopup_Yes()
	{
		Debug.Log("STARTING FREE MODE TUTORIAL");
		JobsManager.Instance.StartTutorialJob();
	}

	private void TutorialPopup_No()
	{
		Debug.Log("SKIPPING FREE MODE TUTORIAL");
	}
}

public class GameWorldManager : SingleSceneSingleton<GameWorldManager>
{
	public delegate void OnGlobalGameStateChanged(bool state);
	public OnGlobalGameStateChanged onGlobalGameStateChanged;

	private bool globalGameState = true;
	/// <summary>
	/// Time scale saved at pause and restored on resume; with none saved, resuming uses 1.
	/// </summary>
	private float? globalGameStateOriginalTimeScale = null;

	private bool playerInputState = true;

	public bool GlobalGameState => globalGameState;
	/// <summary>
	/// Input counts as enabled only when the game is not paused and input was not switched off
	/// separately.
	/// </summary>
	public bool PlayerInputEnabled => globalGameState && playerInputState;

	protected override void Awake()
	{
		SetInstance(this);
	}

	protected override void OnDestroy()
	{
		// If destroyed while paused, time scale is reset to 1 so the pause does not outlast this
		// manager.
		if(!globalGameState)
		{
			Time.timeScale = 1;
			globalGameState = true;
		}
		base.OnDestroy();
	}

	public void SetGlobalGameState(bool state)
	{
		if (globalGameState == state)
			return;

		if (state)
		{
			if (!globalGameStateOriginalTimeScale.HasValue)
			{
				globalGameStateOriginalTimeScale = 1.0f;
			}
			Time.timeScale = globalGameStateOriginalTimeScale.Value;
		}
		else
		{
			// E.g. pausing at time scale 0.5 stores 0.5 and sets 0; resuming restores 0.5.
			globalGameStateOriginalTimeScale = Time.timeScale;
			Time.timeScale = 0;
		}

		globalGameState = state;
		// Listeners hear only real changes, since a call with the current state returns early.
		if (onGlobalGameStateChanged != null)
			onGlobalGameStateChanged(GlobalGameState);
	}

	public void SetPlayerInputState(bool state)
	{
		if (playerInputState == state)
			return;

		playerInputState = state;
	}
}

[RequireComponent(typeof(Collider))]
public class InsideCheck : MonoBehaviour
{
    private Collider insideCollider;

    private void Awake()
    {
        insideCollider = GetComponent<Collider>();
    }

    private void Update()
    {
        // Each frame samples 1000 random points in the collider's bounding box and marks with a
        // short white ray those the collider reports inside, since the box can extend beyond the
        // collider's shape.
        for (int i = 0; i < 1000; i++)
        {
            Vector3 random = insideCollider.bounds.RandomPoint();
            if (ColliderUtils.CheckInside(insideCollider, random))
            {
                Debug.DrawRay(random, Vector3.up * 0.05f, Color.white, 0);
            }
        }
    }
}

public class SceneLoaderOld : MonoBehaviour
{
    public string Scene;
    public LoadSceneMode Mode;

    private void Start()
    {
        SceneManager.LoadScene(Scene, this.Mode);
    }
}

[RequireComponent(typeof(Rigidbody))]
public class SimplePlayerController : MonoBehaviour
{
    public bool Controllable;

    public Transform Camera;
    public float LookSpeed = 2;
    public float MoveSpeed = 1;
    private Vector2 lookVector;
    private Vector3 moveVector;

    private void Awake()
    {
        Cursor.visible = false;
    }

    private void Update()
    {
        if (!Controllable) return;

        Vector2 look = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));

        Vector3 move = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
        // Dividing by at least 1 caps diagonal input at length 1 while leaving smaller analog
        // input unchanged; e.g. (1,0,1) has length about 1.41 and becomes about (0.71,0,0.71).
        move /= Mathf.Max(move.magnitude, 1); // Normalize the input

        lookVector = Vector2.Lerp(lookVector, look, 0.5f);
        moveVector = Vector3.Lerp(moveVector, move, 0.5f);

        // Pitch turns only the camera transform, yaw turns the whole body, and movement is in the
        // body's local space.
        Camera.transform.Rotate(-lookVector.y * LookSpeed, 0, 0);
        transform.Rotate(0, lookVector.x * LookSpeed, 0);
        transform.Translate(moveVector * MoveSpeed, Space.Self);
    }
}

[RequireComponent(typeof(Collider))]
public class TerrainBrush : MonoBehaviour
{
    private void Awake()
    {
        
    }

    private void Update()
    {
        // Whenever the transform is moved, it gets a new random heading; clearing hasChanged
        // afterwards keeps the rotation set here from triggering again.
        if (transform.hasChanged)
        {
            float random = UnityEngine.Random.Range(0, Mathf.PI * 2);
            // This quaternion form rotates about y by twice the angle, so random in 0 to 2π covers
            // every heading twice and the heading stays uniform.
            transform.localRotation = new Quaternion(0, Mathf.Sin(random), 0, Mathf.Cos(random));
            transform.hasChanged = false;
        }
    }
}
