/*
 * Pop-up page that shows the static alarmstr in its Text child whenever it is refreshed, so
 * alarmstr must be set before the page is shown; its Button hides the page.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class Notice_UI : TTUIPage
{
public static string alarmstr = "0";
public Notice_UI()
    : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
{
    uiPath = @"DotSoundsMode/UIPrefab/Notice_UI";
}

public override void Awake(GameObject go)
{
        gameObject.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate() {
            this.Hide();
        });
    }


public override void Refresh()
{
        gameObject.transform.Find("Text").GetComponent<Text>().text = alarmstr;
}
}
