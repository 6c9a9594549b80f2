/*
 * Keeps one drum bar: its timing values and separate hand and foot lists of plain notes, rests,
 * tuplet groups and YY groups, edited by note Id. AddNormalHand, AddNormalFoot and AddLegato place
 * new notes at the time CaculateTime finds after the latest entry on that side. They drop a note
 * whose end would pass numerator * ticks, and the two single-note adders also drop one when
 * CheckNoteExsit finds the same start and Noteid. Edit methods find the Note by Id and change,
 * move or remove it in place. Clone builds a copy set after the last bar in MidiSave.Barlist;
 * ToJason writes only scalar fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AnasysSheet;

namespace EVVETIX
{
    /// <summary>
    /// 小节
    /// </summary>
    public class cBar
    {        
        /// <summary>
        /// ID
        /// </summary>
        public int ID = 0;
        /// <summary>
        /// 速度
        /// </summary>
        private int tempo = 60;
        /// <summary>
        /// 起始时间
        /// </summary>
        private int starttime;
        /// <summary>
        /// 结束时间
        /// </summary>
        private int endtime;
        /// <summary>
        /// 四分音符长度
        /// </summary>
        private int ticks;
        /// <summary>
        /// 节拍数
        /// </summary>
        private int numerator = 4;
        /// <summary>
        /// 拍子的长度
        /// </summary>
        private int denominator = 4;

        /// <summary>
        /// 手部普通音符列表
        /// </summary>
        public List<Note> NormalHands = new List<Note>();
        /// <summary>
        /// 手部休止符符列表
        /// </summary>
        public List<Note> HandsRestsymbol = new List<Note>();
        /// <summary>
        /// 手部连音列表
        /// </summary>
        public List<List<Note>> LegatoHands = new List<List<Note>>();
        /// <summary>
        /// 手部双音列表
        /// </summary>
        public List<List<Note>> YYHands = new List<List<Note>>();

        /// <summary>
        /// 脚部普通音符列表
        /// </summary>
        public List<Note> NormalFoots = new List<Note>();
        /// <summary>
        /// 脚部休止符列表
        /// </summary>
        public List<Note> FootsRestsymbol = new List<Note>();        
        /// <summary>
        /// 脚部连音列表
        /// </summary>
        public List<List<Note>> LegatoFoots = new List<List<Note>>();
        /// <summary>
        /// 脚部双音列表
        /// </summary>
        public List<List<Note>> YYFoots = new List<List<Note>>();
        /// <summary>
        /// 音符UI列表
        /// </summary>
        public Dictionary<string, GameObject> Note_Obj_List = new Dictionary<string, GameObject>();
        /// <summary>
        /// 是否转换拍号
        /// </summary>
        public bool Changetimesigl
        {
            // Changetimesigl is an auto-property defaulting to false; inside this class only
            // ToJason and Clone read it, so setting it changes no timing here.
            set;
            get;
        }                    

        /// <summary>
        /// 速度
        /// </summary>
        public int Tempo
        {
            // Tempo wraps the tempo field, which starts at 60; apart from Clone and ToJason
            // nothing in this class reads it, so changing it moves no note.
            set { tempo = value; }
            get { return tempo; }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public int StartTime
        {
            // StartTime and Endtime are not read by the note code. Note starts are compared
            // against numerator * ticks with no StartTime offset, so they are positions inside the
            // bar. Clone is the only method here that derives these two values, from the last bar
            // in MidiSave.Barlist.
            set { starttime = value; }
            get { return starttime; }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public int Endtime
        {
            set { endtime = value; }
            get { return endtime; }
        }
        /// <summary>
        /// 四分音符长度
        /// </summary>
        public int Ticks
        {
            // Ticks sets the bar length (numerator * ticks), the plain lengths in delaytime and
            // the beat windows in CaculateQid. With ticks 0 the bar length is 0, so any note whose
            // start plus length is above 0 is rejected, and CaculateQid falls back to 1 for every
            // time.
            set { ticks = value; }
            get { return ticks; }
        }
        /// <summary>
        /// 节拍数
        /// </summary>
        public int Numerator
        {
            // Numerator is the beat count: it multiplies ticks for the bar length and bounds the
            // beat search in CaculateQid, and each new Note copies it. Changing it later does not
            // touch notes already stored.
            set { numerator = value; }
            get { return numerator; }
        }
        /// <summary>
        /// 拍子的长度
        /// </summary>
        public int Denominator
        {
            // Denominator is only copied, into new notes, clones and JSON; no length, time or beat
            // value in this class is computed from it.
            set { denominator = value; }
            get { return denominator; }
        }

        /// <summary>
        /// 转为JSON
        /// </summary>
        /// <returns></returns>
        public string ToJason()
        {
            // The JSON holds the ID, the timing fields and Changetimesigl only; none of the note
            // lists or Note_Obj_List are written, so the notes cannot be rebuilt from this string
            // alone.
            LitJson.JsonData js = new LitJson.JsonData();
            js["ID"] = ID;
            js["Tempo"] = tempo;
            js["StartTime"] = starttime;
            js["Endtime"] = endtime;
            js["Ticks"] = ticks;
            js["Numerator"] = numerator;
            js["Denominator"] = denominator;
            js["Changetimesigl"] = Changetimesigl;
            return js.ToJson();
        }

        /// <summary>
        /// 清除所有记录
        /// </summary>
        public void ClearDrums()
        {
            // Clears the eight note lists only; the timing fields and Note_Obj_List stay as they
            // were, so any GameObjects keyed there remain in that dictionary after the notes are
            // gone.
            NormalHands.Clear();
            HandsRestsymbol.Clear();
            LegatoHands.Clear();
            YYHands.Clear();

            NormalFoots.Clear();
            FootsRestsymbol.Clear();
            LegatoFoots.Clear();
            YYFoots.Clear();
        }
        //变更鼓类型
        public void ChangeDrum(string noteid, DrumType drum)
        {
            // The hand or foot lists holding the note pick the branch, and the family of its
            // current drum (Noteid) decides whether it stays. A note in the same family only gets
            // a new Noteid; its Drumtype field is left as it was.
            if (ComData.CheckExsit(NormalHands, noteid) || ComData.CheckExsit(HandsRestsymbol, noteid) || LegatoHands.Exists(l => ComData.CheckExsit(l, noteid)))
            {
                // Hand branch. In a same-family change the loop has no break, so the rest of
                // NormalHands is still scanned; only the family-change path leaves the loop.
                foreach (var item in NormalHands)
                {
                    if (item.Id.Equals(noteid))
                    {
                        if (ComData.CheckHandtype((DrumType)item.Noteid) == ComData.CheckHandtype(drum))
                        {
                            item.Noteid = (int)drum;
                        }
                        else
                        {
                            // A hand note moved to a foot drum leaves a hand rest of matching
                            // length behind, and a copy with the new drum goes to NormalFoots.
                            AddHandsRestsymbol(item.Starttime, ChnageNotetypeToRestsymbol(item.Type));
                            // AddHandsRestsymbol adds nothing if a note with Noteid -1 already
                            // sits at that start, yet the move below still happens, so in that
                            // case the old hand slot keeps no rest.
                            Note note = item.Clone();
                            note.Noteid = (int)drum;
                            NormalFoots.Add(note);
                            // Removing from NormalHands inside its own foreach works only because
                            // break follows at once; another step of the enumerator after the
                            // change would throw InvalidOperationException.
                            NormalHands.Remove(item);
                            break;
                        }
                    }
                }
                // A hand rest with this Id turns back into a note. The clone gets the new drum and
                // the rest type mapped by ChnageRestsymbolToNotetype, so HandEighthRest becomes
                // HandEighth. It goes to NormalHands or NormalFoots by the new drum's family,
                // unless that list already holds a note with the rest's Id. The rest is removed
                // either way.
                foreach (var item in HandsRestsymbol)
                {
                    if (item.Id.Equals(noteid))
                    {
                        Note note = item.Clone();
                        note.Noteid = (int)drum;
                        note.Type = ChnageRestsymbolToNotetype(item.Type);

                        if (ComData.CheckHandtype(drum) == HandType.hand)
                        {
                            if (!ComData.CheckExsit(NormalHands, item.Id))
                            {
                                NormalHands.Add(note);
                            }
                        }
                        else
                        {
                            if (!ComData.CheckExsit(NormalFoots, item.Id))
                            {
                                NormalFoots.Add(note);
                            }
                        }
                        HandsRestsymbol.Remove(item);
                        break;
                    }
                }
                // A hand tuplet note only takes the new Noteid, whatever the family; it stays in
                // its LegatoHands group and no rest is left. The inner loop has no break, so every
                // note in every group with this Id is updated.
                foreach (var item in LegatoHands)
                {
                    foreach (var item2 in item)
                    {
                        if (item2.Id.Equals(noteid))
                        {
                            item2.Noteid = (int)drum;
                        }
                    }
                }
            }
            else
            {
                // Foot branch, reached when no hand normal, hand rest or hand tuplet list holds
                // the Id; an Id found nowhere runs through these loops and changes nothing.
                foreach (var item in NormalFoots)
                {
                    if (item.Id.Equals(noteid))
                    {
                        if (ComData.CheckHandtype((DrumType)item.Noteid) == ComData.CheckHandtype(drum))
                        {
                            item.Noteid = (int)drum;
                        }
                        else
                        {
                            // A foot note moved to a hand drum leaves a foot rest of matching
                            // length. Its copy goes to NormalHands unless a note with this Id is
                            // already there. The foot note is then removed and the loop left at
                            // once.
                            AddFootRestsymbol(item.Starttime, ChnageNotetypeToRestsymbol(item.Type));
                            Note note = item.Clone();
                            note.Noteid = (int)drum;

                            if (!ComData.CheckExsit(NormalHands, item.Id))
                            {
                                NormalHands.Add(note);
                            }
                            NormalFoots.Remove(item);
                            break;
                        }
                    }
                }
                // A foot rest with this Id becomes a note in NormalHands or NormalFoots by the new
                // drum's family, following the same steps as the hand-rest loop above.
                foreach (var item in FootsRestsymbol)
                {
                    if (item.Id.Equals(noteid))
                    {
                        Note note = item.Clone();
                        note.Type = ChnageRestsymbolToNotetype(item.Type);
                        note.Noteid = (int)drum;

                        if (ComData.CheckHandtype(drum) == HandType.hand)
                        {
                            if (!ComData.CheckExsit(NormalHands, item.Id))
                            {
                                NormalHands.Add(note);
                            }
                        }
                        else
                        {
                            if (!ComData.CheckExsit(NormalFoots, item.Id))
                            {
                                NormalFoots.Add(note);
                            }
                        }
                        FootsRestsymbol.Remove(item);
                        break;
                    }
                }
                foreach (var item in LegatoFoots)
                {
                    foreach (var item2 in item)
                    {
                        if (item2.Id.Equals(noteid))
                        {
                            item2.Noteid = (int)drum;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 增加鼓
        /// </summary>
        /// <param name="drum"></param>
        public void AddAddDrum(string noteid, DrumType drum)
        {
            // Copies the note with Id noteid onto another drum at the same start. The branch
            // follows the new drum's family, and only that family's lists are searched for noteid,
            // so a note kept on the other side is not copied.
            if (ComData.CheckHandtype(drum) == HandType.hand)
            {
                foreach (var item in NormalHands)
                {
                    if (item.Id.Equals(noteid))
                    {
                        // The clone is tested against every note list before it is added; a clash
                        // returns from the whole method, so the tuplet search below is skipped as
                        // well.
                        Note note = item.Clone();
                        note.Noteid = (int)drum;

                        //检查时间是否已存在音符
                        if (CheckNoteExsit(note.Starttime, note.Noteid)) { return; }

                        NormalHands.Add(note);
                        // Sorting keeps NormalHands in start order, which CaculateTime depends on
                        // because it takes the last element of each list as that list's latest
                        // entry.
                        SortSort(NormalHands);
                        break;
                    }
                }
                // Inside a tuplet group the copy is appended to that same group, so a three-note
                // group becomes four. The break only ends the inner loop, and every group is
                // re-sorted whether or not it changed. Sorting an inner list does not disturb the
                // outer foreach over LegatoHands.
                foreach (var item in LegatoHands)
                {
                    foreach (var item2 in item)
                    {
                        if (item2.Id.Equals(noteid))
                        {
                            Note note = item2.Clone();
                            note.Noteid = (int)drum;

                            //检查时间是否已存在音符
                            if (CheckNoteExsit(note.Starttime, note.Noteid)) { return; }


                            item.Add(note);
                            break;
                        }
                    }
                    SortSort(item);
                }
            }
            else
            {
                // The foot branch runs the same clone, append and sort steps on NormalFoots and on
                // each LegatoFoots group.
                foreach (var item in NormalFoots)
                {
                    if (item.Id.Equals(noteid))
                    {
                        Note note = item.Clone();
                        note.Noteid = (int)drum;
                        NormalFoots.Add(note);
                        SortSort(NormalFoots);
                        break;
                    }
                }
                foreach (var item in LegatoFoots)
                {
                    foreach (var item2 in item)
                    {
                        if (item2.Id.Equals(noteid))
                        {
                            Note note = item2.Clone();
                            note.Noteid = (int)drum;

                            item.Add(note);
                            break;
                        }
                    }
                    SortSort(item);
                }
            }
        }
        /// <summary>
        /// Returns the Id of a neighbouring hand note: with left false the entry just after noteid,
        /// with left true the entry just before it. It looks through NormalHands and then the
        /// LegatoHands groups in stored order.
        /// </summary>
        public string NextHandNote(string noteid,bool left)
        {
            // A null or empty Id returns string.Empty; every later path returns an Id from the
            // lists or noteid itself.
            if (string.IsNullOrEmpty(noteid)) return string.Empty;
            bool isnext = false;
            Note PreNote = null;
            // With left false, a match sets isnext and the following item's Id is returned at
            // once. With left true the loop breaks on the match before PreNote is updated, so
            // PreNote is the previous item. If noteid is absent or is the last item, PreNote ends
            // as the last item. Example: with A, B, C and noteid B, the result is C when left is
            // false and A when left is true.
            foreach (var item in NormalHands)
            {
                if (isnext)
                {
                    return item.Id;
                }
                if (item.Id.Equals(noteid))
                {
                    if (left) break;
                    isnext = true;
                }
                PreNote = item;
            }
            isnext = false;
            Note PreDepent = null;
            // The tuplet groups are walked as one sequence: after a match the next note in the
            // same group, or the first note of the next group, is returned. With left true both
            // loops stop at the match, leaving PreDepent as the tuplet note before it.
            foreach (var item in LegatoHands)
            {
                foreach (var item2 in item)
                {
                    if (isnext)
                    {
                        return item2.Id;
                    }
                    if (item2.Id.Equals(noteid))
                    {
                        isnext = true;
                        if (left) break;
                    }
                    PreDepent = item2;
                }
                if (left && isnext) break;
            }
            // With no direct hit the two candidates decide. When both exist, the one with the
            // smaller Starttime is returned, PreDepent on a tie. When only one exists it is
            // returned, and with neither, noteid comes back unchanged.
            if (PreDepent == null && PreNote==null)
            {
                return noteid;
            }
            else if (PreDepent != null && PreNote!=null)
            {
                if(PreDepent.Starttime > PreNote.Starttime) {
                    return PreNote.Id;
                }
                return PreDepent.Id;
            }
            else if (PreNote == null && PreDepent != null)
            {
                return PreDepent.Id;
            }
            else if(PreNote != null && PreDepent== null)
            {
                return PreNote.Id;
            }            
            return noteid;
        }
        /// <summary>
        /// leftright 1 toggles LR between 1 and 0, and any other value toggles it between 2 and 0.
        /// So picking the same side twice clears it and picking the other side replaces it: for
        /// example, LR 1 with leftright 2 becomes 2. The rest lists are not searched.
        /// </summary>
        public void AddLeftRight(string noteid,int leftright) {
            foreach (var item in NormalHands)
            {
                if (item.Id.Equals(noteid))
                {
                    if (leftright == 1)
                    {
                        if(item.LR == 1)
                        {
                            item.LR = 0;
                        }
                        else
                        {
                            item.LR = 1;
                        }
                    }
                    else
                    {
                        if (item.LR == 2)
                        {
                            item.LR = 0;
                        }
                        else
                        {
                            item.LR = 2;
                        }
                    }
                    break;
                }
            }
            // Each break ends only its own loop, so the search goes on through all four lists; an
            // Id present in more than one list is toggled in each.
            foreach (var item in LegatoHands)
            {
                foreach (var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        if (leftright == 1)
                        {
                            if (item2.LR == 1)
                            {
                                item2.LR = 0;
                            }
                            else
                            {
                                item2.LR = 1;
                            }
                        }
                        else
                        {
                            if (item2.LR == 2)
                            {
                                item2.LR = 0;
                            }
                            else
                            {
                                item2.LR = 2;
                            }
                        }
                        break;
                    }
                }                
            }
            foreach (var item in NormalFoots)
            {
                if (item.Id.Equals(noteid))
                {
                    if (leftright == 1)
                    {
                        if (item.LR == 1)
                        {
                            item.LR = 0;
                        }
                        else
                        {
                            item.LR = 1;
                        }
                    }
                    else
                    {
                        if (item.LR == 2)
                        {
                            item.LR = 0;
                        }
                        else
                        {
                            item.LR = 2;
                        }
                    }
                    break;
                }
            }
            foreach (var item in LegatoFoots)
            {
                foreach (var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        if (leftright == 1)
                        {
                            if (item2.LR == 1)
                            {
                                item2.LR = 0;
                            }
                            else
                            {
                                item2.LR = 1;
                            }
                        }
                        else
                        {
                            if (item2.LR == 2)
                            {
                                item2.LR = 0;
                            }
                            else
                            {
                                item2.LR = 2;
                            }
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 删除音符
        /// </summary>
        /// <param name="noteid"></param>
        public void DeleteNote(string noteid)
        {
            // Every list is tried, not just the first with a hit; Deletefun removes at most one
            // matching note per list, and an unknown Id changes nothing.
            Deletefun(NormalHands, noteid);

            Deletefun(HandsRestsymbol, noteid);

            // Only the first tuplet group containing the Id is touched, and the group is dropped
            // as soon as Deletefun reports a hit. Removing from LegatoHands inside its foreach is
            // valid only because break follows.
            foreach (var item in LegatoHands)
            {
                bool delete = Deletefun(item, noteid);
                if (delete)
                {
                    LegatoHands.Remove(item);
                    break;
                }
            }

            Deletefun(NormalFoots, noteid);

            Deletefun(FootsRestsymbol, noteid);
            foreach (var item in LegatoFoots)
            {
                bool delete = Deletefun(item, noteid);
                if (delete)
                {
                    LegatoFoots.Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true after removing the first note whose Id equals noteid; the break right after
        /// Remove keeps the enumerator from moving on over the changed list. An empty list or no
        /// match leaves the list as it was and returns false.
        /// </summary>
        private bool Deletefun(List<Note> list,string noteid)
        {
            bool yes = false;
            foreach (var item in list)
            {
                if (item.Id.Equals(noteid))
                {
                    list.Remove(item);
                    yes = true;
                    break;
                }
            }
            return yes;
        }


        /// <summary>
        /// Sorts NormalHands, NormalFoots and both rest lists in place by start time, leaving
        /// tuplet and YY groups as they are. It returns a newly created Note that carries nothing
        /// from the lists. Callers get the sorting as a side effect: it puts each list's latest
        /// entry last, which is where CaculateTime looks.
        /// </summary>
        public Note FindLastNoteTime()
        {
            NormalHands.Sort((Note x, Note y) =>
            {
                if (x.Starttime == y.Starttime)
                {
                    return 0;
                }
                else
                {
                    return x.Starttime < y.Starttime ? -1 : 1;
                }
            });
            NormalFoots.Sort((Note x, Note y) =>
            {
                if (x.Starttime == y.Starttime)
                {
                    return 0;
                }
                else
                {
                    return x.Starttime < y.Starttime ? -1 : 1;
                }
            });
            HandsRestsymbol.Sort((Note x, Note y) =>
            {
                if (x.Starttime == y.Starttime)
                {
                    return 0;
                }
                else
                {
                    return x.Starttime < y.Starttime ? -1 : 1;
                }
            });
            FootsRestsymbol.Sort((Note x, Note y) =>
            {
                if (x.Starttime == y.Starttime)
                {
                    return 0;
                }
                else
                {
                    return x.Starttime < y.Starttime ? -1 : 1;
                }
            });
            Note note = new Note();           
            return note;
        }

        /// <summary>
        /// 修改休止符的音符类型
        /// </summary>
        /// <param name="notetype"></param>
        /// <param name="noteid"></param>
        public void ChangeNULLNoteType(BtnNoteType notetype, string noteid)
        {
            // Only the four plain length buttons pick a hand rest type; the two dot buttons and
            // any other button keep the 9999 value, which the check below treats as no change.
            NoteType tempnotetype = (NoteType)9999;
            switch (notetype)
            {
                case BtnNoteType._8notes:
                    tempnotetype = NoteType.HandEighthRest;                    
                    break;
                case BtnNoteType._4notes:
                    tempnotetype = NoteType.HandQuarterRest;
                    break;
                case BtnNoteType._16notes:
                    tempnotetype = NoteType.HandSixteenthRest;
                    break;
                case BtnNoteType._32notes:
                    tempnotetype = NoteType.HandThirtySecondRest;
                    break;
                case BtnNoteType.fudian:
                    break;
                case BtnNoteType.fudiandian:
                    break;
                default:
                    tempnotetype = (NoteType)9999;
                    break;
            }
            if (tempnotetype == (NoteType)9999) return;//类型未改变，无需改变
            // A foot note with this Id is replaced by a new foot rest at its start and then
            // removed, breaking right away. The new rest gets a fresh Guid, so the FootsRestsymbol
            // loop that follows cannot match it.
            foreach (var item in NormalFoots)
            {
                if (item.Id.Equals(noteid))
                {
                    AddFootRestsymbol(item.Starttime, tempnotetype);
                    NormalFoots.Remove(item);
                    break;
                }
            }
            foreach (var item in FootsRestsymbol)
            {
                if (item.Id.Equals(noteid))
                {
                    item.Type = tempnotetype;
                    break;
                }
            }
            // Foot tuplet notes keep their place in the group and their Noteid; only Type is set
            // to the rest type.
            foreach (var item in LegatoFoots)
            {
                foreach (var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        item2.Type = tempnotetype;
                        break;
                    }
                }
            }
            // The hand lists are searched even after a foot hit, since no loop here returns early;
            // the hand side repeats the foot steps.
            foreach (var item in NormalHands)
            {
                if (item.Id.Equals(noteid))
                {
                    AddHandsRestsymbol(item.Starttime, tempnotetype);
                    NormalHands.Remove(item);
                    break;
                }
            }
            foreach (var item in HandsRestsymbol)
            {
                if (item.Id.Equals(noteid))
                {
                    item.Type = tempnotetype;
                    break;
                }
            }
            // A hand tuplet note also gets Noteid -1, the value rests are made with.
            // CheckNoteExsit with -1 at its start then finds it, so AddHandsRestsymbol or
            // AddFootRestsymbol at that time adds nothing.
            foreach (var item in LegatoHands)
            {
                foreach (var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        item2.Type = tempnotetype;
                        item2.Noteid = -1;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 增加连音符
        /// </summary>
        /// <param name="dtype">鼓类型</param>
        /// <param name="ltype">连音类型</param>
        /// <param name="ntype">原始音符类型</param>
        public void AddLegato(DrumType dtype, LegatoType ltype, NoteType ntype)
        {
            // The ntype and ltype pair must be one Legatofun handles; for any other pair it
            // returns an empty list and notelist[0] throws ArgumentOutOfRangeException. Example:
            // with numerator 4 and ticks 480 the bar holds 1920, and a ThreeLegato group starting
            // at 1440 reaches 1440 + 960 = 2400, so nothing is added.
            List<Note> notelist = new List<Note>();
            if (ComData.CheckHandtype(dtype) == HandType.hand)
            {
                //计算时间
                notelist = Legatofun(dtype, ltype, CaculateTime(ComData.CheckHandtype(dtype)), ntype);
                //检查时间是否超过小节
                if (CaculateTime(ComData.CheckHandtype(dtype)) + delaytime(notelist[0].Type) > (this.numerator * this.ticks))
                {
                    return;
                }
                //小节添加
                LegatoHands.Add(notelist);
            }
            else
            {
                //计算时间
                notelist = Legatofun(dtype, ltype, CaculateTime(ComData.CheckHandtype(dtype)), ntype);
                //检查时间是否超过小节
                if (CaculateTime(ComData.CheckHandtype(dtype)) + delaytime(notelist[0].Type) > (this.numerator * this.ticks))
                {
                    return;
                }
                //小节添加
                LegatoFoots.Add(notelist);
            }
        }

        /// <summary>
        /// Five if-chains, one per tuplet count, each test a different ltype, so at most one branch
        /// builds the list; count is reset before each chain. Example: HandEighth with legato_3
        /// gives three FiveLegato notes at start, start + 160 and start + 320. Only hand note types
        /// are matched, for hand and foot drums alike.
        /// </summary>
        private List<Note> Legatofun(DrumType dtype, LegatoType ltype, int starttime, NoteType ntype)
        {
            List<Note> notelist = new List<Note>();
            int count = 3;
            if (ntype == NoteType.HandQuarter && ltype == LegatoType.legato_3)
            {
                notelist = CreateLegato(dtype, starttime, count, 80 * 4, NoteType.ThreeLegato);//还要手动乘以4                
            }
            else if (ntype == NoteType.HandEighth && ltype == LegatoType.legato_3)
            {
                notelist = CreateLegato(dtype, starttime, count, 40 * 4, NoteType.FiveLegato);
            }
            else if (ntype == NoteType.HandSixteenth && ltype == LegatoType.legato_3)
            {
                notelist = CreateLegato(dtype, starttime, count, 20 * 4, NoteType.SevenLegato);
            }
            else if (ntype == NoteType.HandThirtySecond && ltype == LegatoType.legato_3)
            {
                notelist = CreateLegato(dtype, starttime, count, 10 * 4, NoteType.NineLegato);
            }
            count = 5;
            if (ntype == NoteType.HandEighth && ltype == LegatoType.legato_5)
            {
                notelist = CreateLegato(dtype, starttime, count, 48 * 4, NoteType.FiveLegato_5);
            }
            else if (ntype == NoteType.HandSixteenth && ltype == LegatoType.legato_5)
            {
                notelist = CreateLegato(dtype, starttime, count, 24 * 4, NoteType.SevenLegato_5);
            }
            else if (ntype == NoteType.HandThirtySecond && ltype == LegatoType.legato_5)
            {
                notelist = CreateLegato(dtype, starttime, count, 12 * 4, NoteType.NineLegato_5);
            }
            count = 6;
            if (ntype == NoteType.HandEighth && ltype == LegatoType.legato_6)
            {
                notelist = CreateLegato(dtype, starttime, count, 160, NoteType.FiveLegato_6a);
            }
            else if (ntype == NoteType.HandSixteenth && ltype == LegatoType.legato_6)
            {
                notelist = CreateLegato(dtype, starttime, count, 80, NoteType.SevenLegato_6a);
            }
            else if (ntype == NoteType.HandThirtySecond && ltype == LegatoType.legato_6)
            {
                notelist = CreateLegato(dtype, starttime, count, 40, NoteType.NineLegato_6a);
            }
            count = 7;
            // With a step of 137 the seven notes sit at start, start + 137 and so on up to start +
            // 822.
            if (ntype == NoteType.HandEighth && ltype == LegatoType.legato_7)
            {
                notelist = CreateLegato(dtype, starttime, count, 137, NoteType.FiveLegato_7a);
            }
            else if (ntype == NoteType.HandSixteenth && ltype == LegatoType.legato_7)
            {
                notelist = CreateLegato(dtype, starttime, count, 69, NoteType.SevenLegato_7a);
            }
            else if (ntype == NoteType.HandThirtySecond && ltype == LegatoType.legato_7)
            {
                notelist = CreateLegato(dtype, starttime, count, 34, NoteType.NineLegato_7a);
            }
            count = 9;
            if (ntype == NoteType.HandEighth && ltype == LegatoType.legato_9)
            {
                notelist = CreateLegato(dtype, starttime, count, 213, NoteType.FiveLegato_9a);
            }
            else if (ntype == NoteType.HandSixteenth && ltype == LegatoType.legato_9)
            {
                notelist = CreateLegato(dtype, starttime, count, 107, NoteType.SevenLegato_9);
            }
            else if (ntype == NoteType.HandThirtySecond && ltype == LegatoType.legato_9)
            {
                notelist = CreateLegato(dtype, starttime, count, 53, NoteType.NineLegato_9);
            }
            return notelist;
        }
        /// <summary>
        /// 产生连音
        /// </summary>
        /// <param name="dtype">鼓类型</param>
        /// <param name="starttime">起始时间</param>
        /// <param name="count">连音个数</param>
        /// <param name="timestep">每个连音之间距离</param>
        /// <param name="ntype">音符类型</param>
        /// <returns></returns>
        private List<Note> CreateLegato(DrumType dtype, int starttime, int count, int timestep, NoteType ntype)
        {
            // Each of the count notes gets a fresh Guid Id, this bar's ID, numerator, denominator
            // and ticks, velocity 120 and the same type, at starttime + i * timestep. Q_id is
            // worked out per note, so one group can span beats: with Ticks 480, starttime 0 and
            // step 213, the ninth note lands at 1704 and gets Q_id 4. A count of 0 returns an
            // empty list.
            List<Note> notelist = new List<Note>();
            for (int i = 0; i < count; i++)
            {
                Note notestr = new Note();
                notestr.Id = Guid.NewGuid().ToString();
                notestr.Bar_id = this.ID;
                notestr.Denominator = this.denominator;
                notestr.Drumtype = dtype;
                notestr.Noteid = (int)dtype;
                notestr.Numerator = this.numerator;
                notestr.Quarternote = this.Ticks;
                notestr.Starttime = starttime + i * timestep;
                notestr.Velocity = 120;
                notestr.Q_id = CaculateQid(numerator, notestr.Starttime);
                notestr.Type = ntype;
                notelist.Add(notestr);
            }
            return notelist;
        }
        /// <summary>
        /// 变更音符类型
        /// </summary>
        /// <param name="notetype"></param>
        /// <param name="noteid"></param>
        public void ChangeNoteType(BtnNoteType notetype, string noteid)
        {
            // 9999 marks "no note type": the dot buttons and unknown buttons keep it, and the
            // method returns without changes, as ChangeNULLNoteType does.
            NoteType tempnotetype = (NoteType)9999;
            switch (notetype)
            {
                case BtnNoteType._8notes:
                    tempnotetype = NoteType.HandEighth;                    
                    break;
                case BtnNoteType._4notes:
                    tempnotetype = NoteType.HandQuarter;
                    break;
                case BtnNoteType._16notes:
                    tempnotetype = NoteType.HandSixteenth;
                    break;
                case BtnNoteType._32notes:
                    tempnotetype = NoteType.HandThirtySecond;
                    break;
                case BtnNoteType.fudian:
                    break;
                case BtnNoteType.fudiandian:
                    break;                
                default:
                    break;
            }
            if (tempnotetype == (NoteType)9999) return;//类型未改变，无需改变
            // The first list holding the Id is changed and the method returns. Foot normal, foot
            // rest and foot tuplet lists are checked before the hand ones. Only Type changes: no
            // start time moves, and a rest given a note type here stays in its rest list.
            bool change = false;
            foreach (var item in NormalFoots)
            {
                if (item.Id.Equals(noteid))
                {
                    item.Type = tempnotetype;
                    change = true;
                }
                if (change) { break; }
            }
            if (change) { return; }
            foreach (var item in FootsRestsymbol)
            {
                if (item.Id.Equals(noteid))
                {
                    item.Type = tempnotetype;
                    change = true;
                }
                if (change) { break; }
            }
            if (change) { return; }
            // In a tuplet group the inner loop has no break, so the whole group is scanned before
            // the outer loop stops.
            foreach (var item in LegatoFoots)
            {
                foreach(var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        item2.Type = tempnotetype;
                        change = true;
                    }
                }
                if (change) { break; }
            }
            if (change) { return; }
            foreach (var item in NormalHands)
            {
                if (item.Id.Equals(noteid))
                {
                    item.Type = tempnotetype;
                    change = true;
                }
                if (change) { break; }
            }
            if (change) { return; }
            foreach (var item in HandsRestsymbol)
            {
                if (item.Id.Equals(noteid))
                {
                    item.Type = tempnotetype;
                    change = true;
                }
                if (change) { break; }
            }
            if (change) { return; }
            foreach (var item in LegatoHands)
            {
                foreach(var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        item2.Type = tempnotetype;
                        change = true;
                    }
                }
                if (change) { break; }
            }          
        }
        /// <summary>
        /// 改为音符为加强音符
        /// </summary>
        /// <param name="noteid"></param>
        public void ChangeHardNoteType(string noteid)
        {
            // Any velocity other than 125 becomes 125, and 125 becomes 100, so a note made at 120
            // goes 120, 125, 100, 125 on repeated calls. Feet are searched before hands and rests
            // not at all; the first list holding the Id ends the search.
            bool change = false;
            foreach (var item in NormalFoots)
            {
                if (item.Id.Equals(noteid))
                {
                    if (item.Velocity != 125)
                    {
                        item.Velocity = 125;
                    }
                    else
                    {
                        item.Velocity = 100;
                    }
                    change = true;
                }
                if (change) { break; }
            }
            if (change) { return; }
            foreach (var item in LegatoFoots)
            {
                foreach(var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        if (item2.Velocity != 125)
                        {
                            item2.Velocity = 125;
                        }
                        else
                        {
                            item2.Velocity = 100;
                        }
                        change = true;
                    }
                }
                if (change) { break; }
            }
            if (change) { return; }
            foreach (var item in NormalHands)
            {
                if (item.Id.Equals(noteid))
                {
                    if (item.Velocity != 125)
                    {
                        item.Velocity = 125;
                    }
                    else
                    {
                        item.Velocity = 100;
                    }
                    change = true;
                }
                if (change) { break; }
            }
            if (change) { return; }
            foreach (var item in LegatoHands)
            {
                foreach(var item2 in item)
                {
                    if (item2.Id.Equals(noteid))
                    {
                        if (item2.Velocity != 125)
                        {
                            item2.Velocity = 125;
                        }
                        else
                        {
                            item2.Velocity = 100;
                        }
                        change = true;
                    }
                }
                if (change) { break; }
            }
        }
        /// <summary>
        /// 增加普通手音符
        /// </summary>
        /// <param name="drum"></param>
        /// <param name="notetype"></param>
        public void AddNormalHand(DrumType drum, NoteType notetype)
        {
            // The note goes after the latest note, rest or tuplet on the drum's side, and both
            // rejections return before NormalHands changes. Example with MidiSave.Ticks and ticks
            // both 480: a last HandEighth at 480 gives start 720. A HandQuarter there ends at
            // 1200, inside the 1920 of a four-beat bar.
            Note notestr = new Note();
            notestr.Id = Guid.NewGuid().ToString();
            notestr.Bar_id = ID;
            notestr.Denominator = this.denominator;
            notestr.Drumtype = drum;
            notestr.Noteid = (int)drum;
            notestr.Numerator = this.numerator;
            notestr.Quarternote = this.ticks;
            notestr.Starttime = CaculateTime(ComData.CheckHandtype(drum));

            //检查时间是否已存在音符
            if (CheckNoteExsit(notestr.Starttime, notestr.Noteid)) { return; }

            notestr.Velocity = 120;
            notestr.Q_id = CaculateQid(numerator, notestr.Starttime);
            notestr.Type = notetype;
            //检查时间是否超过小节
            int barlength = numerator * this.ticks;
            if (notestr.Starttime + delaytime(notestr.Type) > barlength)
            {
                return;
            }
            //小节添加
            NormalHands.Add(notestr);
        }
        /// <summary>
        /// 检查音符是否重复
        /// </summary>
        /// <param name="time"></param>
        /// <param name="noteid"></param>
        private bool CheckNoteExsit(int time,int noteid)
        {
            // Scans the normal, YY and tuplet lists of both sides for a note with the same start
            // and Noteid; rest lists are not scanned. Rests are made with Noteid -1, so a call
            // with -1 only matches notes that carry -1 in those lists, such as hand tuplet notes
            // that ChangeNULLNoteType turned to rests.
            foreach (var item in NormalHands)
            {
                if (item.Starttime == time && item.Noteid==noteid)
                {
                    return true;
                }
            }
            foreach (var item in YYHands)
            {
                foreach(var item2 in item)
                {
                    if (item2.Starttime == time && item2.Noteid == noteid)
                    {
                        return true;
                    }
                }
            }           
            foreach (var item in LegatoHands)
            {
                foreach (var item2 in item)
                {
                    if (item2.Starttime == time && item2.Noteid == noteid)
                    {
                        return true;
                    }
                }
            }
            foreach (var item in NormalFoots)
            {
                if (item.Starttime == time && item.Noteid == noteid)
                {
                    return true;
                }
            }
            foreach (var item in LegatoFoots)
            {
                foreach (var item2 in item)
                {
                    if (item2.Starttime == time && item2.Noteid == noteid)
                    {
                        return true;
                    }
                }
            }
            foreach (var item in YYFoots)
            {
                foreach (var item2 in item)
                {
                    if (item2.Starttime == time && item2.Noteid == noteid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void SortSort(List<Note> notelist)
        {
            // Orders by Starttime only. Equal starts compare as 0 and List.Sort is not stable, so
            // notes sharing a start, such as a note and its AddAddDrum copy, may swap.
            notelist.Sort((Note x, Note y) =>
            {
                if (x.Starttime == y.Starttime)
                {
                    return 0;
                }
                else
                {
                    return x.Starttime < y.Starttime ? -1 : 1;
                }
            });
        }
        /// <summary>
        /// 添加脚部普通音符
        /// </summary>
        /// <param name="drum"></param>
        /// <param name="notetype"></param>
        public void AddNormalFoot(DrumType drum, NoteType notetype)
        {
            // Same steps as AddNormalHand, including both rejections before any change, with the
            // note stored in NormalFoots.
            Note notestr = new Note();
            notestr.Id = Guid.NewGuid().ToString();
            notestr.Bar_id = ID;
            notestr.Denominator = this.denominator;
            notestr.Drumtype = drum;
            notestr.Noteid = (int)drum;
            notestr.Numerator = this.numerator;
            notestr.Quarternote = this.ticks;
            notestr.Starttime = CaculateTime(ComData.CheckHandtype(drum));

            //检查时间是否已存在音符
            if (CheckNoteExsit(notestr.Starttime, notestr.Noteid)) { return; }

            notestr.Velocity =120;
            notestr.Q_id = CaculateQid(numerator, notestr.Starttime);
            notestr.Type = notetype;
            //检查时间是否超过小节
            int barlength = numerator * this.ticks;
            if (notestr.Starttime + delaytime(notestr.Type) >barlength)
            {
                return;
            }
            //小节添加
            NormalFoots.Add(notestr);
        }
        /// <summary>
        /// 添加手部休止符
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="type"></param>
        public void AddHandsRestsymbol(int StartTime, NoteType type)
        {
            // The caller gives the start and no bar-length check runs. CheckNoteExsit here
            // searches only the non-rest lists for Noteid -1 at that start, so an earlier rest at
            // the same time does not block a second one.
            Note notestr = new Note();
            notestr.Bar_id = ID;
            notestr.Id = Guid.NewGuid().ToString();
            notestr.Denominator = this.denominator;
            notestr.Drumtype = DrumType.Null;
            notestr.Noteid = -1;
            notestr.Numerator = this.numerator;
            notestr.Quarternote = this.ticks;
            notestr.Starttime = StartTime;

            //检查时间是否已存在音符
            if (CheckNoteExsit(notestr.Starttime, notestr.Noteid)) { return; }

            notestr.Velocity = 120;
            notestr.Q_id = CaculateQid(numerator, StartTime);
            notestr.Type = type;
            HandsRestsymbol.Add(notestr);
        }
        /// <summary>
        /// 增加脚部休止符
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="type"></param>
        public void AddFootRestsymbol(int StartTime, NoteType type)
        {
            // Foot counterpart of AddHandsRestsymbol with the same fields and checks, stored in
            // FootsRestsymbol.
            Note notestr = new Note();
            notestr.Bar_id = ID;
            notestr.Id = Guid.NewGuid().ToString();
            notestr.Denominator = this.denominator;
            notestr.Drumtype = DrumType.Null;
            notestr.Noteid = -1;
            notestr.Numerator = this.numerator;
            notestr.Quarternote = this.ticks;
            notestr.Starttime = StartTime;

            //检查时间是否已存在音符
            if (CheckNoteExsit(notestr.Starttime, notestr.Noteid)) { return; }

            notestr.Velocity = 120;
            notestr.Q_id = CaculateQid(numerator, StartTime);
            notestr.Type = type;
            FootsRestsymbol.Add(notestr);
        }
        /// <summary>
        /// 转换音符到休止符
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public NoteType ChnageNotetypeToRestsymbol(NoteType type)
        {
            // Types not listed, including tuplets, come back as nullnotes.
            NoteType Restsymbol = NoteType.nullnotes;
            // ChnageRestsymbolToNotetype maps the same nine pairs the other way, so a round trip
            // through both returns any of these types unchanged.
            switch (type)
            {
                case NoteType.FootWhole:
                    Restsymbol = NoteType.FootWholeRest;
                    break;
                case NoteType.FootHalf:
                    Restsymbol = NoteType.FootHalfRest;
                    break;
                case NoteType.HandQuarter:
                    Restsymbol = NoteType.HandQuarterRest;
                    break;
                case NoteType.HandQuarterDot:
                    Restsymbol = NoteType.HandQuarterDotRest;
                    break;
                case NoteType.HandEighth:
                    Restsymbol = NoteType.HandEighthRest;
                    break;
                case NoteType.HandEighthDot:
                    Restsymbol = NoteType.HandEighthDotRest;
                    break;
                case NoteType.HandSixteenth:
                    Restsymbol = NoteType.HandSixteenthRest;
                    break;
                case NoteType.HandSixteenthDot:
                    Restsymbol = NoteType.HandSixteenthDotRest;
                    break;
                case NoteType.HandThirtySecond:
                    Restsymbol = NoteType.HandThirtySecondRest;
                    break;
                default:
                    break;
            }
            return  Restsymbol;
        }
        /// <summary>
        /// 转换休止符到音符
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public NoteType ChnageRestsymbolToNotetype(NoteType type)
        {
            // Types not listed come back as nullnotes.
            NoteType Restsymbol = NoteType.nullnotes;
            switch (type)
            {
                case NoteType.FootWholeRest:
                    Restsymbol = NoteType.FootWhole;
                    break;
                case NoteType.FootHalfRest:
                    Restsymbol = NoteType.FootHalf;
                    break;
                case NoteType.HandQuarterRest:
                    Restsymbol = NoteType.HandQuarter;
                    break;
                case NoteType.HandQuarterDotRest:
                    Restsymbol = NoteType.HandQuarterDot;
                    break;
                case NoteType.HandEighthRest:
                    Restsymbol = NoteType.HandEighth;
                    break;
                case NoteType.HandEighthDotRest:
                    Restsymbol = NoteType.HandEighthDot;
                    break;
                case NoteType.HandSixteenthRest:
                    Restsymbol = NoteType.HandSixteenth;
                    break;
                case NoteType.HandSixteenthDotRest:
                    Restsymbol = NoteType.HandSixteenthDot;
                    break;
                case NoteType.HandThirtySecondRest:
                    Restsymbol = NoteType.HandThirtySecond;
                    break;
                default:
                    break;
            }
            return Restsymbol;
        }
        /// <summary>
        /// 计算QID
        /// </summary>
        /// <param name="numerator"></param>
        /// <param name="time"></param>
        public int CaculateQid(int numerator, int time)
        {
            // Returns the 1-based beat whose window [i * Ticks, (i + 1) * Ticks) holds time, for i
            // below the numerator argument. A negative time, or one at or past numerator * Ticks,
            // matches no window and gets 1. Example: with Ticks 480 and numerator 4, time 1000
            // lies in [960, 1440), so the result is 3.
            int id = 1;
            for (int i = 0; i < numerator; i++)
            {
                if (time >= (i) * this.Ticks && time < (i + 1) * this.Ticks)
                {
                    id = i + 1;
                    break;
                }
            }
            return id;
        }

        #region 辅助函数
        /// <summary>
        /// 克隆出一个小节
        /// </summary>
        /// <returns></returns>
        public cBar Clone()
        {
            // ID and StartTime come from the last bar in MidiSave.Barlist, not from this bar, so
            // Barlist must hold at least one bar; the copy is not added to it. Example: a last bar
            // with ID 7 ending at 7680, copied from a bar with numerator 4 and ticks 480, gives ID
            // 8, StartTime 7680 and Endtime 9600.
            cBar Bar = new cBar();
            Bar.Denominator = this.denominator;
            Bar.ID = MidiSave.Barlist[MidiSave.Barlist.Count - 1].ID + 1;
            Bar.Numerator = this.numerator;
            Bar.StartTime = MidiSave.Barlist[MidiSave.Barlist.Count - 1].endtime;
            Bar.Endtime = Bar.StartTime + this.numerator * this.ticks;
            Bar.Ticks = this.ticks;
            Bar.Changetimesigl = this.Changetimesigl;
            Bar.Tempo = this.tempo;
            // Every Note goes through Note.Clone, and tuplet and YY groups get new inner lists, so
            // adding or removing notes on the copy leaves this bar's lists alone; Note_Obj_List is
            // not copied.
            foreach (var item in NormalHands)
            {
                Bar.NormalHands.Add(item.Clone());
            }
            foreach (var item in YYHands)
            {
                List<Note> templist= new List<Note>();
                foreach (var item2 in item)
                {
                    templist.Add(item2.Clone());
                }
                Bar.YYHands.Add(templist);
            }
            foreach (var item in HandsRestsymbol)
            {
                Bar.HandsRestsymbol.Add(item.Clone());
            }
            foreach (var item in LegatoHands)
            {
                List<Note> templist = new List<Note>();
                foreach (var item2 in item)
                {
                    templist.Add(item2.Clone());
                }
                Bar.LegatoHands.Add(templist);
            }

            foreach (var item in NormalFoots)
            {
                Bar.NormalFoots.Add(item.Clone());
            }
            foreach (var item in FootsRestsymbol)
            {
                Bar.FootsRestsymbol.Add(item.Clone());
            }
            foreach (var item in LegatoFoots)
            {
                List<Note> templist = new List<Note>();
                foreach (var item2 in item)
                {
                    templist.Add(item2.Clone());
                }
                Bar.LegatoFoots.Add(templist);
            }
            foreach (var item in YYFoots)
            {
                List<Note> templist = new List<Note>();
                foreach (var item2 in item)
                {
                    templist.Add(item2.Clone());
                }
                Bar.YYFoots.Add(templist);
            }
            return Bar;
        }
        /// <summary>
        /// 计算最后一个音符后的时间
        /// </summary>
        /// <param name="hf"></param>
        /// <returns></returns>
        private int CaculateTime(HandType hf)
        {
            // Takes the last element of the normal, rest and tuplet lists on one side and keeps
            // the one with the largest start; because of >=, the later-checked list wins ties.
            // Only the last element is read, so the lists must be in start order for this to be
            // the true latest entry. With every list empty, the newly made Note's own Starttime
            // and Type decide the result.
            Note tempnote = new Note();
            if (hf == HandType.hand)
            {
                if (NormalHands.Count > 0)
                {
                    tempnote = NormalHands[NormalHands.Count - 1];
                }
                if (HandsRestsymbol.Count > 0)
                {
                    Note lastrest = HandsRestsymbol[HandsRestsymbol.Count - 1];
                    if (lastrest.Starttime >= tempnote.Starttime)
                    {
                        tempnote = lastrest;
                    }
                }
                if (LegatoHands.Count > 0)
                {
                    // A tuplet counts by its first note's start, and its whole span is added
                    // below. This reads the group's first note, so every stored group must be
                    // non-empty. DeleteNote keeps that true by dropping the whole group.
                    Note lastlegato = LegatoHands[LegatoHands.Count - 1][0];
                    if (lastlegato.Starttime >= tempnote.Starttime)
                    {
                        tempnote = lastlegato;
                    }
                }
            }
            else
            {
                if (NormalFoots.Count > 0)
                {
                    Note lastnote = NormalFoots[NormalFoots.Count - 1];
                    if (lastnote.Starttime >= tempnote.Starttime)
                    {
                        tempnote = lastnote;
                    }
                }
                if (FootsRestsymbol.Count > 0)
                {
                    Note lastrest = FootsRestsymbol[FootsRestsymbol.Count - 1];
                    if (lastrest.Starttime >= tempnote.Starttime)
                    {
                        tempnote = lastrest;
                    }
                }
                if (LegatoFoots.Count > 0)
                {
                    Note lastlegato = LegatoFoots[LegatoFoots.Count - 1][0];
                    if (lastlegato.Starttime >= tempnote.Starttime)
                    {
                        tempnote = lastlegato;
                    }
                }
            }
            // Plain lengths come from MidiSave.Ticks, not this bar's ticks, while tuplet and
            // dotted types add fixed values. Types without a case, such as HandQuarterDot and the
            // Foot types, leave stime at 0. Example: a last HandSixteenth at 600 with
            // MidiSave.Ticks 480 gives 600 + 120 = 720.
            int stime = 0;
            int f = MidiSave.Ticks;
            switch (tempnote.Type)
            {
                case NoteType.HandQuarter:
                case NoteType.HandQuarterRest:
                    stime = tempnote.Starttime + f;
                    break;
                case NoteType.HandEighth:
                case NoteType.HandEighthRest:
                    stime = tempnote.Starttime + f / 2;
                    break;
                case NoteType.HandSixteenth:
                case NoteType.HandSixteenthRest:
                    stime = tempnote.Starttime + f / 4;
                    break;
                case NoteType.HandThirtySecond:
                case NoteType.HandThirtySecondRest:
                    stime = tempnote.Starttime + f / 8;
                    break;
                case NoteType.FiveLegato_6a:
                case NoteType.SevenLegato_9:
                case NoteType.FiveLegato_7a:
                case NoteType.FiveLegato_5:
                case NoteType.ThreeLegato:
                    stime = tempnote.Starttime + 960;
                    break;
                case NoteType.SevenLegato_6a:
                case NoteType.NineLegato_9:
                case NoteType.SevenLegato_7a:
                case NoteType.SevenLegato_5:
                case NoteType.FiveLegato:
                    stime = tempnote.Starttime + 480;
                    break;
                case NoteType.NineLegato_5:
                case NoteType.NineLegato_6a:
                case NoteType.NineLegato_7a:
                case NoteType.SevenLegato:
                    stime = tempnote.Starttime + 240;
                    break;
                case NoteType.NineLegato:
                    stime = tempnote.Starttime + 120;
                    break;
                case NoteType.HandEighthDot:
                    stime = tempnote.Starttime + 360;
                    break;
                case NoteType.HandSixteenthDot:
                    stime = tempnote.Starttime + 180;
                    break;
                default:
                    break;
            }
            return stime;
        }
        /// <summary>
        /// 计算音符所占时间
        /// </summary>
        /// <param name="ntype"></param>
        /// <returns></returns>
        private int delaytime(NoteType ntype)
        {
            // Gives the length the bar-length checks add to a start. Plain types scale from this
            // bar's ticks by integer division, so ticks 100 gives 12 for a thirty-second, and
            // tuplet types use CaculateTime's fixed steps. Every other type, dotted ones included,
            // counts as 0, so such a note passes as long as its start is within the bar.
            int speed = 0;
            switch (ntype)
            {
                case NoteType.HandQuarter:
                case NoteType.HandQuarterRest:
                    speed = this.ticks;
                    break;
                case NoteType.HandEighth:
                case NoteType.HandEighthRest:
                    speed = this.ticks / 2;
                    break;
                case NoteType.HandSixteenth:
                case NoteType.HandSixteenthRest:
                    speed = this.ticks / 4;
                    break;
                case NoteType.HandThirtySecond:
                case NoteType.HandThirtySecondRest:
                    speed = this.ticks / 8;
                    break;
                case NoteType.FiveLegato_6a:
                case NoteType.SevenLegato_9:
                case NoteType.FiveLegato_7a:
                case NoteType.FiveLegato_5:
                case NoteType.ThreeLegato:
                    speed = 960;
                    break;
                case NoteType.SevenLegato_6a:
                case NoteType.NineLegato_9:
                case NoteType.SevenLegato_7a:
                case NoteType.SevenLegato_5:
                case NoteType.FiveLegato:
                    speed = 480;
                    break;
                case NoteType.NineLegato_5:
                case NoteType.NineLegato_6a:
                case NoteType.NineLegato_7a:
                case NoteType.SevenLegato:
                    speed = 240;
                    break;
                case NoteType.NineLegato:
                    speed = 120;
                    break;
                default:
                    break;
            }
            return speed;
        }
        #endregion
    }

}
