// Stand-in for the MidiSheetMusic library: a MIDI event as MidiSave fills it, a tempo entry, and a
// writer of standard MIDI files.
using System;
using System.Collections.Generic;
using System.IO;

namespace MidiSheetMusic
{
    public class MidiEvent
    {
        public int DeltaTime;
        public int StartTime;
        public bool HasEventflag;
        public byte EventFlag;
        public byte Channel;
        public byte Notenumber;
        public byte Velocity;
        public byte Instrument;
        public byte KeyPressure;
        public byte ChanPressure;
        public byte ControlNum;
        public byte ControlValue;
        public ushort PitchBend;
        public byte Numerator;
        public byte Denominator;
        public int Tempo;
        public byte Metaevent;
        public int Metalength;
        public byte[] Value;

        public MidiEvent Clone()
        {
            MidiEvent copy = (MidiEvent)MemberwiseClone();
            copy.Value = Value == null ? null : (byte[])Value.Clone();
            return copy;
        }
    }

    public class TempoSignature
    {
        /// <summary>
        /// Ticks from the start of the song.
        /// </summary>
        public int Starttime;
        /// <summary>
        /// Microseconds a quarter note.
        /// </summary>
        public int Tempo;
    }

    public class MidiFile
    {
        /// <summary>
        /// Writes a standard MIDI file of the given format and ticks a quarter, one track a list,
        /// each event after its own DeltaTime, and closes the stream.
        /// </summary>
        public static bool WriteMidiFile(Stream stream, List<MidiEvent>[] tracks, int mode, int quarter)
        {
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(new byte[] { (byte)'M', (byte)'T', (byte)'h', (byte)'d', 0, 0, 0, 6 });
                WriteBigEndian(writer, mode, 2);
                WriteBigEndian(writer, tracks.Length, 2);
                WriteBigEndian(writer, quarter, 2);
                foreach (List<MidiEvent> track in tracks)
                {
                    MemoryStream body = new MemoryStream();
                    foreach (MidiEvent e in track)
                    {
                        if (e.EventFlag == 0)
                        {
                            continue;
                        }
                        WriteVarlen(body, Math.Max(0, e.DeltaTime));
                        if (e.EventFlag == 0xff)
                        {
                            byte[] value = e.Value ?? new byte[0];
                            body.WriteByte(0xff);
                            body.WriteByte(e.Metaevent);
                            WriteVarlen(body, value.Length);
                            body.Write(value, 0, value.Length);
                        }
                        else
                        {
                            // Each event other than a meta event is written as three bytes here:
                            // the status with its channel, then note number and velocity. The
                            // library's own writer gives each kind of event its own layout, so
                            // program changes, pressures and pitch bends come out differently.
                            body.WriteByte((byte)(e.EventFlag | e.Channel));
                            body.WriteByte(e.Notenumber);
                            body.WriteByte(e.Velocity);
                        }
                    }
                    writer.Write(new byte[] { (byte)'M', (byte)'T', (byte)'r', (byte)'k' });
                    WriteBigEndian(writer, (int)body.Length, 4);
                    writer.Write(body.ToArray());
                }
            }
            return true;
        }

        private static void WriteBigEndian(BinaryWriter writer, int value, int bytes)
        {
            for (int i = bytes - 1; i >= 0; i--)
            {
                writer.Write((byte)(value >> (8 * i)));
            }
        }

        private static void WriteVarlen(Stream stream, int value)
        {
            List<byte> bytes = new List<byte> { (byte)(value & 0x7f) };
            while ((value >>= 7) > 0)
            {
                bytes.Insert(0, (byte)(0x80 | (value & 0x7f)));
            }
            stream.Write(bytes.ToArray(), 0, bytes.Count);
        }
    }
}
