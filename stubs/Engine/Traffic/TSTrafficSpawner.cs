// Stand-in for the traffic system's TSTrafficSpawner: spawns nothing; keeps the manager it belongs to.
using UnityEngine;

public class TSTrafficSpawner : MonoBehaviour
{
	public TSMainManager manager;
}
