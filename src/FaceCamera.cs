using UnityEngine;

// Billboard: turns its transform to face the game camera.
public class FaceCamera : MonoBehaviour
{
	public void LookAtCamera()
	{
		CameraController oCamera = CameraController.Instance;
		if (oCamera != null)
		{
			Transform camTransform = oCamera._transform != null ? oCamera._transform : oCamera.transform;
			transform.rotation = camTransform.rotation;
		}
	}
}
