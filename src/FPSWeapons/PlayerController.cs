using UnityEngine;

namespace FPSWeapons
{
	/// <summary>
	/// Player health from 0 to 100; damage is ignored while the shield lasts, and at 0 the
	/// mission-failed screen shows.
	/// </summary>
	public class PlayerController : MonoBehaviour
	{
		[SerializeField]
		float health = 100;
		public GameFailed gameFailed;
		public string failedMessage = "Mission Failed";
		float shieldEndTime;

		public float getHealth ()
		{
			return health;
		}

		/// <summary>
		/// Adds amount to health; a negative amount is damage.
		/// </summary>
		public void SetHealth (float amount)
		{
			if (amount < 0 && Time.time < shieldEndTime)
			{
				return;
			}
			health = Mathf.Clamp(health + amount, 0, 100);
			if (health <= 0)
			{
				gameFailed.SetText(failedMessage);
				gameFailed.gameObject.SetActive(true);
			}
		}

		public void SetPlayerShield (float seconds)
		{
			shieldEndTime = Time.time + seconds;
		}
	}
}
