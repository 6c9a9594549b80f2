/*
 * Holds editor state in static fields shared by every caller: time signature, tempo, selected note
 * id and button note type, selected bar, page and lock flags. Rhythm is a plain numerator and
 * denominator pair. The helper methods read this state or map between enums: PreBar walks
 * MidiSave.Barlist relative to SelectBar, CheckHandtype maps drum types to hand or foot, and
 * BtnNoteTypeToNoteType converts a button choice into a NoteType. Because everything is static,
 * values persist until some caller changes them.
 */
using AnasysSheet;
using EVVETIX;
using System.Collections.Generic;
using UnityEngine;

public class Rhythm
{
    /// <summary>
    /// The denominator comes first, so new Rhythm(4, 3) gives Numerator 3 and Denominator 4, a 3/4
    /// signature.
    /// </summary>
    public Rhythm(int d, int n)
    {
        Denominator = d;
        Numerator = n;

    }
    public int Denominator { get; set; }
    public int Numerator { get; set; }

}
public class ComData
{
    /// <summary>
    /// Stays null until some caller assigns a time signature.
    /// </summary>
    public static Rhythm rhythm = null;
    /// <summary>
    /// 多选锁
    /// </summary>
    public static bool Mulit_COPY_LOCKED = false;

    /// <summary>
    /// 选中的小节
    /// </summary>
    public static List<cBar> Mulit_SELECT_BARS = new List<cBar>();
    public static int Tempo = 60;
    /// <summary>
    ///鼓点的行数，不是具体MIDIVALUE
    /// </summary>
    public static string SelectNoteId = string.Empty;
    /// <summary>
    /// 当前选中按钮的音类
    /// </summary>
    public static BtnNoteType SelectNotetype = BtnNoteType.nullnull;
    public static bool IsRestsymbolLock = false;
    public static bool IsFudianLock = false;
    /// <summary>
    /// 连音类型
    /// </summary>
    public static LegatoType lytype = default(LegatoType);
    public static bool IsLegatoLock = false;
    public static bool IsAddAdd = false;

    /// <summary>
    /// 判断当前鼓点是否存在
    /// </summary>
    /// <param name="list"></param>
    /// <param name="noteid"></param>
    /// <returns></returns>
    public static bool CheckExsit(List<Note> list, string noteid)
    {
        // Matches by string equality on Id; an empty list or an id with no match returns false.
        Note _note = list.Find(n => n.Id == noteid);
        if (_note == null)
            return false;
        else
            return true;
    }
    /// <summary>
    /// 当前页数
    /// </summary>
    public static int CurrentPage = 1;

    public static cBar SelectBar = null;
    /// <summary>
    /// SelectBar must be non-null. With bars A, B, C and SelectBar B, preBar becomes A and the loop
    /// stops at B, returning A. If the selected bar is first, it returns null. If no bar has a
    /// matching ID, it returns the last bar.
    /// </summary>
    public static cBar PreBar()
    {
        cBar preBar = null;
        foreach (cBar bar in MidiSave.Barlist)
        {
            if (bar.ID == SelectBar.ID)
                break;
            preBar = bar;
        }
        return preBar;
    }
    /// <summary>
    /// 获取手足类型
    /// </summary>
    /// <param name="dtype"></param>
    /// <returns></returns>
    public static HandType CheckHandtype(DrumType dtype)
    {
        // Starts as hand, so only Kick_1 and FootHit_3 return foot.
        HandType _type = HandType.hand;
        switch (dtype)
        {
            case DrumType.Kick_1:
            case DrumType.FootHit_3:
                _type = HandType.foot;
                break;
            default:
                break;
        }
        return _type;
    }

    public static NoteType BtnNoteTypeToNoteType(BtnNoteType notetype)
    {
        // Starts as the cast value 9999, which is returned unchanged for fudian, fudiandian and
        // any unlisted button type.
        NoteType noteT = (NoteType)9999;
        switch (notetype)
        {
            case BtnNoteType._8notes:
                noteT = NoteType._8;
                break;
            case BtnNoteType._4notes:
                noteT = NoteType._4;
                break;
            case BtnNoteType._16notes:
                noteT = NoteType._16;
                break;
            case BtnNoteType._32notes:
                noteT = NoteType._32;
                break;
            case BtnNoteType.fudian:
                break;
            case BtnNoteType.fudiandian:
                break;
            default:
                break;
        }
        return noteT;
    }

}
