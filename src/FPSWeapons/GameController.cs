using UnityEngine;

namespace FPSWeapons
{
	/// <summary>
	/// Gameplay hub: holds the scene's inventory, UI, player and mission handler, and the mission
	/// number that the menu saved before loading.
	/// </summary>
	public class GameController : MonoBehaviour
	{
		/// <summary>
		/// Resolved lazily by scene search, so the inventory can register from its own Awake.
		/// </summary>
		public static GameController Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = FindObjectOfType<GameController>();
				}

				return _instance;
			}
		}

		public InventorySystem inventory;
		public UIController uiController;
		public PlayerController playerController;
		public MissionHandler currentMissionHandler;
		public int missionNo;

		private static GameController _instance;

		void Awake ()
		{
			missionNo = PlayerPrefs.GetInt("CurrentMission", 1);
		}
	}
}
