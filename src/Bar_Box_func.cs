/*
 * Builds the on-screen drum notation for one bar: a UI box sized to the bar, its number, its
 * time-signature digits, and the note heads, rests, flags, beams and tuplet brackets loaded from
 * Resources prefabs whose folder depends on GrobalVariable.View_Type. Instans pulls the bar's
 * notes out of an Anasyssheet by Bar_id, while Instans_Bar_Sheet takes them already grouped in a
 * cBar. Both run the same seven drawing passes: normal hand, normal foot, hand rests, foot rests,
 * hand legato groups, foot legato groups and hand YY groups. Most items are placed at an x that
 * maps their Starttime across the box width after a left padding, and the helpers in the closing
 * region size each beam by the x gap between two such positions. Note heads and rests are recorded
 * in the shared Bar.Note_Obj_List and GrobalVariable.MusicSheetObjDic, so the Bar field must be
 * set before any drawing call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AnasysSheet;
using EVVETIX;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.Reflection.Emit;
using PrilaVo;

/// <summary>
/// MonoBehaviour placed on a bar prefab. Its code looks up the children BarButton, Bar_EndTag and
/// Bar_Start_Line by name and reads the box's own RectTransform width for every x position.
/// Transform.Find returns null for a missing child, so each of those names must exist in the prefab
/// or the calls that use them throw.
/// </summary>
public class Bar_Box_func : MonoBehaviour {

    /// <summary>
    /// Sent as the payload of the "BarSelect" event when the bar's button is clicked. The click
    /// handler reads this field at click time, not when the listener is added in Awake.
    /// </summary>
    public int Barid;

    /// <summary>
    /// Hidden together with BarID_obj when Instans is called with View_drumtip false.
    /// </summary>
    public GameObject Drum_tip_obj;
    /// <summary>
    /// Image that shows the time-signature numerator sprite. It is hidden when the bar does not
    /// change time signature.
    /// </summary>
    public GameObject N_obj;
    /// <summary>
    /// Image that shows the denominator sprite. When shown, its x is copied from N_obj so the two
    /// digits line up vertically.
    /// </summary>
    public GameObject D_obj;
    /// <summary>
    /// Text that shows the bar's Bar_id, looked up through MusicSheetPool.GetBar.
    /// </summary>
    public GameObject BarID_obj;

    /// <summary>
    /// Shared registry for this box. Every note head or rest drawn by Normal_Hand, Normal_Foot,
    /// Note_Draw and DrawLYNote is added to Note_Obj_List under its note Id. Instans_Bar_Sheet also
    /// writes here and not into its bar argument, so this field must be assigned first.
    /// </summary>
    public cBar Bar;

    private const float _8_y = -22.6f;
    private const float _16_y = -26.0f;
    private const float _32_y = -32.0f;

    private const float f_8_y = -186.8f;
    private const float f_16_y = -180.8f;
    private const float f_32_y = -174.8f;


    /// <summary>
    /// The lambda captures this component rather than a copy of Barid, so a Barid set after Awake
    /// is still the value dispatched.
    /// </summary>
    private void Awake() {
        gameObject.transform.Find("BarButton").GetComponent<Button>().onClick.AddListener(() => {
            // Broadcasts through the global EventDispatcher with an int payload. Listeners must
            // subscribe to the exact key "BarSelect" with an int handler to receive it.
            EventDispatcher.global.Dispatch<int>("BarSelect", Barid);
        });
    }

    /// <summary>
    /// Update_Position
    /// </summary>
    /// <param name="pos"></param>
    public void Update_Position(Vector2 pos) {
        // Moves the box inside its parent by setting localPosition. z is forced to 0 so the box
        // stays on the canvas plane.
        this.gameObject.transform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
    }

    /// <summary>
    /// 建立樂譜
    /// </summary>
    /// <param name="anasy">分析結果</param>
    /// <param name="Done_barid">樂譜編號</param>
    /// <param name="parent_obj">父物件</param>
    /// <param name="tempo">每分鐘的拍子速度(由分析檔與MIDI解析得到) 單位:每分鐘的拍子</param>
    /// <param name="bar_width">樂譜物件寬度</param>
    /// <param name="bar_height">樂譜物件高度</param>
    /// <param name="View_drumtip">設定為觀看鼓點 或 是音符</param>
    public void Instans(Anasyssheet anasy, int Done_barid,GameObject parent_obj,int tempo,float bar_width,float bar_height,bool View_drumtip,bool View_ND) {

        //判斷是否為最後的樂譜，加上結束標記。
        if (Done_barid == anasy.Bars_List[anasy.Bars_List.Count - 1].Bar_id) {
            // The bar is treated as the last one when its id equals the Bar_id of the final
            // element of Bars_List. An empty Bars_List makes the Count - 1 index throw before this
            // line is reached.
            gameObject.transform.Find("Bar_EndTag").gameObject.SetActive(true);
        }

        // Instans first sizes the box, then sets the header and digits, and then draws seven
        // passes in order. Each pass collects this bar's notes from one output list of the
        // analysis and hands them to a drawing method. The width set here is read back later
        // through rect.width for every x position, so resizing must happen before any drawing.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(bar_width, bar_height);

        // GetBar is called here for the label and again on the next line. The "" + prefix turns
        // the integer Bar_id into text.
        BarID_obj.GetComponent<Text>().text = "" + MusicSheetPool.GetBar(Done_barid, anasy.Bars_List).Bar_id;

        Bar temp = MusicSheetPool.GetBar(Done_barid, anasy.Bars_List);
        // Bar_Start_Time is the time origin for all passes below. A note whose Starttime equals it
        // lands exactly at the left padding.
        float Bar_Start_Time = temp.StartTime;

        // With drum tips off, the tip and the number label are hidden and the Bar_Start_Line child
        // is shown in their place.
        if (!View_drumtip) {
            Drum_tip_obj.SetActive(false);
            BarID_obj.SetActive(false);
            gameObject.transform.Find("Bar_Start_Line").gameObject.SetActive(true);
        }

        // Changetimesigl false means the digits are not shown at all. Only bars flagged with a
        // change load num_ sprites.
        if (!temp.Changetimesigl) {
            N_obj.SetActive(false);
            D_obj.SetActive(false);
        } else {
            // The sprite name is built from the raw Numerator value, so a num_ sprite must exist
            // for every numerator that can occur.
            Sprite tempsp = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_" + temp.Numerator);
            N_obj.GetComponent<Image>().sprite = tempsp;
            // Scales the digit to a fixed height of 33 while keeping its aspect ratio. For
            // example, a 20×40 texture rect gives a width of 20 * 33 / 40 = 16.5.
            N_obj.GetComponent<RectTransform>().sizeDelta = new Vector2((tempsp.textureRect.width * 33) / tempsp.textureRect.height, 33);
            tempsp = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_" + temp.Denominator);
            D_obj.GetComponent<Image>().sprite = tempsp;
            D_obj.GetComponent<RectTransform>().sizeDelta = new Vector2((tempsp.textureRect.width * 33) / tempsp.textureRect.height, 33);
            // Only x is copied from N_obj. D_obj keeps its own y and z, so the denominator sits
            // directly under the numerator.
            D_obj.GetComponent<RectTransform>().localPosition = new Vector3(N_obj.GetComponent<RectTransform>().localPosition.x, D_obj.GetComponent<RectTransform>().localPosition.y, D_obj.GetComponent<RectTransform>().localPosition.z);
        }

        // One buffer is reused for the four single-note passes. Each drawing call consumes it
        // before Clear, and GetNextNote and GetPreNote read it during that call, so the list must
        // not be cleared earlier.
        List<Note> tempnotelist = new List<Note>();


        // getstart marks that this bar's run has begun. The loop then stops at the first note of
        // another bar, which assumes Out_Normal_Hands keeps each bar's notes contiguous. Notes of
        // this bar appearing after a gap are not collected.
        bool getstart = false;
        foreach (Note nt in anasy.Out_Normal_Hands) {
            if (getstart && nt.Bar_id != Done_barid) {
                break;
            }

            if (nt.Bar_id == Done_barid) {
                tempnotelist.Add(nt);
                getstart = true;
            }
        }
        // View_drumtip is passed into the firstbar parameter of each drawing method. There true
        // selects GrobalVariable.Padding_left and false selects Padding_midle_left as the left
        // offset.
        Normal_Hand(tempnotelist, parent_obj,View_drumtip , Bar_Start_Time);
        // Cleared after drawing, because the next pass refills the same list.
        tempnotelist.Clear();


        getstart = false;
        // Same contiguous-run scan as for hands, applied to the foot output list.
        foreach (Note nt in anasy.Out_Normal_Foots) {
            if (getstart && nt.Bar_id != Done_barid) {
                break;
            }

            if (nt.Bar_id == Done_barid) {
                tempnotelist.Add(nt);
                getstart = true;
            }
        }
        Normal_Foot(tempnotelist, parent_obj, View_drumtip, Bar_Start_Time);
        tempnotelist.Clear();

        getstart = false;
        // Rest symbols are gathered with continue instead of break, so the whole list is scanned
        // and rests of this bar are found even if they are not contiguous.
        foreach (Note nt in anasy.Out_Normal_Hands_Restsymbol) {
            if (nt.Bar_id != Done_barid) {
                continue;
            }
            tempnotelist.Add(nt);
            getstart = true;
        }
        // true selects the Hand_Null prefab for these rests. The foot pass below passes false for
        // Foot_Null.
        Draw_Restsymbol_Note(tempnotelist, true,View_drumtip,Bar_Start_Time);
        tempnotelist.Clear();


        getstart = false;
        foreach (Note nt in anasy.Out_Normal_Foots_Restsymbol) {
            if (nt.Bar_id != Done_barid) {
                continue;
            }
            tempnotelist.Add(nt);
            getstart = true;
        }
        // The foot-rest buffer is not cleared afterwards, because tempnotelist is not used again
        // in this method.
        Draw_Restsymbol_Note(tempnotelist, false, View_drumtip, Bar_Start_Time);


        // Each legato entry is a whole group of notes, and a group belongs to this bar when its
        // first note's Bar_id matches.
        List<List<Note>> tempLegatoList = new List<List<Note>>();

        getstart = false;
        // getstart stays false in this loop, so the break does not fire and every group in
        // Out_Legato_Hands is checked against the bar id.
        foreach (List<Note> nl in anasy.Out_Legato_Hands) {
            if (getstart && nl[0].Bar_id != Done_barid) {
                break;
            }

            if (nl[0].Bar_id == Done_barid) {
                tempLegatoList.Add(nl);
            }
        }

        // true selects the hand prefabs and a positive beam offset inside DrawLYNote.
        Draw_Legato_Note(tempLegatoList, parent_obj, true, View_drumtip, Bar_Start_Time);

        // A separate list is used for foot groups, so the hand groups passed above stay unchanged.
        List<List<Note>> LegatotempList = new List<List<Note>>();

        getstart = false;
        foreach (List<Note> nl in anasy.Out_Legato_Foots) {
            if (getstart && nl[0].Bar_id != Done_barid) {
                break;
            }

            if (nl[0].Bar_id == Done_barid) {
                LegatotempList.Add(nl);
            }
        }

        // false selects the foot prefabs (Foot_Null, F_ beam lines, Foot_Legato) and the negative
        // offsets inside DrawLYNote.
        Draw_Legato_Note(LegatotempList, parent_obj, false, View_drumtip, Bar_Start_Time);

        List<List<Note>> YYtempList = new List<List<Note>>();

        getstart = false;
        // Unlike the legato loops, this one sets getstart, so scanning stops at the first group of
        // another bar after a match.
        foreach (List<Note> nl in anasy.Out_YY_Hands) {
            if (getstart && nl[0].Bar_id != Done_barid) {
                break;
            }

            if (nl[0].Bar_id == Done_barid) {
                YYtempList.Add(nl);
                getstart = true;
            }
        }
        // Only Out_YY_Hands is read here, and its groups are drawn with hand set to true.
        Draw_YY_Note(YYtempList, parent_obj, true,View_drumtip,Bar_Start_Time);
    }

    /// <summary>
    /// Draws each YY group independently. An empty outer list draws nothing.
    /// </summary>
    private void Draw_YY_Note(List<List<Note>> notelist, GameObject parent_obj, bool hand,bool firstbar,float bar_start_time) {
        foreach (List<Note> nt in notelist) {
            DrawYYNote(nt, parent_obj, hand, firstbar, bar_start_time);
        }
    }

    /// <summary>
    /// Draws one YY group as a single YYboxN prefab. N is the group size from 1 to 4, and the
    /// sprite, stem height and y all come from the drum type of the group's first note.
    /// </summary>
    private void DrawYYNote(List<Note> nll, GameObject parent_obj, bool hand,bool firstbar,float bar_start_time) {

        Dictionary<int, GameObject> lr_obj_list = new Dictionary<int, GameObject>();
        // Prefab folder chosen by the current view type. The same prefab names must exist under
        // every View_Type folder.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/";

        Sprite tempsprite = null;

        // Height given to each stem ("bar" child) of the YY box, set per drum type in the switch.
        float y_scale = 0.0f;

        // An empty group returns before anything is instantiated.
        if (nll.Count == 0) {
            return;
        }

        GameObject tempobj = null;


        // Only the first note's Noteid picks the drum. The other notes of the group are counted
        // but not inspected.
        switch ((DrumType)nll[0].Noteid) {
            case DrumType.kick:
                // The drum prefab is instantiated only to read its y, which gives the staff line
                // for that drum, and is destroyed below.
                tempobj = Instantiate(Resources.Load(path + "Kick")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Kick");
                y_scale = 20.0f;
                break;
            case DrumType.crash1:
                tempobj = Instantiate(Resources.Load(path + "Crash1")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Crash1");
                y_scale = 19.5f;
                break;
            case DrumType.crash2:
                tempobj = Instantiate(Resources.Load(path + "Crash2")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Crash2");
                y_scale = 17.5f;
                break;
            case DrumType.hhclosed:
                tempobj = Instantiate(Resources.Load(path + "CloseHitHat")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/CloseHitHat");
                y_scale = 17.5f;
                break;
            case DrumType.hhopen:
                tempobj = Instantiate(Resources.Load(path + "OpenHitHat")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/OpenHitHat");
                y_scale = 19.5f;
                break;
            case DrumType.hhpredal:
                tempobj = Instantiate(Resources.Load(path + "Hihatpredal")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Hihatpredal");
                y_scale = 17.5f;
                break;
            case DrumType.ride:
                tempobj = Instantiate(Resources.Load(path + "Ride")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/ride");
                y_scale = 26.0f;
                break;
            case DrumType.ridebell:
                tempobj = Instantiate(Resources.Load(path + "RideBell")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Ride-bell");
                y_scale = 26.0f;
                break;
            case DrumType.snare:
                tempobj = Instantiate(Resources.Load(path + "Snare")) as GameObject;
                // snare, tom1, tom2 and tom3 all load the Tom1 note sprite and differ only in the
                // prefab used for the y position.
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Tom1");
                y_scale = 20.0f;
                break;
            case DrumType.snareRim:
                tempobj = Instantiate(Resources.Load(path + "Snarebell")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/SnareBell");
                y_scale = 17.5f;
                break;
            case DrumType.tom1:
                tempobj = Instantiate(Resources.Load(path + "Tom1")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Tom1");
                y_scale = 20.0f;
                break;
            case DrumType.tom2:
                tempobj = Instantiate(Resources.Load(path + "Tom2")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Tom1");
                y_scale = 20.0f;
                break;
            case DrumType.tom3:
                tempobj = Instantiate(Resources.Load(path + "Tom3")) as GameObject;
                tempsprite = Resources.Load<Sprite>("DotSoundsMode/Image/Music_Note/Tom1");
                y_scale = 20.0f;
                break;
            // Noteids outside the listed drum types leave tempobj null, and the method returns
            // without drawing.
            default:
                // tempobj为null, 表示它不识别这个音符
                tempobj = null;
                break;
        }

        if (tempobj == null) {
            return;
        }

        // The box width minus the left padding is the span over which a bar's time is spread.
        float localscale = gameObject.GetComponent<RectTransform>().rect.width;
        float Left_offset = 0.0f;

        if (firstbar) {
            Left_offset = GrobalVariable.Padding_left;
        } else {
            Left_offset = GrobalVariable.Padding_midle_left;
        }

        localscale -= Left_offset;

        GameObject pobj = null;
        // Worked example: width 400 and padding 40 give a span of 360. With Numerator 4 and
        // Quarternote 480, the bar span is 1920, so a first note 960 after the bar start lands at
        // 40 + 360 * 960 / 1920 = 220.
        float startxp = Left_offset + ((localscale * (nll[0].Starttime - bar_start_time)) / (nll[0].Numerator * nll[0].Quarternote));
        // The y of the unparented drum prefab is read before it is destroyed, so the YY box sits
        // at that drum's height.
        float localy = tempobj.transform.localPosition.y;
        // The temporary drum object was only needed for its y. Destroy is deferred by Unity until
        // the end of the frame, but nothing uses the object after this line.
        Destroy(tempobj);

        float tempv3 = 0.0f;

        // Each supported size has its own prefab with children YY1..YYn. Every child gets the same
        // drum sprite, and each child's bar gets height y_scale while keeping its width.
        if (nll.Count == 1) {
            pobj = Instantiate(Resources.Load(path + "YYbox1")) as GameObject;
            pobj.transform.Find("YY1").GetComponent<Image>().sprite = tempsprite;
            pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            // The box shifts left by 20 for one note, 25 for two, 30 for three and 35 for four. A
            // three-note group at x 220 therefore lands at 190.
            tempv3 = -20.0f;
        }else if (nll.Count == 2) {
            pobj = Instantiate(Resources.Load(path + "YYbox2")) as GameObject;

            pobj.transform.Find("YY1").GetComponent<Image>().sprite = tempsprite;
            pobj.transform.Find("YY2").GetComponent<Image>().sprite = tempsprite;

            pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            pobj.transform.Find("YY2/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY2/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            tempv3 = -25.0f;
        } else if (nll.Count == 3) {
            pobj = Instantiate(Resources.Load(path + "YYbox3")) as GameObject;

            pobj.transform.Find("YY1").GetComponent<Image>().sprite = tempsprite;
            pobj.transform.Find("YY2").GetComponent<Image>().sprite = tempsprite;
            pobj.transform.Find("YY3").GetComponent<Image>().sprite = tempsprite;

            pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            pobj.transform.Find("YY2/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY2/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            pobj.transform.Find("YY3/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY3/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            tempv3 = -30.0f;
        } else if (nll.Count == 4) {
            pobj = Instantiate(Resources.Load(path + "YYbox4")) as GameObject;

            pobj.transform.Find("YY1").GetComponent<Image>().sprite = tempsprite;
            pobj.transform.Find("YY2").GetComponent<Image>().sprite = tempsprite;
            pobj.transform.Find("YY3").GetComponent<Image>().sprite = tempsprite;
            pobj.transform.Find("YY4").GetComponent<Image>().sprite = tempsprite;

            pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY1/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            pobj.transform.Find("YY2/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY2/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            pobj.transform.Find("YY3/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY3/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            pobj.transform.Find("YY4/bar").GetComponent<Image>().rectTransform.sizeDelta = new Vector2(pobj.transform.Find("YY4/bar").GetComponent<Image>().rectTransform.sizeDelta.x, y_scale);
            tempv3 = -35.0f;
        }

        // worldPositionStays is true here, but localPosition is set right after, so the final
        // placement is in parent_obj's local space.
        pobj.transform.SetParent(parent_obj.transform,true);

        // x is the first note's time position plus the size-dependent shift, and y is the drum's
        // staff height.
        pobj.transform.localPosition = new Vector3( startxp + tempv3, localy, 0.0f);

    }

    /// <summary>
    /// 建立樂譜
    /// </summary>
    /// <param name="bar">樂譜資料</param>
    /// <param name="parent_obj">父物件</param>
    /// <param name="firstbar">是否使用第一個樂譜的左邊距</param>
    public  void Instans_Bar_Sheet(cBar bar, GameObject parent_obj,bool firstbar) {

        // Zero is used as the bar origin, so every Starttime in the cBar lists is read as an
        // offset from the start of the bar.
        float bar_start_time = 0.0f;

        // Runs the same seven passes as Instans, but reads ready-made lists from bar. firstbar
        // selects Padding_left or Padding_midle_left for every pass.
        Normal_Hand(bar.NormalHands, parent_obj, firstbar, bar_start_time);
        Normal_Foot(bar.NormalFoots, parent_obj, firstbar, bar_start_time);
        Draw_Restsymbol_Note(bar.HandsRestsymbol, true, firstbar, bar_start_time);
        Draw_Restsymbol_Note(bar.FootsRestsymbol, false, firstbar, bar_start_time);
        Draw_Legato_Note(bar.LegatoHands, parent_obj, true, firstbar, bar_start_time);
        Draw_Legato_Note(bar.LegatoFoots, parent_obj,false, firstbar, bar_start_time);
        Draw_YY_Note(bar.YYHands, parent_obj, true, firstbar,bar_start_time);

    }




    /// <summary>
    /// 建立正常的手部物件
    /// </summary>
    /// <param name="notelist"></param>
    /// <param name="parent_obj"></param>
    /// <param name="firstbar"></param>
    private void Normal_Hand(List<Note> notelist, GameObject parent_obj,bool firstbar,float bar_start_time) {
        // Draws each hand note as a drum prefab, then adds a flag, beam or dot depending on its
        // NoteType and the neighbouring notes of the same Q_id group. An empty list returns at
        // once.
        if (notelist.Count == 0) {
            return;
        }
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/";
        // Each iteration recomputes the padding and span, so notes of one list always share the
        // same x scale.
        foreach (Note nt in notelist) {
            GameObject tempobj = null;
            // The Noteid is cast to DrumType. The prefab name decides the note head graphic and
            // its vertical place on the staff.
            switch ((DrumType)nt.Noteid) {
                case DrumType.kick:
                    tempobj = Instantiate(Resources.Load(path + "Kick")) as GameObject;
                    break;
                case DrumType.crash1:
                    tempobj = Instantiate(Resources.Load(path + "Crash1")) as GameObject;
                    break;
                case DrumType.crash2:
                    tempobj = Instantiate(Resources.Load(path + "Crash2")) as GameObject;
                    break;
                case DrumType.hhclosed:
                    tempobj = Instantiate(Resources.Load(path + "CloseHitHat")) as GameObject;
                    break;
                case DrumType.hhopen:
                    tempobj = Instantiate(Resources.Load(path + "OpenHitHat")) as GameObject;
                    break;
                case DrumType.hhpredal:
                    tempobj = Instantiate(Resources.Load(path + "Hihatpredal")) as GameObject;
                    break;
                case DrumType.ride:
                    tempobj = Instantiate(Resources.Load(path + "Ride")) as GameObject;
                    break;
                case DrumType.ridebell:
                    tempobj = Instantiate(Resources.Load(path + "RideBell")) as GameObject;
                    break;
                case DrumType.snare:
                    tempobj = Instantiate(Resources.Load(path + "Snare")) as GameObject;
                    break;
                case DrumType.snareRim:
                    tempobj = Instantiate(Resources.Load(path + "SnareBell")) as GameObject;
                    break;
                case DrumType.tom1:
                    tempobj = Instantiate(Resources.Load(path + "Tom1")) as GameObject;
                    break;
                case DrumType.tom2:
                    tempobj = Instantiate(Resources.Load(path + "Tom2")) as GameObject;
                    break;
                case DrumType.tom3:
                    tempobj = Instantiate(Resources.Load(path + "Tom3")) as GameObject;
                    break;
                default:
                    // tempobj为null, 表示它不识别这个音符
                    break;
            }
            // Unknown drum ids are skipped without being registered, so they get no entry in
            // Note_Obj_List or MusicSheetObjDic.
            if (tempobj == null) {
                continue;
            }

            float localscale = gameObject.GetComponent<RectTransform>().rect.width;
            float Left_offset = 0.0f;

            if (firstbar) {
                Left_offset = GrobalVariable.Padding_left;
            } else {
                Left_offset = GrobalVariable.Padding_midle_left;
            }

            // localscale now holds the usable width after padding. It is used both for this note's
            // x and, through next_note_head, for the next note's x.
            localscale -= Left_offset;
            // 加入id, 之後判定完再用
            tempobj.GetComponent<NoteScript>().id = nt.Id;
            // The Image child is made fully transparent (alpha 0). Its colour is yellow, and other
            // code can later set a visible colour on the same child.
            tempobj.transform.Find("Image").GetComponent<Image>().color = new Color(1.0f,1.0f,0.0f,0.0f);
            // Note_Obj_List is keyed by the note Id, so each Id drawn into one Bar must be unique.
            Bar.Note_Obj_List.Add(nt.Id,tempobj);
            //  加入到bar.transfrom裡面成為子物體--> 才會在Sheet裡面
            tempobj.transform.SetParent(parent_obj.transform, false);

            // Same mapping as in DrawYYNote: padding plus span times the note's fraction of
            // Numerator * Quarternote after the bar start.
            float startxp = Left_offset + ((localscale * (nt.Starttime - bar_start_time)) / (nt.Numerator * nt.Quarternote));
            // The prefab's own y is kept. Only x comes from time, so each drum stays on its staff
            // line.
            float localy = tempobj.transform.localPosition.y;

            // Set after SetParent(false), so the value is local to parent_obj.
            tempobj.transform.localPosition = new Vector3(startxp, localy, 0);

            // Registers the head in the global sheet-object collection as well as in
            // Bar.Note_Obj_List.
            GrobalVariable.MusicSheetObjDic.Add(tempobj);

            // NextNote and PreNote are the neighbours in the same Q_id group with a different
            // Starttime. A null NextNote means this note ends its group, and it then gets a
            // stand-alone flag instead of a beam.
            Note NextNote = GetNextNote(notelist, nt);
            Note PreNote = GetPreNote(notelist, nt);

            // 左右顯示
            if (nt.LR == 1) {
                // LR 1 shows a bold red "L" and LR 2 a bold blue "R". Other values leave the label
                // as the prefab has it.
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().text = "L";
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().color = Color.red;
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;

                // When another labelled note sounds at the same time and this note ranks higher in
                // LRupdown, the label is lifted 12 units, so the two simultaneous labels do not
                // sit on the same spot.
                if (FindsametimeNote(notelist, nt)) {
                    tempobj.transform.Find("LR").localPosition = new Vector3(tempobj.transform.Find("LR").localPosition.x, tempobj.transform.Find("LR").localPosition.y + 12.0f, tempobj.transform.Find("LR").localPosition.z);
                }
            } else if (nt.LR == 2) {
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().text = "R";
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().color = Color.blue;
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;

                if (FindsametimeNote(notelist, nt)) {
                    tempobj.transform.Find("LR").localPosition = new Vector3(tempobj.transform.Find("LR").localPosition.x, tempobj.transform.Find("LR").localPosition.y + 12.0f, tempobj.transform.Find("LR").localPosition.z);
                }
            }

            // A velocity of 125 or more shows a black ">" accent on the STRESS child.
            if (nt.Velocity >= 125) {
                tempobj.transform.Find("STRESS").gameObject.GetComponent<Text>().text = ">";
                tempobj.transform.Find("STRESS").gameObject.GetComponent<Text>().color = Color.black;
            }

            // 畫符頭
            if (NextNote == null) {

                // Flags for a note that ends its group. Quarter and other types match none of
                // these branches and get no flag.
                if (nt.Type == NoteType.Eight) {         // 8th
                    _8(tempobj, true, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.DotEight) {  // 8thdot
                    _8_dot(tempobj, true, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Sixteen) {    // 16th
                    _16(tempobj, true, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.DotSixteen) { //16th dot
                    _16_dot(tempobj, true, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Thirdtytwo && PreNote == null) {   //32th
                    _32(tempobj, true, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.DotQuarter) { // 4th dot
                    _4_dot(tempobj, true, nt, PreNote, NextNote);
                } 

                // Skips the beam logic below, which needs a non-null NextNote.
                continue;
            }

            // 畫連結線
            // 8th _ 8th
            // 8th _ QUARTER
            // 8th dot _ 8th
            // 8th _ 8th dot
            // 8th dot _ 8th dot

            // 8 _ 16
            // 8 _ 16dot
            // 8 _ 32
            // 16 _ 16
            // 16 _ 32
            // 16dot _ 32
            // 16dot _ 16dot
            // 16 _ 8
            // 16 _  8 dot
            // 8dot _ 16
            // 8dot _ 32
            // 32 _  32
            // 32 _  8
            // 32 _  16
            // 32 _  16dot
            // 16dot _ 8
            // 16dot _ 16
            // 16 _ 16dot

            Vector2 nv2 = next_note_head(NextNote, localscale,firstbar,bar_start_time);

            // nv2 is the next note's head position and the new Vector2 is this note's. Each beam
            // helper sizes its link as nv2.x minus startxp. With x 220 and a next note at 265, the
            // beam is 45 wide.
            if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Eight) { //8 _ 8
                _8_8(tempobj, true,notelist,parent_obj,nt,PreNote,NextNote,nv2,new Vector2(startxp,localy));
            } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Quarter) {//8 _ 4
                _8_4(tempobj, true, nt, PreNote, NextNote);
            } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.Eight) {    // 8dot _ 8
                _8_dot_8(tempobj,true, notelist, parent_obj, nt, PreNote, NextNote,nv2,new Vector2(startxp,localy));
            } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.DotEight) {    // 8 _ 8dot
                _8_8_dot(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
            } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.DotEight) { // 8dot _ 8dot
                _8_dot_8_dot(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
            } else {
                // A quarter followed by a group note draws nothing extra, and the loop moves to
                // the next note.
                if (nt.Type == NoteType.Quarter) {
                    continue;
                } else if (nt.Type == NoteType.DotQuarter) {
                    _4_dot(tempobj, true, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Sixteen) { // 8 _ 16
                    _8_16(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.DotSixteen) {  //8 _ 16 dot
                    _8_16_dot(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Thirdtytwo) {   //8 _ 32
                    _8_32(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Sixteen) {  // 16 _ 16
                    _16_16(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Thirdtytwo) { // 16 _ 32
                    _16_32(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.Thirdtytwo) {   // 16dot _ 32
                    _16_dot_32(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.DotSixteen) {  // 16dot _ 16dot
                    _16_dot_16_dot(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Eight) { // 16 _ 8
                    _16_8(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Quarter) { // 16 _ 4
                    // A 16th before a quarter gets a plain 16th flag through _16, not a beam.
                    _16(tempobj, true, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.DotEight) { // 16 _ 8 dot
                    _16_8_dot(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.Sixteen) {  // 8dot _ 16
                    _8_dot_16(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.Thirdtytwo) { // 8dot _ 32
                    _8_dot_32(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.Thirdtytwo) {   //32 _  32
                    _32_32(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.Eight) {   //32 _ 8
                    _32_8(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.Sixteen) {  //32 _  16
                    _32_16(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.DotSixteen) {  //32 _  16dot
                    _32_16_dot(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.Eight) {   //16dot _ 8
                    _16_dot_8(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.Sixteen) {  //16dot _ 16
                    _16_dot_16(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.DotSixteen) {   //16 _ 16dot
                    _16_16_dot(tempobj, true, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                }
            }
        }
    }

    private bool FindsametimeNote(List<Note> notelist,Note nowNote) {

        // A note without an L/R label (LR 0) never has its label moved.
        if (nowNote.LR == 0) {
            return false;
        }

        // The loop keeps the last note in the list that has the same Starttime and a different
        // Noteid, so with several simultaneous notes only the last one is compared.
        Note findNote = null;
        foreach (Note nt in notelist) {
            if (nt.Starttime != nowNote.Starttime) {
                continue;
            }

            if (nt.Noteid == nowNote.Noteid) {
                continue;
            }

            findNote = nt;
        }

        // No simultaneous partner means the label stays where it is.
        if (findNote != null) {
            if (findNote.Noteid == nowNote.Noteid) {
                return false;
            }

            // An unlabelled partner does not push this label, because only two labels at the same
            // time can clash.
            if (findNote.LR == 0) {
                return false;
            }

            // Which of the two labels moves is decided by drum rank in LRupdown.
            return LRupdown(nowNote, findNote);
        }

        return false;
    }

    private bool LRupdown(Note nowNote, Note findNote) {
        // Ranks drum types from 99 down to 89 by the Drumtype field, not by Noteid. A Drumtype
        // outside these eleven keys makes the dictionary indexer throw KeyNotFoundException.
        Dictionary<DrumType, int> uddic = new Dictionary<DrumType, int>();

        // 上

        uddic.Add(DrumType.CrashDown, 99);
        uddic.Add(DrumType.CrashUp, 98);
        uddic.Add(DrumType.Closehithat, 97);
        uddic.Add(DrumType.Openhithat, 96);
        uddic.Add(DrumType.Ride, 95);
        uddic.Add(DrumType.RideBell, 94);
        uddic.Add(DrumType.HighTom2, 93);
        uddic.Add(DrumType.MidFloor, 92);
        uddic.Add(DrumType.SnareDrum, 91);
        uddic.Add(DrumType.SnareBell, 90);
        uddic.Add(DrumType.LowTom, 89);

        int nowDu = 0;
        int findDu = 0;

        // Example: CrashDown (99) against SnareDrum (91) returns true, so the crash label is the
        // one raised.
        nowDu = uddic[nowNote.Drumtype];
        findDu = uddic[findNote.Drumtype];

        // Equal ranks return false, so neither of two same-rank notes moves its label.
        if (nowDu > findDu) {
            return true;
        }

        return false;

    }

    /// <summary>
    /// 建立正常的足部物件
    /// </summary>
    /// <param name="notelist"></param>
    /// <param name="parent_obj"></param>
    /// <param name="firstbar"></param>
    private void Normal_Foot(List<Note> notelist, GameObject parent_obj, bool firstbar, float bar_start_time) {
        // Foot version of Normal_Hand. It uses only the kick and hi-hat pedal prefabs, draws no
        // L/R labels, and parents heads to this box instead of parent_obj.
        if (notelist.Count == 0) {
            return;
        }
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/";
        foreach (Note nt in notelist) {
            GameObject tempobj = null;
            // Only kick and hhpredal have foot prefabs in this switch.
            switch ((DrumType)nt.Noteid) {
                case DrumType.kick:
                    tempobj = Instantiate(Resources.Load(path + "Kick")) as GameObject;
                    break;
                case DrumType.hhpredal:
                    tempobj = Instantiate(Resources.Load(path + "Hihatpredal")) as GameObject;
                    break;
                default:
                    break;
            }

            // Same accent rule as for hands: a velocity of 125 or more shows ">".
            if (nt.Velocity >= 125) {
                tempobj.transform.Find("STRESS").gameObject.GetComponent<Text>().text = ">";
                tempobj.transform.Find("STRESS").gameObject.GetComponent<Text>().color = Color.black;
            }

            float localscale = gameObject.GetComponent<RectTransform>().rect.width;
            float Left_offset = 0.0f;

            if (firstbar) {
                Left_offset = GrobalVariable.Padding_left;
            } else {
                Left_offset = GrobalVariable.Padding_midle_left;
            }

            localscale -= Left_offset;

            // 加入id, 之後判定完再用
            tempobj.GetComponent<NoteScript>().id = nt.Id;
            tempobj.transform.Find("Image").GetComponent<Image>().color = new Color(1.0f, 1.0f, 0.0f, 0.0f);

            Bar.Note_Obj_List.Add(nt.Id, tempobj);
            
            // Same time-to-x mapping as for hands. For example, a note 960 after the bar start in
            // a 4 × 480 bar with span 360 and padding 40 lands at 220.
            float startxp = Left_offset + ((localscale * (nt.Starttime - bar_start_time)) / (nt.Numerator * nt.Quarternote));
            // position (world) is read and set while the object has no parent. SetParent with
            // false then keeps these numbers as local values under this box.
            float localy = tempobj.transform.position.y;

            // The foot head ends up as a child of this Bar_Box_func's object, not parent_obj,
            // while foot beams below are still parented to parent_obj.
            tempobj.transform.position = new Vector3(startxp, localy, 0);
            //  加入到bar.transfrom裡面成為子物體--> 才會在Sheet裡面
            tempobj.transform.SetParent(gameObject.transform, false);

            GrobalVariable.MusicSheetObjDic.Add(tempobj);

            // Neighbours are searched within the foot list only, so hand and foot notes never beam
            // together.
            Note NextNote = GetNextNote(notelist, nt);
            Note PreNote = GetPreNote(notelist, nt);

            // 畫符頭
            if (NextNote == null) {
                if (nt.Type == NoteType.Eight) {         // 8th
                    _8(tempobj, false, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.DotEight) {  // 8thdot
                    _8_dot(tempobj, false, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Sixteen) {    // 16th
                    _16(tempobj, false, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.DotSixteen) { //16th dot
                    _16_dot(tempobj, false, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Thirdtytwo) {   //32th
                    _32(tempobj, false, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.DotQuarter) { // 4th dot
                    _4_dot(tempobj, false, nt, PreNote, NextNote);
                }

                continue;
            }

            // 畫連結線
            // 8th _ 8th
            // 8th _ QUARTER
            // 8th dot _ 8th
            // 8th _ 8th dot
            // 8th dot _ 8th dot

            // 8 _ 16
            // 8 _ 32
            // 16 _ 16
            // 16 _ 32
            // 16dot _ 32
            // 16dot _ 16dot
            // 16 _ 8
            //16 _ 8 dot
            // 8dot _ 16
            // 8dot _ 32
            // 32 _  32
            // 32 _ 8
            // 32 _  16
            // 32 _  16dot
            // 16dot _ 8
            // 16dot _ 16
            /// 16 _ 16dot

            Vector2 nv2 = next_note_head(NextNote, localscale, firstbar, bar_start_time);

            // Dispatch by note-type pair, the same as for hands but with false selecting the F_
            // prefabs and a negative link offset.
            if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Eight) {        //8 _ 8
                _8_8(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
            } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Quarter) {//8 _ 4
                _8_4(tempobj, false, nt, PreNote, NextNote);
            } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.DotEight) {    // 8th _ 8thdot
                _8_8_dot(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
            } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.Eight) {    // 8dot _ 8
                _8_dot_8(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
            } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.DotEight) { // 8dot _ 8dot
                _8_dot_8_dot(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
            } else {
                if (nt.Type == NoteType.Quarter) {
                    continue;
                } else if (nt.Type == NoteType.DotQuarter) {
                    _4_dot(tempobj, false, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Sixteen) { // 8 _ 16
                    _8_16(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.DotSixteen) { // 8 _ 16dot
                    _8_16_dot(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Eight && NextNote.Type == NoteType.Thirdtytwo) {  // 8 _ 32
                    _8_32(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Sixteen) { // 16 _ 16
                    _16_16(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Thirdtytwo) {   //16 _ 32
                    _16_32(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Quarter) {   //16 _ 4
                    _16(tempobj, false, nt, PreNote, NextNote);
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.Eight) {     // 16 _ 8
                    _16_8(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.Eight) {  //16dot _ 8
                    _16_dot_8(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.DotEight) {   // 16 _ 8dot
                    _16_8_dot(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.Sixteen) {

                    // 8dot _ 16
                    _8_dot_16(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));

                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.Thirdtytwo) {    //16dot _ 32
                    _16_dot_32(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.DotSixteen) { // 16dot _ 16dot
                    _16_dot_16_dot(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotEight && NextNote.Type == NoteType.Thirdtytwo) {

                    // 8dot _ 32
                    _8_dot_32(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));

                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.Thirdtytwo) {  //32 _  32
                    _32_32(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.Eight) {   //32 _ 8
                    _32_8(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.Sixteen) {  //32 _  16
                    _32_16(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Thirdtytwo && NextNote.Type == NoteType.DotSixteen) {  //32 _  16dot
                    _32_16_dot(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.DotSixteen && NextNote.Type == NoteType.Sixteen) {   //16dot _ 16
                    _16_dot_16(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                } else if (nt.Type == NoteType.Sixteen && NextNote.Type == NoteType.DotSixteen) {   //16 _ 16dot
                    _16_16_dot(tempobj, false, notelist, parent_obj, nt, PreNote, NextNote, nv2, new Vector2(startxp, localy));
                }
            }

        }
    }

    /// <summary>
    /// 建立休止符
    /// </summary>
    /// <param name="notelist"></param>
    /// <param name="hand"></param>
    /// <param name="firstbar"></param>
    /// <param name="bar_start_time"></param>
    private void Draw_Restsymbol_Note(List<Note> notelist, bool hand, bool firstbar, float bar_start_time) {
        // Each rest is drawn on its own, and rests never link to one another.
        foreach (Note nt in notelist) {
            Note_Draw(nt, hand, firstbar, bar_start_time);
        }
    }

    /// <summary>
    /// 建立音符
    /// </summary>
    /// <param name="nt"></param>
    /// <param name="hand"></param>
    /// <param name="firstbar"></param>
    /// <param name="bar_start_time"></param>
    public void Note_Draw(Note nt, bool hand, bool firstbar, float bar_start_time) {
        Sprite source_image = new Sprite();
        // Rest prefabs (Hand_Null, Foot_Null) are loaded from the current View_Type folder.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/";
        // Only Noteid -1 and -2 are rest markers that take a rest sprite chosen by NoteType.
        if (nt.Noteid == -1 || nt.Noteid == -2) {
            source_image = Get_NullNote_SourceImage(nt.Type);
        }

        // Get_NullNote_SourceImage returns null for a NoteType it does not map, and then nothing
        // is created.
        if (source_image == null) {
            return;
        }

        GameObject pobj;

        // hand picks Hand_Null and otherwise Foot_Null. The prefab decides the rest's default y.
        if (hand) {
            pobj = Instantiate(Resources.Load(path + "Hand_Null")) as GameObject;
        } else {
            pobj = Instantiate(Resources.Load(path + "Foot_Null")) as GameObject;
        }
        pobj.GetComponent<Image>().sprite = source_image;

        if (source_image == null) {
            Debug.Log(nt.Bar_id + "  " + nt.Type);
        }

        // Rests can carry an L/R label like notes, with the same colours, but they are never
        // lifted for simultaneous notes.
        if (nt.LR == 1) {
            pobj.transform.Find("LR").gameObject.GetComponent<Text>().text = "L";
            pobj.transform.Find("LR").gameObject.GetComponent<Text>().color = Color.red;
            pobj.transform.Find("LR").gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;
        } else if (nt.LR == 2) {
            pobj.transform.Find("LR").gameObject.GetComponent<Text>().text = "R";
            pobj.transform.Find("LR").gameObject.GetComponent<Text>().color = Color.blue;
            pobj.transform.Find("LR").gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;
        }

        if (nt.Velocity >= 125) {
            pobj.transform.Find("STRESS").gameObject.GetComponent<Text>().text = ">";
            pobj.transform.Find("STRESS").gameObject.GetComponent<Text>().color = Color.black;
            pobj.transform.Find("STRESS").gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;
        }


        // The rest is sized to the sprite's own texture rect, so each rest graphic shows at its
        // native pixel size.
        pobj.GetComponent<RectTransform>().sizeDelta = new Vector2(source_image.textureRect.width, source_image.textureRect.height);

        // Same padding and span as the note passes.
        float localscale = gameObject.GetComponent<RectTransform>().rect.width;
        float Left_offset = 0.0f;

        if (firstbar) {
            Left_offset = GrobalVariable.Padding_left;
        } else {
            Left_offset = GrobalVariable.Padding_midle_left;
        }

        localscale -= Left_offset;

        // Same time-to-x mapping as for notes.
        float startxp = Left_offset + ((localscale * (nt.Starttime - bar_start_time)) / (nt.Numerator * nt.Quarternote));
        // The prefab's y before parenting is the rest's default height.
        float localy = pobj.transform.position.y;

        if (nt.Type == NoteType.NullWhole) {
            // A whole-bar rest ignores its time and is centred. Left_offset + localscale equals
            // the full box width, so a box 400 wide puts it at 200 whatever the padding.
            startxp = (Left_offset + localscale) / 2;

            // Whole rests are nudged down 5 for hands and up 10 for feet from the prefab's y.
            if (hand) {
                localy -= 5.0f;
            } else {
                localy += 10.0f;
            }


        }
        // 加入id, 之後判定完再用
        pobj.GetComponent<NoteScript>().id = nt.Id;
        // Transparent highlight child, as for note heads.
        pobj.transform.Find("Image").GetComponent<Image>().color = new Color(1.0f, 1.0f, 0.0f, 0.0f);

        // Rests are registered in Note_Obj_List under their Id like notes, so the rule that each
        // Id appears only once covers them too.
        Bar.Note_Obj_List.Add(nt.Id, pobj);

        // Set before parenting, then kept as local values by SetParent(false), so x is in this
        // box's local space.
        pobj.transform.position = new Vector3(startxp, localy, 0);

        //  加入到bar.transfrom裡面成為子物體--> 才會在Sheet裡面
        pobj.transform.SetParent(gameObject.transform, false);


        // Added to the global sheet-object collection as well.
        GrobalVariable.MusicSheetObjDic.Add(pobj);
    }

    /// <summary>
    /// 建立連結線
    /// </summary>
    /// <param name="notelist"></param>
    /// <param name="parent_obj"></param>
    /// <param name="hand"></param>
    /// <param name="firstbar"></param>
    /// <param name="bar_start_time"></param>
    private void Draw_Legato_Note(List<List<Note>> notelist, GameObject parent_obj, bool hand, bool firstbar, float bar_start_time) {
        // Each legato group is drawn on its own with its own heads, beams and bracket.
        foreach (List<Note> nt in notelist) {
            DrawLYNote(nt, parent_obj, hand, firstbar, bar_start_time);
        }
    }

    /// <summary>
    /// 建立連結線
    /// </summary>
    /// <param name="nll"></param>
    /// <param name="parent_obj"></param>
    /// <param name="hand"></param>
    /// <param name="firstbar"></param>
    /// <param name="bar_start_time"></param>
    private void DrawLYNote(List<Note> nll, GameObject parent_obj, bool hand, bool firstbar, float bar_start_time) {

        // Maps each Starttime to the first head object created at that time. Single-time runs
        // later put their flag sprite on that object.
        Dictionary<int, GameObject> lr_obj_list = new Dictionary<int, GameObject>();
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/";


        // An empty group returns before any head, beam or bracket is made.
        if (nll.Count == 0) {
            return;
        }

        // localscale is reset to the full width at the top of every iteration and reduced by the
        // padding only for notes that reach that step. After the loop it holds the padded span, or
        // the full width if every note was skipped.
        float localscale = gameObject.GetComponent<RectTransform>().rect.width;

        foreach (Note nt in nll) {
            GameObject tempobj = null;
            Sprite tempsprite = new Sprite();

            localscale = gameObject.GetComponent<RectTransform>().rect.width;
            // Noteid -1 and -2 inside a group are drawn as rests with the NoteType's rest sprite
            // at a fixed 12×21 size.
            if (nt.Noteid == -1 || nt.Noteid == -2) {
                tempsprite = Get_NullNote_SourceImage(nt.Type);

                if (hand) {
                    tempobj = Instantiate(Resources.Load(path + "Hand_Null")) as GameObject;
                } else {
                    tempobj = Instantiate(Resources.Load(path + "Foot_Null")) as GameObject;
                }

                tempobj.GetComponent<Image>().sprite = tempsprite;
                tempobj.GetComponent<RectTransform>().sizeDelta = new Vector2(12, 21);
            } else {
                // Other ids use the same drum-to-prefab table as Normal_Hand, with any hand or
                // foot drum allowed in either group.
                switch ((DrumType)nt.Noteid) {
                    case DrumType.kick:
                        tempobj = Instantiate(Resources.Load(path + "Kick")) as GameObject;
                        break;
                    case DrumType.crash1:
                        tempobj = Instantiate(Resources.Load(path + "Crash1")) as GameObject;
                        break;
                    case DrumType.crash2:
                        tempobj = Instantiate(Resources.Load(path + "Crash2")) as GameObject;
                        break;
                    case DrumType.hhclosed:
                        tempobj = Instantiate(Resources.Load(path + "CloseHitHat")) as GameObject;
                        break;
                    case DrumType.hhopen:
                        tempobj = Instantiate(Resources.Load(path + "OpenHitHat")) as GameObject;
                        break;
                    case DrumType.hhpredal:
                        tempobj = Instantiate(Resources.Load(path + "Hihatpredal")) as GameObject;
                        break;
                    case DrumType.ride:
                        tempobj = Instantiate(Resources.Load(path + "Ride")) as GameObject;
                        break;
                    case DrumType.ridebell:
                        tempobj = Instantiate(Resources.Load(path + "RideBell")) as GameObject;
                        break;
                    case DrumType.snare:
                        tempobj = Instantiate(Resources.Load(path + "Snare")) as GameObject;
                        break;
                    case DrumType.snareRim:
                        tempobj = Instantiate(Resources.Load(path + "Snarebell")) as GameObject;
                        break;
                    case DrumType.tom1:
                        tempobj = Instantiate(Resources.Load(path + "Tom1")) as GameObject;
                        break;
                    case DrumType.tom2:
                        tempobj = Instantiate(Resources.Load(path + "Tom2")) as GameObject;
                        break;
                    case DrumType.tom3:
                        tempobj = Instantiate(Resources.Load(path + "Tom3")) as GameObject;
                        break;
                    default:
                        tempobj = null;
                        break;
                }
            }

            // Unknown drums are skipped, so they get no head, no lr_obj_list entry and no
            // registration.
            if (tempobj == null) {
                continue;
            }
            if (nt.LR == 1) {
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().text = "L";
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().color = Color.red;
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;

                // The neighbour search for lifting labels runs inside this group only.
                if (FindsametimeNote(nll, nt)) {
                    tempobj.transform.Find("LR").localPosition = new Vector3(tempobj.transform.Find("LR").localPosition.x, tempobj.transform.Find("LR").localPosition.y + 12.0f, tempobj.transform.Find("LR").localPosition.z);
                }

            } else if (nt.LR == 2) {
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().text = "R";
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().color = Color.blue;
                tempobj.transform.Find("LR").gameObject.GetComponent<Text>().fontStyle = FontStyle.Bold;

                if (FindsametimeNote(nll, nt)) {
                    tempobj.transform.Find("LR").localPosition = new Vector3(tempobj.transform.Find("LR").localPosition.x, tempobj.transform.Find("LR").localPosition.y + 12.0f, tempobj.transform.Find("LR").localPosition.z);
                }

            }

            if (nt.Velocity >= 125) {
                tempobj.transform.Find("STRESS").gameObject.GetComponent<Text>().text = ">";
                tempobj.transform.Find("STRESS").gameObject.GetComponent<Text>().color = Color.black;
            }

            // startx
            float startx_p_x = 0.0f;

            // Same padding rule as the other passes, here named startx_p_x.
            if (firstbar) {
                startx_p_x = GrobalVariable.Padding_left;
            } else {
                startx_p_x = GrobalVariable.Padding_midle_left;
            }

            // Reduces the width that was reset at the top of this iteration, so the padding is
            // subtracted only once per note.
            localscale -= startx_p_x;

            // Same time-to-x mapping as elsewhere. For example, a note 960 after the bar start in
            // a 4 × 480 bar, with span 360 and padding 40, lands at 220.
            float startxp = startx_p_x + ((localscale * (nt.Starttime - bar_start_time)) / (nt.Numerator * nt.Quarternote));
            // The prefab's y before parenting is the head's staff height.
            float localy = tempobj.transform.position.y;

            tempobj.GetComponent<NoteScript>().id = nt.Id;

            // Set before SetParent(false), so these numbers become local to this box.
            tempobj.transform.position = new Vector3(startxp, localy, 0);
            //  加入到bar.transfrom裡面成為子物體--> 才會在Sheet裡面
            tempobj.transform.SetParent(gameObject.transform, false);

            // Transparent highlight child, as for the other heads.
            tempobj.transform.Find("Image").GetComponent<Image>().color = new Color(1.0f,1.0f,0.0f,0.0f);

            // Legato heads share Note_Obj_List with normal notes, keyed by Id.
            Bar.Note_Obj_List.Add(nt.Id, tempobj);

            // 往右的線最後一個
            if (!lr_obj_list.ContainsKey(nt.Starttime)) {
                // Only the first head at each time is kept, so a chord of simultaneous notes gets
                // its flag on the earliest-listed head.
                lr_obj_list.Add(nt.Starttime, tempobj);
            }

            // Every drawn head, rest or drum, is added to the global sheet collection.
            GrobalVariable.MusicSheetObjDic.Add(tempobj);

        }
        

        // The group's tuplet type comes from the first note whose Noteid is not -2; a -1 rest
        // counts. 9999 matches no case, so a group made only of -2 notes gets no beams, flags or
        // number.
        NoteType legatoType = (NoteType)9999;
        for (int i = 0; i < nll.Count; i++) {
            // -2 notes separate the runs below and do not set the group type.
            if (nll[i].Noteid == -2) continue;
            legatoType = nll[i].Type;
            break;
        }

        string path1 = string.Empty;
        GameObject LinkLineObj = null;

        Note startNote = null;
        Note Endnote = null;
        Vector2 v1 = Vector2.zero, v2 = Vector2.zero;

        // Splits the group into runs at each -2 note, leaving the -2 note out. For example, A, B,
        // (-2), C becomes [A, B] and [C].
        List<List<Note>> runlist = new List<List<Note>>();
        List<Note> tempgroup = new List<Note>();

        foreach (Note nt in nll) {
            if (nt.Noteid == -2) {
                // A copy is stored because tempgroup is cleared and reused for the next run.
                List<Note> copygroup = new List<Note>();
                foreach (Note gnt in tempgroup) {
                    copygroup.Add(gnt);
                }
                // Two -2 notes in a row, or a leading -2, give an empty run, which is not stored.
                if (copygroup.Count > 0) {
                    runlist.Add(copygroup);
                }
                tempgroup.Clear();
            } else {
                tempgroup.Add(nt);
            }
        }
        // The last run is added as is and may be empty. Empty runs are skipped in the loop below.
        runlist.Add(tempgroup);


        for (int i = 0; i < runlist.Count; i++) {
            if (runlist[i].Count == 0) {
                continue;
            }

            // A run's beams span from its first note to its last.
            startNote = runlist[i][0];
            Endnote = runlist[i][runlist[i].Count - 1];

            // A run whose first and last notes share a Starttime has nothing to beam across, so it
            // only gets a flag on its head.
            if (startNote.Starttime == Endnote.Starttime) {
                // The head at that time may have been skipped as an unknown drum, and then there
                // is nothing to put a flag on.
                if (!lr_obj_list.ContainsKey(runlist[i][0].Starttime)) {
                    continue;
                }

                // Only triplet types set a flag here. Other tuplet types leave a single-time run
                // without a flag.
                switch (legatoType) {
                    case NoteType.Triplet_Eight:   // 加入八分音符上面的線
                        if (hand) {
                            lr_obj_list[startNote.Starttime].transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/8fen_header");
                        } else {
                            lr_obj_list[startNote.Starttime].transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/f_8fen_header");
                        }
                        // continue inside the switch moves straight to the next run.
                        continue;
                    case NoteType.Triplet_Sixteen: // 加入十六分音符上面的線
                        if (hand) {
                            lr_obj_list[startNote.Starttime].transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/16fen_header");
                        } else {
                            lr_obj_list[startNote.Starttime].transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/f_16fen_header");
                        }
                        continue;
                    case NoteType.Triplet_Thirdtytwo: // 加入三十二分音符上面的線
                        if (hand) {
                            lr_obj_list[startNote.Starttime].transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/32fen_header");
                        } else {
                            lr_obj_list[startNote.Starttime].transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/f_32fen_header");
                        }
                        break;
                }
            } else {
                // 以下為去找線端連結的點
                v1 = next_note_head(startNote, localscale, firstbar, bar_start_time);
                // x positions of the run's first and last notes, from the same mapping as the
                // heads. For example, 220 and 265 give beams 45 wide.
                v2 = next_note_head(Endnote, localscale, firstbar, bar_start_time);

                float v1_shift;

                // Beams start 7.5 to the right of the first head for hands and 7.5 to the left for
                // feet. With a first head at 220, that is 227.5 or 212.5.
                if (hand) {
                    v1_shift = 7.5f;
                } else {
                    v1_shift = -7.5f;
                }

                // Eighth-based tuplets get one beam, sixteenth-based get two (8 and 16 lines) and
                // thirty-second-based get three (8, 16 and 32 lines).
                switch (legatoType) {
                    case NoteType.Triplet_Eight:   // 8th
                    case NoteType.Quintuplet_Eight:
                    case NoteType.Sextuplet_Eight:
                    case NoteType.Septuplet_Eight:
                    case NoteType.Nonuplet_Eight:
                    case NoteType.Decuplet_Eight:
                    case NoteType.Undecuplet_Eight:
                        if (hand) {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
                        } else {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
                        }
                        // Beam prefabs keep their own height, and only the width is set to the
                        // run's x span.
                        LinkLineObj = Instantiate(Resources.Load(path1)) as GameObject;
                        LinkLineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, LinkLineObj.GetComponent<RectTransform>().rect.height);
                        LinkLineObj.transform.position = new Vector3(v1.x + v1_shift, LinkLineObj.transform.position.y, 0);
                        // SetParent(false) keeps the x set above as local to parent_obj.
                        LinkLineObj.transform.SetParent(parent_obj.transform,false);
                        break;

                    case NoteType.Triplet_Sixteen: //16th
                    case NoteType.Quintuplet_Sixteen:
                    case NoteType.Sextuplet_Sixteen:
                    case NoteType.Septuplet_Sixteen:
                    case NoteType.Nonuplet_Sixteen:
                    case NoteType.Decuplet_Sixteen:
                    case NoteType.Undecuplet_Sixteen:
                        if (hand) {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
                        } else {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
                        }
                        // The 8 line is made first, then the 16 line with the same width and x.
                        // The prefabs' own y values keep the two lines apart.
                        LinkLineObj = Instantiate(Resources.Load(path1)) as GameObject;
                        LinkLineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, LinkLineObj.GetComponent<RectTransform>().rect.height);
                        LinkLineObj.transform.position = new Vector3(v1.x + v1_shift, LinkLineObj.transform.position.y, 0);
                        LinkLineObj.transform.SetParent(parent_obj.transform,false);

                        if (hand) {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                        } else {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                        }
                        LinkLineObj = Instantiate(Resources.Load(path1)) as GameObject;
                        LinkLineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, LinkLineObj.GetComponent<RectTransform>().rect.height);
                        LinkLineObj.transform.position = new Vector3(v1.x + v1_shift, LinkLineObj.transform.position.y, 0);
                        LinkLineObj.transform.SetParent(parent_obj.transform,false);
                        break;

                    // Thirty-second runs stack the 8, 16 and 32 lines in the same way.
                    case NoteType.Triplet_Thirdtytwo://32th
                    case NoteType.Quintuplet_Thirdtytwo:
                    case NoteType.Sextuplet_Thirdtytwo:
                    case NoteType.Septuplet_Thirdtytwo:
                    case NoteType.Nonuplet_Thirdtytwo:
                    case NoteType.Decuplet_Thirdtytwo:
                    case NoteType.Undecuplet_Thirdtytwo:
                        if (hand) {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
                        } else {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
                        }
                        LinkLineObj = Instantiate(Resources.Load(path1)) as GameObject;
                        LinkLineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, LinkLineObj.GetComponent<RectTransform>().rect.height);
                        LinkLineObj.transform.position = new Vector3(v1.x + v1_shift, LinkLineObj.transform.position.y, 0);
                        LinkLineObj.transform.SetParent(parent_obj.transform,false);

                        if (hand) {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                        } else {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                        }
                        LinkLineObj = Instantiate(Resources.Load(path1)) as GameObject;
                        LinkLineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, LinkLineObj.GetComponent<RectTransform>().rect.height);
                        LinkLineObj.transform.position = new Vector3(v1.x + v1_shift, LinkLineObj.transform.position.y, 0);
                        LinkLineObj.transform.SetParent(parent_obj.transform,false);


                        if (hand) {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
                        } else {
                            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
                        }
                        LinkLineObj = Instantiate(Resources.Load(path1)) as GameObject;
                        LinkLineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, LinkLineObj.GetComponent<RectTransform>().rect.height);
                        LinkLineObj.transform.position = new Vector3(v1.x + v1_shift, LinkLineObj.transform.position.y, 0);
                        LinkLineObj.transform.SetParent(parent_obj.transform,false);
                        break;
                }
            }
        }

        // After the runs, one tuplet bracket is drawn over the whole group.
        if (hand) {
            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/Hand_Legato";
        } else {
            path1 = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/Foot_Legato";
        }

        // The bracket spans the first and last entries of the whole group, -2 notes included,
        // unlike the runs.
        startNote = nll[0];
        Endnote = nll[nll.Count - 1];

        // Uses localscale as left by the head loop, so the bracket and the heads share one scale.
        v1 = next_note_head(startNote, localscale, firstbar, bar_start_time);
        v2 = next_note_head(Endnote, localscale, firstbar, bar_start_time);

        // RESETX widens the bracket by 16. RESETY is applied to x, which moves foot brackets 16 to
        // the left.
        float RESETX = 16;
        float RESETY = 0;

        if (!hand) {
            RESETX = 16;
            RESETY = -16;
        }

        // The bracket's y comes from its prefab, read before it is moved.
        LinkLineObj = Instantiate(Resources.Load(path1)) as GameObject;
        float N_y = LinkLineObj.transform.position.y;
        // Worked example: heads at 220 and 265 give a bracket 45 + 16 = 61 wide.
        LinkLineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x + RESETX, LinkLineObj.GetComponent<RectTransform>().rect.height);
        // Hands start at 220, feet at 220 - 16 = 204.
        LinkLineObj.transform.position = new Vector3(v1.x + RESETY, N_y, 0);
        LinkLineObj.transform.SetParent(parent_obj.transform,false);

        // The number sprite on the n child follows the tuplet size: 3, 5, 6, 7, 9 or 10.
        // Undecuplet types match no case and keep the prefab's sprite.
        switch (legatoType) {
            case NoteType.Triplet_Thirdtytwo:
            case NoteType.Triplet_Sixteen:
            case NoteType.Triplet_Eight:
            case NoteType.Triplet_Quarter:
                LinkLineObj.transform.Find("n").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_3");
                break;
            case NoteType.Quintuplet_Thirdtytwo:
            case NoteType.Quintuplet_Sixteen:
            case NoteType.Quintuplet_Eight:
                LinkLineObj.transform.Find("n").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_5");
                break;
            case NoteType.Sextuplet_Eight:
            case NoteType.Sextuplet_Sixteen:
            case NoteType.Sextuplet_Thirdtytwo:
                LinkLineObj.transform.Find("n").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_6");
                break;
            case NoteType.Septuplet_Thirdtytwo:
            case NoteType.Septuplet_Sixteen:
            case NoteType.Septuplet_Eight:
                LinkLineObj.transform.Find("n").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_7");
                break;
            case NoteType.Nonuplet_Thirdtytwo:
            case NoteType.Nonuplet_Sixteen:
            case NoteType.Nonuplet_Eight:
                LinkLineObj.transform.Find("n").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_9");
                break;
            case NoteType.Decuplet_Eight:
            case NoteType.Decuplet_Sixteen:
            case NoteType.Decuplet_Thirdtytwo:
                LinkLineObj.transform.Find("n").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/num_10");
                break;
        }
    }

    /// <summary>
    /// 取得NULL音符
    /// </summary>
    /// <param name="ntype"></param>
    /// <returns></returns>
    private Sprite Get_NullNote_SourceImage(NoteType ntype) {
        // Maps a rest NoteType to its rest sprite. Types not listed return null, and callers treat
        // null as "draw nothing".
        Sprite source_image = null;

        // Each case loads a fixed sprite name from Music_Note through
        // GrobalVariable.Get_Sprite_From_Resources.
        switch (ntype) {
            case NoteType.NullQuarter:                         //NullQuarter
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullQuarterNote");
                break;
            case NoteType.NullQuarterDot: // NullQuarterDot
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullQuarterDotNote");
                break;
            case NoteType.NullEight://NullEight  
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullEightNote");
                break;
            case NoteType.NullDotEight://  NullDotEight
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullEightDotNote");
                break;
            case NoteType.NullSixteen://NullSixteen 
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullSixteenNote");
                break;
            case NoteType.NullDotSixteen://NullDotSixteen 
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullSixteenNoteDot");
                break;
            case NoteType.NullThirdtytwo://NullThirdtytwo 
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullThirtytwoNote");
                break;
            case NoteType.NullDotThirdtytwo://NullDotThirdtytwo 
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/NullThirtytwoNoteDot");
                break;
            // NullBar uses the Legato sprite rather than a rest shape.
            case NoteType.NullBar://NullBar 
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/Legato");
                break;
            case NoteType.NullWhole://NullWhole   
                source_image = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/wholenull");
                break;
            // Non-rest types give null.
            default:
                source_image = null;
                break;
        }

        return source_image;
    }

    /// <summary>
    /// 找下一個Note, 並判斷是否為最後一個
    /// </summary>
    /// <param name="notelist"></param>
    /// <param name="now"></param>
    /// <returns></returns>
    private Note GetNextNote(List<Note> notelist, Note now) {
        // Finds the next note of the same Q_id group. The scan first locates now by Noteid and
        // Starttime, then returns the first note after it with the same Q_id and a different
        // Starttime, or null.
        bool result = false;
        foreach (Note nt in notelist) {

            // now is matched by value, not reference, so the first note sharing its id and time
            // starts the search.
            if (nt.Noteid == now.Noteid && nt.Starttime == now.Starttime) {
                result = true;
            }

            // Notes at the same time as now (a chord) are passed over. Example: A(0,q1), B(0,q1),
            // C(240,q1), D(480,q2) gives C for A and null for C, because D has another Q_id.
            if (result && nt.Starttime != now.Starttime && nt.Q_id == now.Q_id) {
                return nt;
            }
        }
        // null tells callers that the note ends its group, so it gets a flag rather than a beam.
        return null;
    }

    /// <summary>
    /// 找上一個Note判斷
    /// </summary>
    /// <param name="notelist"></param>
    /// <param name="now"></param>
    /// <returns></returns>
    private Note GetPreNote(List<Note> notelist, Note now) {
        // Returns the last note before now that has the same Q_id and a different Starttime, or
        // null when now starts its group. With the list above, C gets B as its previous note.
        Note tempNote = null;
        foreach (Note nt in notelist) {
            // The scan stops at the first note matching now by Noteid and Starttime. Later notes
            // are not considered.
            if (nt.Noteid == now.Noteid && nt.Starttime == now.Starttime) {
                break;
            }
            // Notes at now's own time are skipped, so a chord partner is never taken as the
            // previous note.
            if (nt.Starttime != now.Starttime && nt.Q_id == now.Q_id) {
                tempNote = nt;
            }
        }
        return tempNote;
    }

    /// <summary>
    /// 定位3連結線的參考定位物(物件)
    /// </summary>
    /// <param name="nt"></param>
    /// <param name="width"></param>
    /// <param name="firstbar"></param>
    /// <param name="bar_start_time"></param>
    /// <returns></returns>
    private Vector2 next_note_head(Note nt, float width, bool firstbar, float bar_start_time) {
        // Computes the x of a note's head with the same mapping the heads use. Callers pass width
        // already reduced by the padding, and the padding is added back here.
        float left_padding = 0.0f;
        if (firstbar) {
            left_padding = GrobalVariable.Padding_left;
        } else {
            left_padding = GrobalVariable.Padding_midle_left;
        }

        // Example: width 360, padding 40, Numerator 4, Quarternote 480 and a note 1200 after the
        // bar start give 40 + 360 * 1200 / 1920 = 265.
        float endpoint = left_padding + (width * (nt.Starttime - bar_start_time)) / (nt.Numerator * nt.Quarternote);
        // Only x is used, and y is always 0.
        Vector2 v2 = new Vector2(endpoint, 0);

        return v2;
    }

#region 以下為畫線的方法

    // 8th_header
    private void _8(GameObject go, bool hf, Note nt, Note preNote, Note nextNote) {

        // hf true means hand and picks the 8fen_header sprite. Otherwise the f_ foot variant is
        // used.
        string path = "DotSoundsMode/Image/Music_Note/f_8fen_header";
        if (hf) {
            path = "DotSoundsMode/Image/Music_Note/8fen_header";
        }

        // A flag is set only on a note that starts its group or follows a quarter. Other lone
        // eighths keep the prefab's bar/h sprite.
        if (preNote == null) {
            go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
        } else if (preNote.Type == NoteType.Quarter) {
            go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
        }
    }

    // 8thdot_header
    private void _8_dot(GameObject go, bool hf, Note nt, Note preNote, Note nextNote) {
        // Dotted eighth flag, set only when the note has no previous note in its group.
        string path = "DotSoundsMode/Image/Music_Note/f_8fen_header";
        if (hf) {
            path = "DotSoundsMode/Image/Music_Note/8fen_header";
        }

        if (preNote == null) {
            go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
        }

        // The dot is always added on the f child, whether or not a flag was set.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 16th_header
    private void _16(GameObject go, bool hf, Note nt, Note preNote, Note nextNote) {

        // Same rule as _8, with the 16th flag sprites.
        string path = "DotSoundsMode/Image/Music_Note/f_16fen_header";
        if (hf) {
            path = "DotSoundsMode/Image/Music_Note/16fen_header";
        }

        // A flag is set only when there is no previous note or the previous note is a quarter.
        if (preNote == null) {
            go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
        } else if (preNote.Type == NoteType.Quarter) {
            go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
        }
    }

    // 16thdot_header
    private void _16_dot(GameObject go, bool hf, Note nt, Note preNote, Note nextNote) {
        // Dotted sixteenth: the flag depends on the previous note, the dot is always added.
        string path = "DotSoundsMode/Image/Music_Note/f_16fen_header";
        if (hf) {
            path = "DotSoundsMode/Image/Music_Note/16fen_header";
        }

        if (preNote == null) {
            go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
        }

        // Sets the dot sprite on the f child.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");

    }

    // 32th_header
    private void _32(GameObject go, bool hf, Note nt, Note preNote, Note nextNote) {
        // 32nd flag, set only when the note starts its group.
        string path = "DotSoundsMode/Image/Music_Note/f_32fen_header";
        if (hf) {
            path = "DotSoundsMode/Image/Music_Note/32fen_header";
        }

        if (preNote == null) {
            go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
        }
    }

    // 4thdot_header
    private void _4_dot(GameObject go, bool hf, Note nt, Note preNote, Note nextNote) {
        // A dotted quarter has no flag, so only the dot sprite is set.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 8th_8th
    private void _8_8(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // Every beam helper follows this pattern: H_ prefab and +7 offset for hands, F_ prefab and
        // -7 for feet.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        // The link is instantiated unparented, so its position below is set directly before
        // SetParent.
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        // length holds the prefab's own height, so links keep their drawn thickness.
        float length = link.GetComponent<RectTransform>().rect.height;
        // Width spans from this head to the next. With heads at 220 and 265, it is 45.
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        // The link starts at 227 for hands or 213 for feet and keeps the prefab's y.
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        // worldPositionStays false keeps the x just set as local to parent_obj.
        link.transform.SetParent(parent_obj.transform,false);
    }

    // 8th_4th
    private void _8_4(GameObject go, bool hf, Note nt, Note preNote, Note nextNote) {
        // An eighth before a quarter is not beamed, so it gets an eighth flag.
        string path = "DotSoundsMode/Image/Music_Note/f_8fen_header";
        if (hf) {
            path = "DotSoundsMode/Image/Music_Note/8fen_header";
        }
        // The flag is set whatever the previous note is.
        go.transform.Find("bar/h").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources(path);
    }

    // 8th_8thdot
    private void _8_8_dot(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // An eighth before a dotted eighth gets one plain 8 beam, and no dot is drawn on this
        // note.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);
    }

    // 8thdot_8th
    private void _8_dot_8(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A dotted eighth before an eighth gets one beam plus this note's dot.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }

        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);
        // The dot goes on the current note's object, not the next one.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 8thdot_8thdot
    private void _8_dot_8_dot(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // Dotted eighth pair: one beam and the current note's dot. The next note gets its own dot
        // when it is drawn in turn.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 4thdot
    private void _4_dot(GameObject go, bool hf, Note nt, Note preNote, Note nextNote, Vector2 nextVector2) {

        // Overload with an extra Vector2 that also only sets the dot sprite.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 8th_16th
    private void _8_16(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 nextVector2, Vector2 v1) {

        // An eighth before a 16th gets the main beam to the next head, then maybe a short 16th
        // stub at the next head.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(nextVector2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // Looks two notes ahead to see whether the 16th continues into more short notes.
        Note tempnext = GetNextNote(notelist, nextNote);


        // The stub is drawn only when the note after the 16th exists and is not another 16th,
        // 32nd, eighth or dotted eighth. Those cases are left to the next note's own pass.
        if (tempnext != null) {
            if (tempnext.Type != NoteType.Sixteen && tempnext.Type != NoteType.Thirdtytwo && tempnext.Type != NoteType.Eight && tempnext.Type != NoteType.DotEight) {

                if (hf) {
                    // The hand stub is 10 wide at the 16th's x. With the 16th at 265, it starts at
                    // 265.
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                    link = Instantiate(Resources.Load(path)) as GameObject;
                    link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                    link.transform.position = new Vector3(nextVector2.x, link.transform.position.y, 0);
                    // worldPositionStays true keeps 265 as a world position, so its local x
                    // depends on parent_obj's transform, unlike the false calls.
                    link.transform.SetParent(parent_obj.transform,true);
                } else {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                    link = Instantiate(Resources.Load(path)) as GameObject;
                    link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
                    // The foot stub is 9 wide and starts 18 left of the 16th's head: 265 - 18 =
                    // 247.
                    link.transform.position = new Vector3(nextVector2.x - 18.0f, link.transform.position.y, 0);
                    link.transform.SetParent(parent_obj.transform,false);
                }
            }
        } else {
            // When the 16th ends the group, the stub is always drawn.
            if (tempnext == null) {

                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                    link = Instantiate(Resources.Load(path)) as GameObject;
                    link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                    // The hand stub starts 2.5 left of the head: 262.5 for a head at 265.
                    link.transform.position = new Vector3(nextVector2.x - (2.5f), link.transform.position.y, 0);
                    link.transform.SetParent(parent_obj.transform,false);
                } else {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                    link = Instantiate(Resources.Load(path)) as GameObject;
                    link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
                    // The foot stub starts 15 left of the head: 250 for a head at 265.
                    link.transform.position = new Vector3(nextVector2.x - 15.0f, link.transform.position.y, 0);
                    link.transform.SetParent(parent_obj.transform,false);
                }
            }
        }
    }

    // 8th_16thdot
    private void _8_16_dot(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 nextVector2, Vector2 v1) {

        // An eighth before a dotted 16th gets only the main beam.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(nextVector2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);
    }

    // 8th_32th
    private void _8_32(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {

        // An eighth before a 32nd gets the main beam, then 16 and 32 stubs near the 32nd,
        // depending on what follows it.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // The note after the 32nd decides whether the stubs are needed.
        Note tempnext = GetNextNote(notelist, nextNote);

        if (tempnext != null) {

            // A following 32nd leaves the stubs to the next pass. A following dotted 16th returns
            // with no stubs.
            if (tempnext.Type != NoteType.Thirdtytwo) {
                if (tempnext.Type == NoteType.DotSixteen) {
                    return;
                }
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                }

                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                // The stubs start 10 - LinkX_R left of the 32nd: 262 for hands and 248 for feet
                // when the head is at 265.
                link.transform.position = new Vector3(v2.x - (10 - LinkX_R), link.transform.position.y, 0.0f);
                link.transform.SetParent(parent_obj.transform, true);

                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
                }

                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                link.transform.position = new Vector3(v2.x - (10 - LinkX_R), link.transform.position.y, 0);
                // Kept in world space with true, as for the first stub.
                link.transform.SetParent(parent_obj.transform, true);
            }
        } else {

            // With no note after the 32nd, both stubs are always drawn at the same place.
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
            }

            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
            link.transform.position = new Vector3(v2.x - (10 - LinkX_R), link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform, true);

            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
            }

            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
            link.transform.position = new Vector3(v2.x - (10 - LinkX_R), link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform, true);

        }
    }

    // 16th_16th
    private void _16_16(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {

        // A 16th pair gets two full-width beams, 8 and 16, stacked by the prefabs' own y values.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // The second line reuses the first line's height and the same width and x.
        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform,false);
    }

    // 16th_32th
    private void _16_32(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A 16th before a 32nd gets two full beams plus maybe a 32 stub at the 32nd.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform,false);

        // The note after the 32nd decides whether the stub is drawn.
        Note tempnext = GetNextNote(notelist, nextNote);

        // No stub when the 32nd is followed by another 32nd or by a dotted 16th.
        if (tempnext != null) {
            if (tempnext.Type != NoteType.Thirdtytwo) {
                if (tempnext.Type == NoteType.DotSixteen) {
                    return;
                }
                // Only a 32 stub is added here, since the two full beams already cover the 16th
                // level.
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
                }

                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                // For a 32nd at 265 the stub starts at 262 for hands or 248 for feet.
                link.transform.position = new Vector3(v2.x - (10 - LinkX_R), link.transform.position.y, 0);
                link.transform.SetParent(parent_obj.transform, true);
            }
        } else {
            // When the 32nd ends the group, the stub is always added, parented with false.
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
            }

            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
            link.transform.position = new Vector3(v2.x - (10 - LinkX_R), link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);
        }
    }

    // 16th_4th
    private void _16_4(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {

        // A 16th before a quarter: one beam plus a 9-wide 16 stub at this note. It is drawn when
        // there is no previous note or the previous note has another type.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }

        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // A previous 16th skips the stub, which is left to that earlier note's beams.
        if (preNote != null) {
            if (preNote.Type != nt.Type) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                }
                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
                link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
                link.transform.SetParent(parent_obj.transform,false);
            }
        } else {
            // A note that starts its group always gets the stub.
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
            }
            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
            link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);
        }
    }

    // 16th_8th
    private void _16_8(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A 16th before an eighth: one beam to the next head plus a 9-wide 16 stub at this note's
        // start.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // The stub is skipped when the previous note is also a 16th. A previous 32nd returns with
        // no stub either.
        if (preNote != null) {
            if (preNote.Type != nt.Type) {
                if (preNote.Type == NoteType.Thirdtytwo) {
                    return;
                }
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                }
                link = Instantiate(Resources.Load(path)) as GameObject;
                // The stub starts at this note plus the offset: 227 for hands or 213 for feet when
                // the note is at 220.
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
                link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
                link.transform.SetParent(parent_obj.transform,false);
            }
        } else {
            // A note that starts its group always gets the stub.
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
            }
            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
            link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);
        }
    }

    // 16thdot_8th
    private void _16_dot_8(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A dotted 16th before an eighth: one beam and this note's dot, with no stub.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // Sets the dot sprite on the current note.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 16th_8thdot
    private void _16_8_dot(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A 16th before a dotted eighth: one beam and maybe a 16 stub at this note.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // nextNote is always non-null from the callers. The stub needs a previous note of another
        // type and a next note that is not a dotted eighth.
        if (preNote != null && nextNote != null) {
            if (preNote.Type != nt.Type && nextNote.Type != NoteType.DotEight) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
                }
                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
                link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
                link.transform.SetParent(parent_obj.transform,false);
            }
        } else if (preNote == null) {
            // A note that starts its group gets the stub.
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
            }
            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
            link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);
        }
    }

    // 8thdot_16th
    private void _8_dot_16(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A dotted eighth before a 16th: one beam, maybe a 16 stub at the 16th, and this note's
        // dot.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }

        // The note after the 16th decides whether the stub is drawn there.
        Note tempnextnext = GetNextNote(notelist, nextNote);

        if (tempnextnext != null) {
            // Another 16th or an eighth after it leaves the stub to the next pass.
            if (tempnextnext.Type != NoteType.Sixteen && tempnextnext.Type != NoteType.Eight) {
                link = Instantiate(Resources.Load(path)) as GameObject;
                if (hf) {
                    link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                    // The hand stub is 10 wide at 2.5 left of the 16th: 262.5 for a head at 265.
                    link.transform.position = new Vector3(v2.x - (2.5f), link.transform.position.y, 0);
                } else {
                    link.GetComponent<RectTransform>().sizeDelta = new Vector2(7.0f, length);
                    // The foot stub is 7 wide at 14 left of the 16th: 251 for a head at 265.
                    link.transform.position = new Vector3(v2.x + (LinkX_R * 2), link.transform.position.y, 0);
                }
                link.transform.SetParent(parent_obj.transform,false);
            }
        } else {
            // The stub is always drawn when the 16th ends the group.
            link = Instantiate(Resources.Load(path)) as GameObject;
            if (hf) {
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                link.transform.position = new Vector3(v2.x - (2.5f), link.transform.position.y, 0);
            } else {
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(7.0f, length);
                link.transform.position = new Vector3(v2.x + (LinkX_R * 2), link.transform.position.y, 0);
            }
            link.transform.SetParent(parent_obj.transform,false);
        }

        // The dot is added in every branch.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 16thdot_32th
    private void _16_dot_32(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {

        // A dotted 16th before a 32nd: two full beams, this note's dot, and maybe a 32 stub at the
        // 32nd.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // The 16 line is parented with true below, so its x is kept in world space.
        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform, true);

        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");

        // The note after the 32nd decides the 32 stub.
        Note tempnextnext = GetNextNote(notelist, nextNote);

        if (tempnextnext != null) {
            // A following 32nd or dotted 16th leaves out the stub.
            if (tempnextnext.Type != NoteType.Thirdtytwo && tempnextnext.Type != NoteType.DotSixteen) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
                }
                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
                // The stub is 10 wide at v2.x + LinkX_R - 10: 262 for hands or 248 for feet with
                // the 32nd at 265.
                link.transform.position = new Vector3(v2.x + (LinkX_R - (10.0f)), link.transform.position.y, 0);
                link.transform.SetParent(parent_obj.transform, true);
            }
        } else {
            // With no note after the 32nd, the stub is always added.
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
            }
            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(10.0f, length);
            link.transform.position = new Vector3(v2.x + (LinkX_R - (10.0f)), link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform, true);
        }

    }

    // 16thdot_16th
    private void _16_dot_16(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {

        // A dotted 16th before a 16th: two full beams and this note's dot.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // The 16 line is parented with true, so its x is kept as a world position.
        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform, true);

        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 16thdot_16thdot
    private void _16_dot_16_dot(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A dotted 16th pair: two full beams and the current dot. The next note adds its own dot
        // on its pass.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        // Kept in world space, the same as the other true calls.
        link.transform.SetParent(parent_obj.transform, true);

        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");

    }

    // 16th_16thdot
    private void _16_16_dot(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A 16th before a dotted 16th: two full beams and no dot on this note.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        // The second line is parented with true, so its x stays in world space.
        link.transform.SetParent(parent_obj.transform,true);
    }

    // 8thdot_32th
    private void _8_dot_32(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A dotted eighth before a 32nd: one beam and this note's dot, with no stubs.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // Sets the dot sprite on the current note.
        go.transform.Find("f").GetComponent<Image>().sprite = GrobalVariable.Get_Sprite_From_Resources("DotSoundsMode/Image/Music_Note/fudian");
    }

    // 32th_32th
    private void _32_32(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A 32nd pair: three stacked full-width lines (8, 16, 32) with the same width and x.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform,false);

        // The third line gives the 32nd level.
        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform,false);
    }

    // 32th_8th
    private void _32_8(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A 32nd before an eighth: one beam, plus 16 and 32 stubs at this note when it starts its
        // group.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        // A 32nd with a previous note gets no stubs here.
        if (preNote == null) {

            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
            }

            link = Instantiate(Resources.Load(path)) as GameObject;
            // Both stubs are 9 wide at this note plus the offset: 227 for hands or 213 for feet
            // with the note at 220.
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
            link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);

            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
            }
            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
            link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);
        }

    }

    // 32th_16th
    private void _32_16(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {
        // A 32nd before a 16th: two full beams, plus a 32 stub at this note depending on the
        // previous note.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }
        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform,false);


        // No stub after another 32nd. A previous dotted 16th returns without one.
        if (preNote != null) {
            if (preNote.Type != nt.Type) {
                // Returning here leaves only the two full beams.
                if (preNote.Type == NoteType.DotSixteen) {
                    return;
                }
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
                }
                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
                link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
                link.transform.SetParent(parent_obj.transform,false);
            }
        } else {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
            }
            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
            link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);
        }



    }

    // 32th_16thdot
    private void _32_16_dot(GameObject go, bool hf, List<Note> notelist, GameObject parent_obj, Note nt, Note preNote, Note nextNote, Vector2 v2, Vector2 v1) {

        // A 32nd before a dotted 16th: two full beams, plus a 32 stub at this note unless the
        // previous note is also a 32nd.
        string path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_8_Head_Line";
        float LinkX_R = -7.0f;
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_8_Head_Line";
            LinkX_R = 7.0f;
        }
        GameObject link = Instantiate(Resources.Load(path)) as GameObject;
        float length = link.GetComponent<RectTransform>().rect.height;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0.0f);
        link.transform.SetParent(parent_obj.transform,false);

        path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_16_Head_Line";
        if (hf) {
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_16_Head_Line";
        }

        link = Instantiate(Resources.Load(path)) as GameObject;
        link.GetComponent<RectTransform>().sizeDelta = new Vector2(v2.x - v1.x, length);
        link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
        link.transform.SetParent(parent_obj.transform,false);


        // Any previous note of another type gives the stub, dotted 16th included.
        if (preNote != null) {
            if (preNote.Type != nt.Type) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
                if (hf) {
                    path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
                }
                link = Instantiate(Resources.Load(path)) as GameObject;
                link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
                link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
                link.transform.SetParent(parent_obj.transform,false);
            }

        } else {
            // A note that starts its group always gets the 9-wide 32 stub at its own x.
            path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/F_32_Head_Line";
            if (hf) {
                path = "DotSoundsMode/UIPrefab/" + GrobalVariable.View_Type + "/H_32_Head_Line";
            }
            link = Instantiate(Resources.Load(path)) as GameObject;
            link.GetComponent<RectTransform>().sizeDelta = new Vector2(9.0f, length);
            link.transform.position = new Vector3(v1.x + LinkX_R, link.transform.position.y, 0);
            link.transform.SetParent(parent_obj.transform,false);
        }


    }

#endregion
}
