/*
 * At start, if a TSMainManager exists in the scene and a prefab is set, spawns one traffic spawner
 * at this object's position, links it to that manager and parents it here; otherwise it creates
 * nothing.
 */
using UnityEngine;

public class TrafficSpawnerAttacher : MonoBehaviour
{
    [HideInInspector]
    public TSTrafficSpawner attachedTrafficSpawner;

    [SerializeField]
    private TSTrafficSpawner trafficSpawnerPrefab;

    private void Start()
    {
        TSMainManager tsMainManager = FindObjectOfType<TSMainManager>();

        if (tsMainManager != null && trafficSpawnerPrefab != null)
        {
            attachedTrafficSpawner = Instantiate(trafficSpawnerPrefab, transform.position, Quaternion.identity);
            attachedTrafficSpawner.manager = tsMainManager;

            attachedTrafficSpawner.transform.SetParent(transform);
        }
    }
}
