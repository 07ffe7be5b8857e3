/*
 * Failure screen: enabling it logs a "Mission Failed" event with the mission number and freezes
 * game time. The Home and Replay buttons restore normal time, play a click, log which button was
 * used and load scene 0 or 1. SetText shows a message on the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FPSWeapons
{
public class GameFailed : MonoBehaviour
{
	
	[SerializeField]
	string msg;
	[SerializeField]
	Text msgText ;
	
	void OnEnable ()
	{
		AdsManager.Instance.SetEventWithParam("Mission Failed", new Dictionary<string, object>(){
			{"Mission NO.",GameController.Instance.missionNo}
		});
		// A time scale of 0 stops deltaTime-driven movement and physics while the screen is up.
		Time.timeScale = 0 ;
	}
	public void OnHomeButtonClick ()
	{
		// Time.timeScale is global and outlives a scene load, so it is reset before loading.
		Time.timeScale = 1;
		AdsManager.Instance.OnHomeButton();
		SoundController.Instance.PlaySound (SoundController.SoundType.Click);
		AdsManager.Instance.SetEventWithParam("Mission Failed", new Dictionary<string, object>(){
			{"Mission NO.",GameController.Instance.missionNo},
			{"Home Button Click",0}
			
		});

		GameController.Instance.uiController.LoadLevel(0);
	}
	
	public void OnReplayButtonClick ()
	{
		Time.timeScale = 1;
		AdsManager.Instance.OnReplayButton();
		SoundController.Instance.PlaySound (SoundController.SoundType.Click);
		GameController.Instance.uiController.LoadLevel(1);
		AdsManager.Instance.SetEventWithParam("Mission Failed", new Dictionary<string, object>(){
			{"Mission NO.",GameController.Instance.missionNo},
			{"Replay",0}
		});
	}
	
	
	public void SetText (string _msg)
	{
		msg = _msg;
		msgText.text = msg;
	}
}
}
