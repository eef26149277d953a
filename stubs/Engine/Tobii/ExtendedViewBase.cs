// Stand-in for Tobii's ExtendedViewBase: with no device the view is never turned; the settings are plain fields.
using System.Collections;
using UnityEngine;

namespace Tobii.Gaming
{
	public class ExtendedViewBase : MonoBehaviour
	{
		public bool IsEnabled = true;
		public float GazeViewSensitivityScale = 1f;
		public float GazeViewSensitivityScaleGazeOnly = 1f;
		public float HeadViewSensitivityScale = 1f;
		public float HeadViewSensitivityScaleHeadOnly = 1f;
		// Head offsets from the tracker: always 0 without a device.
		public float HeadYawOffset;
		public float HeadPitchOffset;

		protected void UpdateCameraWithoutExtendedView(Camera usedCamera)
		{
		}

		protected void UpdateCameraWithExtendedView(Camera usedCamera)
		{
		}

		// Turns the transform by the extended-view yaw and pitch, which are 0 without a device.
		protected void Rotate(Transform cameraTransform, float fovScalingFactor, Vector3 up, bool isFirstPerson)
		{
		}

		protected Vector2 GetGazeViewTarget()
		{
			return Vector2.zero;
		}

		// Puts the local rotation back once the frame has been rendered.
		protected IEnumerator ResetCameraLocal(Quaternion localRotation, Transform cameraTransform)
		{
			yield return new WaitForEndOfFrame();
			cameraTransform.localRotation = localRotation;
		}
	}
}
