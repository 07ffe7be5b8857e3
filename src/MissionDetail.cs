/*
 * One mission button: it shows "Level n" or "Locked" depending on the unlocked count, and passes
 * clicks to MissionSelection's popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDetail : MonoBehaviour
{
	public int no;

	public Sprite bgSprite;

	public Image iconImage;

	public Text titleText;

	public string title;

	public bool isLocked;

	public MissionSelection missionSelection;

	void Start ()
	{
		
	}

	public void SetMissionDetail(int unlockedMission)
	{
		// A mission is open if its number is at most the unlocked count. With 3 unlocked, missions
		// 1 to 3 are open and 4 is locked.
		if (no <= unlockedMission)
		{
			if(titleText)
			{
				titleText.text = "Level " + no.ToString ();
			}
			isLocked = false;
		}
		else
		{
			isLocked = true;
			if(titleText)
			{
				titleText.text ="Locked";
			}
		}
	}

	public void OpenMission()
	{
		if (!missionSelection)
		{
			// A button with no missionSelection set does nothing on click.
			return;
		}

		missionSelection.ShowPopUp (this);
	}


}
