/*
 * Plain data holder pairing a text with a sprite name.
 */
using UnityEngine;

public class Notification {

	public string text;
	public string spriteName;
}
