using UnityEngine;

// Billboard: turns its transform to face the game camera.
public class FaceCamera : MonoBehaviour
{
	public void LookAtCamera()
	{
		transform.rotation = CameraController.Instance._transform.rotation;
	}
}
