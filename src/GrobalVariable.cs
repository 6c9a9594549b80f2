using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全局变量
/// </summary>
public class GrobalVariable
{
    /// <summary>
    /// The folder of the note prefabs, beside Bar_box_HD.
    /// </summary>
    public static string View_Type = "Note_HD";
    /// <summary>
    /// Left padding of a bar that starts a row, room for the drum tip and the time signature.
    /// </summary>
    public static float Padding_left = 60f;
    /// <summary>
    /// Left padding of the other bars.
    /// </summary>
    public static float Padding_midle_left = 20f;
    /// <summary>
    /// Every note object drawn in the sheet.
    /// </summary>
    public static List<GameObject> MusicSheetObjDic = new List<GameObject>();

    public static Sprite Get_Sprite_From_Resources(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
