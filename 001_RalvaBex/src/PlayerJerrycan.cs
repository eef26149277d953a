/*
 * Shows the inventory container only while the player's fuel is above zero. Awake hides it. On
 * each enable, a coroutine waits until the player group and its data exist, subscribes to fuel
 * changes and sets the initial visibility. Disabling unsubscribes if the data can be reached.
 */
using System.Collections;
using UnityEngine;

public class PlayerJerrycan : MonoBehaviour
{
    [SerializeField]
    private GameObject InventoryContainer;

    private void Awake()
    {
        InventoryContainer.SetActive(false);
    }

    private void OnEnable()
    {
        StartCoroutine(OnEnableEnumerator());
    }

    private void OnDisable()
    {
        if (TryGetPlayerData(out PlayerData playerData))
        {
            playerData.onFuelChanged -= OnJerrycanAmountChanged;
        }
    }

    private IEnumerator OnEnableEnumerator()
    {
        PlayerData playerData = null;

        // Checked every frame. The lambda writes to the out variable, so playerData holds the
        // found data when the wait ends.
        yield return new WaitWhile(()=> !TryGetPlayerData(out playerData));

        playerData.onFuelChanged += OnJerrycanAmountChanged;

        InventoryContainer.SetActive(playerData.Fuel > 0);
    }

    private bool TryGetPlayerData(out PlayerData playerData)
    {
        playerData = null;

        if (PlayerGroupManager.PlayerGroup != null)
        {
            if (PlayerGroupManager.PlayerGroup.PlayerData != null)
            {
                playerData = PlayerGroupManager.PlayerGroup.PlayerData;

                return true;
            }
        }

        return false;
    }

    private void OnJerrycanAmountChanged(float value)
    {
        // For example, a value of 0 hides the container and 0.5 shows it.
        InventoryContainer.SetActive(value > 0);
    }
}
