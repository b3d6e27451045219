/*
 * Marks an achievement as done and keeps that flag in PlayerPrefs under uid. Complete sets the
 * flag, then broadcasts AchivementCompleted with this achievement to listeners.
 */
using UnityEngine;

public class Achivement : MonoBehaviour
{
	public const string serverUrl = "http://norranex.example/games/thecatch";
	
	/// <summary>
	/// The uid is the PlayerPrefs key for completion and the page name in url.
	/// </summary>
	public string uid = System.Guid.NewGuid().ToString("N");
	public string shortTitle;
	public string title;
	public string target;
	public string description;
	
	public Texture image;
	
	public int moneys;
	public int points;
	
	public int count; // count for complete achivement
	
	public Achivement[] nexts;
	
	
	protected void Awake(){
		useGUILayout = false;
	}
	
	
	public string url {
		get { return string.Format("{0}/{1}.html", serverUrl, uid);}
	}

	public void Complete(){
		Completed = true;
		Messenger<Achivement>.Invoke("AchivementCompleted", this);
	}

	public bool Completed {
		get { 
   			return PlayerPrefs.GetInt(uid, 0) == 1;
		}
		// The setter writes 1 whatever value is assigned.
		set {
			PlayerPrefs.SetInt(uid, 1);
			PlayerPrefs.Save();
		}
	}
}
