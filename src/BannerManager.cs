/*
 * Hides banners. DisableActiveBanners switches off each non-null banner that is itself active and
 * leaves the others untouched.
 */
using UnityEngine;

public class BannerManager : MonoBehaviour
{
	public static BannerManager instance;

	public GameObject[] banners;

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

	public void DisableActiveBanners()
	{
		for (int i = 0; i < banners.Length; i++)
		{
			if (banners[i] != null && banners[i].activeSelf)
			{
				banners[i].SetActive(false);
			}
		}
	}
}
