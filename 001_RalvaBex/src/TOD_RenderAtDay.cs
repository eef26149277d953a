/*
 * Shows its renderer only while the sky reports day, checked at Start and every frame.
 */
using UnityEngine;

public class TOD_RenderAtDay : TOD_Render
{
	protected void Start()
	{
		SetState(TOD_Sky.Instance.IsDay);
	}

	protected void Update()
	{
		SetState(TOD_Sky.Instance.IsDay);
	}
}
