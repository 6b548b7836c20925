/*
 * Runs the character shop. Ownership is stored in the PlayerPrefs string "characters", one letter
 * per character, where 'c' marks an owned character and 'b' one still to buy; money is the "money"
 * int. StartShop refreshes the buy and choose markers and slides the panels in, while ChangeLeft
 * and ChangeRight move a carousel through Characters. BuyShop either charges prices[ActiveChar],
 * saves and closes, or opens the coin offer when funds are short. Closing sets
 * Global.PlayerCharacter, which PlayerController reads, to the shown index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ShopScript : MonoBehaviour {
    [SerializeField]
    private GameObject Offer;
    [SerializeField]
    private GameObject OfferPopup;
    [SerializeField]
    private Numbers NumberHelper;

    [SerializeField]
    private GameObject MenuPopup;
    [SerializeField]
    private GameObject ShopPopup;
    [SerializeField]
    private GameObject TopPanel;
    [SerializeField]
    private GameObject BottomPanel;
    [SerializeField]
    private GameObject LeftPanel;
    [SerializeField]
    private GameObject BackButton;
    [SerializeField]
    private GameObject RightPanel;

    [SerializeField]
    private GameObject Character;
    [SerializeField]
    private GameObject[] Characters;
    [SerializeField]
    private GameObject[] BuyFields;
    [SerializeField]
    private GameObject[] ChooseFields;

    /// <summary>
    /// Indexed by character position and aligned with the ten letters of the default ownership
    /// string; index 0 costs nothing.
    /// </summary>
    private int[] prices = new int[] {0, 100, 300, 300, 500, 500, 800, 800, 900, 900};

    /// <summary>
    /// Index of the character currently shown; it starts at 0 and wraps at both ends of Characters.
    /// </summary>
    private int ActiveChar;
    private char[] charArr;

    private void Start() {
        FillBought();
    }

    /// <summary>
    /// Fill Items sprite depends of bought or not.
    /// </summary>
    private void FillBought() {
        // The default "cbbbbbbbbb" owns only the first character. ChooseFields and BuyFields must
        // be at least as long as the stored string, and any letter other than c or b leaves both
        // markers off.
        string characters = PlayerPrefs.GetString("characters", "cbbbbbbbbb");
        charArr = characters.ToCharArray();
        for (int i = 0; i < charArr.Length; i++) {
            ChooseFields[i].SetActive(false);
            BuyFields[i].SetActive(false);

            if (charArr[i] == 'c') {
                ChooseFields[i].SetActive(true);
            }

            if (charArr[i] == 'b') {
                BuyFields[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine. The current character slides out to x 14 while the previous
    /// one, wrapping from 0 to the last, enters from -14. After the 0.5 s tween the old character
    /// is hidden and reset to x 0 for reuse.
    /// </summary>
    public IEnumerator ChangeLeft() {
        Characters[ActiveChar].transform.DOLocalMoveX(14, 0.5f).SetEase(Ease.InOutBack);

        int oldChar = ActiveChar;
        ActiveChar -= 1;

        if (ActiveChar < 0) {
            ActiveChar = Characters.Length - 1;
        }

        Characters[ActiveChar].transform.localPosition = new Vector3(-14, Characters[ActiveChar].transform.localPosition.y,
            Characters[ActiveChar].transform.localPosition.z);
        Characters[ActiveChar].SetActive(true);

        Characters[ActiveChar].transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(0.5f);

        Characters[oldChar].SetActive(false);
        Characters[oldChar].transform.localPosition = new Vector3(0, Characters[oldChar].transform.localPosition.y,
            Characters[oldChar].transform.localPosition.z);
    }

    /// <summary>
    /// Mirrors ChangeLeft: the index wraps from the last character back to 0, and the new character
    /// enters from x 14.
    /// </summary>
    public IEnumerator ChangeRight() {
        Characters[ActiveChar].transform.DOLocalMoveX(-14, 0.5f).SetEase(Ease.InOutBack);

        int oldChar = ActiveChar;
        ActiveChar += 1;

        if (ActiveChar > Characters.Length - 1) {
            ActiveChar = 0;
        }

        Characters[ActiveChar].transform.localPosition = new Vector3(14, Characters[ActiveChar].transform.localPosition.y,
            Characters[ActiveChar].transform.localPosition.z);
        Characters[ActiveChar].SetActive(true);
        Characters[ActiveChar].transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(0.5f);

        Characters[oldChar].SetActive(false);
        Characters[oldChar].transform.localPosition = new Vector3(0, Characters[oldChar].transform.localPosition.y,
            Characters[oldChar].transform.localPosition.z);
    }

    public void StartShop() {
        FillBought();

        StartCoroutine(ShowElements());
    }

    public void BackFromShop() {
        StartCoroutine(HideElements());
    }

    public void BackFromShopNoMenu() {
        StartCoroutine(HideElementsNoMenu());
    }

    /// <summary>
    /// Selects the shown character and closes with no money change.
    /// </summary>
    public void CloseShop() {
        StartCoroutine(HideElements());

        Global.PlayerCharacter = ActiveChar;
    }

    public void BuyShop() {
        int mon = PlayerPrefs.GetInt("money", 0);

        // For example, buying index 2 (price 300) with 350 money stores 50, marks letter 2 as 'c'
        // and selects that character; with 250 money the offer popup opens instead.
        if (mon >= prices[ActiveChar]) {
            StartCoroutine(HideElements());

            Global.PlayerCharacter = ActiveChar;

            mon -= prices[ActiveChar];
            PlayerPrefs.SetInt("money", mon);

            NumberHelper.SetNumbers();

            charArr[ActiveChar] = 'c';
            string characters = new string(charArr);

            PlayerPrefs.SetString("characters", characters);
        }
        else {
            ShowOffer();
        }
    }

    public void ShowOffer() {
        Offer.SetActive(true);

        OfferPopup.transform.localPosition = new Vector3(0, -7, 0);
        OfferPopup.transform.DOLocalMove(new Vector3(0, 0, 0), 0.7f).SetEase(Ease.InOutBack);
    }

    public void HideOffer() {
        // Offer is deactivated only once the 0.7 s slide-out finishes, so the popup stays visible
        // while it moves.
        OfferPopup.transform.DOLocalMove(new Vector3(0, -7, 0), 0.7f).SetEase(Ease.InOutBack).OnComplete(() => {
            Offer.SetActive(false);
        });
    }

    public void UseOffer() {
        Purchaser.Instance.BuyGold1000();

        HideOffer();
    }

    /// <summary>
    /// Moves the panels and character to the same off-screen points ShowElements starts them from.
    /// After 0.2 s the shop is deactivated and the menu popup returns to y -1.
    /// </summary>
    private IEnumerator HideElements() {
        TopPanel.transform.DOLocalMove(new Vector3(0, 7, -1), 1).SetEase(Ease.InOutBack);
        BottomPanel.transform.DOLocalMove(new Vector3(0, -7, -1), 1).SetEase(Ease.InOutBack);
        LeftPanel.transform.DOLocalMove(new Vector3(-11, 0, -1), 1).SetEase(Ease.InOutBack);
        BackButton.transform.DOLocalMove(new Vector3(-11, 4, -1), 1).SetEase(Ease.InOutBack);
        RightPanel.transform.DOLocalMove(new Vector3(11, 0, -1), 1).SetEase(Ease.InOutBack);
        Character.transform.DOLocalMove(new Vector3(0, 10, 0), 1).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(0.2f);

        ShopPopup.SetActive(false);
        MenuPopup.transform.DOMoveY(-1, 1).SetEase(Ease.InOutBack);
    }

    /// <summary>
    /// Same exit as HideElements, but the menu popup stays where it is.
    /// </summary>
    private IEnumerator HideElementsNoMenu() {
        TopPanel.transform.DOLocalMove(new Vector3(0, 7, -1), 1).SetEase(Ease.InOutBack);
        BottomPanel.transform.DOLocalMove(new Vector3(0, -7, -1), 1).SetEase(Ease.InOutBack);
        LeftPanel.transform.DOLocalMove(new Vector3(-11, 0, -1), 1).SetEase(Ease.InOutBack);
        BackButton.transform.DOLocalMove(new Vector3(-11, 4, -1), 1).SetEase(Ease.InOutBack);
        RightPanel.transform.DOLocalMove(new Vector3(11, 0, -1), 1).SetEase(Ease.InOutBack);
        Character.transform.DOLocalMove(new Vector3(0, 10, 0), 1).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(0.2f);

        ShopPopup.SetActive(false);
    }

    private IEnumerator ShowElements() {
        // The menu popup moves off to y -12 first. The shop is activated 0.2 s later, and its
        // parts are reset off screen before each slides to its place.
        MenuPopup.transform.DOMoveY(-12, 1).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(0.2f);

        ShopPopup.SetActive(true);
        TopPanel.transform.localPosition = new Vector3(0, 7, -1);
        BottomPanel.transform.localPosition = new Vector3(0, -7, -1);
        LeftPanel.transform.localPosition = new Vector3(-11, 0, -1);
        BackButton.transform.localPosition = new Vector3(-11, 4, -1);
        RightPanel.transform.localPosition = new Vector3(11, 0, -1);
        Character.transform.localPosition = new Vector3(0, 10, 0);

        TopPanel.transform.DOLocalMove(new Vector3(0, 3.8f, -1), 1).SetEase(Ease.InOutBack);
        BottomPanel.transform.DOLocalMove(new Vector3(0, -3.8f, -1), 1).SetEase(Ease.InOutBack);
        LeftPanel.transform.DOLocalMove(new Vector3(-5.7f, 0, -1), 1).SetEase(Ease.InOutBack);
        BackButton.transform.DOLocalMove(new Vector3(-5.7f, 4, -1), 1).SetEase(Ease.InOutBack);
        RightPanel.transform.DOLocalMove(new Vector3(5.7f, 0, -1), 1).SetEase(Ease.InOutBack);
        Character.transform.DOLocalMove(new Vector3(-0.5f, 0, 0), 1).SetEase(Ease.InOutBack);
    }
}
