/*
 * Marks a trigger object as a zone of a given kind, carrying an arbitrary linked component, and
 * notifies subscribers when it is disabled so a collider tracking it can treat that as leaving.
 */
using TSInput;
using UnityEngine;

/// <summary>
/// Values are sequential from zero and stored as ints in serialized zones, so inserting a member
/// before the end shifts the meaning of saved values.
/// </summary>
public enum ZoneType:int
{
	House = 0,
	Barn,
	Town,
	Train,
    Workbench,
    Mine,
    Tractor,
    Cowshed,
    Credits,
    WithdrawWater,
    WithdrawSlurry,
    WithdrawSilo,
    WithdrawSeed,
    WithdrawPesticide,
    WithdrawManure,
    WithdrawFood,
    WithdrawFertilizer,
    DepositTradingPost,
    DepositSilo,
    DepositAnimalPenWater,
    DepositAnimalPenFood
}

public class InteractableZone : MonoBehaviour
{
    #region PUBLIC
    public delegate void InteractableZoneEvent(InteractableZone interactableZone);
    public event InteractableZoneEvent onInteractableZoneDisabled;
    #endregion

    #region HARDCODED COMPONENTS
    [SerializeField]
    private MonoBehaviour connectedData;
    [SerializeField]
    private ZoneType zoneType;
    #endregion

    #region PUBLIC
    public object ConnectedData { get { return connectedData; } }
    public ZoneType ZoneType { get { return zoneType; } }
    #endregion

    #region UNITY
    private void OnDisable()
    {
        TriggerOnInteractableZoneDisabled();
    }
    #endregion

    #region PRIVATE
    private void TriggerOnInteractableZoneDisabled()
    {
        if (onInteractableZoneDisabled != null)
        {
            onInteractableZoneDisabled(this);
        }
    }
    #endregion
}
