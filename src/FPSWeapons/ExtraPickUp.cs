/*
 * Shows a pickup as one of several models chosen by inventory type and hands it to the player when
 * it is collected. ShowPickUp reactivates and unparents the object, re-enables both colliders,
 * restores full scale and shows the model for the requested type. Picked adds the amount to the
 * inventory, plays an icon animation and advances the current mission when the type matches a
 * pickup mission. The Scale coroutine then shrinks the object to zero and hands it back under the
 * pooling manager, inactive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
public class ExtraPickUp : MonoBehaviour
{
	[System.Serializable]
	public class PickUp
	{
		[SerializeField]
		string name;
		public InventoryType type;
		public GameObject pickupObject;
		public float ammount;
		
	}
	
	
	
	public PickUp currentPickUp;
	public List <PickUp> pickups ;
	public GameObject particle ;
	float tempTime ;
	BoxCollider boxCollider;
	CapsuleCollider capsuleCollider ;
	
	
	/// <summary>
	/// If several entries match, all their models are shown and the last becomes currentPickUp; if
	/// none match, currentPickUp keeps its previous value.
	/// </summary>
	public void ShowPickUp (InventoryType _type)
	{
		ResetObject ();
		for (int i = 0; i < pickups.Count; i++)
		{
			
			if (pickups[i].type.Equals (_type) && pickups[i].pickupObject)
			{
				currentPickUp = pickups[i];
				pickups[i].pickupObject.SetActive (true);
			}
		}
	}
	
	public void Picked ()
	{
        GameController.Instance.inventory.AddPickUpItem(currentPickUp.type, currentPickUp.ammount);
        
		// An enum's GetHashCode returns its underlying value, so the icon index is the type's enum
		// number.
		GameController.Instance.uiController.IconAnimation(new Vector3(Screen.width/2,Screen.height / 2, 0), GameController.Instance.inventory.ivAnimation.startPos.position, currentPickUp.type.GetHashCode());
		switch (GameController.Instance.currentMissionHandler.currentMissionType)
		{
			case MissionHandler.MissionType.PickHealth:
			if (currentPickUp.type.Equals(InventoryType.Health)) GameController.Instance.currentMissionHandler.NextMission();
			break;
			
			case MissionHandler.MissionType.PickShield:
			if (currentPickUp.type.Equals(InventoryType.Shield)) GameController.Instance.currentMissionHandler.NextMission();
			break ;
			
			case MissionHandler.MissionType.PickWeapon :
			// Any type other than Health, Shield or Ammo counts as a weapon for this mission.
			if (!currentPickUp.type.Equals(InventoryType.Health) && !currentPickUp.type.Equals(InventoryType.Shield) && !currentPickUp.type.Equals(InventoryType.Ammo))
			{
				GameController.Instance.currentMissionHandler.NextMission();
			}
			break ;
		}
		tempTime = 0;
		StopCoroutine (Scale());
		StartCoroutine (Scale());
	}
	
	
	
	IEnumerator Scale ()
	{
		tempTime +=Time.deltaTime ;
		// The factor doubles tempTime, so the shrink takes half a second, e.g. tempTime 0.25 gives
		// half scale.
		transform.localScale = Vector3.Lerp (Vector3.one, Vector3.zero, tempTime *2);
		yield return null;
		// Lerp clamps at a factor of 1 and returns exactly zero, so this exact comparison does end
		// the loop.
		if (!transform.localScale.Equals (Vector3.zero))
		{
			StopCoroutine (Scale());
			StartCoroutine (Scale ());
		}
		else
		{
			
			currentPickUp.pickupObject.SetActive (false);
			transform.SetParent(PoolingManager.Instance.gameObject.transform);
			gameObject.SetActive (false);
			StopCoroutine (Scale());
			
		}
	}
	
	
	void ResetObject ()
	{
		gameObject.SetActive (true);
		transform.parent = null;
		if (!boxCollider)
		boxCollider = gameObject.GetComponent <BoxCollider >();
		if (!capsuleCollider)
		capsuleCollider = gameObject.GetComponent <CapsuleCollider>();
		boxCollider.enabled  = true;
		capsuleCollider.enabled = true;
		transform.localScale = Vector3.one;
	}
}
}
