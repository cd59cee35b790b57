/*
 * Runs a three-digit daily bonus. Jackpot draws three random spin counts and keeps the last digit
 * of each, and three coroutines tick their digit labels up to that digit. Each reel calls
 * StartBankAnimation when it stops, and a shared counter shows the coin only after all three have
 * stopped. GoToMainMenu then adds the coins, stores the current time under "Date", and returns to
 * canvas 0 after three seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla.Store;
using System;

public class Bonus : MonoBehaviour {

	public Text Hundreds;
	public Text Tens;
	public Text Units;
	public Text CoinText;
	public GameObject BonusPanel;
	public GameObject Coin;
	public GameObject DailyBonus;
	public MenuManager MenuManager;

	private int _bonusAmount = 0;
	private int _bankAnimationCounter;

	void Awake () {
		_bankAnimationCounter =0;
		Coin.SetActive(false);
	}

	public void Jackpot(){
		int rndH = UnityEngine.Random.Range(0,30);
		int rndT = UnityEngine.Random.Range(0,30);
		int rndU = UnityEngine.Random.Range(0,30);

		// Each draw of 0 to 29 keeps only its last digit; for example, draws of 27, 5 and 13 give
		// 700 + 50 + 3 = 753.
		_bonusAmount = (rndH%10)*100 + (rndT % 10 )*10 +(rndU %10);

		if (_bonusAmount == 999) {
			Achivements.instance.UnlockAchievement ("ACHIEVEMENT_ID_PLACEHOLDER");
		}

		// Passing draw + 1 makes each reel stop on draw mod 10: 28 ticks starting from -1 run
		// through 0 to 9 twice and end on 7.
		StartCoroutine ("SpinH", rndH + 1);
		StartCoroutine ("SpinT", rndT + 1);
		StartCoroutine ("SpinU", rndU + 1);
	}
	
	IEnumerator SpinH(int spinCount){
		int jackpot = -1;
		
		for(int i = 0; i < spinCount; i++)
		{
			jackpot ++;
			
			if(jackpot > 9)
			{
				jackpot = 0;
			}
			
			Hundreds.text = "" + jackpot;
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(.5f);
		StartBankAnimation();
	}

	IEnumerator SpinT(int spinCount){
		int jackpot = -1;
		
		for(int i = 0; i < spinCount; i++)
		{
			jackpot ++;
			
			if(jackpot > 9)
			{
				jackpot = 0;
			}
			
			Tens.text = "" + jackpot;
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(.5f);
		StartBankAnimation();
	}

	IEnumerator SpinU(int spinCount){
		int jackpot = -1;
		
		for(int i = 0; i < spinCount; i++)
		{
			jackpot ++;
			
			if(jackpot > 9)
			{
				jackpot = 0;
			}
			
			Units.text = "" + jackpot;
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(.5f);
		StartBankAnimation();
	}

	void StartBankAnimation(){

		_bankAnimationCounter ++;

		// Each reel calls this once, so the third call means all three reels have stopped.
		if(_bankAnimationCounter > 2){
			BonusPanel.SetActive(false);
			Coin.SetActive(true);
		
			CoinText.text = "" + _bonusAmount;

			iTween.ScaleTo(Coin,new Vector3(1.2f,1.2f,1.2f),2f);

			StartCoroutine("GoToMainMenu");

		}
	}

	IEnumerator GoToMainMenu(){

		SoundManager.instance.PlayBuySound();

		VirtualCurrencyStorage.Add(RemoteStorageAsset.COIN_CURRENCY, _bonusAmount);
		
		PlayerPrefs.SetString("Date",DateTime.Now.ToBinary().ToString());

		yield return new WaitForSeconds(3f);
		Coin.SetActive(false);
		DailyBonus.SetActive(false);

		MenuManager.ActivateCanvas(0);
	}
}
