// Stand-in for the audio toolkit's SingletonMonoBehaviour<T>: Instance is the first component of T that woke, else any live one.
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = FindObjectOfType<T>();
			return s_instance;
		}
	}

	protected virtual void Awake()
	{
		if (s_instance == null)
			s_instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}
}
