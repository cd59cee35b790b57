/*
 * Lets a player redeem a one-time gift code. A matching entry adds 10000 coins and sets the
 * SpecialGift balance to 1. A coroutine then animates the feedback text and removes the input, the
 * text, the button and this object. Start removes them at once if the gift was already used.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Soomla.Store;

public class GiftController : MonoBehaviour
{
	string _specialGift;
	[SerializeField]
	public Text GiftFeedBackText;
	[SerializeField]
	public InputField Inputfield;
	public GameObject UseButton;

	// Use this for initialization
	void Start ()
	{
		int state = VirtualCurrencyStorage.GetBalance (RemoteStorageAsset.SpecialGift);
		// A SpecialGift balance of 1 means the gift has already been redeemed.
		if (state == 1) {
			Destroy (Inputfield.gameObject);
			Destroy (GiftFeedBackText.gameObject);
			Destroy (UseButton);
			Destroy (gameObject);
		}
		GiftFeedBackText.gameObject.SetActive (false);
		_specialGift = "s15-af1ml";
	}

	public void UseCode ()
	{
		string code = Inputfield.text;
		// The zero-balance check limits the reward to a single redemption.
		if (code == _specialGift && VirtualCurrencyStorage.GetBalance (RemoteStorageAsset.SpecialGift) == 0) {
			Inputfield.textComponent.color = Color.green;
			VirtualCurrencyStorage.Add (RemoteStorageAsset.COIN_CURRENCY, 10000);
			VirtualCurrencyStorage.SetBalance (RemoteStorageAsset.SpecialGift, 1);
			StartCoroutine (GiftIsAdded ());

		} else
			Inputfield.textComponent.color = Color.red;

	}

	IEnumerator GiftIsAdded ()
	{
		GiftFeedBackText.gameObject.SetActive (true);
		iTween.ScaleTo (GiftFeedBackText.gameObject, new Vector3 (1.3f, 1.3f, 1.3f), 1.5f);
		// Each wait matches its 1.5 second tween, so the grow and shrink steps run one after the
		// other.
		yield return new WaitForSeconds (1.5f);
		iTween.ScaleTo (GiftFeedBackText.gameObject, new Vector3 (1f, 1f, 1f), 1.5f);
		yield return new WaitForSeconds (1.5f);
		GiftFeedBackText.gameObject.SetActive (false);
		yield return new WaitForSeconds (1f);
		Destroy (Inputfield.gameObject);
		Destroy (GiftFeedBackText.gameObject);
		Destroy (UseButton);
		Destroy (gameObject);

	}
}
