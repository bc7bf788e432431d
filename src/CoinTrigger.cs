/*
 * Collects the coin when the player sphere touches it, then hides it and its children.
 */
using UnityEngine;

public class CoinTrigger : MonoBehaviour
{
	public int coinNum;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == Global.osySphere)
		{
			Global.CoinCollected(transform.position, this);
			foreach(Transform child in transform) child.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
	}
}
