/*
 * Completes its achievement after count pickups of the bonus named bonusName. Completion triggers
 * only at exactly zero, so a starting count of zero never completes.
 */
using UnityEngine;

[RequireComponent(typeof(Achivement))]
public class BonusChecker : MonoBehaviour
{
	public string bonusName;
	
	private int count;

	protected void Awake(){
		useGUILayout = false;
		count = GetComponent<Achivement>().count;
	}
	
	protected void OnEnable()
	{
		Messenger<Bonus>.AddListener("BonusTake", take);
	}
	
	protected void OnDisable()
	{
		Messenger<Bonus>.RemoveListener("BonusTake", take);
	}
	
	private void take(Bonus bonus){
		if(bonus.bonusName == bonusName){
			count -= 1;
			if(count == 0){
				gameObject.SendMessage("Complete");
				Destroy(this);
			}
		}
	}
}
