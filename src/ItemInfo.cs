/*
 * Describes an upgradable item whose level is stored in PlayerPrefs under "level" plus itemName;
 * Start destroys the object after start + delta * level seconds, e.g. 2 + 1 * 3 = 5 at level 3.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
	public string itemName;
	public string info;
	public GameObject icon;
	public string imageName;
	public string iconName;
	public int[] prices;
	public int start = 2;
	public int delta = 1;
	public string unit = "sec";
	
	protected void Start()
	{
		useGUILayout = false;
		Destroy(gameObject, GetTimeForCurrentLevel());
	}
	
	public int GetPriceForLevel(int level)
	{
		// Only levels 1 to prices.Length - 1 have a price; level 0 or any level past the array
		// gives 1000000.
		if (0 < level && level < prices.Length) {
			return prices[level];
		} else {
			return 1000000;
		}
	}
	
	public int Level {
		get {
			return PlayerPrefs.GetInt("level" + itemName);
		}
		set {
			PlayerPrefs.SetInt("level" + itemName, value);
		}
	}
	
	public int GetTimeForCurrentLevel()
	{
		return GetTimeForLevel(Level);
	}
	
	public int GetTimeForLevel(int level)
	{
		return start + delta * level;
	}
}
