using UnityEngine;

/// <summary>
/// On a sky or a background. A sky (ChainObject: the sky above it, the chain closing into a loop) that
/// is all below the camera's view moves up above the highest sky of its chain, so the skies keep
/// covering the view. A background (no ChainObject) goes inactive there, so GameManager can spawn it
/// again. After the space start each takes a space sprite as it goes.
/// </summary>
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

	void Update()
	{
		if (mRenderer.isVisible || transform.position.y > Camera.main.transform.position.y)
		{
			return;
		}

		if (ChainObject == null)
		{
			if (GameManager.instance.isSpaceEnabled)
			{
				GetComponent<SpriteRenderer>().sprite = GameManager.instance.GetSpaceSprite();
			}
			gameObject.SetActive(false);
			return;
		}

		BGParallax highest = ChainObject;
		for (BGParallax sky = ChainObject; sky != this; sky = sky.ChainObject)
		{
			if (sky.transform.position.y > highest.transform.position.y)
			{
				highest = sky;
			}
		}
		transform.position = new Vector3(transform.position.x, highest.mRenderer.bounds.max.y + mRenderer.bounds.size.y / 2, transform.position.z);
		if (GameManager.instance.isSpaceEnabled)
		{
			GetComponent<SpriteRenderer>().sprite = GameManager.instance.GetSpaceParrallax();
		}
	}
}
