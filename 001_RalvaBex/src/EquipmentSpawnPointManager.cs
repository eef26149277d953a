/*
 * Registers itself as the scene's singleton in Awake and answers queries for spawn point holders:
 * a linear scan for the first listed holder that still has an empty point, and direct access to
 * the shop holder.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentSpawnPointManager : SingleSceneSingleton<EquipmentSpawnPointManager>
{
    public EquipmentSpawnPointHolder shopSpawnPoints;
    public EquipmentSpawnPointHolder backupSpawnPoints;

    public List<EquipmentSpawnPointHolder> spawnPointHolders = new List<EquipmentSpawnPointHolder>();

    protected override void Awake()
    {
        SetInstance(this);
    }

    public EquipmentSpawnPointHolder GetPointWithEmptySpot()
    {
        for (int i = 0; i < spawnPointHolders.Count; i++)
        {
            // The empty point found here is discarded and only its holder is returned.
            EquipmentSpawnPoint spawnPoint = spawnPointHolders[i].GetEmptySpawnPoint();
            if (spawnPoint != null)
            {
                return spawnPointHolders[i];
            }
        }

        Debug.LogWarning("No empty spot found!");
        return null;
    }

    public EquipmentSpawnPointHolder GetShopSpawnPointHolder()
    {
        return shopSpawnPoints;
    }
}
