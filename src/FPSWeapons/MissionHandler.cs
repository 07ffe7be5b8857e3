using System.Collections.Generic;
using UnityEngine;

namespace FPSWeapons
{
	/// <summary>
	/// Runs the mission's objectives in list order; after the last one the next mission is
	/// unlocked and the menu is loaded on mission select.
	/// </summary>
	public class MissionHandler : MonoBehaviour
	{
		public enum MissionType
		{
			KillEnemies,
			PickHealth,
			PickShield,
			PickWeapon
		}

		public List<MissionType> missions;
		public int enemiesToKill = 2;
		public MissionType currentMissionType;

		int currentIndex;
		int killed;

		void Awake ()
		{
			currentMissionType = missions[0];
		}

		public void EnemyKilled ()
		{
			killed++;
			if (currentMissionType.Equals(MissionType.KillEnemies) && killed >= enemiesToKill)
			{
				NextMission();
			}
		}

		public void NextMission ()
		{
			currentIndex++;
			if (currentIndex < missions.Count)
			{
				currentMissionType = missions[currentIndex];
				return;
			}

			int nextMission = GameController.Instance.missionNo + 1;
			if (nextMission > PlayerPrefs.GetInt("UnlockedMission", 1))
			{
				PlayerPrefs.SetInt("UnlockedMission", nextMission);
			}
			MainMenuController.Game_Complete = true;
			GameController.Instance.uiController.LoadLevel(0);
		}
	}
}
