/*
 * Keeps the player's inventory slots and the panel animation that shows and hides them. Each
 * InventoryItem holds one type's purchase flag and amount and applies it as a weapon switch,
 * healing or a shield. InventorySystem registers itself on GameController in Awake and shows
 * purchased items at Start. AddPickUpItem adds collected amounts to every matching item, and
 * PlayAnimation slides and scales the panel in or out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FPSWeapons
{
public class InventoryItem : MonoBehaviour
{
	[System.Serializable]
	public class Detail
	{
		public InventoryType type;
		public bool isPurchased;
		public bool isPicked;
		public float ammount;
		public Text titleText;
	}
	public Detail itemDetail;
	
	
	void Start ()
	{
		
	}

	public bool IsPurchased ()
	{
		return itemDetail.isPurchased;
	}
	public void SetDetail ()
	{
		// The PlayerPrefs key is the type's name; a stored 1 means purchased, and a missing key
		// reads as 0.
		int i =  PlayerPrefs.GetInt (itemDetail.type.ToString (),0);
		if (i.Equals (1))
		{
			itemDetail.isPurchased = true;

		}
		else
		{
			itemDetail.isPurchased = false;
		}

		
	}
	public void Purchased ()
	{
		itemDetail.isPurchased = true;
	}
	
	public void ChangeWeapon ()
	{
		// The weapon index is the enum's underlying value.
		GameController.Instance.uiController.SwitchWeapon(itemDetail.type.GetHashCode());
		if (!IsPurchased())
		{
			// Each use takes one from the stored amount; the item hides when none is left.
			int i = (int)itemDetail.ammount;
			i-- ;
			itemDetail.ammount = i ;
			if (i <=0)
			{
				gameObject.SetActive (false);
			}
		}
	}
	
	public void AddPlayerHealth ()
	{
		// Heals up to the 100 cap: at health 70 with 50 stored, 30 is free, so 30 heals and 20
		// stays; with 20 stored, all 20 heal and the item hides.
		float availableHeath = 100-GameController.Instance.playerController.getHealth() ;
		if (availableHeath > itemDetail.ammount)
		{
			GameController.Instance.playerController.SetHealth(itemDetail.ammount);
			itemDetail.ammount = 0;
			gameObject.SetActive(false);
		}
		else
		{
			GameController.Instance.playerController.SetHealth(availableHeath);
			itemDetail.ammount = itemDetail.ammount - availableHeath;
		}
		UpdateAmmount();
		GameController.Instance.inventory.PlayAnimation();
	}
	
	public void UpdateAmmount ()
	{
		if (itemDetail.titleText)
		{
			string addtionaltext = string.Empty;
			if (itemDetail.type.Equals (InventoryType.Ammo))
			{
				// The "00" format pads to two digits, e.g. 5 shows as "05".
				addtionaltext  = "Ammo :+"+itemDetail.ammount.ToString("00");
			}
			else if (itemDetail.type.Equals (InventoryType.Health))
			{
				addtionaltext = "Health :+"+itemDetail.ammount.ToString("00");
			}
			else if (itemDetail.type.Equals (InventoryType.Shield))
			{
				addtionaltext = "Shield Time :" +itemDetail.ammount.ToString ("00");
			}
			else
			{
				addtionaltext = itemDetail.type.ToString ()+string.Empty;
			}
			
			itemDetail.titleText.text = addtionaltext ;
		}
	}
	
	public void AddAmmoClip ()
	{
		
		
	}
	
	public void ApplyArmourShield ()
	{
		// The whole amount goes to the shield at once and the store is emptied, but the item stays
		// visible.
		GameController.Instance.playerController.SetPlayerShield (itemDetail.ammount);
		itemDetail.ammount = 0;
		GameController.Instance.inventory.PlayAnimation();
	}
}


public class InventorySystem : MonoBehaviour 
{
	[System.Serializable]
	public class InventoryAnimation
	{
		public GameObject Obj ;
		public Transform startPos ;
		public Transform endPos ;
		[Range (1,10)]
		public float Speed =5;
		
	}
	
	
	
	public List<InventoryItem> items ;
	public InventorySystem.InventoryAnimation ivAnimation ;
	
	float lerpTime;
	bool isActive ;
	Vector3 startPos ;
	Vector3 endPos ;
	Vector3 startScale ;
	Vector3 endScale ;
	void Awake ()
	{
		// Registering in Awake makes the inventory reachable through GameController before any
		// Start runs; ExtraPickUp.Picked uses it.
		GameController.Instance.inventory = this ;
	}
	void Start ()
	{
		
		// Null entries are skipped, and items not purchased keep whatever active state they had.
		foreach (InventoryItem item in items)
		{
			if (item != null)
			{
				item.SetDetail();
				if (item.IsPurchased())
				item.gameObject.SetActive (true);
			}
		}
	}
	
	
	
	/// <summary>
	/// Adds to every item of that type; the label is refreshed only for items that were hidden.
	/// </summary>
	public void AddPickUpItem (InventoryType _type ,float ammount)
	{
		for (int i = 0 ;i <items.Count ;i++ )
		{
			if (items[i] != null && items[i].itemDetail.type.Equals(_type))
			{
				items[i].itemDetail.isPicked = true;
				
				items[i].itemDetail.ammount += ammount ;
				if (!items[i].gameObject.activeInHierarchy)
				{
					items[i].UpdateAmmount();
					items[i].gameObject.SetActive (true);
				}
			}
		}
	}
	
	public void PlayAnimation ()
	{
		// The direction depends on this object's own active state: if active, the panel moves from
		// endPos back to startPos and shrinks to zero; otherwise it grows in, and isActive holds
		// the state applied when the animation ends.
		if (gameObject.activeInHierarchy)
		{
			startPos = ivAnimation.endPos.position;
			endPos = ivAnimation.startPos.position;
			startScale = ivAnimation.Obj.transform.localScale;
			endScale = Vector3.zero ;
			isActive = false;
		}
		else
		{
			isActive = true;
			startPos = ivAnimation.startPos.position;
			endPos = ivAnimation.endPos.position;
			endScale = Vector3.one;
			startScale = Vector3.zero ;
		}
		// Restarting from 0 lets a new call replace an animation that is still running.
		lerpTime = 0;
		ivAnimation.Obj.SetActive (true);
		StopCoroutine (AnimationLoop());
		StartCoroutine (AnimationLoop());
	}
	
	IEnumerator AnimationLoop ()
	{
		// lerpTime gains Speed per second, so at Speed 5 it reaches 1 in 0.2 seconds.
		lerpTime +=Time.deltaTime * ivAnimation.Speed;
		ivAnimation.Obj.transform.position = Vector3.Lerp (startPos, endPos , lerpTime);
		ivAnimation.Obj.transform.localScale = Vector3.Lerp (startScale, endScale , lerpTime);
		yield return null;
		// The loop ends once lerpTime reaches 1 and Lerp clamps onto endPos, after about 1/Speed
		// seconds, and then sets the final active state.
		if (lerpTime < 1)
		{
			StopCoroutine (AnimationLoop());
			StartCoroutine (AnimationLoop());
		}
		else
		{
			ivAnimation.Obj.SetActive (isActive);
			StopCoroutine (AnimationLoop());
		}
	}
}
}
