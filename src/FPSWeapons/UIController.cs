using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FPSWeapons
{
	/// <summary>
	/// Gameplay HUD: weapons and icons are listed by InventoryType value.
	/// </summary>
	public class UIController : MonoBehaviour
	{
		public List<GameObject> weapons;
		public Image iconImage;
		public List<Sprite> icons;
		[Range (1,10)]
		public float iconSpeed = 2;

		/// <summary>
		/// An index outside the list leaves every weapon hidden.
		/// </summary>
		public void SwitchWeapon (int index)
		{
			for (int i = 0; i < weapons.Count; i++)
			{
				weapons[i].SetActive(i == index);
			}
		}

		public void IconAnimation (Vector3 from, Vector3 to, int type)
		{
			iconImage.sprite = icons[type];
			StartCoroutine(MoveIcon(from, to));
		}

		IEnumerator MoveIcon (Vector3 from, Vector3 to)
		{
			iconImage.gameObject.SetActive(true);
			// Each frame adds deltaTime times iconSpeed, so the flight takes about 1/iconSpeed
			// seconds, half a second at 2. The loop stops short of 1, and the icon is then hidden.
			for (float lerpTime = 0; lerpTime < 1; lerpTime += Time.deltaTime * iconSpeed)
			{
				iconImage.transform.position = Vector3.Lerp(from, to, lerpTime);
				yield return null;
			}
			iconImage.gameObject.SetActive(false);
		}

		public void LoadLevel (int level)
		{
			SceneManager.LoadScene(level);
		}
	}
}
