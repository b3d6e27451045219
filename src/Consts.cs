/*
 * Shared constants: physics layer indices, bit masks for raycasts, and PlayerPrefs keys and prices
 * used across the game.
 */
using UnityEngine;

public static class Consts {
	
	public const int LandLayer = 8;
	/// <summary>
	/// A mask has one bit per layer, so layer 8 gives 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int LandLayerMask = 1 << LandLayer;
	
	public const int AreaLayer = 9;
	
	public const int CatLayer = 10;
	
	public const int CatDetectorLayer = 11;
	
	public const int WallLayer = 12;
	/// <summary>
	/// Layer 12 gives a mask of 4096.
	/// </summary>
	public const int WallLayerMask = 1 << WallLayer;
	
	public const int MagnetLayer = 13;
	
	public const int MagnetDetectorLayer = 14;
	
	public const int BonusLayer = 15;
	
	public const int VisualLayer = 17;

	public const int GuiLayer = 31;

	
	public const string StarOn = "starOn";
	public const string StarOff = "starOff";

	public const string Tutorial = "ShowTutorial";
	
	public const string AdsRemoved = "AdsRemoved";
	public const int AdsPrice = 10000;
}
