/*
 * Shows a tutorial popup on first play. It slows time to 2.5% and pulses the hint graphics until
 * Global.TutorialShown turns true, then restores normal time and calls mode2Players.Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
	[SerializeField] GameObject TutorialPopup;
	[SerializeField] GameObject TapAnim;
	[SerializeField] GameObject Arrows;
	[SerializeField] GameObject PauseButton;

	[SerializeField] GameObject B1;
	[SerializeField] GameObject B2;
	[SerializeField] GameObject B3;
	[SerializeField] GameObject B4;

	[SerializeField] Mode2PlayersScript mode2Players;

	void Start()
	{
		if(!Global.TutorialShown)
		StartCoroutine(ShowTutorial());
	}

	IEnumerator ShowTutorial()
	{
		MakeActivePassive(0.025f, true);

		if(Global.ModeFor2Players)
		{
			Arrows.SetActive(true);

		}
		else
		{
			TapAnim.SetActive(true);
		}

		// Waits use scaled time, so each 0.005 s wait lasts 0.2 s of real time at the 0.025 time
		// scale, and a full pulse between scale 1 and 1.5 takes 0.8 s. The flag is checked after
		// every wait, so the tutorial closes within one wait of being dismissed.
		while (!Global.TutorialShown)
		{
			TapAnim.transform.localScale = new Vector3(1, 1, 1);

			B1.transform.localScale = new Vector3(1, 1, 1);
			B2.transform.localScale = new Vector3(1, 1, 1);
			B3.transform.localScale = new Vector3(1, 1, 1);
			B4.transform.localScale = new Vector3(1, 1, 1);

			yield return new WaitForSeconds(0.005f);

			if (Global.TutorialShown)
			{
				MakeActivePassive(1f, false);
				break;
			}

			yield return new WaitForSeconds(0.005f);

			if (Global.TutorialShown)
			{
				MakeActivePassive(1, false);
				break;
			}

			TapAnim.transform.localScale = new Vector3(1.5f, 1.5f, 1);

			B1.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			B2.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			B3.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			B4.transform.localScale = new Vector3(1.5f, 1.5f, 1);

			yield return new WaitForSeconds(0.005f);

			if (Global.TutorialShown)
			{
				MakeActivePassive(1f, false);
				break;
			}

			yield return new WaitForSeconds(0.005f);

			if (Global.TutorialShown)
			{
				MakeActivePassive(1, false);
				break;
			}


		}


		// Reached only after the loop exits, so the mode display always follows the tutorial.
		mode2Players.Show();
	}

	/// <summary>
	/// While the popup is active, the pause button's collider is off so it can't be tapped during
	/// the slowed tutorial; passing 1 and false restores normal speed and the button.
	/// </summary>
	void MakeActivePassive(float timeScale, bool shouldBeActive)
	{
		Time.timeScale = timeScale;
		TutorialPopup.SetActive(shouldBeActive);

		PauseButton.GetComponent<CircleCollider2D>().enabled = !shouldBeActive;
	}
}
