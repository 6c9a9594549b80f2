namespace AnasysSheet
{
    /// <summary>
    /// 小节 of an analysed MIDI file. Times are in ticks, 480 a quarter.
    /// </summary>
    public class Bar
    {
        public int Bar_id;
        public int StartTime;
        public int Numerator;
        public int Denominator;
        /// <summary>
        /// Ticks a beat: 480 for /4, 240 for /8.
        /// </summary>
        public int Quarternote;
        public bool Changetimesigl;
        /// <summary>
        /// Microseconds a quarter in force at the bar's start.
        /// </summary>
        public int Tempo;
        /// <summary>
        /// Milliseconds at the bar's start.
        /// </summary>
        public float Absolutetime;
    }

    /// <summary>
    /// A note's place in time, for playback.
    /// </summary>
    public class MidiNote
    {
        public int Barid;
        public int StartTime;
        public int Numerator;
        public float Absolutetime;
    }

    /// <summary>
    /// One beat of a bar, an entry of Anasyssheet.TimesignalList.
    /// </summary>
    public class Timesignal
    {
        public int Bar_id;
        /// <summary>
        /// The beat in the bar, from 0.
        /// </summary>
        public int Bquartid;
        public int Numerator;
        public float Absolutetime;
    }
}
