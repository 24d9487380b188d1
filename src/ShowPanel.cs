/*
 * Shows or hides a panel object, sliding it along a curve after each Show and hiding it when the
 * user logs in.
 */
using System;
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class ShowPanel : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 endPos;
    public GameObject obj_finish;
    public AnimationCurve moveCurve;
    private float time = 1.0f;
    // Use this for initialization
    void Start()
    {
    }
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void Show()
    {
        // Each Show adds a LoggedIn subscription and each Hide removes one.
        VkApi.VkApiInstance.LoggedIn += Hide;
        obj_finish.transform.position = startPos;
        time = 1.0f;
        Display(true);
    }

    public void Hide()
    {
        VkApi.VkApiInstance.LoggedIn -= Hide;
        Display(false);
    }

    void Display(bool _flag)
    {
        obj_finish.SetActive(_flag);
    }

    public void Login()
    {
        VkApi.VkApiInstance.Login();
    }

    public void Logout()
    {
        VkApi.VkApiInstance.Logout();
    }

    void FixedUpdate()
    {
        // time counts down from 1 to 0, so the curve is sampled backwards; Lerp clamps its factor
        // to the 0 to 1 range.
        if (time > 0)
        {
            time -= Time.deltaTime;
            obj_finish.transform.position = Vector3.Lerp(startPos, endPos, moveCurve.Evaluate(time));
        }
    }
}
