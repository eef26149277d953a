// Stand-in for the traffic system's TSMainManager: the scene's traffic manager; no traffic runs.
using UnityEngine;

public class TSMainManager : MonoBehaviour
{
}
