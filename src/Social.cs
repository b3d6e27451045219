/*
 * Wraps Facebook login, Graph API calls and avatar downloads behind one persistent singleton.
 * Login registers loginSucceeded, which reads the user's id and name, fetches an app access token,
 * registers the app's achievements and raises logedIn. Score, friend and achievement calls are
 * asynchronous and answer through callbacks, reading the user and app tokens kept in fields.
 * GetAppScores falls back to a local score when IsSessionValid is false. Downloaded textures are
 * cached per URL in one dictionary shared by all callers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine.SocialPlatforms;

public class Social : MonoBehaviour
{
	public const string appID="YOUR_FACEBOOK_APP_ID";
	public const string appSecret="YOUR_FACEBOOK_APP_SECRET";
	public const string appNamespace="catchns";

	/// <summary>
	/// Static, so listeners can subscribe before the singleton exists; raised at the end of the
	/// login chain.
	/// </summary>
	public static event EventHandler logedIn;

	static Social _instance;

	public static Social instance
	{
		get
		{
			// Unity's bool test on Object is also false for a destroyed instance, so a new one is
			// built then. AddComponent runs Awake at once, which sets _instance before the return.
			if (!_instance)
			{
				var go=new GameObject("Social");
				DontDestroyOnLoad(go);
				go.AddComponent<Social>();
			}
			return _instance;
		}
	}

	protected void Awake()
	{
		_instance=this;
		useGUILayout=false;	

		facebook = Facebook.instance;
	}

	#region UI
	public static bool IsLiked()
	{
		// A missing key reads as 0, so a player who never tapped Like counts as not liked.
		return PlayerPrefs.GetInt("liked")==1;
	}
	public void Like()
	{
		// The flag is stored when the page is opened; nothing checks the page afterwards.
		PlayerPrefs.SetInt("liked",1);
		Application.OpenURL("https://www.facebook.com/Quaravo");
	}
	#endregion

	public void Login()
	{
		Login(null);
	}
	
	public void Login(Action handler)
	{
		FacebookBinding.init(appID);
		FacebookBinding.loginWithRequestedPermissions(new string[]{"friends_games_activity","publish_actions"});
		// Removing before adding keeps repeated logins from stacking duplicate success handlers.
		FacebookManager.loginSucceededEvent -= loginSucceeded;
		FacebookManager.loginSucceededEvent += loginSucceeded;
	}

	private void loginSucceeded()
	{
		accessToken = FacebookBinding.getAccessToken();

		Dictionary<string,object> param = new Dictionary<string, object> 
		{
			{"accessToken",accessToken}
		};
		
		// On a Graph error the chain stops here and logedIn is not raised.
		facebook.graphRequest("me",Prime31.HTTPVerb.GET,param,(error,obj)=>
		{
			if(error!=null)
				return;
			
			printObj(obj);
			
			var hash=obj as Hashtable;
			if (hash!=null)
			{
				meID=hash["id"].ToString();
				meName=hash["name"].ToString();
				// registerAchieves runs only when a token came back, but logedIn fires either way.
				getAppAccessToken((res)=>
				{
					if (res!=null)
						registerAchieves();
					if (Social.logedIn!=null)
						Social.logedIn(this,EventArgs.Empty);
				});
			}
		});
	}

	void registerAchieves()
	{
		// display_order starts at 100 and steps by 10: the first achievement posts 100, the second
		// 110, the third 120.
		int order=10;
		foreach(var achive in App.instance.achivements)
		{
			RegisterAchievement(achive.url,order++*10);
		}
	}
	
	public void Logout()
	{
		FacebookBinding.logout();
		// Clearing the app token makes IsSessionValid false, so GetAppScores then uses the local
		// score.
		appAccessToken = null;
		accessToken = null;
	}

	public void GetTexture(string url,System.Action<Texture> complete)
	{
		StartCoroutine(getTexture(url,complete));
	}

	public void GetAvatar(string userID,System.Action<Texture> complete)
	{
		// A null or empty id starts nothing, and the callback is never called.
		if (!string.IsNullOrEmpty(userID))
			StartCoroutine(getTexture(string.Format("http://graph.facebook.com/{0}/picture",userID),complete));
	}

	/// <summary>
	/// Each textures entry holds either the pending callbacks for a URL still downloading or the
	/// finished Texture. The first request stores its callback and downloads. Later requests for
	/// that URL during the download are combined into the stored delegate, which is read back when
	/// the download ends. Example: A asks, B asks before it finishes, the entry becomes A+B, and
	/// both get the one result.
	/// </summary>
	IEnumerator getTexture(string url,System.Action<Texture> complete)
	{
		object tex=null;

		

		if (!textures.TryGetValue(url, out tex))
		{
			textures[url]=complete; // take a texture slot
			WWW web=new WWW(url);
			yield return web;

			// we got cached action
			complete=textures[url] as System.Action<Texture>;

			if (string.IsNullOrEmpty(web.error))
			{
				tex=web.texture;
				textures[url]=tex;
			}
			else
				textures.Remove(url);
			// On failure the entry was removed so a later call retries, and every waiter gets null
			// here.
			complete(tex as Texture);
		}
		else
		{
			if (tex is System.Action<Texture>)
			{
				var action=tex as System.Action<Texture>;

				action+=complete;
				textures[url]=action;

			}
			else if (tex is Texture)
			{
				if (complete!=null)
					complete(tex as Texture);
			}
		}
	}
	
	public bool IsSessionValid()
	{
		// Needs both a live platform session and the app token fetched after login.
		return FacebookBinding.isSessionValid() && appAccessToken!=null;
	}

	Dictionary<string,object> textures=new Dictionary<string,object>();

	private Facebook facebook;
	
	/// <summary>
	/// Set by loginSucceeded; PostAchivement and PostScore build their paths from it.
	/// </summary>
	public string meID;
	private string meName;

	private string accessToken;
	private string appAccessToken;

	public void RegisterAchievement(string url,int order)
	{
		string resourse = "YOUR_FACEBOOK_APP_ID/achievements";
		
		Dictionary<string,object> post=new Dictionary<string, object>
		{
			{"achievement",url},			
			{"display_order",order},
			{"app_access_token",appAccessToken},
			{"access_token",appAccessToken}
		};

		// Sent with the app token under both parameter names; the result is only printed, not
		// returned.
		facebook.post(resourse, post, (error, obj) => 
		{
			if (string.IsNullOrEmpty(error))
				printObj(obj);
			else
				print(error);
		});		
	}

	public void PostAchivement(string url)
	{
		string resourse = meID+"/achievements";
		Dictionary<string,object> post=new Dictionary<string, object>
		{
			{"achievement",url},
			{"app_access_token",appAccessToken},
			{"access_token",appAccessToken}
		};

		facebook.post(resourse, post, (error, obj) => 
		{
			if (string.IsNullOrEmpty(error))
			{
				print("Achievement posted");
				printObj(obj);
			}
			else
				print("ERROR:"+error);
		});		
	}

	public void PostScore(int score,Action<bool> complete)
	{
		// Without the app token the callback gets false at once and nothing is sent.
		if (appAccessToken==null)
		{
			Debug.Log("you must first retrieve the app access token before posting a score");
			complete(false);
			return;
		}
		
		string resourse = meID+"/scores";

		Dictionary<string,object> post=new Dictionary<string, object>
		{
			{"score",score.ToString()},
			{"app_access_token",appAccessToken},
			{"access_token",appAccessToken}
		};
		print ("PostScore started");	
		facebook.post(resourse, post, (error, obj) => 
		{
			                          
			if (string.IsNullOrEmpty(error))
			{
				printObj(obj);
				if (complete!=null)
					complete(true);
			}
			else
			{				
				print("ERROR:"+error);
				if (complete!=null)
					complete(false);
			}
		});
	}

	public void getAppAccessToken(Action<string> completionHandler)
	{
		Dictionary<string,object> param=new Dictionary<string, object>
		{
			{"client_id",appID},
			{"client_secret",appSecret},
			{"grant_type","client_credentials"}
		};

		// Client-credentials request: a plain-text reply such as access_token=abc has the prefix
		// stripped, leaving abc. Any other reply, string or not, gives the handler null.
		Facebook.instance.get("oauth/access_token",param,(error,obj)=>
		{
			if (obj is string)
			{
				var str=obj as string;
				print(error);
				if (str.StartsWith("access_token="))
				{
					appAccessToken=str.Replace("access_token=",string.Empty);
					print("AppAccessToken received");
					completionHandler(appAccessToken);
				}
				else
					completionHandler(null);
			}
			else
			{
				completionHandler(null);
			}
		});
	}

	public void GetFriendsIDs(string userID,System.Action<string[]> complete)
	{
		string resourse = string.Format("{0}/friends",userID);

		Dictionary<string,object> param=new Dictionary<string, object> 
		{
			{"fields","installed"},
			{"access_token",accessToken}
		};
		
		Facebook.instance.get(resourse,param,(string error, object result) =>
		{
			if (error!=null)
			{
				print(error);
				return;
			}
			printObj(result);

			var ids=new List<string>();
			// The user's own id comes first, so a reply with no usable data still yields one id.
			ids.Add(userID);
			var  hash=result as Hashtable;


			if (hash!=null)
			{
				var datas=hash["data"] as ArrayList;
				if (datas!=null)
				{
					foreach(Hashtable data in datas)
					{
						bool installed=true;
						// bool.Equals(object) is true only for a boxed true, so a missing or false
						// installed field leaves that friend out.
						if (installed.Equals(data["installed"]))
						{
							ids.Add(data["id"].ToString());

						}
					}
				}
			}
			if (complete!=null)
				complete(ids.ToArray());
				                                                           
		});
	}

	public class ScoreInfo
	{
		public string userID;
		public string userName;
		public int score;
		public int position;
	}
	
	public void GetAppScores(System.Action<ICollection<ScoreInfo>> onComplete)
	{
		if (IsSessionValid())
			GetFacebookScores(onComplete);
		else
			GetLocalScores(onComplete);
	}

	public void GetLocalScores(System.Action<ICollection<ScoreInfo>> onComplete)
	{
		// Builds a one-row board: position 0, no user id, and the score saved under the scores
		// key.
		var scoreInfos=new List<ScoreInfo>();
		int position=0;
		ScoreInfo myScore=new ScoreInfo();
		myScore.userID=null;
		myScore.userName="Your score";
		myScore.position=position++;
		myScore.score=PlayerPrefs.GetInt("scores");
		scoreInfos.Add(myScore);
		onComplete(scoreInfos);

	}

	public void GetFacebookScores(System.Action<ICollection<ScoreInfo>> onComplete)
	{
		string resource = "YOUR_FACEBOOK_APP_ID/scores";

		Dictionary<string,object> param=new Dictionary<string, object> 
		{

			{"access_token",accessToken}
		};

		Facebook.instance.get(resource,param,(string error, object obj) =>
		{
			// On a Graph error or missing data the callback is never called.
			if (error!=null)
			{
				print(error);
				return;
			}
			printObj(obj);

			var hash=obj as Hashtable;
			if (hash!=null)
			{
				var datas=hash["data"] as ArrayList;
				if (datas!=null)
				{
					var scoreInfos=new List<ScoreInfo>();
					// Positions follow the reply's order, starting at 0.
					int position=0;
					foreach(Hashtable data in datas)
					{
						var user=data["user"] as Hashtable;
						
						ScoreInfo scoreInfo=new ScoreInfo();
						scoreInfo.userID=(string)user["id"];
						scoreInfo.userName=(string)user["name"];
						scoreInfo.position=position++;
						// The score comes back as a double and is truncated, e.g. 1234.0 becomes
						// 1234.
						double d=(double)data["score"];
						scoreInfo.score=(int)d;
						scoreInfos.Add(scoreInfo);
					}
					onComplete(scoreInfos);
				}
			}
		});
	}

	public class AchievementInfo
	{
		public string id;
		public string url;
		public string title;
		public string description;
		public string imageUrl;
		public List<string> users=new List<string>();
		
		public override string ToString()
		{
			// Gives the count of users, not their ids.
			return string.Format ("{0}, {1}, {2}, {3}, [{4}]", url,title,description,imageUrl,users.Count);
		}
	}
	
	public void GetAchievements(System.Action<AchievementInfo[]> complete)
	{
		string resourse = string.Format("{0}/achievements",appID);

		Dictionary<string,object> param=new Dictionary<string, object> 
		{

			{"access_token",accessToken}
		};
		Facebook.instance.get(resourse, param,(error, result) => 
		{
			if (error!=null)
			{
				print(error);
				return;
			}
			var hash=result as Hashtable;
			if (hash!=null)
			{
				var datas=hash["data"] as ArrayList;
				if (datas!=null)
				{

					// 30 is only a starting capacity; more entries still fit.
					var achives=new List<AchievementInfo>(30);
					foreach(Hashtable data in datas)
					{
						AchievementInfo achive=new AchievementInfo();
						achive.url=data["url"].ToString();
						achive.description=data["description"].ToString();
						achive.id=data["id"].ToString();
						achive.title=data["title"].ToString();
						var images=data["image"] as ArrayList;
						// Only the first image's URL is kept; with no image, imageUrl stays null.
						if (images!=null && images.Count>0)
						{
							var image=images[0] as Hashtable;
							if (image != null)
								achive.imageUrl=image["url"].ToString();
						}
						achives.Add(achive);
					}

					if (complete!=null)
						complete(achives.ToArray());
				}
			}
		});
	}

	public void FillAchievementsFriends(string userID,AchievementInfo[] achives,Action complete)
	{
		GetFriendsIDs(userID,(ids)=>{
			// Friend ids, own id first, are joined with commas, e.g. 1,2,3, for one batched
			// request.
			fillAchievementsUsers(string.Join(",",ids),achives,()=>
			                       {

				complete();
			                       });
		});
	}

	void fillAchievementsUsers(string ids,AchievementInfo[] achives,Action complete)
	{
		string resource = "/achievements";

		Dictionary<string,object> param=new Dictionary<string, object> 
		{
			{"ids",ids},
			{"access_token",accessToken},
			{"app_access_token",appAccessToken}
		};
		print ("User ids:" +ids);
		Facebook.instance.get(resource,param,(error, result) => 
		{
			if (error!=null)
			{
				print(error);
				return;
			}
			var dict=new Dictionary<string,AchievementInfo>();
			// Indexes the given achievements by URL and empties their user lists, so repeated
			// calls don't pile up ids; two achievements with the same URL make Add throw.
			foreach(var achive in achives)
			{
				dict.Add(achive.url,achive);
				achive.users.Clear();
			}


			printObj(result);
			var hash=result as Hashtable;
			if (hash!=null)
			{
				// Each value of the reply table is read as one user's data.
				foreach(Hashtable user in hash.Values)
				{
					var ach=(Hashtable)user["achievements"];
					if (ach!=null)
					{
						var datas=ach["data"] as ArrayList;
						if (datas!=null)
						{
							foreach(Hashtable data in datas)
							{
								var app=(Hashtable)data["application"];
								
								// Only entries from this app count; string.Equals(object) fails
								// for a non-string id.
								if (appID.Equals(app["id"]))
								{
									var achieve=(Hashtable)data["achievement"];
									var url=achieve["url"].ToString();
									AchievementInfo  achiveInfo;
									if (dict.TryGetValue (url, out achiveInfo))
									{
										var from=(Hashtable)data["from"]; 
										achiveInfo.users.Add(from["id"].ToString());
									}
								}
							}
						}
					}
				}
			}
			if (complete!=null)
				complete();
		});
	}

	public void InviteFriends()
	{
		Dictionary<string, string> dict=new Dictionary<string, string>();
		dict.Add("method", "apprequests");
		dict.Add("title", "Invite");
		dict.Add("message", "Come play with me! I will probably win, but let's give it a try.");
		// Opens the platform's app request dialog with a fixed title and message.
		FacebookBinding.showDialog("apprequests", dict);
	}

	private void printObj(object obj)
	{
	}
}
