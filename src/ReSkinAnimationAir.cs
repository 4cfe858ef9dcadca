/*
 * Each LateUpdate, replaces this object's own renderer sprite with the same-named sprite from the
 * Air/spriteSheetName sheet, overriding the animated frame.
 */
using UnityEngine;
using System;

public class ReSkinAnimationAir : MonoBehaviour
{
	public string spriteSheetName;

	private Sprite[] subSprites;

	private void Start ()
	{
		this.subSprites = Resources.LoadAll<Sprite> ("Air/" + this.spriteSheetName);
	}
	
	void LateUpdate ()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();

		string spriteName = sr.sprite.name;

		// No match leaves the animated sprite unchanged.
		Sprite newSprite = Array.Find(subSprites, item => item.name == spriteName);

		if (newSprite) 
		{
			sr.sprite = newSprite;
		}
	}
}
