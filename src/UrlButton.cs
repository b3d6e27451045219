using UnityEngine;

public class UrlButton : MonoBehaviour 
{
	public string urlIos;
	public string urlAndroid;

	protected void Start()
	{
		useGUILayout=false;
	}

	protected void OnClick()
	{
#if UNITY_IPHONE
		Application.OpenURL(urlIos);
#else
		Application.OpenURL(urlAndroid);
#endif
	}
}
