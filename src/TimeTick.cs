/*
 * Runs each frame on the object GameStart adds it to: saves backup.xml every 30 seconds and turns
 * keys into editor state and EventDispatcher.global events. Shift held keeps
 * ComData.Mulit_COPY_LOCKED set and clears the multi-bar selection on press. L, R, H and the
 * arrows send RightLeft, NoteType and LeftRightArrow.
 */
using UnityEngine;

public class TimeTick : MonoBehaviour
{
    /// <summary>
    /// Static, so every TimeTick shares one count.
    /// </summary>
    static float timetemp = 0;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // Time.deltaTime follows Time.timeScale, so a scale of 0 stops backups.
        timetemp += Time.deltaTime;
        if (timetemp >= 30)
        {
            timetemp = 0;
            EXML.Save("backup");
        }
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
        {
            ComData.Mulit_COPY_LOCKED = true;
            if (ComData.Mulit_SELECT_BARS.Count != 0)
            {
                ComData.Mulit_SELECT_BARS.Clear();
            }
            Debug.Log(string.Format("开启批量复制模式{0}", 0));
        }
        if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
        {
            ComData.Mulit_COPY_LOCKED = false;
            Debug.Log(string.Format("关闭批量复制模式{0}", -1));
        }
        //测试左右键转换
        if (Input.GetKeyDown(KeyCode.L))//左键
        {
            // 1 is left and 2 right, as in Note.LR.
            EventDispatcher.global.Dispatch<int>("RightLeft", 1);
        }
        if (Input.GetKeyDown(KeyCode.R))//右键
        {
            EventDispatcher.global.Dispatch<int>("RightLeft", 2);
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType.hardnotes);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (ComData.SelectBar == null)
            {
                // The return ends this Update, so the right arrow isn't checked in that frame.
                return;
            }
            EventDispatcher.global.Dispatch<bool>("LeftRightArrow", true);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (ComData.SelectBar == null)
            {
                return;
            }
            EventDispatcher.global.Dispatch<bool>("LeftRightArrow", false);
        }
    }
}
