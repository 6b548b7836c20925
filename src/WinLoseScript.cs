/*
 * Ends a round when a character is hit. It gives the point to the other side, swaps the loser's
 * eyes to a dead sprite, slows time and zooms the camera onto the contact point. If neither score
 * has passed eight, it reloads scene 1 for the next round; once one has, it shows the final popup
 * instead. Ended blocks any further hits in the same round.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class WinLoseScript : MonoBehaviour
{
	[SerializeField] FinalBlock finalBlock;

	[SerializeField] GameObject[] PlayerEyes;
	[SerializeField] GameObject[] EnemyEyes;
	[SerializeField] GameObject LoseStar;
	[SerializeField] Sprite DeadSprite;
	[SerializeField] Camera MainCam;

	[SerializeField] GameObject P1Win;
	[SerializeField] GameObject P2Win;
	[SerializeField] GameObject P1Points;
	[SerializeField] GameObject P2Points;
	/// <summary>
	/// Indexed directly by point count, so it needs an entry for every score up to nine.
	/// </summary>
	[SerializeField] Sprite[] Points;

	[SerializeField] GameObject Mode2Left;
	[SerializeField] GameObject Mode2Right;

	[SerializeField] AudioClip Win1;
	[SerializeField] AudioClip Win2;

	[SerializeField] AudioClip[] Knock;

	[SerializeField]
	AudioClip FinalSound;

	bool CameraIn;
	public bool Ended;

	float CamInSize;

	/// <summary>
	/// A side wins on its ninth point, because the checks use greater-than.
	/// </summary>
	int TotalPointsForWin = 8;

	void Start()
	{
		SetScore();
	}

	void SetScore()
	{
		P2Points.GetComponent<SpriteRenderer>().sprite = Points[Global.EnemyPoints];
		P1Points.GetComponent<SpriteRenderer>().sprite = Points[Global.PlayerPoints];
	}

	public void Lose(bool player, Vector2 contact)
	{
		// Hits are also ignored while Global.MegaMode is on, so a hit during that mode never ends
		// the round.
		if (Ended || Global.MegaMode) return;

		Global.End = true;
		Ended = true;

		MainController.Instance.PlaySound(Knock[Random.Range(0, Knock.Length)]);

		GameObject eye;

		// A true player argument means the player was hit, so the enemy scores.
		if (player)
		{
			MainController.Instance.PlaySound(Win1);

			P2Win.transform.DOLocalMove(new Vector3(2, 0.8f, 2), 0.05f);
			eye = PlayerEyes[Global.PlayerCharacter];
			Global.EnemyPoints++;
		}
		else
		{
			MainController.Instance.PlaySound(Win2);

			P1Win.transform.DOLocalMove(new Vector3(-2, 0.8f, 2), 0.05f);
			eye = EnemyEyes[Global.EnemyCharacter];
			Global.PlayerPoints++;
		}

		eye.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = DeadSprite;
		eye.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = DeadSprite;

		Mode2Left.SetActive(false);
		Mode2Right.SetActive(false);

		StartCoroutine(EndRound(contact));
	}

	bool CheckForEnd()
	{
		if (Global.EnemyPoints > TotalPointsForWin)
		{
			MainController.Instance.PlaySound(FinalSound);

			P2Win.SetActive(false);
			finalBlock.ShowFinalPopup(true);

			return true;
		}
		else if (Global.PlayerPoints > TotalPointsForWin)
		{
			MainController.Instance.PlaySound(FinalSound);

			P1Win.SetActive(false);
			finalBlock.ShowFinalPopup(false);

			return true;
		}

		return false;
	}

	IEnumerator EndRound(Vector2 contact)
	{
		SetScore();
		Time.timeScale = 0.05f;

		Vector3 target = new Vector3(contact.x, contact.y, -6);

		LoseStar.SetActive(true);
		LoseStar.transform.position = target;
		LoseStar.transform.DORotate(new Vector3(0, 0, -90), 0.15f);
		LoseStar.transform.localScale = new Vector3(0.02f, 0.02f, 0.5f);

		LoseStar.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.07f).OnComplete(() => LoseStar.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f));

		MoveCameraIn(target, 4f);

		// Waits run in scaled time at 0.05, so 0.04 lasts 0.8 s and 0.08 lasts 1.6 s of real time;
		// the match-ending round gets the shorter pause.
		float time = Global.EnemyPoints > TotalPointsForWin || Global.PlayerPoints > TotalPointsForWin ? 0.04f : 0.08f;

		yield return new WaitForSeconds(time);

		Time.timeScale = 1f;

		// Compares against the exact value chosen above to pick the path: 0.08 means the match
		// continues.
		if (time == 0.08f)
		{
			Application.LoadLevel(1);
		}
		else
		{
			CheckForEnd();
		}
	}

	public void MoveCameraIn(Vector2 contact, float camIn)
	{
		CamInSize = camIn;

		Vector3 target = new Vector3(contact.x, contact.y, -10);

		CameraIn = true;
		MainCam.transform.DOMove(target, 0.1f);
	}

	void Update()
	{
		// Shrinks the size by 0.01 per frame until it reaches CamInSize, so zoom speed follows the
		// frame rate rather than the time scale.
		if (CameraIn && MainCam.orthographicSize > CamInSize)
			MainCam.orthographicSize -= 0.01f;
	}
}
