/*
 * Each LateUpdate, after animation has run, swaps every child renderer's sprite for the same-named
 * one loaded from Strings/spriteSheetName. Renderers without a sprite are skipped.
 */
using UnityEngine;
using System;

public class ReSkinAnimationString : MonoBehaviour
{
	public string spriteSheetName;

	private Sprite[] subSprites;

	private void Start ()
	{
		this.subSprites = Resources.LoadAll<Sprite> ("Strings/" + this.spriteSheetName);
	}
	
	void LateUpdate ()
	{
		SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer> ();

		foreach (var sr in srs) 
		{        
			if (sr.sprite != null)
			{  
				string spriteName = sr.sprite.name;

				// Matching is by exact sprite name, so the replacement sheet must reuse the
				// animated sheet's slice names.
				Sprite newSprite = Array.Find(subSprites, item => item.name == spriteName);

				if (newSprite) 
				{
					sr.sprite = newSprite;
				}
			}
		}
	}
}
