using UnityEngine;

public class UIManager : MonoBehaviour
{
	public static UIManager Instance;

	public float topBorder;
	public float bottomBorder;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(this);
			return;
		}

		topBorder = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
		bottomBorder = Camera.main.ScreenToWorldPoint(Vector3.zero).y;
	}
}
