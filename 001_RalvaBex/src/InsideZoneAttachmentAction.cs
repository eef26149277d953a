using System.Collections.Generic;
using UnityEngine;

using AttachmentState = BaseAction.State;

/// <summary>
/// Trigger an attachment action inside a zone.
/// Useful for a trailer container with hinges that needs to open only when stopped inside a dump zone.
/// </summary>
public class InsideZoneAttachmentAction : BaseVehicleAttachmentAction
{
	[SerializeField]
	private InteractableZoneCollider zoneCollider;

	[SerializeField]
	private BaseVehicleAttachmentAction attachmentActionOnInteract;

	private bool isInsideZone;

	/// <summary>
	/// Awake function
	/// </summary>
	private void Awake()
	{
		IsWorkModeAction = false;

		// Subscribed once here and never removed in this class, so this component stays a listener
		// for as long as the connected action lives.
		attachmentActionOnInteract.OnCurrentStateChanged += OnAttachmentActionStateChanged;

		if (zoneCollider != null)
		{
			zoneCollider.onCollisionEnter_Interaction += OnZoneCollisionEnter;
			zoneCollider.onCollisionExit_Interaction += OnZoneCollisionExit;
		}
	}

	/// <summary>
	/// Called when the state of the connected action has changed.
	/// </summary>
	/// <param name="newState">new state</param>
	private void OnAttachmentActionStateChanged(AttachmentState newState)
	{
		// Deliveries run only on the transition into Active, so every enter of a zone triggers one
		// full unload.
		if (newState != AttachmentState.Active)
		{
			return;
		}

		if (zoneCollider == null || !isInsideZone)
		{
			return;
		}

		// An attachment can overlap several zones at once; each one gets its own delivery in turn.
		List<InteractableZone> collisionZones = zoneCollider.GetAllCollidingZones();

		foreach(InteractableZone interactableZone in collisionZones)
		{
			switch (interactableZone.ZoneType)
			{
				case ZoneType.DepositSilo:
					DropStorageToSilo(interactableZone);
					break;
				case ZoneType.DepositTradingPost:
					SellStorageToTradingPost(interactableZone);
					break;
				case ZoneType.DepositAnimalPenFood:
					DropAnimalPenFood(interactableZone);
					break;
				case ZoneType.DepositAnimalPenWater:
					DropAnimalPenWater(interactableZone);
					break;
			}
		}
	}

	private void DropAnimalPenFood(InteractableZone interactableZone)
	{
		PenObject penObject = interactableZone.ConnectedData as PenObject;
		if (penObject == null)
		{
			Debug.LogWarning("DropAnimalPenFood: interactableZone doesn't have PenObject as attached data!");
			return;
		}

		float availableHay = (float)owner.playerAttachmentData.storage.GetStorageLiter(FarmStorageType.Hay);
		float availableFood = (float)owner.playerAttachmentData.storage.GetStorageLiter(FarmStorageType.Food);

		float hayForAnimals = 0;
		float foodForAnimals = 0;

		// Hay leaves storage in whole 3000-liter steps: 1200 liters accepted by the pen becomes
		// 3000 removed, and 3001 becomes 6000.
		float balerCartCapacity = 3000f;

		//insert hay into the pen fence until it is full
		if (availableHay > 0)
		{
			// AddFood appears to return the part it could not take, so the difference is what the
			// pen accepted.
			hayForAnimals = availableHay - penObject.AddFood(Mathf.RoundToInt(availableHay));				// current amount in liters to be added to the fence
			hayForAnimals = Mathf.CeilToInt(hayForAnimals / balerCartCapacity) * balerCartCapacity;			// full bales of amount of hay needed
		}

		//insert food into the pen fence until it is full
		if (availableFood > 0)
		{
			// The cast truncates, so a fractional remainder below one liter stays in storage.
			foodForAnimals = availableFood - penObject.AddFood((int)availableFood);
		}

		//remove the added amounts from storage
		owner.playerAttachmentData.storage.TryRemoveStorageLiter(FarmStorageType.Hay, hayForAnimals);
		// Food is removed as the exact accepted amount, with no rounding to a bale size.
		owner.playerAttachmentData.storage.TryRemoveStorageLiter(FarmStorageType.Food, foodForAnimals);
	}

	public void DropAnimalPenWater(InteractableZone interactableZone)
	{
		PenObject penObject = interactableZone.ConnectedData as PenObject;
		if (penObject == null)
		{
			Debug.LogWarning("DropAnimalPenWater: interactableZone doesn't have PenObject as attached data!");
			return;
		}

		int availableWater = owner.playerAttachmentData.storage.GetStorageAmount(FarmStorageType.Water);
		
		// The amount removed is the water offered minus what the trough hands back.
		int waterForAnimals = availableWater - penObject.AddWater(availableWater);//count the amount of water that we can add to the trough

		//remove consumed amount from storage
		owner.playerAttachmentData.storage.TryRemoveStorageAmount(FarmStorageType.Water, waterForAnimals);
	}

	private void DropStorageToSilo(InteractableZone interactableZone)
	{
		FarmGroup farmGroup = interactableZone.ConnectedData as FarmGroup;
		FarmStorage farmStorage = (farmGroup != null) ? farmGroup.GetFarmDataStorage() : null;

		if (farmGroup == null || farmStorage == null)
		{
			Debug.LogWarning("DropStorageToSilo: interactableZone has ZoneType.DepositSilo but doesn't have FarmGroup as attached data!");
			return;
		}

		List<FarmStorageTypeInfo> storages = owner.playerAttachmentData.storage.GetStorages();

		foreach (FarmStorageTypeInfo storage in storages)
		{
			// Each stored type is moved in full, taken from the vehicle and then added to the farm
			// silo.
			owner.playerAttachmentData.storage.TryRemoveStorageLiter(storage.StorageType, storage.Amount);
			farmStorage.AddStorageLiter(storage.StorageType, storage.Amount);
		}
	}

	private void SellStorageToTradingPost(InteractableZone interactableZone)
	{
		POIVehicleCheck poiDropoff = interactableZone.ConnectedData as POIVehicleCheck;
		if (poiDropoff == null)
		{
			Debug.LogWarning("DropStorageToSilo: interactableZone has ZoneType.DepositTradingPost but doesn't have POIDropoff as attached data!");
			return;
		}

		List<FarmStorageTypeInfo> storages = owner.playerAttachmentData.storage.GetStorages();

		foreach (FarmStorageTypeInfo storage in storages)
		{
			// Storage is emptied before the ids are checked, so a type with no product id is
			// removed without being sold.
			owner.playerAttachmentData.storage.TryRemoveStorageLiter(storage.StorageType, storage.Amount);

			string poiId = poiDropoff.id;//id of the trading post in the scene
			string productId = DataSheet.ProductModel.GetIdByStorageType(storage.StorageType);//id of the product

			if (string.IsNullOrEmpty(poiId) || string.IsNullOrEmpty(productId))
			{
				continue;
			}

			// The amount is truncated to whole units for the sale.
			SingleSceneSingleton<EconomyManager>.Instance.SellToTradingPost(poiId, productId, (int)storage.Amount);
		}
	}

	/// <summary>
	/// Called when the Zone what the attached collider collides with enters a specific zone.
	/// </summary>
	/// <param name="collisionZone">collision zone event data</param>
	private void OnZoneCollisionEnter(InteractableZone collisionZone)
	{
		isInsideZone = true;
		SetActionState();
	}

	/// <summary>
	/// Called when the Zone what the attached collider collides with exits a specific zone.
	/// </summary>
	/// <param name="collisionZone">collision zone event data</param>
	private void OnZoneCollisionExit(InteractableZone collisionZone)
	{
		isInsideZone = false;
		SetActionState();
	}

	/// <summary>
	/// Called when behaviour is disabled
	/// </summary>
	private void OnDisable()
	{
		// Clearing the flag on disable sends the action back to Idle, so it fires again when
		// re-enabled inside a zone.
		isInsideZone = false;
		SetActionState();
	}

	/// <summary>
	/// Set action state
	/// </summary>
	public override void SetActionState()
	{
		TriggerStateChange();
	}

	/// <summary>
	/// Trigger state change
	/// </summary>
	public override void TriggerStateChange()
	{
		// The state depends only on the zone flag; leaving any one zone clears it even if another
		// overlap remains.
		if (isInsideZone)
		{
			CurrentState = AttachmentState.Active;
		}
		else
		{
			CurrentState = AttachmentState.Idle;
		}
	}
}
