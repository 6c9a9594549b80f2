using System;

namespace AnasysSheet
{
    /// <summary>
    /// 音符: one drum stroke or rest of a bar. Starttime is in ticks, 480 a quarter.
    /// </summary>
    public class Note
    {
        public string Id = Guid.NewGuid().ToString();
        public int Bar_id;
        public int Starttime;
        public NoteType Type = NoteType.nullnotes;
        public int Noteid;
        public DrumType Drumtype = DrumType.NullDrum;
        /// <summary>
        /// 0 none, 1 left, 2 right.
        /// </summary>
        public int LR;
        public int Velocity;
        public int Numerator;
        public int Denominator;
        /// <summary>
        /// Ticks a beat.
        /// </summary>
        public int Quarternote;
        /// <summary>
        /// The beat of the bar it falls in, from 1.
        /// </summary>
        public int Q_id;

        /// <summary>
        /// A copy with a new Id, as NoteStruct.Clone does.
        /// </summary>
        public Note Clone()
        {
            Note note = (Note)MemberwiseClone();
            note.Id = Guid.NewGuid().ToString();
            return note;
        }
    }
}
