/*
 * Shop entry for a cat; Purchased is a boolean preference keyed by the GameObject's name, so
 * renaming the object reads a different key.
 */
using UnityEngine;
using System;

public class CatItem : MonoBehaviour
{
	public Cat cat;
	public Transform icon;
	public string title;
	public string description;
	public int price;
	public AudioClip clip;
	public string uid = Guid.NewGuid().ToString();
	
	public bool Purchased {
		get {
			return Utils.GetBoolPrefs(gameObject.name);
		}
		set {
			Utils.SetBoolPrefs(gameObject.name, value);
		}
	}
}
