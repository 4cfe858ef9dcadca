using UnityEngine;

/// <summary>
/// On the main camera: keeps it at the balloon's highest point so far.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	void LateUpdate()
	{
		if (PlayerController.instance == null)
		{
			return;
		}

		float playerY = PlayerController.instance.transform.position.y;
		if (playerY > transform.position.y)
		{
			transform.position = new Vector3(transform.position.x, playerY, transform.position.z);
		}
	}
}
