/*
 * Each LateUpdate, after the Animator has set this frame's sprites, swaps every child renderer's
 * sprite for the same-named sprite in the sheet loaded from Characters/skinName. Unmatched sprites
 * stay as animated.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ReSkinAnimation : MonoBehaviour
{
	public string skinName;

	private Sprite[] subSprites;

	private void Start ()
	{
		// Loads every sprite sliced from the named sheet; lookups below match on these names.
		this.subSprites = Resources.LoadAll<Sprite> ("Characters/" + this.skinName);
	}
	
	void LateUpdate ()
	{
		SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer> ();

		foreach (var sr in srs) 
		{
			if (sr != null && sr.sprite != null)
			{
				string spriteName = sr.sprite.name;

				 // Linear search each frame, so a sheet with N sprites costs up to N name
				 // comparisons per renderer.
				 Sprite newSprite = Array.Find(subSprites, item => item.name == spriteName);

				if (newSprite) 
				{
					sr.sprite = newSprite;
				}
			}
		}
	}
}
