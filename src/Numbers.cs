/*
 * Draws the stored money on right-aligned digits: with five digits and 350 money, the first two
 * hide and the rest show 3, 5 and 0, while a longer amount shows only its last five digits.
 */
using UnityEngine;

public class Numbers : MonoBehaviour {
    //Right-aligned digits; the unused ones on the left are hidden.
    [SerializeField]
    private SlotNumber[] Digits;

    private void Start() {
        SetNumbers();
    }

    public void SetNumbers() {
        string money = PlayerPrefs.GetInt("money", 0).ToString();
        for (int i = 0; i < Digits.Length; i++) {
            int index = money.Length - Digits.Length + i;
            Digits[i].gameObject.SetActive(index >= 0);
            if (index >= 0) {
                Digits[i].SetNumber(money[index]);
            }
        }
    }
}
