/*
 * Turns on one listed object for each 3000 of stored amount, so 7500 shows the first two. It
 * recalculates only when the amount changes.
 */
using System.Collections.Generic;

using UnityEngine;

public class StorageObjectList : StorageVisualizer
{
	public List<GameObject> Objects;

	private double Unit;
	private int count;

	private double lastAmount;

	private void Awake()
	{
		foreach (GameObject item in Objects)
		{
			item.SetActive(false);
		}

		Unit = 3000.0;
	}

	protected override void Update()
	{
		if (Unit == 0.0)
		{
			return;
		}

		if (lastAmount == amount)
		{
			return;
		}

		lastAmount = amount;

		int i = (int)(amount / Unit);

		if (i < 0)
		{
			i = 0;
		}

		// count can exceed the list length. Missing or null slots are skipped but still counted.
		while (i > count)
		{
			if (count < Objects.Count && Objects[count] != null)
				Objects[count].SetActive(true);

			count++;
		}

		while (i < count)
		{
			count--;
			if (count < Objects.Count && Objects[count] != null)
				Objects[count].SetActive(false);
		}
	}
}
