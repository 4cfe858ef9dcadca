/*
 * A serializable bundle of one look's level textures and its base, sky and background sprites.
 */
using UnityEngine;

[System.Serializable]
public class LevelAssets
{
	public string PlayerName;
	public Texture LevelTexture;
	public Texture Edge;
	public Sprite Base;
	public Sprite Sky1;
	public Sprite Sky2;
	public Sprite[] BgTextures;
}
