/*
 * Runs the mission list and its detail popup. Start registers this object with MainMenuController,
 * reads CurrentMission and UnlockedMission, marks each mission button and records where the popup
 * rests. A button click calls ShowPopUp, which fills the popup and animates it from the button's
 * position at zero scale to that resting position at full scale. The Play button stores the chosen
 * mission and starts loading through MainMenuController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionSelection : MonoBehaviour
{
	[System.Serializable]
	public class MissionPopUp
	{
		public GameObject PopUp;

		public Text titleText;

		public Text cashText;

		public Text goldText;

		public Text timeText;

		public Image bgImage;

		public GameObject playButton;

		[HideInInspector]
		public Vector3 startPosition;

		[HideInInspector]
		public Vector3 endPosition;


		[HideInInspector]
		public Vector3 startScale;


		[Header("Animation")]
		[Range (1f, 10f)]
		public float speed=1;
	}
	public List<MissionDetail> missions;

	public MissionPopUp missionPopUp;

	public int currentMission;

	public int unlockedMission;


	float lerpTime;

	
	void Start ()
	{
        print("tester other:::"+ currentMission);
        MainMenuController.Instance.missionSelection = this;

		currentMission = PlayerPrefs.GetInt ("CurrentMission", 1);

		unlockedMission = PlayerPrefs.GetInt ("UnlockedMission", 1);
        for (int i = 0; i < missions.Count; i++)
		{
			// Empty list slots are skipped.
			if (missions [i])
			{
				missions [i].SetMissionDetail (unlockedMission);
			}
		}

		// Recorded before any opening moves the popup, so every animation heads back to this spot.
		missionPopUp.endPosition = missionPopUp.PopUp.transform.position;
	}

	public void OnPlayButtonClick()
	{
        PlayerPrefs.SetInt("CurrentMission", currentMission);
        MainMenuController.Instance.OnLoadLevel();
    }

	public void ShowPopUp(MissionDetail detail)
	{
		// Set for locked missions too, but a locked mission hides the Play button.
		currentMission = detail.no;

		if(detail.isLocked)
		{
			missionPopUp.playButton.SetActive (false);
			missionPopUp.titleText.text ="LOCKED";
		}
		else
		{
			missionPopUp.playButton.SetActive (true);
			missionPopUp.titleText.text = "Level "+currentMission.ToString() ;
		}
		// Rewards and time are rolled again on each opening, not kept per mission. The int
		// Random.Range excludes its upper bound, so cash runs 300 to 999, gold 1 to 19 and time
		// 120 to 299 seconds.
		missionPopUp.cashText.text = "$ " +Random.Range(300,1000).ToString();
		missionPopUp.goldText.text =  Random.Range(1,20).ToString();
		missionPopUp.timeText.text = Random.Range(120,300).ToString()+" sec";
		missionPopUp.PopUp.SetActive (true);

		missionPopUp.bgImage.sprite = detail.bgSprite;

	    
		missionPopUp.startScale = Vector3.zero;
		missionPopUp.startPosition = detail.transform.position;


		lerpTime = 0;
		PlayPopUpAnimation ();
	}

	void PlayPopUpAnimation()
	{
		StopAllCoroutines ();

		StartCoroutine (_PlayPopUpAnimation());
	}


	IEnumerator _PlayPopUpAnimation()
	{
		// lerpTime grows by frame time times speed, and Lerp clamps it at 1. With speed 2, the
		// popup reaches its target after about half a second.
		lerpTime += Time.deltaTime*missionPopUp.speed;
		missionPopUp.PopUp.transform.position = Vector3.Lerp (missionPopUp.startPosition,missionPopUp.endPosition,lerpTime) ;
		missionPopUp.PopUp.transform.localScale = Vector3.Lerp (missionPopUp.startScale, Vector3.one, lerpTime);
		yield return null;


		// Each frame starts a new coroutine instead of looping; a new opening stops the running
		// one in PlayPopUpAnimation.
		if (!missionPopUp.PopUp.transform.position.Equals (missionPopUp.endPosition))
		{
			StopCoroutine ("_PlayPopUpAnimation");

			StartCoroutine (_PlayPopUpAnimation());
		} 
		else
		{
			StopCoroutine ("_PlayPopUpAnimation");
		}

	}
}
