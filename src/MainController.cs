/*
 * Holds the shared sound source and the money counter: Start publishes the instance for other
 * scripts, GiveMoney adds to the stored "money" value and redraws the digits, and BuyCoins opens
 * the shop offer.
 */
using UnityEngine;

public class MainController : MonoBehaviour {
    [SerializeField]
    private AudioSource Sound;
    [SerializeField]
    private Numbers MoneyTotal;
    [SerializeField]
    private ShopScript Shop;

    public static MainController Instance { get; set; }

    private void Start() {
        Instance = this;
    }

    public void PlaySound(AudioClip clip, float volume = 1) {
        Sound.PlayOneShot(clip, volume);
    }

    //Reward.
    public void GiveMoney(int amount) {
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) + amount);
        MoneyTotal.SetNumbers();
    }

    public void BuyCoins() {
        Shop.ShowOffer();
    }
}
