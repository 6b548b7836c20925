/*
 * Reacts to hits on one character's weapon. A trigger hit shakes the camera, plays a clash sound
 * and shows hurt eyes for half a second. A collision either ends the round through WinLoseScript
 * or, between sticks, may start mega mode. Bodies are matched by their collider's GameObject name.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponClashScript : MonoBehaviour
{
	[SerializeField] bool IsEnemy;
	[SerializeField] WinLoseScript winLoseScript;

	[SerializeField] GameObject[] Eyes;

	[SerializeField] Sprite HurtLeft;
	[SerializeField] Sprite HurtRight;

	[SerializeField] Camera MainCam;
	[SerializeField] MegaModeScript MegaMode;

	[SerializeField] AudioClip[] SwordClashSounds;

	bool justCollided;
	bool triggering;

	SpriteRenderer eyeLeft;
	SpriteRenderer eyeRight;

	void OnTriggerEnter2D(Collider2D other)
	{
		// triggering stays true while EyesBack runs, so a second trigger can't save the hurt
		// sprites as the ones to restore.
		if (triggering) return;

		if (IsEnemy)
		{
			eyeLeft = Eyes[Global.EnemyCharacter].transform.GetChild(0).GetComponent<SpriteRenderer>();
			eyeRight = Eyes[Global.EnemyCharacter].transform.GetChild(1).GetComponent<SpriteRenderer>();
		}
		else
		{
			eyeLeft = Eyes[Global.PlayerCharacter].transform.GetChild(0).GetComponent<SpriteRenderer>(); 
			eyeRight = Eyes[Global.PlayerCharacter].transform.GetChild(1).GetComponent<SpriteRenderer>();
		}

		Sprite oldLeft = eyeLeft.sprite;
		Sprite oldRight = eyeRight.sprite;

		// The camera is snapped back to (0,0,-10) after the shake, so offsets don't build up.
		MainCam.DOShakePosition(0.1f, 1, 10, 90, false).OnComplete(() => MainCam.transform.position = new Vector3(0, 0, -10));

		PlayClashSound();

		StartCoroutine(EyesBack(oldLeft, oldRight));
	}

	void PlayClashSound()
	{
		if (SwordClashSounds.Length == 0 || winLoseScript.Ended) return;

		MainController.Instance.PlaySound(SwordClashSounds[Random.Range(0, SwordClashSounds.Length)]);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		ContactPoint2D contact = collision.contacts[0];

		// Every collision, whether a hit or not, schedules justCollided to clear 0.5 s later.
		Invoke("CanCollideAgain", 0.5f);

		if (collision.collider.name != "Stick")
		{
			// A hit on PlayerObject passes true, meaning the player loses the round.
			if (collision.collider.name == "PlayerObject")
			{
				winLoseScript.Lose(true, contact.point);
			}
			if (collision.collider.name == "EnemyObject")
			{
				winLoseScript.Lose(false, contact.point);
			}
		}
		else if(!winLoseScript.Ended && !justCollided)
		{
			// Range excludes 23 and gives 1 to 22. Mega mode therefore starts with a 1-in-22
			// chance per stick clash outside the 0.5 s cooldown.
			int chance = UnityEngine.Random.Range(1, 23);

			if(chance == 5)
			{
				MegaMode.StartMegaMode(contact.point);
			}
		}

		justCollided = true;
	}

	void CanCollideAgain()
	{
		justCollided = false;
	}

	IEnumerator EyesBack(Sprite left, Sprite right)
	{
		triggering = true;

		eyeLeft.sprite = HurtLeft;
		eyeRight.sprite = HurtRight;

		yield return new WaitForSeconds(0.5f);

		// Only the hurt sprites are undone, so a dead sprite set by the round end stays.
		if (eyeLeft.sprite == HurtLeft) eyeLeft.sprite = left;
		if (eyeRight.sprite == HurtRight) eyeRight.sprite = right;

		triggering = false;
	}
}
