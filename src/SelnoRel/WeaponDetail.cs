/*
 * Shows one store weapon's name, price and stat bars. Ownership is kept in PlayerPrefs under the
 * weapon type's name, where 1 means owned. Start marks default weapons as owned and then fills the
 * display, and Show, Selected and Purchased refresh it through SetDetail.
 */
using UnityEngine;
using UnityEngine.UI;
using FPSWeapons;

namespace SelnoRel
{
	public class WeaponDetail : MonoBehaviour
	{
		[SerializeField]
		private InventoryType type;

		public int price;
		public int goldPrice;

		/// <summary>
		/// Stats run from 0 to 100 and fill their bars as fractions, so damage 75 gives a fill of
		/// 0.75. A stat below 1 hides its row, except damage, whose row is never toggled.
		/// </summary>
		[Range(0,100)]
		[SerializeField]
		private int damage,fireRate,accuracy,ammo,zoom,range;



		[SerializeField]
		private Text nameText,priceText;
		[SerializeField]
		private Image damageFiller,fireRateFiller,accuracyFiller,ammoFiller,zoomFiller,rangeFiller;
		public bool isPurchased,isDefault, isSelected;

		void Start()
		{
			if (isDefault)
			{
				PlayerPrefs.SetInt(type.ToString(), 1);
			}
			SetDetail();
		}
		public void SetDetail()
		{
			HideProperties();
			if (PlayerPrefs.GetInt(type.ToString(),0).Equals(1))
			{
				priceText.text = "Purchased";
				isPurchased = true;
			}
			else
			{
				isPurchased = false;
				// An unowned weapon lists both its cash price and its gold price.
				priceText.text = price.ToString()+" $" + "   |   "+ goldPrice.ToString()+ "Gold";
			}
			damageFiller.fillAmount = (damage / 100.0f);
			fireRateFiller.fillAmount =  (fireRate / 100.0f);
			accuracyFiller.fillAmount = (accuracy / 100.0f);
			ammoFiller.fillAmount = (ammo / 100.0f);
			zoomFiller.fillAmount =  (zoom / 100.0f);
			rangeFiller.fillAmount = (range / 100.0f);
			nameText.text = type.ToString();
		}

		public void Show()
        {
			SetDetail();
        }

		private void HideProperties()
        {
			if (fireRate < 1)
			{
				// The row is the filler's grandparent, so each bar sits two levels below the row
				// it hides.
				fireRateFiller.transform.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				fireRateFiller.transform.parent.parent.gameObject.SetActive(true);
			}
			if (accuracy < 1)
			{
				accuracyFiller.transform.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				accuracyFiller.transform.parent.parent.gameObject.SetActive(true);
			}
			if (ammo < 1)
			{
				ammoFiller.transform.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				ammoFiller.transform.parent.parent.gameObject.SetActive(true);
			}
			if (zoom < 1)
			{
				zoomFiller.transform.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				zoomFiller.transform.parent.parent.gameObject.SetActive(true);
			}
			if (range < 1)
			{
				rangeFiller.transform.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				rangeFiller.transform.parent.parent.gameObject.SetActive(true);
			}
		}

		public void Hide()
        {

        }



		public void Purchased()
		{

			// Ownership is written before the refresh, so SetDetail then shows "Purchased". The
			// analytics event reports the type's numeric value and its name.
			PlayerPrefs.SetInt(type.ToString(), 1);



			AdsManager.Instance.SetEventWithParam ("Weapon Store", 
				new System.Collections.Generic.Dictionary<string,object>(){ {"Buy Weapon",type.GetHashCode()},{type.ToString(),1}});
			SetDetail();
		}
		public void Selected()
		{
			isSelected = true;
			SetDetail();
		}
	}
}
