using UnityEngine;

public class BGParallax : MonoBehaviour
{
	public BGParallax ChainObject;
	public Renderer mRenderer;

	void Awake()
	{
		if (mRenderer == null)
		{
			mRenderer = GetComponent<Renderer>();
		}
	}
}
