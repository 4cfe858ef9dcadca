using UnityEngine;

public class TryCharacterManager : MonoBehaviour
{
	public static TryCharacterManager instance;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(this);
		}
	}
}
