/*
 * Runs a once-a-day bonus slot machine that pays 100 to 399 coins. Start turns on the spin button
 * when the stored day differs from today or when extra spins remain. Spin picks the prize and
 * saves it at once. It then loads the previous and new amounts into the four rails and animates
 * them. The leftmost rail stops last, and its completion flies a coin to the total and refreshes
 * the shown balance. Spin relies on Start having already cached the four SlotRail components.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotScript : MonoBehaviour
{
	[SerializeField] private Notifications Notif;
	[SerializeField] Numbers MoneyTotal;
	[SerializeField] GameObject CoinsTotal1;
	[SerializeField] GameObject LL;
	[SerializeField] GameObject CL;
	[SerializeField] GameObject CR;
	[SerializeField] GameObject RR;
	[SerializeField] GameObject SpinButtonActive;
	[SerializeField] GameObject SpinButtonPassive;
	[SerializeField] GameObject BuyMoreSpins;
	[SerializeField] GameObject Coin;
	[SerializeField] GameObject CoinPos;
	[SerializeField] GameObject FinalCoin;
	[SerializeField] AudioSource SoundSource;
	[SerializeField] AudioClip SpinningSound;
	[SerializeField] AudioClip WinSound;

	SlotRail LLSlotRail;
	SlotRail CLSlotRail;
	SlotRail CRSlotRail;
	SlotRail RRSlotRail;

	/// <summary>
	/// Holds the amount from the previous spin, which becomes the rails' starting digits on the
	/// next spin; 1500 is what the rails start from before any spin in this session.
	/// </summary>
	int moneyGained = 1500;

	void Start()
	{
		// Only the day of the month is stored and compared, so a spin is offered whenever the
		// stored day number differs from today's.
		int day = PlayerPrefs.GetInt("day", 0);
		int todayDay = DateTime.Today.Day;

		if (day != todayDay)
		{
			SpinButtonActive.SetActive(true);
			SpinButtonPassive.SetActive(false);
		}
		else
		{
			SpinButtonActive.SetActive(false);
			SpinButtonPassive.SetActive(true);
		}

		// Runs after the day check so that stored extra spins can turn the button back on even
		// when today's free spin is used.
		CheckForMoreSpins();

		LLSlotRail = LL.GetComponent<SlotRail>();
		CLSlotRail = CL.GetComponent<SlotRail>();
		CRSlotRail = CR.GetComponent<SlotRail>();
		RRSlotRail = RR.GetComponent<SlotRail>();
	}

	public void Spin()
	{
		//Set First Numbers
		SetFirstAndFinalNumbers(moneyGained, false);

		//Set New Numbers
		int money = UnityEngine.Random.Range(100, 400);
		moneyGained = money;

		int dbMoney = PlayerPrefs.GetInt("money", 0);
		dbMoney += money;

		// The coins are saved before any animation plays, so the reward is kept even if the scene
		// closes mid-spin.
		PlayerPrefs.SetInt("money", dbMoney);

		SetFirstAndFinalNumbers(money, true);

		//Actually Set Numbers
		LLSlotRail.SetRandomNumbers();
		CLSlotRail.SetRandomNumbers();
		CRSlotRail.SetRandomNumbers();
		RRSlotRail.SetRandomNumbers();

		SpinButtonActive.SetActive(false);
		SpinButtonPassive.SetActive(true);

		PlayerPrefs.SetInt("day", DateTime.Today.Day);

		int spins = PlayerPrefs.GetInt("spins", 0);

		if (spins > 0)
		{
			spins--;
			PlayerPrefs.SetInt("spins", spins);
		}
		CheckForMoreSpins();

		Coin.SetActive(false);
		// The coin is hidden while it returns to its start point, ready for AddMoney to show it
		// and fly it to the total.
		Coin.transform.DOMove(CoinPos.transform.position, 1.2f);

		Notif.ShowNotif();
		MoveRails();

		StartCoroutine(SpinSound());
	}

	IEnumerator SpinSound()
	{
		// Six clicks 0.99 s apart last about 5.9 s, so the win sound lands near the end of the
		// rail motion.
		for(int i = 0; i < 6; i++)
		{
			SoundSource.PlayOneShot(SpinningSound);

			yield return new WaitForSeconds(0.99f);
		}

		SoundSource.PlayOneShot(WinSound);
	}

	public void InactiveSpin()
	{
		BuyMoreSpins.SetActive(true);
		BuyMoreSpins.transform.localPosition = new Vector3(0, -7, -2);
		BuyMoreSpins.transform.DOLocalMove(new Vector3(0, 1, -2), 0.7f).SetEase(Ease.InOutBack);
	}

	public void CheckForMoreSpins()
	{
		int spins = PlayerPrefs.GetInt("spins", 0);

		if (spins > 0)
		{
			SpinButtonActive.SetActive(true);
			SpinButtonPassive.SetActive(false);
		}
	}

	public void GiveSpins()
	{
		// Sets the count to 2 rather than adding to it.
		PlayerPrefs.SetInt("spins", 2);
		CheckForMoreSpins();
	}

	public void BuySpins()
	{
		DontBuySpins();
	}

	public void DontBuySpins()
	{
		BuyMoreSpins.transform.DOLocalMove(new Vector3(0, -7, -2), 0.7f).OnComplete(() => BuyMoreSpins.SetActive(false)).SetEase(Ease.InOutBack);
	}

	void SetFirstAndFinalNumbers(int winAmount, bool finalValues)
	{
		char[] numbers = winAmount.ToString().ToCharArray();
		char[] finalArray = new char[] { 'm', 'm', 'm', 'm' };

		// A shorter amount gets one leading '0', which needs exactly three digits: 250 becomes
		// 0,2,5,0. Four-digit amounts such as the starting 1500 are used as they are.
		if(finalArray.Length > numbers.Length)
		{
			finalArray[3] = numbers[2];
			finalArray[2] = numbers[1];
			finalArray[1] = numbers[0];
			finalArray[0] = '0';
		}
		else
		{
			finalArray = numbers;
		}

		if (finalValues)
		{
			LLSlotRail.SetFinalNumbers(finalArray[0]);
			CLSlotRail.SetFinalNumbers(finalArray[1]);
			CRSlotRail.SetFinalNumbers(finalArray[2]);
			RRSlotRail.SetFinalNumbers(finalArray[3]);
		}
		else
		{
			LLSlotRail.SetFirstNumbers(finalArray[0]);
			CLSlotRail.SetFirstNumbers(finalArray[1]);
			CRSlotRail.SetFirstNumbers(finalArray[2]);
			RRSlotRail.SetFirstNumbers(finalArray[3]);
		}
	}

	void MoveRails()
	{
		// Six 1 s yoyo loops end back on the original scale after about 6 s.
		CoinsTotal1.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 1f).SetLoops(6, LoopType.Yoyo);

		// Each rail is reset to y 0 first, so every spin travels the same 19 units.
		LL.transform.localPosition = new Vector3(LL.transform.localPosition.x, 0, 0);
		CL.transform.localPosition = new Vector3(CL.transform.localPosition.x, 0, 0);
		CR.transform.localPosition = new Vector3(CR.transform.localPosition.x, 0, 0);
		RR.transform.localPosition = new Vector3(RR.transform.localPosition.x, 0, 0);

		// The staggered delays stop the rails from right to left. LL starts last and finishes at
		// 6.2 s, so only its completion triggers the payout.
		LL.transform.DOLocalMoveY(-19, 5f).SetDelay(1.2f).SetEase(Ease.InOutQuad).OnComplete(() => AddMoney());
		CL.transform.DOLocalMoveY(-19, 5f).SetDelay(0.8f).SetEase(Ease.InOutQuad);
		CR.transform.DOLocalMoveY(-19, 5f).SetDelay(0.4f).SetEase(Ease.InOutQuad);
		RR.transform.DOLocalMoveY(-19, 5f).SetDelay(0.001f).SetEase(Ease.InOutQuad);
	}

	void AddMoney()
	{
		Coin.SetActive(true);
		Coin.transform.DOMove(FinalCoin.transform.position, 1.2f).OnComplete(() => SetValues());
	}

	void SetValues()
	{
		Coin.SetActive(false);
		MoneyTotal.SetNumbers();
	}
}
