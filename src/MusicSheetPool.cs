/*
 * Keeps a static pool of bar boxes laid out on a grid of cols bars per row and rows rows per page,
 * with Sheets mapping each bar id to its box. Boxes are created inactive by either Instance
 * overload or Instance_Bar, then Load_Bar and UpdateBar fill and show them from MidiSave data
 * while tracking the current page in ComData. The Create_ methods separately turn Anasyssheet
 * notes, bars and time signals into screen positions with timing, all placed through GetBarPos.
 * Every method reads the shared grid sizes, so the grid must be set before anything is created or
 * placed.
 */
using UnityEngine;
using System.Collections.Generic;
using EVVETIX;
using AnasysSheet;
using UnityEngine.UI;
public class MusicSheetPool : MonoBehaviour
{
    /// <summary>
    /// cols is the number of bars in one row and rows the number of rows on a page, so cols * rows
    /// is the number of bars on one page.
    /// </summary>
    static int cols = 1;
    static int rows = 1;
    public static int bar_width = 0;
public static int bar_height = 0;
static int box_height = 0;

/// <summary>
/// Box_List is allocated only here, with one slot per page position, and Load_Bar indexes it, so
/// this overload must run before any bar is loaded.
/// </summary>
public static void Instance(int _cols,int _rows,int _bar_width,int _bar_height,int _box_height,string parent_tig= "Sheet_Box")
{
    cols = _cols;
    rows = _rows;
    bar_width = _bar_width;
    bar_height = _bar_height;
    box_height = _box_height;
    Parent_Obj = GameObject.FindWithTag(parent_tig);
    Box_List = new GameObject[cols*rows];
}
/// <summary>
/// Sheets maps a bar id to its box, while SheetsObject holds the same boxes in the order they were
/// created.
/// </summary>
public static Dictionary<int,GameObject> Sheets = new Dictionary<int, GameObject>();
 public static List<GameObject> SheetsObject = new List<GameObject>();
public static void Instance_Bar(cBar bar)
{
    int barid = bar.ID;
    // A bar id that already has a box is ignored, so calling this twice for one bar creates
    // nothing new.
    if (Sheets.ContainsKey(barid))
    {
        return;
    }
    string drag_midi_path = @"DotSoundsMode/UIPrefab/Note_HD/Bar_box_HD";
    GameObject prefabFrefab = Object.Instantiate(Resources.Load(drag_midi_path)) as GameObject;
    prefabFrefab.transform.SetParent(Parent_Obj.transform, true);
    prefabFrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(bar_width, bar_height);
    prefabFrefab.GetComponent<Bar_Box_func>().Update_Position(GetPos(barid, box_height));
    // The box label shows the bar id as text, and the cBar is kept on the box so it can be redrawn
    // later.
    prefabFrefab.GetComponent<Bar_Box_func>().BarID_obj.GetComponent<Text>().text = string.Empty + barid;
    prefabFrefab.GetComponent<Bar_Box_func>().Barid = barid;
    prefabFrefab.GetComponent<Bar_Box_func>().Bar = bar;
    // Boxes start hidden; Load_Bar is what makes one visible.
    prefabFrefab.SetActive(false);
    Sheets.Add(barid, prefabFrefab);
    SheetsObject.Add(prefabFrefab);
}

/// <summary>
/// Builds a box for every bar id from 1 to the Bar_id of the last entry in Bars_List, so that list
/// must not be empty and must end with the highest id.
/// </summary>
public static void Instance(int _cols, int _rows, int _bar_width, int _bar_height, int _box_height, Anasyssheet anasysheet, string parent_tig = "Sheet_Box")
    {
        cols = _cols;
        rows = _rows;
        bar_width = _bar_width;
        bar_height = _bar_height;
        GameObject Parent_Obj = GameObject.FindWithTag(parent_tig);

        max_barid = anasysheet.Bars_List[anasysheet.Bars_List.Count - 1].Bar_id;
        for (int barid = 1; barid <= max_barid; barid++)
        {
            string drag_midi_path = @"DotSoundsMode/UIPrefab/Note_HD/Bar_box_HD";
                GameObject prefabFrefab = Object.Instantiate(Resources.Load(drag_midi_path)) as GameObject;
            // A bar starts a row when (barid - 1) is a multiple of cols; with cols 4 that is bars
            // 1, 5, 9 and so on.
            bool IsStart = (barid - 1) % _cols == 0;
            // Instans keeps the note objects in its bar's Note_Obj_List.
            prefabFrefab.GetComponent<Bar_Box_func>().Bar = new cBar();
            prefabFrefab.GetComponent<Bar_Box_func>().Instans(anasysheet, barid, prefabFrefab, anasysheet.Out_tempo, bar_width, bar_height, IsStart, IsStart);
            prefabFrefab.transform.SetParent(Parent_Obj.transform, true);
            prefabFrefab.GetComponent<Bar_Box_func>().Update_Position(GetPos(barid, _box_height));
            prefabFrefab.SetActive(false);
            // Dictionary.Add throws when the key already exists, so Sheets must not already hold
            // these bar ids.
            Sheets.Add(barid, prefabFrefab);
            SheetsObject.Add(prefabFrefab);
        }
    }

    static int max_barid = 0;
    /// <summary>
    /// Gives the top-left position of a bar inside its page; with cols 4 and rows 3 (12 per page),
    /// bar 14 gives row 1, col 2, and bar 12 gives row 3, col 4, since a zero remainder is mapped
    /// to the last row or column.
    /// </summary>
    private static Vector2 GetPos(int barid, int box_height)
    {
        int col, mod, row, temp;
        col = barid % (rows * cols);
        mod = barid / (rows * cols);
        if (col == 0 )
        {
            mod -= 1;
        }
        temp = barid - mod * (rows * cols);
        row = (temp - 1) / cols + 1;
        col = barid % cols;
        if (col == 0)
        {
            col = cols;
        }
        // y is negative because rows go downward, and the bar is centred vertically in its box by
        // half of box_height - bar_height, halved in integer arithmetic.
        Vector2 res = new Vector2(1.0f * (col - 1) * bar_width, -1.0f * (row - 1) * box_height - (box_height - bar_height) / 2);
    return res;
}

//加载barid bar数据
public static void Load_Bar(int barid,bool first)
    {
    // Shows the box for barid, marks the end of the piece and the row start, then draws the bar's
    // notes and time signature and updates the page slots.
    cBar bar = MidiSave.GetBar(barid);
    if (Sheets.ContainsKey(barid))
        Sheets[barid].SetActive(true);
        // Only the last bar in MidiSave.Barlist shows its end tag; the loop below hides it on
        // every other bar, so loading a new last bar moves the tag.
        if (barid == MidiSave.Barlist[MidiSave.Barlist.Count - 1].ID)
        {
            Sheets[barid].transform.Find("Bar_EndTag").gameObject.SetActive(true);
        }

        foreach (var item in MidiSave.Barlist)
        {
            if (item.ID != MidiSave.Barlist[MidiSave.Barlist.Count - 1].ID)
            {
                Sheets[item.ID].transform.Find("Bar_EndTag").gameObject.SetActive(false);
            }
        }

    // Bars that do not start a row hide their drum tip and start line.
    bool IsStart = (barid - 1) % cols == 0;
    if (!IsStart)
    {
        Sheets[barid].GetComponent<Bar_Box_func>().Drum_tip_obj.SetActive(false);
        Sheets[barid].transform.Find("Bar_Start_Line").gameObject.SetActive(false);
    }
    else
    {
        Sheets[barid].transform.Find("Bar_Start_Line").gameObject.SetActive(true);
    }
    Sheets[barid].GetComponent<Bar_Box_func>().Instans_Bar_Sheet(bar, Sheets[barid], IsStart);
    // The numerator and denominator images are hidden unless the bar changes its time signature.
    if (!bar.Changetimesigl)
    {
        Sheets[barid].GetComponent<Bar_Box_func>().N_obj.SetActive(false);
        Sheets[barid].GetComponent<Bar_Box_func>().D_obj.SetActive(false);
    }
    else
    {
        var dt = GrobalVariable.Get_Sprite_From_Resources(@"DotSoundsMode/Image/Music_Note/num_" + bar.Numerator);
        Sheets[barid].GetComponent<Bar_Box_func>().N_obj.GetComponent<Image>().sprite = dt;
        // Each digit sprite is scaled to a height of 33 while keeping its aspect ratio; a 20 by 40
        // texture becomes 16.5 by 33.
        Sheets[barid].GetComponent<Bar_Box_func>().N_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(dt.textureRect.width * 33f / dt.textureRect.height, 33f);

        dt = GrobalVariable.Get_Sprite_From_Resources(@"DotSoundsMode/Image/Music_Note/num_" + bar.Denominator);
        Sheets[barid].GetComponent<Bar_Box_func>().D_obj.GetComponent<Image>().sprite = dt;
        Sheets[barid].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(dt.textureRect.width * 33f / dt.textureRect.height, 33f);
        // The denominator is moved to the numerator's x so the two digits stack in a column,
        // keeping its own y and z.
        Sheets[barid].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().localPosition = new Vector3(Sheets[barid].GetComponent<Bar_Box_func>().N_obj.GetComponent<RectTransform>().localPosition.x, Sheets[barid].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().localPosition.y, Sheets[barid].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().localPosition.z);
    }

    // Page numbers start at 1 and round up; with 12 bars per page, bar 12 gives 1.0 and page 1,
    // while bar 13 gives about 1.08 and page 2.
    float pageff = (barid * 1.0f) / (cols * rows);
   int page = (int)pageff;
    if (pageff == page)
    {
        ComData.CurrentPage = page;
    }
    else
    {
        ComData.CurrentPage = page + 1;
    }

    // landid is the bar's 1-based slot on its page; with 12 per page, bar 13 gives 1 and bar 24
    // gives 12.
    int landid = barid % (cols * rows);
    if (landid == 0)
    {
        landid = cols * rows;
    }
    // Loading into the first slot hides the box left there from the previous page.
    if (landid == 1 && Box_List[landid-1]!= null)
    {
        Box_List[landid-1].SetActive(false);
    }
    Box_List[landid - 1] = Sheets[barid];
    // Every slot after this bar is hidden, so loading bars in order fills a page from left to
    // right.
    for (int i = landid; i < cols * rows; i++)
    {
        if (Box_List[i] != null)
        {
            Box_List[i].SetActive(false);
        }
    }
}

    //更新一个bar的计算谱   
public static void UpdateBar(cBar bar)
{
    // Redraws only the time signature of a bar that already has a box; unlike Load_Bar, it also
    // turns both digit images on when they are shown.
    if (!bar.Changetimesigl)
    {
        Sheets[bar.ID].GetComponent<Bar_Box_func>().N_obj.SetActive(false);
        Sheets[bar.ID].GetComponent<Bar_Box_func>().D_obj.SetActive(false);
    }
    else
    {
        var dt = GrobalVariable.Get_Sprite_From_Resources(@"DotSoundsMode/Image/Music_Note/num_" + bar.Numerator);
        Sheets[bar.ID].GetComponent<Bar_Box_func>().N_obj.GetComponent<Image>().sprite = dt;
        Sheets[bar.ID].GetComponent<Bar_Box_func>().N_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(dt.textureRect.width * 33f / dt.textureRect.height, 33f);

        dt = GrobalVariable.Get_Sprite_From_Resources(@"DotSoundsMode/Image/Music_Note/num_" + bar.Denominator);
        Sheets[bar.ID].GetComponent<Bar_Box_func>().D_obj.GetComponent<Image>().sprite = dt;
        Sheets[bar.ID].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(dt.textureRect.width * 33f / dt.textureRect.height, 33f);
        Sheets[bar.ID].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().localPosition = new Vector3(Sheets[bar.ID].GetComponent<Bar_Box_func>().N_obj.GetComponent<RectTransform>().localPosition.x, Sheets[bar.ID].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().localPosition.y, Sheets[bar.ID].GetComponent<Bar_Box_func>().D_obj.GetComponent<RectTransform>().localPosition.z);

        Sheets[bar.ID].GetComponent<Bar_Box_func>().N_obj.SetActive(true);
        Sheets[bar.ID].GetComponent<Bar_Box_func>().D_obj.SetActive(true);
    }
}
static GameObject[] Box_List;
static GameObject Parent_Obj;
/// <summary>
/// Same row and column arithmetic as GetPos, but y is positive downward and z and w carry the
/// 1-based column and row; a z of 1 means the first column, which later selects the wider left
/// padding.
/// </summary>
public static UnityEngine.Vector4 GetBarPos(int barid, int box_height)
{
    int col, mod, row, temp;
    col = barid % (rows * cols);
    mod = barid / (rows * cols);
    if (col == 0)
    {
        mod -= 1;
    }
    temp = barid - mod * (rows * cols);
    row = (temp - 1) / cols + 1;
    col = barid % cols;
    if (col == 0)
    {
        col = cols;
    }
    //col,row 是barid  所在到页数第几 开始
    Vector4 res = new Vector4(1.0f * (col - 1) * bar_width, 1.0f * (row - 1) * box_height + (box_height - bar_height) / 2, col, row);
    return res;
}

//初始化bar
public static void Init_Bar(int bar_count)
{
    //bar 数量
    //cols * rows代表一个页面可以盛放多少  col 代表一行多少个 rows  代表行数

    for (int i = 1; i <= bar_count; i++)
    {
        // Bars are loaded in ascending order, so ComData.CurrentPage ends at the page of
        // bar_count.
        Load_Bar(i, true);
        }


}


/// <summary>
/// One entry per distinct note start time, with its position on the sheet and its Absolutetime plus
/// the bar's metre and tempo.
/// </summary>
public static List<SheetNotePos> NotePosInSheet;
public static void Create_NotePosInSheet(Anasyssheet anasy, int bar_width, int bar_height, int box_height)
{
        
    // The list is reused and cleared on each call rather than replaced.
    if (NotePosInSheet != null)
    {
        NotePosInSheet.Clear();
    }
    else
    {
        NotePosInSheet = new List<SheetNotePos>();
    }
        int StartTime = -1;
        int ptime = -1;
        int barids = -1;
        float xpos = 0f;
        Vector4 barpos = Vector4.zero;
    // With no notes the list stays empty.
    if (anasy.Midinotes.Count <= 0)
        return;
        barids = -1;
        Bar bar = null;
        for (int i = 0; i < anasy.Midinotes.Count; i++)
        {
            MidiNote note = anasy.Midinotes[i];

            // The bar and its position are looked up again only when a note falls in a new bar, so
            // Midinotes is expected to be grouped by bar.
            if (barids != note.Barid)
            {
                barids = note.Barid;
                bar = GetBar(note.Barid, anasy.Bars_List);
                ptime = bar.StartTime;   
                barpos = GetBarPos(barids, box_height);
            }
            // Notes with the same StartTime as the previous note add no entry, so a chord becomes
            // one position.
            if (note.StartTime != StartTime)
            {
                StartTime = note.StartTime;
                float temp_padding = 0;
                if (barpos.z == 1)
                {
                    temp_padding = GrobalVariable.Padding_left;
                }
                else
                {
                    temp_padding = GrobalVariable.Padding_midle_left;
                }
                // The offset from the bar start is spread over the width left after the padding;
                // with bar_width 300, padding 20, Out_Ticks 480 and Numerator 4, a note 480 ticks
                // in lands at 20 + 280 * 480 / 1920 = 90 past barpos.x.
                xpos = barpos.x + temp_padding + (bar_width - temp_padding) * (note.StartTime - ptime) / (note.Numerator * anasy.Out_Ticks);
                // y is negated to turn GetBarPos's downward y into sheet coordinates.
                NotePosInSheet.Add(new SheetNotePos(new Vector2(xpos, -barpos.y), note.Absolutetime, (int)barpos.z, (int)barpos.w, barids, bar.Numerator, bar.Denominator, bar.Tempo));
            }

        }


}




public static List<SheetNotePos> BallPosInSheet;

/// <summary>
/// Adds one entry per beat of every bar, spaced evenly across the bar after the padding.
/// </summary>
public static void Create_BallPosInSheet(Anasyssheet anasy, int bar_width, int bar_height, int box_height)
{
    if (BallPosInSheet != null)
    {
        BallPosInSheet.Clear();
    }
    else
    {
        BallPosInSheet = new List<SheetNotePos>();
    }
        int barids = -1;
        int beats = 4;
        float xpos = 0f;
        Vector4 barpos = Vector4.zero;
        for (int i = 0; i < anasy.Bars_List.Count; i++)
        {
            // Out_Ticks cancels in the time below, so each beat adds Tempo / 1000 to the bar's
            // Absolutetime; a Tempo of 500000 gives 500 per beat.
            float ms_per_tick = (anasy.Bars_List[i].Tempo / 1000f) / anasy.Out_Ticks;
            barids = anasy.Bars_List[i].Bar_id;
            barpos = GetBarPos(barids, box_height);
            float temp_padding = 0;
            if (barpos.z == 1)
            {
                temp_padding = GrobalVariable.Padding_left;
            }
            else
            {
                temp_padding = GrobalVariable.Padding_midle_left;
            }

            beats = anasy.Bars_List[i].Numerator;
            for (int j = 0; j < beats; j++)
            {

                // With 4 beats, bar_width 300 and padding 20, the beats sit at 20, 90, 160 and 230
                // past barpos.x.
                xpos = barpos.x + temp_padding + (bar_width - temp_padding) * j / beats;
           
                float time = (anasy.Bars_List[i].Absolutetime + j * anasy.Out_Ticks * ms_per_tick);
                    BallPosInSheet.Add(new SheetNotePos(new Vector2(xpos, -barpos.y), time, (int)barpos.z, (int)barpos.w, barids, beats, anasy.Bars_List[i].Denominator, anasy.Bars_List[i].Tempo));
            }
        }
}

  
//每个拍子变化行
public static void Create_BallPosInSheet2(Anasyssheet anasy, int bar_width, int bar_height, int box_height)
{
    if (BallPosInSheet != null)
    {
        BallPosInSheet.Clear();
    }
    else
    {
        BallPosInSheet = new List<SheetNotePos>();
    }
        float xpos = 0f;
        Vector4 barpos = Vector4.zero; ;

        // Builds one entry per time signal, placed by its beat index Bquartid within the bar, with
        // metre and tempo left at zero.
        for (int i = 0; i < anasy.TimesignalList.Count; i++)
        {
            barpos = GetBarPos(anasy.TimesignalList[i].Bar_id, box_height);
            float temp_padding = 0;
            if (barpos.z == 1)
            {
                temp_padding = GrobalVariable.Padding_left;
            }
            else
            {
                temp_padding = GrobalVariable.Padding_midle_left;
            }

            xpos = barpos.x + temp_padding + (bar_width - temp_padding) * anasy.TimesignalList[i].Bquartid / anasy.TimesignalList[i].Numerator;
            float time = anasy.TimesignalList[i].Absolutetime;
            BallPosInSheet.Add(new SheetNotePos(new Vector2(xpos, -barpos.y), time, (int)barpos.z, (int)barpos.w, anasy.TimesignalList[i].Bar_id, 0, 0, 0f, anasy.TimesignalList[i].Bquartid));
            // When a signal is beat 0 of a bar in the first column, other than bar 1, the entry
            // before it ends the previous line; it is flagged ChangeLine and Diffpos is set one
            // beat width to its right.
            if (barpos.z == 1 && anasy.TimesignalList[i].Bquartid == 0 && anasy.TimesignalList[i].Bar_id != 1 && BallPosInSheet.Count > 1)
            {
                BallPosInSheet[BallPosInSheet.Count - 2].ChangeLine = true;
                float rightpos = BallPosInSheet[BallPosInSheet.Count - 2].Pos.x + (bar_width - temp_padding) / anasy.TimesignalList[i].Numerator;
                BallPosInSheet[BallPosInSheet.Count - 2].Diffpos = (new Vector3(rightpos, BallPosInSheet[BallPosInSheet.Count - 2].Pos.y, 0));
            }
            // The list is cleared and gains one entry per signal, so index i is the entry just
            // added; the last signal also ends its line.
            if (i == anasy.TimesignalList.Count - 1)
            {
                BallPosInSheet[i].ChangeLine = true;
                float rightpos = BallPosInSheet[i].Pos.x + (bar_width - temp_padding) / anasy.TimesignalList[i].Numerator;
                BallPosInSheet[i].Diffpos = (new Vector3(rightpos, BallPosInSheet[i].Pos.y, 0));
            }
        }
}

/// <summary>
/// Linear search by Bar_id that returns null when no bar matches.
/// </summary>
public static Bar GetBar(int bid, List<Bar> blist)
{
    foreach (var  item in blist)
    {
        if (item.Bar_id == bid)
        {
            return item;
        }
    }
    return null;
}
}
