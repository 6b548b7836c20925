using UnityEngine;

public class Purchaser : MonoBehaviour {
    public static Purchaser Instance { get; set; }

    private void Start() {
        Instance = this;
    }

    public void BuyGold1000() {
        //Coins only when the store says paid.
        if (Billing.Store.Buy("gold1000")) {
            MainController.Instance.GiveMoney(1000);
        }
    }
}
