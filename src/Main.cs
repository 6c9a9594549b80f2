/*
 * Runs a drum-notation editor screen: it seeds a default 4/4 rhythm and a tempo of 60, fits the
 * canvas scaler to the screen, and subscribes one handler per named global event. Handlers change
 * shared static state in ComData (selected bar, selected note id, rhythm, tempo, one-shot mode
 * flags) and the bar list in MidiSave, then rebuild bar GameObjects through MusicSheetPool. Bars
 * carry 1-based IDs, are shown six per page, and get their start and end ticks recomputed
 * cumulatively after structural edits. MIDI import turns analysed bars and notes into cBar objects
 * with bar-relative note times, and native dialogs supply the file paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using EVVETIX;
using System.Collections.Generic;
using TinyTeam.UI;

/// <summary>
/// Awake runs before Start, so ComData.rhythm and ComData.Tempo are set before any event handler
/// can fire.
/// </summary>
public class Main : MonoBehaviour
{
    #region
    /// <summary>
    /// Holds the pop-up panels; its "LY" and "Sn" children are hidden once a legato type or a time
    /// signature has been picked.
    /// </summary>
    public GameObject Obj_C2;
    /// <summary>
    /// Its Text shows "N/D: numerator/denominator  Tempo: n" for the current or selected bar, or
    /// the multi-selection count while multi-copy is on.
    /// </summary>
    public GameObject Obj_Tip;
    /// <summary>
    /// Input field that is loaded with the selected bar's tempo when a bar is selected.
    /// </summary>
    public GameObject Obj_TempInputfile;
    #endregion

    #region 私有函数

    private void Awake()
    {
        // OnInsertBar and OnNnewmeasureClick refuse to create bars while ComData.rhythm is null,
        // so a default is set here.
        ComData.rhythm = new Rhythm(4, 4);

        // The pool has to be set up before any handler calls Instance_Bar or Load_Bar.
        MusicSheetPool.Instance(3, 2, 630, 200, 285, "MusicSheet");

        // The field is seeded with "60" and then parsed, so ComData.Tempo starts at 60.
        this.transform.Find("bannerbutton/InputField").GetComponent<InputField>().text = "60";
        this.GetSetTempo();
        // Shows the starting rhythm and tempo before any bar exists.
        Obj_Tip.GetComponent<Text>().text = string.Format("N/D: {0}/{1}  Tempo: {2}", ComData.rhythm.Numerator, ComData.rhythm.Denominator, ComData.Tempo);
    }
    private void GetSetTempo()
    {
        // int.Parse throws FormatException on text that is not an integer; here it only runs after
        // Awake has seeded the field.
        ComData.Tempo = int.Parse(this.transform.Find("bannerbutton/InputField").GetComponent<InputField>().text);
    }

    private void Start()
    {
        #region
        // Compares the device aspect ratio with a 1360x768 design. For example, a 1024x768 screen
        // has aspect 1.333, which is below 1.771, so the factor becomes 1.328 and the scaler
        // matches width; a 1920x1080 screen (1.778) leaves the factor at 0 and matches height.
        float designWidth = 1360;
        float designHight = 768;
        float realWidth = 0;
        float realHight = 0;
        float realMatchfactor = 0;
        //获得真实设备宽高
        realWidth = UnityEngine.Screen.width;
        realHight = UnityEngine.Screen.height;
        //计算真实宽高比与设计宽高比，缩放
        float designAspect = designWidth / designHight;
        float realAspect = realWidth / realHight;
        if (realAspect < designAspect)
        {
            //适配计算后的缩放值
            realMatchfactor = designAspect / realAspect;
        }
        CanvasScaler scaler = this.transform.GetComponent<CanvasScaler>();
        // The factor is only used as a flag here: zero means the screen is at least as wide as the
        // design.
        if (realMatchfactor == 0)
        {
            scaler.matchWidthOrHeight = 1;
        }
        else
        {
            scaler.matchWidthOrHeight = 0;
        }
        #endregion
        // Event names and payload types must match the strings and generic types the senders use,
        // or the handler is never called.
        EventDispatcher.global.AddListener<int>("Click", this.OnClick);
        EventDispatcher.global.AddListener<int>("ChangeSn", this.OnChangeSn);
        EventDispatcher.global.AddListener<int>("ChangeLY", this.OnChangeLY);
        EventDispatcher.global.AddListener<AnasysSheet.DrumType>("DrumClick", this.OnDrumClick);
        EventDispatcher.global.AddListener<int>("NEWMEASURE", this.OnNnewmeasureClick);
        EventDispatcher.global.AddListener<int>("COPYMEASURE", this.OnCOPYMEASUREClick);
        EventDispatcher.global.AddListener<int>("DELETEMEASURE", this.OnDELETEMEASURE);
        EventDispatcher.global.AddListener<int>("BarSelect", this.OnBarSelect);
        EventDispatcher.global.AddListener<BtnNoteType>("NoteType", this.OnNoteType);
        EventDispatcher.global.AddListener<string>("NoteClick", this.OnNoteClick);
        EventDispatcher.global.AddListener<int>("OnTempChange", this.OnChangeTempo);

        EventDispatcher.global.AddListener<string>("DeleteNote", this.OnDeleteNote);
        EventDispatcher.global.AddListener<string>("AddAddNote", this.OnAddAddNote);
        EventDispatcher.global.AddListener<string>("InsertBar", this.OnInsertBar);
        EventDispatcher.global.AddListener<int>("SaveMidiFile", this.OnSaveMidiFile);
        EventDispatcher.global.AddListener<int>("RightLeft", this.OnRightLeft);
        EventDispatcher.global.AddListener<string>("Restore", this.OnRestore);
        EventDispatcher.global.AddListener<int>("CLEARDATA", this.OnCLEARDATA);
        EventDispatcher.global.AddListener<int>("PREPAGE", this.OnPREPAGE);
        EventDispatcher.global.AddListener<int>("NEXTPAGE", this.OnNEXTPAGE);
        EventDispatcher.global.AddListener<int>("ADDMIDI", this.OnADDMIDI);
        EventDispatcher.global.AddListener<bool>("LeftRightArrow", this.OnLeftRightArrow);
        EventDispatcher.global.AddListener<string>("LoginOut", this.OnLoginOut);
    }

    private void OnLoginOut(string param)
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }

    //多选复制
    private void OnMulitCOPY()
    {
        // Only runs while multi-copy mode is on. Each selected bar is cloned and appended to the
        // end of the bar list, then instanced and loaded, and the page holding the last appended
        // bar is shown.
        if (ComData.Mulit_COPY_LOCKED)
        {
            int barid = -1;
            foreach (var item in ComData.Mulit_SELECT_BARS)
            {
                cBar bar = item.Clone();
                // The last bar is read again on each pass, so each clone is compared with the bar
                // appended just before it. On an empty bar list the index is -1 and the lookup
                // throws.
                cBar lastbar = MidiSave.Barlist[MidiSave.Barlist.Count - 1];
                // The time-signature mark is set only when the clone's N/D differs from the bar it
                // now follows.
                bar.Changetimesigl = false;
                if (lastbar.Numerator != bar.Numerator || lastbar.Denominator != bar.Denominator)
                {
                    bar.Changetimesigl = true;
                }
                MidiSave.Barlist.Add(bar);
                MusicSheetPool.Instance_Bar(bar);
                MusicSheetPool.Load_Bar(bar.ID, true);
                // barid stays -1 when nothing was selected, and then no page is loaded.
                barid = bar.ID;
            }
            if (barid != -1)
            {
                // Rounds up to the page number: ID 13 gives 2.1667, truncated to 2 and bumped to
                // 3; ID 12 gives exactly 2.0 and stays on page 2.
                float pageff = barid / 6f;
                int page = (int)pageff;
                if (pageff > page)
                {
                    page++;
                }
                this.LoadPage(page);
            }
        }
    }
    private void OnADDMIDI(int data)
    {
        //选择midifile
        string filepath = this.Openfiledialog();
        // An empty path means the dialog was cancelled or failed, and the current sheet is left
        // untouched.
        if (filepath == string.Empty)
        {
            return;
        }
        AnasysSheet.Anasyssheet a = new AnasysSheet.Anasyssheet();
        a.LoadMidi(filepath, 1f);
        // Removes every existing bar and the stored save path before the imported bars are added.
        this.OnCLEARDATA(0);
        int currentstarttime = 0;
        // Holds the last tempo seen. Bars before the first matching tempo event get -1.
        int tempo = -1;
        foreach (AnasysSheet.Bar item in a.Bars_List)
        {
            cBar b = new cBar();
            b.Denominator = item.Denominator;
            b.ID = item.Bar_id;
            b.Numerator = item.Numerator;
            b.StartTime = item.StartTime;
            b.Ticks = item.Quarternote;
            // A tempo event is used only if its start time equals the bar's start exactly. Bars
            // without one inherit the previous bar's tempo.
            MidiSheetMusic.TempoSignature t = a.Tempolist.Find(x => x.Starttime == item.StartTime);
            if (t != null)
            {
                // Converts microseconds per quarter note to beats per minute: 500000 gives 120.
                b.Tempo = (int)(60000000f / t.Tempo);
                tempo = b.Tempo;
            }
            else
            {
                b.Tempo = tempo;
            }
            // End times are built cumulatively from each bar's own length, while StartTime comes
            // from the analysis. With Ticks 480 and Numerator 4, the first bar ends at 1920 and
            // the second at 3840.
            if (currentstarttime == 0)
            {
                b.Endtime = b.Ticks * b.Numerator;
            }
            else
            {
                b.Endtime = currentstarttime + b.Ticks * b.Numerator;
            }
            b.Changetimesigl = item.Changetimesigl;
            currentstarttime = b.Endtime;
            // Each note list is scanned in full for each bar. Matching notes get a fresh Guid id
            // and a start time relative to the bar, and the analysed note objects are changed in
            // place.
            foreach (AnasysSheet.Note no in a.Out_Normal_Hands)
            {
                if (no.Bar_id == item.Bar_id)
                {
                    no.Id = Guid.NewGuid().ToString();
                    no.Starttime = no.Starttime - b.StartTime;
                    b.NormalHands.Add(no);
                }
            }

            foreach (AnasysSheet.Note no in a.Out_Normal_Hands_Restsymbol)
            {
                if (no.Bar_id == item.Bar_id)
                {
                    no.Id = Guid.NewGuid().ToString();
                    no.Starttime = no.Starttime - b.StartTime;
                    b.HandsRestsymbol.Add(no);
                }
            }

            foreach (List<AnasysSheet.Note> no in a.Out_Legato_Hands)
            {
                // Each legato group is cut down to the notes of this bar.
                List<AnasysSheet.Note> notes = new List<AnasysSheet.Note>();
                foreach (AnasysSheet.Note lyitem in no)
                {
                    if (lyitem.Bar_id == item.Bar_id)
                    {
                        lyitem.Id = Guid.NewGuid().ToString();
                        lyitem.Starttime = lyitem.Starttime - b.StartTime;
                        notes.Add(lyitem);
                    }
                }
                // Only the groups of this bar are kept: cBar reads the first note of its last group.
                if (notes.Count > 0)
                {
                    b.LegatoHands.Add(notes);
                }
            }

            foreach (AnasysSheet.Note no in a.Out_Normal_Foots)
            {
                if (no.Bar_id == item.Bar_id)
                {
                    no.Id = Guid.NewGuid().ToString();
                    no.Starttime = no.Starttime - b.StartTime;
                    b.NormalFoots.Add(no);
                }
            }

            foreach (AnasysSheet.Note no in a.Out_Normal_Foots_Restsymbol)
            {
                if (no.Bar_id == item.Bar_id)
                {
                    no.Id = Guid.NewGuid().ToString();
                    no.Starttime = no.Starttime - b.StartTime;
                    b.FootsRestsymbol.Add(no);
                }
            }

            foreach (List<AnasysSheet.Note> no in a.Out_Legato_Foots)
            {
                List<AnasysSheet.Note> notes = new List<AnasysSheet.Note>();
                foreach (AnasysSheet.Note lyitem in no)
                {
                    if (lyitem.Bar_id == item.Bar_id)
                    {
                        lyitem.Id = Guid.NewGuid().ToString();
                        lyitem.Starttime = lyitem.Starttime - b.StartTime;
                        notes.Add(lyitem);
                    }
                }
                if (notes.Count > 0)
                {
                    b.LegatoFoots.Add(notes);
                }
            }
            // YY groups are matched by the Bar_id of their first note. After the first matching
            // group, the first group of another bar ends the scan, so this relies on the groups
            // being ordered by bar.
            bool growout = false;
            foreach (List<AnasysSheet.Note> no in a.Out_YY_Hands)
            {
                if (growout && no[0].Bar_id != item.Bar_id)
                {
                    break;
                }
                if (no[0].Bar_id != item.Bar_id)
                {
                    continue;
                }

                // Every note of a matched group is shifted by this bar's start and the whole group
                // is stored. These notes keep their existing Id.
                foreach (AnasysSheet.Note yyitem in no)
                {
                    yyitem.Starttime = yyitem.Starttime - b.StartTime;
                }
                b.YYHands.Add(no);

                growout = true;
            }

            growout = false;
            foreach (List<AnasysSheet.Note> no in a.Out_YY_Foots)
            {
                if (growout && no[0].Bar_id != item.Bar_id)
                {
                    break;
                }
                if (no[0].Bar_id != item.Bar_id)
                {
                    continue;
                }
                foreach (AnasysSheet.Note yyitem in no)
                {
                    yyitem.Starttime = yyitem.Starttime - b.StartTime;
                }
                b.YYFoots.Add(no);
                growout = true;
            }
            MidiSave.Barlist.Add(b);
        }
        // Every bar is instanced before any bar is loaded.
        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Instance_Bar(item);
        }
        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Load_Bar(item.ID, true);
        }
        // Clears the one-shot edit modes left over from before the import.
        this.UnlockBtn();
    }

    private void OnPREPAGE(int data)
    {
        int pagenum = 6;
        // Page 1 is the lower bound, so going back from there does nothing.
        if (ComData.CurrentPage == 1)
        {
            return;
        }
        // Pages hold six bars. For example, on page 3 with 14 bars, 14 > 12, so page 2 is loaded.
        // Otherwise only the counter is decremented and nothing is reloaded.
        if (MidiSave.Barlist.Count > (ComData.CurrentPage - 1) * pagenum)
        {
            ComData.CurrentPage = ComData.CurrentPage - 1;
            this.LoadPage(ComData.CurrentPage);
        }
        else
        {
            ComData.CurrentPage--;
        }
    }

    private void OnNEXTPAGE(int data)
    {
        int pagenum = 6;
        // Advances only if bars exist beyond the current page. With 7 bars on page 1, 7 > 6 moves
        // to page 2. With 12 bars on page 2, 12 > 12 is false and the page stays.
        if (MidiSave.Barlist.Count > ComData.CurrentPage * pagenum)
        {
            ComData.CurrentPage = ComData.CurrentPage + 1;
            this.LoadPage(ComData.CurrentPage);
        }
        else
        {
            return;
        }
    }

    private void LoadPage(int pageid)
    {
        // Every sheet is hidden first, so only the chosen page stays visible. A bar with no entry
        // in Sheets throws KeyNotFoundException.
        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Sheets[item.ID].SetActive(false);
        }

        // Shows IDs in the range (6p-6, 6p]: page 2 shows bars 7 to 12. This relies on IDs being
        // 1-based and contiguous.
        int min = pageid * 6 - 6;
        int max = pageid * 6;
        foreach (cBar item in MidiSave.Barlist)
        {
            if (item.ID > min && item.ID <= max)
            {
                MusicSheetPool.Sheets[item.ID].SetActive(true);
            }
        }
    }

    private void UnlockBtn()
    {
        // Resets the four edit-mode flags. Most handlers call this after acting, so each mode
        // applies to one action.
        ComData.IsRestsymbolLock = false;
        ComData.IsLegatoLock = false;
        ComData.IsAddAdd = false;
        ComData.IsFudianLock = false;
    }


    public void OnDeleteNote(string data)
    {
        Debug.Log(string.Format("删除鼓点音符 Noteid:{0}", data));
        // The event payload is only logged; the note removed is the one held in
        // ComData.SelectNoteId within ComData.SelectBar.
        if (ComData.SelectNoteId != string.Empty)
        {
            ComData.SelectBar.DeleteNote(ComData.SelectNoteId);
            this.RebulidBarGameObject();
            // The id is cleared after the redraw because that note no longer exists.
            ComData.SelectNoteId = string.Empty;
            return;
        }
        else
        {
            Notice_UI.alarmstr = "请先选择一个待删除的鼓点音符！";
            TTUIPage.ShowPage<Notice_UI>();
            return;
        }
    }

    public void OnAddAddNote(string data)
    {
        Debug.Log(string.Format("叠加音符", data));
        // The other modes are cleared first, so add-add is the only active mode. OnDrumClick
        // consumes it on the next drum press.
        UnlockBtn();
        if (ComData.SelectNoteId != string.Empty)
        {
            ComData.IsAddAdd = true;
            return;
        }
        else
        {
            Notice_UI.alarmstr = "请先选择一个鼓点音符！";
            TTUIPage.ShowPage<Notice_UI>();
            return;
        }
    }

    /// <summary>
    /// Inserts a blank bar in front of the selected bar and takes over the selected bar's ID. For
    /// example, with bars 1 to 5 and bar 3 selected, old bars 3 to 5 become 4 to 6 and the new bar
    /// becomes 3.
    /// </summary>
    public void OnInsertBar(string data)
    {
        Debug.Log(string.Format("从当前选择的小节前插入一个新的小节", data));
        UnlockBtn();
        // A bar must be selected before a position for the insert exists.
        if (ComData.SelectBar == null)
        {
            Notice_UI.alarmstr = "请先选择一个小节！";
            TTUIPage.ShowPage<Notice_UI>();
            return;
        }
        cBar b = new cBar();
        int Ticks = MidiSave.Ticks;
        if (ComData.rhythm == null)
        {
            Notice_UI.alarmstr = "节拍类型未选择！";
            TTUIPage.ShowPage<Notice_UI>();
            return;
        }
        // Bars in eighth-note time use half the base tick count per beat, so a base of 480 gives
        // 240.
        if (ComData.rhythm.Denominator == 8)
        {
            Ticks = MidiSave.Ticks / 2;
        }
        // The target ID is captured before the loop, because the selected bar's own ID is also
        // incremented in it.
        int insertindex = ComData.SelectBar.ID;
        foreach (cBar item in MidiSave.Barlist)
        {
            if (item.ID >= ComData.SelectBar.ID)
            {
                // Only the old first bar loses its time-signature mark; the new bar takes it when
                // it becomes ID 1.
                if (item.ID == 1)
                {
                    item.Changetimesigl = false;
                }
                item.ID = item.ID + 1;
            }
        }
        b.ID = insertindex;
        if (b.ID == 1)
        {
            b.Changetimesigl = true;
        }
        b.Ticks = Ticks;
        b.Numerator = ComData.rhythm.Numerator;
        b.Denominator = ComData.rhythm.Denominator;
        b.Tempo = ComData.Tempo;
        // The new bar is appended, then sorted by ID so the list order matches the renumbering.
        MidiSave.Barlist.Add(b);
        MidiSave.Barlist.Sort((x, y) =>
        {
            if (x.ID == y.ID)
            {
                return 0;
            }
            else
            {
                if (x.ID < y.ID)
                {
                    return -1;
                }
                return 1;
            }
        });
        // Start and end ticks are recomputed for every bar from the lengths in their new order.
        int newcurrentlstarttime = 0;
        foreach (var item in MidiSave.Barlist)
        {
            item.StartTime = newcurrentlstarttime;
            newcurrentlstarttime = newcurrentlstarttime + item.Numerator * item.Ticks;
            item.Endtime = newcurrentlstarttime;
        }
        MusicSheetPool.Instance_Bar(b);

        MusicSheetPool.Load_Bar(b.ID, true);
        this.HighLightBar(b.ID);
        // Selects the inserted bar by its ID.
        ComData.SelectBar = MidiSave.GetBar(b.ID);
        // Rounds up to the page containing the new bar, as in OnMulitCOPY.
        float pageff = b.ID / 6f;
        int page = (int)pageff;
        if (pageff > page)
        {
            page++;
        }
        // CurrentPage is set before ReloadResourse, which loads CurrentPage itself at the end.
        ComData.CurrentPage = page;

        this.ReloadResourse(ComData.SelectBar);
        this.LoadPage(page);
    }


    /// <summary>
    /// Destroys every sheet object, every note object and every pooled sheet object, then
    /// re-instances and reloads all bars from MidiSave.Barlist and shows the current page. Note
    /// objects are recreated, so any held note selection becomes invalid.
    /// </summary>
    private void ReloadResourse(cBar selectbar)
    {
        foreach (var item in MusicSheetPool.Sheets.Values)
        {
            Destroy(item);
        }
        MusicSheetPool.Sheets.Clear();
        foreach (var item in MidiSave.Barlist)
        {
            foreach (var o in item.Note_Obj_List.Values)
            {
                Destroy(o);
            }
            item.Note_Obj_List.Clear();
        }
        foreach (var item in MusicSheetPool.SheetsObject)
        {
            Destroy(item);
        }
        MusicSheetPool.SheetsObject.Clear();

        // ComData.SelectBar ends up equal to the argument, including null.
        if (selectbar == null)
        {
            ComData.SelectBar = null;
        }
        else
        {
            ComData.SelectBar = selectbar;
        }
        // Note objects were destroyed above, so the note selection is dropped.
        ComData.SelectNoteId = string.Empty;
        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Instance_Bar(item);
            // After each sheet is instanced, its dynamic children are stripped, and then the
            // second loop loads all bars.
            DestroyBarChild(MusicSheetPool.Sheets[item.ID]);
        }

        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Load_Bar(item.ID, true);
        }
        LoadPage(ComData.CurrentPage);
    }


    public void OnClick(int data)
    {
        // Only logs the clicked block number.
        Debug.Log("clickBlock: " + data);
    }

    public void OnNoteClick(string data)
    {
        Debug.Log(string.Format("Noteid:{0}", data));
        // A note click without a selected bar is ignored.
        if (ComData.SelectBar == null)
        {
            return;
        }
        // Clears every highlight and the stored id first; the new id must be assigned after this
        // call, because this call empties it.
        this.RebuildHightLineUI();
        if (ComData.SelectBar.Note_Obj_List.ContainsKey(data))
        {
            // Tints the clicked note yellow at alpha 100/255. An id that is not in this bar is
            // still stored, but nothing is tinted.
            ComData.SelectBar.Note_Obj_List[data].transform.Find("Image").GetComponent<Image>().color = new Color(1, 1, 0, 100f / 255f);
        }
        ComData.SelectNoteId = data;
    }

    /// <summary>
    /// Sets every note highlight in the selected bar to alpha 0 and drops the note selection. Each
    /// note object is expected to have an "Image" child.
    /// </summary>
    private void RebuildHightLineUI()
    {
        if (ComData.SelectBar == null)
        {
            return;
        }
        ComData.SelectNoteId = string.Empty;
        foreach (GameObject item in ComData.SelectBar.Note_Obj_List.Values)
        {
            item.transform.Find("Image").GetComponent<Image>().color = new Color(1, 1, 0, 0);
        }
    }
    public void OnNoteType(BtnNoteType data)
    {
        Debug.Log(string.Format("NoteAttribute:{0}", data));
        // The dotted flag is set without UnlockBtn, so it combines with other modes and keeps the
        // current SelectNotetype.
        if (data == BtnNoteType.fudian)
        {
            ComData.IsFudianLock = true;
            return;
        }
        // Rest mode is made the only active mode; the next note-type press changes the selected
        // note's rest type.
        if (data == BtnNoteType.nullnotes)
        {
            this.UnlockBtn();
            ComData.IsRestsymbolLock = true;
            return;

        }
        // Toggles the selected note's hard type, then moves the selection to the next hand note
        // (NextHandNote with false), redraws the bar and highlights that note.
        if (data == BtnNoteType.hardnotes)
        {
            if (ComData.SelectBar == null)
            {
                return;
            }
            ComData.SelectBar.ChangeHardNoteType(ComData.SelectNoteId);
            ComData.SelectNoteId = ComData.SelectBar.NextHandNote(ComData.SelectNoteId, false);
            this.RebulidBarGameObject();
            this.OnNoteClick(ComData.SelectNoteId);
            return;
        }
        // While rest mode is on, the press is applied as a rest type and is not stored as the
        // default note type.
        if (ComData.IsRestsymbolLock)
        {
            if (ComData.SelectBar == null)
            {
                return;
            }
            ComData.SelectBar.ChangeNULLNoteType(data, ComData.SelectNoteId);
            this.RebulidBarGameObject();
            ComData.SelectNoteId = string.Empty;
            return;
        }

        // The chosen type is stored before the bar check, so it becomes the default for later drum
        // presses even with no bar selected.
        ComData.SelectNotetype = data;
        if (ComData.SelectBar == null)
        {
            return;
        }
        ComData.SelectBar.ChangeNoteType(data, ComData.SelectNoteId);
        this.RebulidBarGameObject();
        ComData.SelectNoteId = string.Empty;
    }

    public void OnBarSelect(int data)
    {
        Debug.Log(string.Format("Select 小节 id:{0}", data));
        //多选复制
        if (ComData.Mulit_COPY_LOCKED)
        {
            ComData.Mulit_SELECT_BARS.Add(MidiSave.GetBar(data));
            HighLightBarCOPY(data);
            this.Obj_Tip.GetComponent<Text>().text = string.Format("已选中 {0} 个小节", ComData.Mulit_SELECT_BARS.Count);
        }
        else
        {
            // A normal click highlights only this bar, selects it, clears any note highlight and
            // shows its N/D and tempo.
            this.HighLightBar(data);
            ComData.SelectBar = MidiSave.GetBar(data);
            this.RebuildHightLineUI();
            this.Obj_Tip.GetComponent<Text>().text = string.Format("N/D: {0}/{1}  Tempo: {2}", ComData.SelectBar.Numerator, ComData.SelectBar.Denominator,
                ComData.SelectBar.Tempo);
            this.Obj_TempInputfile.GetComponent<InputField>().text = string.Format("{0}", ComData.SelectBar.Tempo);
        }
    }

    /// <summary>
    /// Every sheet is made transparent, then the target is tinted at alpha 107/255. A value of -1,
    /// or an ID without a sheet, leaves all sheets clear.
    /// </summary>
    private void HighLightBar(int barid)
    {
        foreach (var item in MusicSheetPool.Sheets.Values)
        {
            item.GetComponent<Image>().color = new Color(1, 0, 0, 0);
        }
        if (barid != -1 && MusicSheetPool.Sheets.ContainsKey(barid))
        {
            MusicSheetPool.Sheets[barid].GetComponent<Image>().color = new Color(1, 0, 0, 107f / 255f);
        }

    }

    /// <summary>
    /// Tints without clearing the others, so every bar picked for multi-copy stays marked.
    /// </summary>
    private void HighLightBarCOPY(int barid)
    {
        if (MusicSheetPool.Sheets.ContainsKey(barid))
        {
            MusicSheetPool.Sheets[barid].GetComponent<Image>().color = new Color(1, 0, 0, 107f / 255f);
        }

    }
    public void OnChangeLY(int data)
    {

        GameObject LybtnObject = gameObject.transform.Find("ButtonList/b10").gameObject;

        // Codes 3, 5, 6, 7 and 9 choose a legato type. Any other code keeps the previous type but
        // still refreshes the button, hides the panel and arms legato mode.
        switch (data)
        {
            case 3:
                ComData.lytype = LegatoType.legato_3;

                break;
            case 5:
                ComData.lytype = LegatoType.legato_5;

                break;
            case 6:
                ComData.lytype = LegatoType.legato_6;

                break;
            case 7:
                ComData.lytype = LegatoType.legato_7;

                break;
            case 9:
                ComData.lytype = LegatoType.legato_9;

                break;
            default:
                break;
        }
        // The button sprite name ends with the enum's integer value.
        LybtnObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(
                   string.Format("DotSoundsMode/Image/b_{0}", (int)ComData.lytype)
                   );
        Obj_C2.transform.Find("LY").gameObject.SetActive(false);
        Debug.Log(string.Format("LYTYPE:{0}", (int)ComData.lytype));
        this.UnlockBtn();
        // Set after UnlockBtn, so legato is the only active mode; OnDrumClick reads it on the next
        // drum press when no note is selected.
        ComData.IsLegatoLock = true;
    }

    public void OnChangeTempo(int data)
    {
        // The new tempo becomes the default for bars created later, even if no bar is selected.
        ComData.Tempo = data;
        this.Obj_Tip.GetComponent<Text>().text = string.Format("N/D: {0}/{1}  Tempo: {2}", ComData.rhythm.Numerator, ComData.rhythm.Denominator,
                ComData.Tempo);
        Debug.Log(string.Format("Numerator:{0},Denominator:{1}", ComData.rhythm.Numerator, ComData.rhythm.Denominator));
        if (ComData.SelectBar == null)
        {
            return;
        }
        ComData.SelectBar.Tempo = ComData.Tempo;
        // Applies the tempo to the selected bar and every bar after it. With bar 3 of 5 selected
        // and 90, bars 3 to 5 get 90 and bars 1 and 2 keep theirs.
        foreach (cBar item in MidiSave.Barlist)
        {
            if (item.ID >= ComData.SelectBar.ID)
            {
                item.Tempo = ComData.Tempo;
            }
        }
    }
    public void OnChangeSn(int data)
    {
        GameObject SnbtnObject = gameObject.transform.Find("ButtonList/b15").gameObject;
        // Each case code picks a Rhythm. An unknown code keeps the current rhythm but still
        // refreshes the button and hides the panel.
        switch (data)
        {
            case 42:
                ComData.rhythm = new Rhythm(4, 2);
                break;
            case 43:
                ComData.rhythm = new Rhythm(4, 3);
                break;
            case 44:
                ComData.rhythm = new Rhythm(4, 4);
                break;
            case 45:
                ComData.rhythm = new Rhythm(4, 5);
                break;
            case 46:
                ComData.rhythm = new Rhythm(4, 6);
                break;
            case 47:
                ComData.rhythm = new Rhythm(4, 7);
                break;
            case 48:
                ComData.rhythm = new Rhythm(4, 8);
                break;
            case 49:
                ComData.rhythm = new Rhythm(4, 9);
                break;
            case 83:
                ComData.rhythm = new Rhythm(8, 3);
                break;
            case 86:
                ComData.rhythm = new Rhythm(8, 6);
                break;
            case 89:
                ComData.rhythm = new Rhythm(8, 9);
                break;
            case 812:
                ComData.rhythm = new Rhythm(8, 12);
                break;
            default:
                break;
        }
        // The sprite name is built from Denominator followed by Numerator.
        SnbtnObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(
            string.Format("DotSoundsMode/Image/b_{0}{1}", ComData.rhythm.Denominator, ComData.rhythm.Numerator)
            );
        Obj_C2.transform.Find("Sn").gameObject.SetActive(false);
        this.Obj_Tip.GetComponent<Text>().text = string.Format("N/D: {0}/{1}  Tempo: {2}", ComData.rhythm.Numerator, ComData.rhythm.Denominator,
                ComData.Tempo);
        Debug.Log(string.Format("Numerator:{0},Denominator:{1}", ComData.rhythm.Numerator, ComData.rhythm.Denominator));
        if (ComData.SelectBar == null)
        {
            return;
        }
        // Only the selected bar takes the new signature; other bars keep theirs.
        ComData.SelectBar.Numerator = ComData.rhythm.Numerator;
        ComData.SelectBar.Denominator = ComData.rhythm.Denominator;
        // The bar is marked when its N/D differs from the bar before it, or when there is no bar
        // before it. When they match, the existing mark is left as it was.
        cBar temp = ComData.PreBar();
        if (temp != null)
        {
            if (ComData.SelectBar.Numerator != temp.Numerator || ComData.SelectBar.Denominator != temp.Denominator)
            {
                ComData.SelectBar.Changetimesigl = true;
                this.UpdateBarlistTime();
                MusicSheetPool.UpdateBar(ComData.SelectBar);
            }
        }
        else
        {
            ComData.SelectBar.Changetimesigl = true;
            this.UpdateBarlistTime();
            MusicSheetPool.UpdateBar(ComData.SelectBar);
        }
        // Recomputes Ticks from each bar's denominator, then lays all bars end to end. For
        // example, with a base of T, a 6/8 bar gets T/2 and spans 3T ticks. This overwrites the
        // times set by UpdateBarlistTime above.
        bool isfirst = true;
        int CurrentBarstarttime = 0;
        int CurrentBarendtime = 0;
        foreach (cBar item in MidiSave.Barlist)
        {
            if (item.Denominator == 8)
            {

                item.Ticks = MidiSave.Ticks / 2;
            }
            else
            {
                item.Ticks = MidiSave.Ticks;
            }
            if (isfirst)
            {
                CurrentBarstarttime = 0;
                isfirst = false;

            }
            CurrentBarendtime = CurrentBarstarttime + item.Numerator * item.Ticks;
            item.Endtime = CurrentBarendtime;
            item.StartTime = CurrentBarstarttime;
            CurrentBarstarttime = CurrentBarstarttime + item.Numerator * item.Ticks;
        }
        //重新生成鼓点

        this.RebulidBarGameObjectV2();
    }

    /// <summary>
    /// Lays bars end to end from tick 0 using each bar's current Ticks: two 4/4 bars with 480 ticks
    /// span 0 to 1920 and 1920 to 3840.
    /// </summary>
    private void UpdateBarlistTime()
    {
        int currentlstarttime = 0;
        foreach (var item in MidiSave.Barlist)
        {
            item.StartTime = currentlstarttime;
            currentlstarttime = currentlstarttime + item.Numerator * item.Ticks;
            item.Endtime = currentlstarttime;
        }
    }
    public void OnLeftRightArrow(bool data)
    {
        // Moves the selection to the neighbouring hand note; the bool picks the direction.
        if (ComData.SelectNoteId != string.Empty)
        {
            ComData.SelectNoteId = ComData.SelectBar.NextHandNote(ComData.SelectNoteId, data);
        }
        // With no note selected this calls OnNoteClick with an empty id, which only clears the
        // highlights.
        OnNoteClick(ComData.SelectNoteId);
    }
    public void OnRightLeft(int data)
    {
        if (ComData.SelectBar == null)
        {
            return;
        }
        // Applies the marker in data to the selected note and then advances to the next hand note,
        // so a run of notes can be marked one key at a time.
        if (ComData.SelectNoteId != string.Empty)
        {
            ComData.SelectBar.AddLeftRight(ComData.SelectNoteId, data);
            //鼓点自动切换到下一个
            ComData.SelectNoteId = ComData.SelectBar.NextHandNote(ComData.SelectNoteId, false);
        }
        // The redraw recreates the note objects, so the highlight is applied again afterwards.
        this.RebulidBarGameObject();
        OnNoteClick(ComData.SelectNoteId);
        UnlockBtn();
    }

    public void OnRestore(string data)
    {
        // Existing sheets and bars are removed before EXML.Restore, and sheets are rebuilt for the
        // bars MidiSave.Barlist holds afterwards.
        this.Clear();
        EXML.Restore();
        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Instance_Bar(item);
        }

        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Load_Bar(item.ID, true);
        }
        this.UnlockBtn();
    }

    public void OnCLEARDATA(int data)
    {
        // The stored save path is forgotten along with the bars.
        MidiSave.Savefilepath = string.Empty;
        this.Clear();
        this.UnlockBtn();
    }
    /// <summary>
    /// 鼓点事件
    /// </summary>
    /// <param name="data"></param>
    public void OnDrumClick(AnasysSheet.DrumType data)
    {
        Debug.Log(string.Format("DrumClick:{0}", data));
        // Drum presses need a selected bar; the empty-list notice is only reached when a bar is
        // still selected.
        if (ComData.SelectBar == null)
        {
            return;
        }
        if (MidiSave.Barlist.Count == 0)
        {
            Notice_UI.alarmstr = "请先新建一个小节！";
            TTUIPage.ShowPage<Notice_UI>();
            return;
        }
        // With a note selected, the drum is stacked onto it in add-add mode or replaces its drum
        // otherwise.
        if (ComData.SelectNoteId != string.Empty)
        {
            //加加
            if (ComData.IsAddAdd)
            {
                ComData.SelectBar.AddAddDrum(ComData.SelectNoteId, data);
            }
            else
            {
                ComData.SelectBar.ChangeDrum(ComData.SelectNoteId, data);
            }
        }
        else
        {

            if (ComData.IsLegatoLock)
            {
                // With no note selected in legato mode, a legato group of the chosen type is added
                // using the current default note type.
                ComData.SelectBar.AddLegato(data, ComData.lytype, ComData.BtnNoteTypeToNoteType(ComData.SelectNotetype));
            }
            else
            {
                BtnNoteType notetype = ComData.SelectNotetype;
                //附点处理

                if (ComData.IsFudianLock)
                {
                    // Dotted mode only changes eighths and sixteenths: _8notes becomes _8dotnotes
                    // and _16notes becomes _16dotnotes, while _4notes stays as it is.
                    switch (ComData.SelectNotetype)
                    {
                        case BtnNoteType._8notes:
                            notetype = BtnNoteType._8dotnotes;
                            break;
                        case BtnNoteType._16notes:
                            notetype = BtnNoteType._16dotnotes;
                            break;
                        default:
                            break;
                    }
                }
                this.AddNoteToBar(notetype, data);
            }

        }
        // Every path ends with a redraw, a cleared note selection and cleared modes, so each mode
        // applies to one drum press.
        this.RebulidBarGameObject();
        ComData.SelectNoteId = string.Empty;
        this.UnlockBtn();
    }

    /// <summary>
    /// Redraws only the selected bar. It strips the dynamic children, empties the note-object map
    /// and has Bar_Box_func rebuild from the bar data. SelectBar must be non-null and have an entry
    /// in Sheets.
    /// </summary>
    public void RebulidBarGameObject()
    {
        this.DestroyBarChild(MusicSheetPool.Sheets[ComData.SelectBar.ID]);
        ComData.SelectBar.Note_Obj_List.Clear();
        MusicSheetPool.Sheets[ComData.SelectBar.ID].GetComponent<Bar_Box_func>().Instans_Bar_Sheet(ComData.SelectBar, MusicSheetPool.Sheets[ComData.SelectBar.ID], true);

    }
    /// <summary>
    /// Same as RebulidBarGameObject, but first calls ClearDrums on the selected bar.
    /// </summary>
    public void RebulidBarGameObjectV2()
    {
        ComData.SelectBar.ClearDrums();
        this.DestroyBarChild(MusicSheetPool.Sheets[ComData.SelectBar.ID]);
        ComData.SelectBar.Note_Obj_List.Clear();
        MusicSheetPool.Sheets[ComData.SelectBar.ID].GetComponent<Bar_Box_func>().Instans_Bar_Sheet(ComData.SelectBar, MusicSheetPool.Sheets[ComData.SelectBar.ID], true);

    }

    public void Clear()
    {
        // Each bar's sheet object is destroyed, then the pools, the bar list, the selection and
        // the page are reset, leaving an empty document on page 1.
        foreach (cBar item in MidiSave.Barlist)
        {
            this.DestroyBarChild(MusicSheetPool.Sheets[item.ID]);
            GameObject.Destroy(MusicSheetPool.Sheets[item.ID]);
            item.Note_Obj_List.Clear();
        }
        MusicSheetPool.Sheets.Clear();
        MusicSheetPool.SheetsObject.Clear();
        MidiSave.Barlist.Clear();

        ComData.SelectBar = null;
        ComData.SelectNoteId = string.Empty;
        ComData.CurrentPage = 1;
    }

    public void AddNoteToBar(BtnNoteType selectnotetype, AnasysSheet.DrumType dtype)
    {
        // Every branch below assigns a value, including the default, so this starting value never
        // survives.
        AnasysSheet.NoteType drumnotetype = (AnasysSheet.NoteType)9999;

        switch (selectnotetype)
        {
            //四分音符
            case BtnNoteType._4notes:
                drumnotetype = AnasysSheet.NoteType.Quarter; break;
            //八分音符
            case BtnNoteType._8notes:
                drumnotetype = AnasysSheet.NoteType.Eighth; break;
            //16分音符
            case BtnNoteType._16notes:
                drumnotetype = AnasysSheet.NoteType.Sixteenth; break;
            //32分音符
            case BtnNoteType._32notes:
                drumnotetype = AnasysSheet.NoteType.ThirtySecond; break;
            case BtnNoteType._8dotnotes:
                drumnotetype = AnasysSheet.NoteType.DotEighth; break;
            case BtnNoteType._16dotnotes:
                drumnotetype = AnasysSheet.NoteType.DotSixteenth; break;

            // Any other button type, such as a dotted quarter, falls back to a quarter note.
            default:
                drumnotetype = AnasysSheet.NoteType.Quarter; break;
        }

        // A hand drum goes to the hand line, and any other to the foot line.
        if (ComData.CheckHandtype(dtype) == HandType.hand)
        {
            ComData.SelectBar.AddNormalHand(dtype, drumnotetype);
        }
        else
        {
            ComData.SelectBar.AddNormalFoot(dtype, drumnotetype);
        }
    }

    /// <summary>
    /// Destroys the active children that are not named template parts (staff lines, labels, bar
    /// markers). Inactive children are kept whatever their name. Destroy is deferred in Unity, so
    /// iterating the transform while destroying is not disturbed.
    /// </summary>
    public void DestroyBarChild(GameObject obj)
    {
        foreach (Transform item in obj.transform)
        {
            if (item.gameObject.activeSelf && !item.name.Equals("BarButton")
                 && !item.name.Equals("line1")
                 && !item.name.Equals("line2")
                 && !item.name.Equals("line3")
                 && !item.name.Equals("line4")
                 && !item.name.Equals("line5")
                 && !item.name.Equals("Drum_Tig")
                 && !item.name.Equals("N")
                 && !item.name.Equals("D")
                 && !item.name.Equals("Bar_Start_Line")
                 && !item.name.Equals("Bar_End_Line")
                 && !item.name.Equals("BarID")
                 && !item.name.Equals("Bar_EndTag")

                )
            {
                GameObject.Destroy(item.gameObject);
            }
        }
    }

    /// <summary>
    /// Appends a bar with the current rhythm and tempo at the end, with ID Count+1.
    /// </summary>
    public void OnNnewmeasureClick(int data)
    {
        cBar b = new cBar();
        int Ticks = MidiSave.Ticks;
        if (ComData.rhythm == null)
        {
            Notice_UI.alarmstr = "节拍类型未选择！";
            TTUIPage.ShowPage<Notice_UI>();
            return;
        }
        if (ComData.rhythm.Denominator == 8)
        {
            Ticks = MidiSave.Ticks / 2;
        }

        // Only the first bar gets the time-signature mark here.
        b.ID = MidiSave.Barlist.Count + 1;
        if (b.ID == 1)
        {
            b.Changetimesigl = true;
        }
        b.Ticks = Ticks;
        int Lstarttime = 0;
        int Lendtime = 0;
        // The start is the sum of the existing bar lengths. For example, two 4/4 bars at 480 ticks
        // give 3840; a new 3/4 bar then ends at 3840 + 1440 = 5280.
        foreach (cBar item in MidiSave.Barlist)
        {
            Lstarttime += item.Numerator * item.Ticks;
        }
        b.Numerator = ComData.rhythm.Numerator;
        b.Denominator = ComData.rhythm.Denominator;
        Lendtime = Lstarttime + b.Numerator * Ticks;
        b.Endtime = Lendtime;
        b.StartTime = Lstarttime;
        b.Tempo = ComData.Tempo;
        MidiSave.Barlist.Add(b);
        MusicSheetPool.Instance_Bar(b);
        MusicSheetPool.Load_Bar(b.ID, true);
        this.HighLightBar(b.ID);
        // The new bar becomes the selection, but the visible page is not changed.
        ComData.SelectBar = MidiSave.GetBar(b.ID);
        Debug.Log(string.Format("Create MEASURE SUCCESS:{0}", b.ID));
    }
    //拷贝小节
    public void OnCOPYMEASUREClick(int data)
    {
        // In multi-copy mode the list of picked bars is copied instead of the selected bar.
        if (ComData.Mulit_COPY_LOCKED)
        {
            //选择的小节列表
            this.OnMulitCOPY();
            return;
        }
        if (ComData.SelectBar == null)
        {
            return;
        }
        // The clone is appended at the end and marked only if its N/D differs from the current
        // last bar.
        cBar selectbar = ComData.SelectBar.Clone();
        cBar lastbar = MidiSave.Barlist[MidiSave.Barlist.Count - 1];
        selectbar.Changetimesigl = false;
        if (lastbar.Numerator != selectbar.Numerator || lastbar.Denominator != selectbar.Denominator)
        {
            selectbar.Changetimesigl = true;
        }
        MidiSave.Barlist.Add(selectbar);
        //选中
        this.OnBarSelect(selectbar.ID);
        MusicSheetPool.Instance_Bar(selectbar);
        MusicSheetPool.Load_Bar(selectbar.ID, true);
        this.HighLightBar(selectbar.ID);
        //重绘当前小节
        this.RebulidBarGameObject();
        // Rounds up to the clone's page, as in OnMulitCOPY.
        float pageff = selectbar.ID / 6f;
        int page = (int)pageff;
        if (pageff > page)
        {
            page++;
        }
        this.LoadPage(page);
        Debug.Log(string.Format("COPY a Bar", data));
    }
    //删除小节
    private void OnDELETEMEASURE(int data)
    {
        if (ComData.SelectBar == null)
        {
            return;
        }
        // The bar before the deleted one supplies the new default tempo and N/D. With no previous
        // bar, the defaults fall back to 60 and 4/4. The shared Rhythm object is changed in place.
        cBar pre = MidiSave.GetPreBar(ComData.SelectBar.ID);
        if (pre == null)
        {
            ComData.Tempo = 60;
            ComData.rhythm.Numerator = 4;
            ComData.rhythm.Denominator = 4;
        }
        else
        {
            ComData.Tempo = pre.Tempo;
            ComData.rhythm.Numerator = pre.Numerator;
            ComData.rhythm.Denominator = pre.Denominator;
        }
        this.Obj_Tip.GetComponent<Text>().text = string.Format("N/D: {0}/{1}  Tempo: {2}", ComData.rhythm.Numerator, ComData.rhythm.Denominator,
                ComData.Tempo);
        // The deleted bar's sheet is removed first, then every sheet and note object is destroyed
        // so that all bars can be rebuilt under new IDs.
        this.DestroyBarChild(MusicSheetPool.Sheets[ComData.SelectBar.ID]);
        MusicSheetPool.SheetsObject.Remove(MusicSheetPool.Sheets[ComData.SelectBar.ID]);
        GameObject.Destroy(MusicSheetPool.Sheets[ComData.SelectBar.ID]);
        foreach (var item in MusicSheetPool.Sheets.Values)
        {
            Destroy(item);
        }
        foreach (var item in MidiSave.Barlist)
        {
            foreach (var o in item.Note_Obj_List.Values)
            {
                Destroy(o);
            }
            item.Note_Obj_List.Clear();
        }
        MusicSheetPool.Sheets.Clear();
        MusicSheetPool.SheetsObject.Clear();
        foreach (var item in MusicSheetPool.SheetsObject)
        {
            Destroy(item);
        }


        // The bar is removed and the rest are renumbered from 1 with recomputed times. For
        // example, deleting bar 2 of 4 turns old bars 3 and 4 into 2 and 3.
        MidiSave.Barlist.Remove(ComData.SelectBar);
        //重新排序
        ComData.SelectBar = null;
        ComData.SelectNoteId = string.Empty;
        int Lstarttime = 0;
        int Lendtime = 0;
        bool isfirst = true;
        int currentbarid = 1;
        foreach (cBar item in MidiSave.Barlist)
        {
            if (isfirst)
            {
                // The new first bar carries the time-signature mark, as after an insert.
                item.Changetimesigl = true;
                Lstarttime = 0;
                isfirst = false;
            }
            else
            {
                Lstarttime = Lendtime;
            }
            Lendtime = Lstarttime + item.Numerator * item.Ticks;
            item.Endtime = Lendtime;
            item.StartTime = Lstarttime;
            item.ID = currentbarid;
            currentbarid++;
        }

        // Every bar is instanced and stripped before any bar is loaded, as in ReloadResourse.
        foreach (var item in MidiSave.Barlist)
        {
            MusicSheetPool.Instance_Bar(item);
            this.DestroyBarChild(MusicSheetPool.Sheets[item.ID]);
        }

        foreach (cBar item in MidiSave.Barlist)
        {
            MusicSheetPool.Load_Bar(item.ID, true);
        }
        // The page is not adjusted; if the deleted bar was the only one on the current page,
        // nothing is shown.
        this.LoadPage(ComData.CurrentPage);
    }

    public void OnSaveMidiFile(int data)
    {
        // The MIDI is written only after the dialog has set MidiSave.Savefilepath; a cancelled
        // dialog only logs.
        if (this.SaveFilePath())
        {
            MidiSave.SaveMidi("dianyin");
            Debug.Log(string.Format("midi文件保存成功", data));
        }
        else
        {
            Debug.Log(string.Format("保存midi文件失败", data));
        }
    }




    #endregion
    void Update()
    {
    }

    /// <summary>
    /// Shows the Win32 open dialog through DllTest.GetOpenFileName and returns the chosen path, or
    /// an empty string on cancel or failure.
    /// </summary>
    private string Openfiledialog()
    {
        OpenFileName ofn = new OpenFileName();

        ofn.structSize = System.Runtime.InteropServices.Marshal.SizeOf(ofn);

        // Win32 filters are description and pattern pairs separated by \0, with a double \0 ending
        // the list.
        ofn.filter = "midi文件(*.mid)\0*.mid\0\0";


        // The 256-character string is the buffer the dialog fills; maxFile tells the dialog its
        // size.
        ofn.file = new string(new char[256]);

        ofn.maxFile = ofn.file.Length;

        ofn.fileTitle = new string(new char[64]);

        ofn.maxFileTitle = ofn.fileTitle.Length;

        ofn.initialDir = Application.dataPath;

        ofn.title = "Open Project";

        ofn.defExt = "JPG";
        //OFN_EXPLORER|OFN_FILEMUSTEXIST|OFN_PATHMUSTEXIST|OFN_ALLOWMULTISELECT|OFN_NOCHANGEDIR
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000200 | 0x00000008;
        if (DllTest.GetOpenFileName(ofn))
        {
            return ofn.file;
        }

        return string.Empty;
    }

    /// <summary>
    /// Shows the Win32 save dialog. On success it stores the path in MidiSave.Savefilepath and
    /// returns true; on cancel or failure it returns false and leaves the stored path unchanged.
    /// </summary>
    private bool SaveFilePath()
    {
        OpenFileName ofn = new OpenFileName();

        ofn.structSize = System.Runtime.InteropServices.Marshal.SizeOf(ofn);

        ofn.filter = "midi文件(*.mid)\0*.mid\0\0";


        ofn.file = new string(new char[256]);

        ofn.maxFile = ofn.file.Length;

        ofn.fileTitle = new string(new char[64]);

        ofn.maxFileTitle = ofn.fileTitle.Length;

        ofn.initialDir = UnityEngine.Application.dataPath;

        ofn.title = "保存mid";
        //OFN_EXPLORER|OFN_PATHMUSTEXIST|OFN_NOCHANGEDIR
        ofn.flags = 0x00080000 | 0x00000800 | 0x00000008;
        if (DllTest.GetSaveFileName(ofn))
        {
            // ".mid" is appended when the path does not contain it: "song" becomes "song.mid",
            // while "song.mid" is kept as it is.
            if (ofn.file.LastIndexOf(".mid") != -1)
            {
                MidiSave.Savefilepath = ofn.file;
            }
            else
            {
                MidiSave.Savefilepath = string.Format("{0}.mid", ofn.file);
            }
            Debug.Log(string.Format("保存路径{0}", ofn.file));
            return true;
        }
        return false;

    }
}
