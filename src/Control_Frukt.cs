using System;
using UnityEngine;

public class Control_Frukt : MonoBehaviour {

    public static event Action<int> NewRecord;
    public db_fun Db;

    // Ends a round: a score above the total becomes the new total and a new record.
    public void GameOver(int score) {
        if (score <= Db.f_Get_Total()) {
            return;
        }
        Db.f_Set_Total(score);
        if (NewRecord != null) {
            NewRecord(score);
        }
    }
}
