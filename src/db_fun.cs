/*
 * Keeps the best score under "total" and the money under "money" in PlayerPrefs, both defaulting
 * to 0. f_Set_Money returns the amount it stored.
 */
using UnityEngine;

public class db_fun : MonoBehaviour {

    public int f_Get_Total() {
        return PlayerPrefs.GetInt("total", 0);
    }

    public void f_Set_Total(int total) {
        PlayerPrefs.SetInt("total", total);
    }

    public int f_Get_Money() {
        return PlayerPrefs.GetInt("money", 0);
    }

    public int f_Set_Money(int money) {
        PlayerPrefs.SetInt("money", money);
        return money;
    }
}
