using System;
using System.Collections.Generic;
using MidiSheetMusic;

namespace AnasysSheet
{
    /// <summary>
    /// 分析MIDI: reads a MIDI file into bars and notes, times scaled to 480 ticks a quarter.
    /// </summary>
    public class Anasyssheet
    {
        public int Out_Ticks = 480;
        public int Out_tempo = 120;
        public List<TempoSignature> Tempolist = new List<TempoSignature>();
        public List<Bar> Bars_List = new List<Bar>();
        public List<Note> Out_Normal_Hands = new List<Note>();
        public List<Note> Out_Normal_Hands_Restsymbol = new List<Note>();
        public List<List<Note>> Out_Legato_Hands = new List<List<Note>>();
        public List<List<Note>> Out_YY_Hands = new List<List<Note>>();
        public List<Note> Out_Normal_Foots = new List<Note>();
        public List<Note> Out_Normal_Foots_Restsymbol = new List<Note>();
        public List<List<Note>> Out_Legato_Foots = new List<List<Note>>();
        public List<List<Note>> Out_YY_Foots = new List<List<Note>>();
        public List<MidiNote> Midinotes = new List<MidiNote>();
        public List<Timesignal> TimesignalList = new List<Timesignal>();

        public void LoadMidi(string path, float speed)
        {
            throw new NotImplementedException();
        }
    }
}
