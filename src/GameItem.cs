/*
 * Listing data for another game; url returns a fixed web address when androidID is "0", and
 * otherwise a store URI built from androidID.
 */
using UnityEngine;

public class GameItem : MonoBehaviour
{
	public string title;
	public Texture icon;
	public string description;
	public int itunesID;
	public int itunesIPADID;
	public string androidID;
	public string url {
		get {
			if (androidID.Equals("0")) {
				return "http://partners.handango.com/smartphone/home.jsp?siteId=YOUR_SITE_ID";
			} else {
				return string.Format("market://details?id={0}", androidID);
			}
		}
	}
}
