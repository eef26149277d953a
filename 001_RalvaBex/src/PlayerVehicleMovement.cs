/*
 * Turns the primary player's input into wheel steering, motor and brake torque for a player
 * vehicle, and also drives its cruise control, front loader, steering wheel model and two radial
 * control wheels. Each frame Update runs a fixed chain: front loader input, raw input reading,
 * cruise control, attachment speed caps, input smoothing, then Drive applies torque and
 * EvaluateSpeed stores the new signed speed. That speed is read on the next frame by the cruise,
 * braking and speed-cap checks. Nothing runs until SetSheetData supplies vehicle data, and no
 * input is read until SetActivated(true). The two nested handlers fill twelve-slot lists of
 * control wheel items and send them to the GUI through the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TSInput;
using UnityEngine;

public class PlayerVehicleMovement : MonoBehaviour
{
	public PlayerVehicle vehicle { get; private set; }

	public bool IsActivated { get; private set; }

	/// <summary>
	/// Can only become true when the vehicle data reports a front loader and carries front loader
	/// data; any other assignment stores false.
	/// </summary>
	public bool isControllingFrontloader
	{
		get
		{
			return this.IsControllingFrontloader;
		}
		set
		{
			this.IsControllingFrontloader = (this.vehicle.PlayerVehicleData.hasFrontLoader && this.vehicle.PlayerVehicleData.frontloaderData != null && value);
		}
	}

	public DataVehicle sheetData { get; private set; }

	public PlayerVehicleMovement.VehicleActionHandler vehicleActionHandler { get; private set; }

	public PlayerVehicleMovement.AttachmentActionHandler attachmentActionHandler { get; private set; }

	/// <summary>
	/// Both handlers are built here, so they exist before any other method uses them; the steering
	/// wheel's rest rotation is saved so later rotations are applied relative to it.
	/// </summary>
	private void Awake()
	{
		this.vehicle = base.GetComponent<PlayerVehicle>();
		this.vehicleActionHandler = new PlayerVehicleMovement.VehicleActionHandler(this);
		this.attachmentActionHandler = new PlayerVehicleMovement.AttachmentActionHandler(this);
		if (this.steeringWheel != null)
		{
			this.wheelStartRotation = this.steeringWheel.localRotation;
		}
	}

	/// <summary>
	/// Steps run in order: InputUpdate writes raw values into slot 0 of the input arrays, cruise
	/// control may then overwrite every slot, FilterInput smooths slots 1 and 2, and Drive uses
	/// slot 0 for decisions and slot 2 for torque. currentSpeed is refreshed only at the end, so
	/// every check before it sees last frame's speed.
	/// </summary>
	private void Update()
	{
		if (this.sheetData == null || !SingleSceneSingleton<PlayerGroupManager>.Exists || this.PlayerGroup == null || this.PlayerInput == null)
		{
			return;
		}
		this.HandleFrontLoaderInput();
		this.InputUpdate();
		this.HandleCruiseControlInput();
		this.HandleAttachmentSpeed();
		// Cruise control fills all three stages with the same value, so the smoothing below does
		// not lag behind it.
		if (this.isUsingCruiseControl)
		{
			for (int i = 0; i < this.inputThrottle.Length; i++)
			{
				this.inputThrottle[i] = this.cruiseControlInput;
			}
		}
		this.FilterInput(this.inputThrottle, 20f);
		// While a control wheel is on screen the steering stick is taken by the wheel, so steering
		// is zeroed before smoothing and the wheels straighten gradually.
		if (SingleSceneSingleton<InGameGUIManager>.Exists && this.InGameGUIManager.IsShowingControlWheel())
		{
			for (int j = 0; j < this.inputSteer.Length; j++)
			{
				this.inputSteer[j] = 0f;
			}
		}
		this.FilterInput(this.inputSteer, 20f);
		this.Drive();
		if (this.steeringWheel != null)
		{
			this.HandleSteeringWheel();
		}
		this.currentSpeed = this.EvaluateSpeed();
	}

	/// <summary>
	/// Cruise control is cancelled by new gas input, by the player group switching to another
	/// vehicle, by a blocking UI, or by speed inside the open range -2 to 2 km/h, so toggling it on
	/// while nearly stopped is undone in the same frame.
	/// </summary>
	private void HandleCruiseControlInput()
	{
		// gasHasBeenReleased makes the gas that is still held when cruise control turns on count
		// only after it has been let go once; after that any gas input cancels cruise control.
		if (!this.gasHasBeenReleased && this.PlayerInput.GetAxis("VehicleGas") == 0f)
		{
			this.gasHasBeenReleased = true;
		}
		if (this.PlayerInput.GetButtonDown("VehicleCruiseControl"))
		{
			this.SetCruiseControl(!this.isUsingCruiseControl);
		}
		if ((this.isUsingCruiseControl && this.gasHasBeenReleased && this.PlayerInput.GetAxis("VehicleGas") != 0f) || this.PlayerGroup.vehicle != this.vehicle)
		{
			this.SetCruiseControl(false);
		}
		if (SingleSceneSingleton<InGameGUIManager>.Exists && this.InGameGUIManager.HasBlockingUI())
		{
			this.SetCruiseControl(false);
		}
		if (this.currentSpeed > -2f && this.currentSpeed < 2f)
		{
			this.SetCruiseControl(false);
		}
	}

	/// <summary>
	/// Besides the flag, records the target: speed is clamped to the reverse limit and 0 when
	/// backing, or to 0 and the forward limit when moving forward, and the input becomes -2 or 2.
	/// Between -2 and 2 km/h neither target nor input changes.
	/// </summary>
	private void SetCruiseControl(bool enable)
	{
		if (enable)
		{
			this.gasHasBeenReleased = false;
		}
		this.isUsingCruiseControl = enable;
		if (this.currentSpeed < -2f)
		{
			if (this.currentSpeed > -2f)
			{
				this.currentSpeed = -2f;
			}
			this.cruiseControlSpeed = Mathf.Clamp(this.currentSpeed, this.sheetData.driveSpeedReverse, 0f);
			this.cruiseControlInput = -2f;
			return;
		}
		if (this.currentSpeed > 2f)
		{
			if (this.currentSpeed < 2f)
			{
				this.currentSpeed = 2f;
			}
			this.cruiseControlSpeed = Mathf.Clamp(this.currentSpeed, 0f, this.sheetData.driveSpeed);
			this.cruiseControlInput = 2f;
		}
	}

	/// <summary>
	/// Maps the raw steering value to a target angle and eases toward it at a rate of 10 per
	/// second, so the wheel model trails the input slightly.
	/// </summary>
	private void HandleSteeringWheel()
	{
		this.steeringWheelTargetRotation = this.InputToWheelRotation(this.inputSteer[0]);
		this.currentWheelRotationY = Mathf.Lerp(this.currentWheelRotationY, this.steeringWheelTargetRotation, 10f * Time.deltaTime);
		this.steeringWheel.localRotation = this.wheelStartRotation * Quaternion.Euler(0f, this.currentWheelRotationY, 0f);
	}

	/// <summary>
	/// Linear map from -1..1 to -100..100 degrees: -1 gives -100, 0 gives 0, 0.5 gives 50.
	/// </summary>
	private float InputToWheelRotation(float input)
	{
		return (input + 1f) / 2f * 200f - 100f;
	}

	/// <summary>
	/// Reads stick and gas into slot 0 of the input arrays, caps throttle by the requested speed,
	/// gates throttle on engine state, runs attachment action buttons and control wheel input. A
	/// blocking UI clears all input instead, and the first frame after activation is skipped.
	/// </summary>
	private void InputUpdate()
	{
		if (!SingleSceneSingleton<GameWorldManager>.Exists || !SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState || !this.IsActivated || this.PlayerInput == null)
		{
			return;
		}
		if (SingleSceneSingleton<InGameGUIManager>.Exists && this.InGameGUIManager.HasBlockingUI())
		{
			this.ResetInput();
			return;
		}
		if (this.didJustEnter)
		{
			this.didJustEnter = false;
			return;
		}
		this.inputSteer[0] = this.PlayerInput.GetAxis("VehicleHorizontal");
		if (this.vehicle.fuelTank != null)
		{
			this.HandleFuelTank();
		}
		else
		{
			this.inputThrottle[0] = this.PlayerInput.GetAxis("VehicleGas");
		}
		// The forward cap scales with how far the gas is pressed: with driveSpeed 30 and gas 0.5
		// the cap is 15, and throttle is cut while currentSpeed is above 15.
		if (this.isUsingCruiseControl)
		{
			this.currentMaxSpeed = this.cruiseControlSpeed;
		}
		else if (this.PlayerInput.GetAxis("VehicleGas") > 0f)
		{
			this.currentMaxSpeed = this.sheetData.driveSpeed * this.PlayerInput.GetAxis("VehicleGas");
			if (this.currentSpeed > this.currentMaxSpeed)
			{
				this.inputThrottle[0] = 0f;
			}
		}
		else if (this.PlayerInput.GetAxis("VehicleGas") < 0f)
		{
			// Backwards the limit comes from driveSpeedReverse times the gas axis, negated, and
			// throttle is cut while the speed lies below it.
			this.currentMaxSpeedReverse = -(this.sheetData.driveSpeedReverse * this.PlayerInput.GetAxis("VehicleGas"));
			if (this.currentSpeed < this.currentMaxSpeedReverse)
			{
				this.inputThrottle[0] = 0f;
			}
		}
		// Throttle beyond ±0.1 may start the engine automatically. While the engine stays off,
		// throttle is forced to 0.
		if ((this.inputThrottle[0] > 0.1f || this.inputThrottle[0] < -0.1f) && !this.CheckEngineStart())
		{
			this.inputThrottle[0] = 0f;
		}
		else if (this.vehicleActionHandler != null && !this.vehicleActionHandler.IsEngineOn)
		{
			this.inputThrottle[0] = 0f;
		}
		// While the attachment wheel is open its items are rebuilt every frame, so their active
		// states follow changes in the attachments.
		if (this.inputControlWheelAttachments)
		{
			this.attachmentActionHandler.RaiseUpdateDataEvent();
		}
		// Direct button presses for front attachment actions are read only on vehicles without a
		// front loader; back actions are always read.
		if (!this.vehicle.PlayerVehicleData.hasFrontLoader)
		{
			List<AttachmentAction> availableFrontActions = this.GetAvailableFrontActions();
			using (List<AttachmentAction>.Enumerator frontActionEnumerator = availableFrontActions.GetEnumerator())
			{
				while (frontActionEnumerator.MoveNext())
				{
					AttachmentAction frontAction = frontActionEnumerator.Current;
					if (this.PlayerInput.GetButtonDown(frontAction.inputKey))
					{
						frontAction.Execute(null);
					}
				}
			}
		}
		List<AttachmentAction> availableBackActions = this.GetAvailableBackActions();
		foreach (AttachmentAction backAction in availableBackActions)
		{
			if (this.PlayerInput.GetButtonDown(backAction.inputKey))
			{
				backAction.Execute(null);
			}
		}
		this.HandleControlWheelInput();
	}

	/// <summary>
	/// Returns an empty list rather than null when there is no vehicle or front controller, so
	/// callers can iterate without checks.
	/// </summary>
	private List<AttachmentAction> GetAvailableFrontActions()
	{
		if (this.vehicle != null && this.vehicle.frontAttachmentController != null)
		{
			return this.vehicle.frontAttachmentController.GetAvailableActions();
		}
		return new List<AttachmentAction>();
	}

	private List<AttachmentAction> GetAvailableBackActions()
	{
		if (this.vehicle != null && this.vehicle.backAttachmentController != null)
		{
			return this.vehicle.backAttachmentController.GetAvailableActions();
		}
		return new List<AttachmentAction>();
	}

	/// <summary>
	/// Collects attachment actions offered by every BaseVehicleAction component on this object;
	/// AttachmentActionHandler appends them after the back attachment actions.
	/// </summary>
	private List<AttachmentAction> GetAvailableActions()
	{
		BaseVehicleAction[] vehicleActions = base.GetComponents<BaseVehicleAction>();
		List<AttachmentAction> actions = new List<AttachmentAction>();
		foreach (BaseVehicleAction vehicleAction in vehicleActions)
		{
			actions.AddRange(vehicleAction.GetAttachmentActions());
		}
		return actions;
	}

	/// <summary>
	/// Shared sink for both handlers: the wheel data reaches the GUI only while the game state is
	/// on, this vehicle is activated and a GUI manager exists, so updates made while inactive are
	/// dropped.
	/// </summary>
	private void OnUpdateVehicleWheelData(List<WheelItemData> wheelDataVehicle)
	{
		if (SingleSceneSingleton<GameWorldManager>.Exists && SingleSceneSingleton<GameWorldManager>.Instance.GlobalGameState && this.IsActivated && SingleSceneSingleton<InGameGUIManager>.Exists)
		{
			SingleSceneSingleton<InGameGUIManager>.Instance.RaiseUpdateWheelData(wheelDataVehicle);
		}
	}

	/// <summary>
	/// Pressing a wheel button toggles that wheel, and opening one closes the other so at most one
	/// is open. Releasing after a short press closes it with the last argument true, unlike the
	/// other closing paths. While a popup shows, both flags are cleared.
	/// </summary>
	private void HandleControlWheelInput()
	{
		if (SingleSceneSingleton<InGameGUIManager>.Exists && !TSPopup.IsShowingPopup())
		{
			if (this.PlayerInput.GetButtonDown("VehicleControlWheelVehicles"))
			{
				this.vehicleActionHandler.RaiseUpdateDataEvent();
				this.inputControlWheelVehicle = !this.inputControlWheelVehicle;
				if (this.inputControlWheelAttachments && this.inputControlWheelVehicle)
				{
					this.inputControlWheelAttachments = false;
				}
				SingleSceneSingleton<InGameGUIManager>.Instance.SetControlWheel(this.vehicle.typeIdentifier, this.inputControlWheelVehicle, false);
			}
			else if (this.PlayerInput.GetButtonDown("VehicleControlWheelAttachments"))
			{
				this.attachmentActionHandler.RaiseUpdateDataEvent();
				this.inputControlWheelAttachments = !this.inputControlWheelAttachments;
				if (this.inputControlWheelAttachments && this.inputControlWheelVehicle)
				{
					this.inputControlWheelVehicle = false;
				}
				SingleSceneSingleton<InGameGUIManager>.Instance.SetControlWheel(this.vehicle.typeIdentifier, this.inputControlWheelAttachments, false);
			}
			else if (this.inputControlWheelVehicle && this.PlayerInput.GetButtonShortPressUp("VehicleControlWheelVehicles"))
			{
				this.inputControlWheelVehicle = false;
				SingleSceneSingleton<InGameGUIManager>.Instance.SetControlWheel(this.vehicle.typeIdentifier, false, true);
			}
			else if (this.inputControlWheelAttachments && this.PlayerInput.GetButtonShortPressUp("VehicleControlWheelAttachments"))
			{
				this.inputControlWheelAttachments = false;
				SingleSceneSingleton<InGameGUIManager>.Instance.SetControlWheel(this.vehicle.typeIdentifier, false, true);
			}
		}
		else
		{
			this.inputControlWheelVehicle = false;
			this.inputControlWheelAttachments = false;
			SingleSceneSingleton<InGameGUIManager>.Instance.SetControlWheel(this.vehicle.typeIdentifier, false, false);
		}
	}

	/// <summary>
	/// Activating tries to start the engine and deactivating tries to stop it, both subject to the
	/// automatic engine setting. Activation also refreshes both wheels and sets didJustEnter so
	/// InputUpdate ignores input for one frame.
	/// </summary>
	public void SetActivated(bool state)
	{
		this.IsActivated = state;
		if (this.IsActivated)
		{
			this.CheckEngineStart();
		}
		else
		{
			this.CheckEngineStop();
		}
		if (this.IsActivated)
		{
			this.vehicleActionHandler.RaiseUpdateDataEvent();
			this.attachmentActionHandler.RaiseUpdateDataEvent();
			this.didJustEnter = true;
		}
	}

	/// <summary>
	/// Speeds are signed km/h from EvaluateSpeed; reverse lights show below -1.
	/// </summary>
	public bool ShouldShowReverseLights()
	{
		return this.currentSpeed < -1f;
	}

	/// <summary>
	/// Brake lights show when the gas axis is negative while moving forward at 1 km/h or more.
	/// </summary>
	public bool ShouldShowBreakLights()
	{
		return !(this.PlayerInput == null) && this.PlayerInput.GetAxis("VehicleGas") < 0f && this.currentSpeed >= 1f;
	}

	/// <summary>
	/// Must be called before Update does anything, because Update returns early while sheetData is
	/// null; it also resets both speed caps to the sheet limits.
	/// </summary>
	public void SetSheetData(DataVehicle data)
	{
		this.sheetData = data;
		this.currentMaxSpeed = this.sheetData.driveSpeed;
		this.currentMaxSpeedReverse = this.sheetData.driveSpeedReverse;
	}

	/// <summary>
	/// New arrays clear every smoothing stage at once, so throttle and steering drop straight to
	/// zero instead of easing down.
	/// </summary>
	public void ResetInput()
	{
		this.inputThrottle = new float[3];
		this.inputSteer = new float[3];
		this.inputControlWheelVehicle = false;
		this.inputControlWheelAttachments = false;
		if (SingleSceneSingleton<InGameGUIManager>.Exists)
		{
			SingleSceneSingleton<InGameGUIManager>.Instance.SetControlWheel(null, false, false);
		}
	}

	/// <summary>
	/// Caps forward speed at the lowest workspeed among attachments whose work mode is active. With
	/// no active attachment the bounds stay at int.MaxValue and int.MinValue, so the clamps only
	/// keep forward at or above 0 and reverse at or below 0.
	/// </summary>
	public void HandleAttachmentSpeed()
	{
		List<VehicleAttachment> connectedAttachments = this.vehicle.GetConnectedAttachments();
		int lowestWorkSpeed = int.MaxValue;
		int reverseWorkSpeed = int.MinValue;
		if (connectedAttachments.Count > 0)
		{
			for (int i = 0; i < connectedAttachments.Count; i++)
			{
				if (connectedAttachments[i].IsWorkmodeActionActive())
				{
					if (connectedAttachments[i].sheetData.workspeed < lowestWorkSpeed)
					{
						lowestWorkSpeed = connectedAttachments[i].sheetData.workspeed;
					}
					if (connectedAttachments[i].sheetData.workspeedReverse > this.currentMaxSpeedReverse)
					{
						reverseWorkSpeed = connectedAttachments[i].sheetData.workspeedReverse;
					}
				}
			}
		}
		this.currentMaxSpeed = Mathf.Clamp(this.currentMaxSpeed, 0f, lowestWorkSpeed);
		this.currentMaxSpeedReverse = Mathf.Clamp(this.currentMaxSpeedReverse, reverseWorkSpeed, 0f);
	}

	public float GetInputThrottle()
	{
		return this.inputThrottle[0];
	}

	/// <summary>
	/// Sums absolute torque of all wheels, scales it by the total drive share and divides by the
	/// wheels whose share exceeds 0.1. Shares 0.5, 0.5, 0, 0 with torques 100, 100, 0, 0 give 200 ×
	/// 1.0 / 2 = 100; with no driven wheel the result is 0.
	/// </summary>
	public float GetAverageAbsoluteMotorTorque()
	{
		int drivenWheelCount = 0;
		float absoluteTorqueSum = 0f;
		float driveShareSum = 0f;
		for (int i = 0; i < this.vehicle.wheels.Length; i++)
		{
			float motorTorque = this.vehicle.wheels[i].MotorTorque;
			absoluteTorqueSum += Mathf.Abs(motorTorque);
			driveShareSum += this.vehicle.wheels[i].driveShare;
			if (this.vehicle.wheels[i].driveShare > 0.1f)
			{
				drivenWheelCount++;
			}
		}
		if (drivenWheelCount == 0)
		{
			return 0f;
		}
		absoluteTorqueSum *= driveShareSum;
		return absoluteTorqueSum / drivenWheelCount;
	}

	/// <summary>
	/// Chained smoothing: slot 0 is raw, and each later slot moves toward the slot before it with
	/// weight 2^(-deltaTime × factor) kept on its own value. At factor 20 and deltaTime 0.02 the
	/// kept weight is about 0.76, so slot 1 moves about 24% of the gap per frame and slot 2 lags
	/// further behind.
	/// </summary>
	private void FilterInput(float[] input, float factor)
	{
		for (int i = 1; i < input.Length; i++)
		{
			input[i] = Mathf.Lerp(input[i - 1], input[i], Mathf.Pow(2f, -Time.deltaTime * factor));
		}
	}

	/// <summary>
	/// Braking means smoothed throttle opposes motion: at 10 km/h a throttle of -0.5 gives -5,
	/// below -0.1. A change of direction that agrees with the raw throttle starts a 0.2 second
	/// shift during which wheels get no torque and drag is left alone.
	/// </summary>
	private void Drive()
	{
		this.isBraking = (this.inputThrottle[2] * this.currentSpeed < -0.1f);
		bool shouldReverse = this.currentSpeed < 0f && this.inputThrottle[0] < 0f;
		if (this.isReversing != shouldReverse)
		{
			this.isReversing = shouldReverse;
			if ((this.isReversing && this.inputThrottle[0] < 0f) || (!this.isReversing && this.inputThrottle[0] > 0f))
			{
				base.StartCoroutine(this.Shift(0.2f));
			}
		}
		float totalDriveShare = 0f;
		for (int i = 0; i < this.vehicle.wheels.Length; i++)
		{
			totalDriveShare += this.vehicle.wheels[i].driveShare;
		}
		for (int j = 0; j < this.vehicle.wheels.Length; j++)
		{
			this.vehicle.wheels[j].Steer(this.inputSteer[2], Mathf.Abs(this.currentSpeed));
			// Wheels are marked free whenever there is no raw throttle, every frame, shifting or
			// not.
			this.vehicle.wheels[j].Free = (this.inputThrottle[0] == 0f);
			this.vehicle.wheels[j].MotorTorque = 0f;
			if (!this.isShifting)
			{
				this.vehicle.SetDrag(0f);
				if (this.isBraking)
				{
					// Each wheel gets its share of the brake torque in proportion to its
					// driveShare, so the total across the wheels equals maxBrakeTorque times the
					// throttle. If totalDriveShare is zero, the division produces NaN or infinity.
					this.vehicle.wheels[j].MotorTorque = this.inputThrottle[2] * this.sheetData.maxBrakeTorque * this.vehicle.wheels[j].driveShare / totalDriveShare;
				}
				else if (this.inputThrottle[0] != 0f)
				{
					// Torque fades as speed nears the active cap: at 15 of 30 the factor is 1 -
					// 0.25 = 0.75, at the cap it is 0, and past it the clamp keeps it at 0.
					float torqueFactor = this.currentSpeed / (this.isReversing ? this.currentMaxSpeedReverse : this.currentMaxSpeed);
					torqueFactor = Mathf.Clamp01(1f - torqueFactor * torqueFactor);
					this.vehicle.wheels[j].MotorTorque = this.inputThrottle[2] * this.sheetData.maxMotorTorque * torqueFactor * this.vehicle.wheels[j].driveShare / totalDriveShare;
				}
				// With no throttle and a squared speed below 0.1 the wheels are locked with
				// infinite brake torque; that lock is lifted only here, once throttle returns or
				// the vehicle moves.
				if (this.inputThrottle[0] == 0f && Mathf.Abs(this.vehicle.vehicleRB.velocity.sqrMagnitude) < 0.1f)
				{
					this.vehicle.wheels[j].BrakeTorque = float.PositiveInfinity;
				}
				else if (this.vehicle.wheels[j].BrakeTorque == float.PositiveInfinity)
				{
					this.vehicle.wheels[j].BrakeTorque = 0f;
				}
			}
		}
		// Sets drag 5 when nearly stopped without throttle; it is overwritten with 0 at the next
		// non-shifting frame.
		if (this.inputThrottle[0] == 0f && Mathf.Abs(this.vehicle.vehicleRB.velocity.sqrMagnitude) < 1f)
		{
			this.vehicle.SetDrag(5f);
		}
	}

	/// <summary>
	/// Holds isShifting true for duration seconds; overlapping shifts are not tracked separately,
	/// so the first to end clears the flag.
	/// </summary>
	private IEnumerator Shift(float duration)
	{
		this.isShifting = true;
		yield return new WaitForSeconds(duration);
		this.isShifting = false;
		yield break;
	}

	/// <summary>
	/// Signed speed along the body's forward axis, times 3.6 to turn metres per second into km/h;
	/// negative when rolling backwards.
	/// </summary>
	private float EvaluateSpeed()
	{
		return Vector3.Dot(this.vehicle.vehicleRB.transform.TransformVector(Vector3.forward), this.vehicle.vehicleRB.velocity) * 3.6f;
	}

	/// <summary>
	/// The toggle button switches between loader and normal control. On a controller, stick values
	/// inside ±0.3 are treated as 0; other devices pass values straight through. Out of loader mode
	/// both loader inputs are zeroed every frame.
	/// </summary>
	private void HandleFrontLoaderInput()
	{
		if (this.vehicle.frontLoaderController == null)
		{
			return;
		}
		if (this.PlayerInput.GetButtonDown("VehicleToggleFrontloader"))
		{
			this.isControllingFrontloader = !this.isControllingFrontloader;
		}
		if (this.isControllingFrontloader)
		{
			float loaderInputX = this.PlayerInput.GetAxis("VehicleFrontLoaderX");
			float loaderInputY = this.PlayerInput.GetAxis("VehicleFrontLoaderY");
			if (SingleSceneSingleton<TSInputManager>.Instance.IsPrimaryUsingController())
			{
				if (loaderInputX > 0.3f || loaderInputX < -0.3f)
				{
					this.vehicle.frontLoaderController.inputX = loaderInputX;
				}
				else
				{
					this.vehicle.frontLoaderController.inputX = 0f;
				}
				if (loaderInputY > 0.3f || loaderInputY < -0.3f)
				{
					this.vehicle.frontLoaderController.inputY = loaderInputY;
					return;
				}
				this.vehicle.frontLoaderController.inputY = 0f;
				return;
			}
			else
			{
				this.vehicle.frontLoaderController.inputX = loaderInputX;
				this.vehicle.frontLoaderController.inputY = loaderInputY;
			}
			return;
		}
		this.vehicle.frontLoaderController.inputX = 0f;
		this.vehicle.frontLoaderController.inputY = 0f;
	}

	/// <summary>
	/// With fuel left the gas passes through. When empty, only input opposing motion is kept: above
	/// 1 km/h only negative values, below -1 km/h only positive ones, otherwise 0. An empty tank
	/// also ends cruise control and turns a running engine off.
	/// </summary>
	private void HandleFuelTank()
	{
		if (this.vehicle.PlayerVehicleData.currentFuel > 0f)
		{
			this.inputThrottle[0] = this.PlayerInput.GetAxis("VehicleGas");
		}
		else if (this.currentSpeed > 1f)
		{
			this.inputThrottle[0] = Mathf.Clamp(this.PlayerInput.GetAxis("VehicleGas"), -1f, 0f);
		}
		else if (this.currentSpeed < -1f)
		{
			this.inputThrottle[0] = Mathf.Clamp(this.PlayerInput.GetAxis("VehicleGas"), 0f, 1f);
		}
		else
		{
			this.inputThrottle[0] = 0f;
		}
		if (this.vehicle.PlayerVehicleData.currentFuel <= 0f)
		{
			this.SetCruiseControl(false);
			if (this.vehicleActionHandler != null && this.vehicleActionHandler.IsEngineOn)
			{
				this.vehicleActionHandler.OnToggleEngine(null);
			}
		}
	}

	/// <summary>
	/// Returns whether throttle may pass: true when there is no handler or the engine already runs,
	/// and true after starting it when automatic start is on, the default when no settings manager
	/// exists.
	/// </summary>
	private bool CheckEngineStart()
	{
		if (this.vehicleActionHandler == null || this.vehicleActionHandler.IsEngineOn)
		{
			return true;
		}
		bool automaticEngineStart = true;
		if (SingleSceneSingleton<PlaySettingsManager>.Exists)
		{
			automaticEngineStart = SingleSceneSingleton<PlaySettingsManager>.Instance.AutomaticEngineStart;
		}
		if (automaticEngineStart)
		{
			this.vehicleActionHandler.OnToggleEngine(null);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Mirror of CheckEngineStart: the engine is switched off on deactivation only when automatic
	/// engine start is on or no settings manager exists.
	/// </summary>
	private void CheckEngineStop()
	{
		if (this.vehicleActionHandler == null || !this.vehicleActionHandler.IsEngineOn)
		{
			return;
		}
		bool automaticEngineStart = true;
		if (SingleSceneSingleton<PlaySettingsManager>.Exists)
		{
			automaticEngineStart = SingleSceneSingleton<PlaySettingsManager>.Instance.AutomaticEngineStart;
		}
		if (automaticEngineStart)
		{
			this.vehicleActionHandler.OnToggleEngine(null);
			return;
		}
	}

	/// <summary>
	/// Looked up on every access, so the result follows whichever player the input manager reports
	/// as primary.
	/// </summary>
	private global::Rewired.Player PlayerInput
	{
		get
		{
			return SingleSceneSingleton<TSInputManager>.Instance.GetPrimaryPlayer();
		}
	}

	private InGameGUIManager InGameGUIManager
	{
		get
		{
			return SingleSceneSingleton<InGameGUIManager>.Instance;
		}
	}

	private PlayerGroupManager PlayerGroupManager
	{
		get
		{
			return SingleSceneSingleton<PlayerGroupManager>.Instance;
		}
	}

	private PlayerGroup PlayerGroup
	{
		get
		{
			return global::PlayerGroupManager.PlayerGroup;
		}
	}

	/// <summary>
	/// Signed km/h written at the end of every Update that passes its guard.
	/// </summary>
	[Tooltip("The current speed of the vehicle.")]
	public float currentSpeed;

	[SerializeField]
	private Transform steeringWheel;

	private float currentMaxSpeed;

	private float currentMaxSpeedReverse;

	private bool isBraking;

	private bool isShifting;

	public bool isReversing;

	private float steeringWheelTargetRotation;

	private float currentWheelRotationY;

	private Quaternion wheelStartRotation;

	private bool inputControlWheelVehicle;

	private bool inputControlWheelAttachments;

	private bool didJustEnter;

	private bool isUsingCruiseControl;

	private bool gasHasBeenReleased;

	private float cruiseControlSpeed;

	/// <summary>
	/// Set to 2 or -2 by SetCruiseControl and copied into all throttle stages while cruise control
	/// is on.
	/// </summary>
	private float cruiseControlInput;

	private bool IsControllingFrontloader;

	/// <summary>
	/// Three throttle stages: 0 holds raw input, 1 and 2 are smoothed copies from FilterInput.
	/// </summary>
	private float[] inputThrottle = new float[3];

	private float[] inputSteer = new float[3];

	/// <summary>
	/// Builds the vehicle control wheel from twelve preallocated items. Light items appear only
	/// when the matching light container exists, while the engine item is always present. Each
	/// toggle flips its state, enforces exclusions, rebuilds the items and then invokes the
	/// callback it was given.
	/// </summary>
	public class VehicleActionHandler
	{
		public VehicleActionHandler(PlayerVehicleMovement owner)
		{
			this.owner = owner;
			this.wheelDataVehicle = new List<WheelItemData>(12);
			for (int i = 0; i < this.wheelDataVehicle.Capacity; i++)
			{
				this.wheelDataVehicle.Add(new WheelItemData());
			}
			// Called from the owner's Awake, when the owner is not yet activated, so this first
			// update does not reach the GUI.
			this.RaiseUpdateDataEvent();
		}

		public bool IsLeftSignalOn { get; private set; }

		public bool IsRightSignalOn { get; private set; }

		public bool IsMainLightOn { get; private set; }

		public bool IsWorkLightOn { get; private set; }

		public bool IsHazardLightOn { get; private set; }

		public bool IsRoofLightOn { get; private set; }

		public bool IsEngineOn { get; private set; }

		/// <summary>
		/// Every slot is cleared first so an item whose lights are absent stays empty; filled slots
		/// are fixed: 1 right signal, 2 work light, 3 main light, 4 hazard, 8 roof beacon, 10
		/// engine, 11 left signal.
		/// </summary>
		private void SetData()
		{
			for (int i = 0; i < this.wheelDataVehicle.Count; i++)
			{
				this.wheelDataVehicle[i].ClearData();
			}
			VehicleLights vehicleLights = this.owner.GetComponent<VehicleLights>();
			if (vehicleLights.containerTurnLightsRight != null)
			{
				this.wheelDataVehicle[1].SetData("signal_right", "cw_lights_signal_right", "cw_lights_signal_right_title", "cw_lights_signal_right_description", this.IsRightSignalOn, new Action<Action>(this.OnToggleRightSignal));
			}
			if (vehicleLights.containerWorkLights != null)
			{
				this.wheelDataVehicle[2].SetData("light_work", "cw_lights_working", "cw_lights_working_title", "cw_lights_working_description", this.IsWorkLightOn, new Action<Action>(this.OnToggleWorkLight));
			}
			if (vehicleLights.containerMainLights != null)
			{
				this.wheelDataVehicle[3].SetData("light_main", "cw_lights_normal", "cw_lights_normal_title", "cw_lights_normal_description", this.IsMainLightOn, new Action<Action>(this.OnToggleMainLight));
			}
			if (vehicleLights.containerTurnLightsRight != null || vehicleLights.containerTurnLightsLeft != null)
			{
				this.wheelDataVehicle[4].SetData("light_warning", "cw_lights_warning", "cw_lights_warning_title", "cw_lights_warning_description", this.IsHazardLightOn, new Action<Action>(this.OnToggleHazardLight));
			}
			if (vehicleLights.containerRoofBeaconLights != null)
			{
				this.wheelDataVehicle[8].SetData("light_roof", "cw_lights_roof_beacon", "cw_lights_roof_beacon_title", "cw_lights_roof_beacon_description", this.IsRoofLightOn, new Action<Action>(this.OnToggleRoofLight));
			}
			this.wheelDataVehicle[10].SetData("engine_state", "cw_engine_on_off", "cw_engine_on_off_title", "cw_engine_on_off_description", this.IsEngineOn, new Action<Action>(this.OnToggleEngine));
			if (vehicleLights.containerTurnLightsLeft != null)
			{
				this.wheelDataVehicle[11].SetData("signal_left", "cw_lights_signal_left", "cw_lights_signal_left_title", "cw_lights_signal_left_description", this.IsLeftSignalOn, new Action<Action>(this.OnToggleLeftSignal));
			}
		}

		/// <summary>
		/// Turn signals exclude each other: switching one on switches the other off.
		/// </summary>
		private void OnToggleLeftSignal(Action onFinished)
		{
			if (this.IsLeftSignalOn)
			{
				this.IsLeftSignalOn = false;
			}
			else
			{
				if (this.IsRightSignalOn)
				{
					this.IsRightSignalOn = false;
				}
				this.IsLeftSignalOn = true;
			}
			this.RaiseUpdateDataEvent();
			if (onFinished != null)
			{
				onFinished();
			}
		}

		private void OnToggleRightSignal(Action onFinished)
		{
			if (this.IsRightSignalOn)
			{
				this.IsRightSignalOn = false;
			}
			else
			{
				if (this.IsLeftSignalOn)
				{
					this.IsLeftSignalOn = false;
				}
				this.IsRightSignalOn = true;
			}
			this.RaiseUpdateDataEvent();
			if (onFinished != null)
			{
				onFinished();
			}
		}

		/// <summary>
		/// Main and work lights exclude each other the same way.
		/// </summary>
		private void OnToggleMainLight(Action onFinished)
		{
			this.IsMainLightOn = !this.IsMainLightOn;
			if (this.IsMainLightOn && this.IsWorkLightOn)
			{
				this.IsWorkLightOn = false;
			}
			this.RaiseUpdateDataEvent();
			if (onFinished != null)
			{
				onFinished();
			}
		}

		private void OnToggleWorkLight(Action onFinished)
		{
			this.IsWorkLightOn = !this.IsWorkLightOn;
			if (this.IsWorkLightOn && this.IsMainLightOn)
			{
				this.IsMainLightOn = false;
			}
			this.RaiseUpdateDataEvent();
			if (onFinished != null)
			{
				onFinished();
			}
		}

		private void OnToggleHazardLight(Action onFinished)
		{
			this.IsHazardLightOn = !this.IsHazardLightOn;
			this.RaiseUpdateDataEvent();
			if (onFinished != null)
			{
				onFinished();
			}
		}

		private void OnToggleRoofLight(Action onFinished)
		{
			this.IsRoofLightOn = !this.IsRoofLightOn;
			this.RaiseUpdateDataEvent();
			if (onFinished != null)
			{
				onFinished();
			}
		}

		/// <summary>
		/// Public because the owner also uses it for automatic engine start and stop and on an
		/// empty tank.
		/// </summary>
		public void OnToggleEngine(Action onFinished)
		{
			this.IsEngineOn = !this.IsEngineOn;
			this.RaiseUpdateDataEvent();
			if (onFinished != null)
			{
				onFinished();
			}
		}

		public void RaiseUpdateDataEvent()
		{
			this.SetData();
			this.owner.OnUpdateVehicleWheelData(this.wheelDataVehicle);
		}

		private PlayerVehicleMovement owner;

		private List<WheelItemData> wheelDataVehicle = new List<WheelItemData>(12);
	}

	/// <summary>
	/// Fills the attachment control wheel from the vehicle's back and front attachment actions,
	/// placing each side's actions in its own fixed order of slots.
	/// </summary>
	public class AttachmentActionHandler
	{
		public AttachmentActionHandler(PlayerVehicleMovement owner)
		{
			this.owner = owner;
			this.wheelDataAttachment = new List<WheelItemData>(12);
			for (int i = 0; i < this.wheelDataAttachment.Capacity; i++)
			{
				this.wheelDataAttachment.Add(new WheelItemData());
			}
			this.RaiseUpdateDataEvent();
		}

		private void SetData()
		{
			for (int i = 0; i < this.wheelDataAttachment.Count; i++)
			{
				this.wheelDataAttachment[i].ClearData();
			}
			List<AttachmentAction> availableBackActions = this.owner.GetAvailableBackActions();
			List<AttachmentAction> availableFrontActions = this.owner.GetAvailableFrontActions();
			// Back actions are followed by actions from the vehicle's own action components; only
			// the first six of each side get a slot, and later ones are not shown on the wheel.
			availableBackActions.AddRange(this.owner.GetAvailableActions());
			for (int j = 0; j < PlayerVehicleMovement.AttachmentActionHandler.backActionIndexes.Length; j++)
			{
				int backSlotIndex = PlayerVehicleMovement.AttachmentActionHandler.backActionIndexes[j];
				if (j < availableBackActions.Count)
				{
					AttachmentAction backAction = availableBackActions[j];
					string backIconKey = this.GetIconKeyFromActionIdentifier(backAction.actionIdentifier);
					string backTitleKey = this.GetTitleKeyFromActionIdentifier(backAction.actionIdentifier);
					string backDescriptionKey = this.GetDescriptionKeyFromActionIdentifier(backAction.actionIdentifier);
					// Item identifiers append the slot number, so identifier a in slot 6 becomes
					// a6; a back action with an empty identifier keeps an empty item identifier.
					string itemIdentifier = (backAction.actionIdentifier != string.Empty) ? (backAction.actionIdentifier + backSlotIndex.ToString()) : string.Empty;
					this.wheelDataAttachment[backSlotIndex].SetData(itemIdentifier, backIconKey, backTitleKey, backDescriptionKey, backAction.ControlWheelActiveState, new Action<Action>(backAction.Execute));
				}
			}
			for (int k = 0; k < PlayerVehicleMovement.AttachmentActionHandler.frontActionIndexes.Length; k++)
			{
				int frontSlotIndex = PlayerVehicleMovement.AttachmentActionHandler.frontActionIndexes[k];
				if (k < availableFrontActions.Count)
				{
					AttachmentAction frontAction = availableFrontActions[k];
					string frontIconKey = this.GetIconKeyFromActionIdentifier(frontAction.actionIdentifier);
					string frontTitleKey = this.GetTitleKeyFromActionIdentifier(frontAction.actionIdentifier);
					string frontDescriptionKey = this.GetDescriptionKeyFromActionIdentifier(frontAction.actionIdentifier);
					this.wheelDataAttachment[frontSlotIndex].SetData(frontAction.actionIdentifier + frontSlotIndex.ToString(), frontIconKey, frontTitleKey, frontDescriptionKey, frontAction.ControlWheelActiveState, new Action<Action>(frontAction.Execute));
				}
			}
		}

		/// <summary>
		/// Key naming: identifier a yields cw_a, cw_a_title and cw_a_description.
		/// </summary>
		private string GetIconKeyFromActionIdentifier(string actionIdentifier)
		{
			return "cw_" + actionIdentifier;
		}

		private string GetTitleKeyFromActionIdentifier(string actionIdentifier)
		{
			return "cw_" + actionIdentifier + "_title";
		}

		private string GetDescriptionKeyFromActionIdentifier(string actionIdentifier)
		{
			return "cw_" + actionIdentifier + "_description";
		}

		public void RaiseUpdateDataEvent()
		{
			this.SetData();
			this.owner.OnUpdateVehicleWheelData(this.wheelDataAttachment);
		}

		/// <summary>
		/// Slot order for back actions: the first goes to slot 6, the second to 9, and so on;
		/// together with frontActionIndexes every one of the twelve slots is used once.
		/// </summary>
		private static readonly int[] backActionIndexes = new int[]
		{
			6,
			9,
			7,
			5,
			8,
			4
		};

		private static readonly int[] frontActionIndexes = new int[]
		{
			0,
			3,
			1,
			11,
			2,
			10
		};

		private PlayerVehicleMovement owner;

		private List<WheelItemData> wheelDataAttachment = new List<WheelItemData>(12);
	}
}
