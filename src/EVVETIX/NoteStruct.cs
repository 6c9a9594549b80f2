/*
 * Holds one note's type, drum and three lists of MIDI events, each instance getting a fresh GUID
 * string as its ID. Clone makes a deep copy by cloning every event in each list, but gives the
 * copy its own new ID, so a copy never shares an ID with its source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MidiSheetMusic;
using AnasysSheet;

namespace EVVETIX
{
	public class NoteStruct
	{
		public string ID = Guid.NewGuid().ToString ();
		public NoteType notetype = NoteType.nullnotes;
		public  DrumType drumtype = DrumType.NullDrum;
		public List<MidiEvent> startevents = new List<MidiEvent> ();
		public List<MidiEvent> endevent = new List<MidiEvent> ();
		public List<MidiEvent> LRHAND = new List<MidiEvent> ();
		public NoteStruct ()
		{
			
		}
		public NoteStruct Clone()
		{
			NoteStruct notestrustc = new NoteStruct ();
			notestrustc.ID = Guid.NewGuid().ToString();
			notestrustc.notetype = notetype;
			notestrustc.drumtype = drumtype;
			foreach (var item in startevents) {
				notestrustc.startevents.Add	(item.Clone ());
			}
			foreach (var item in endevent) {
				notestrustc.endevent.Add(item.Clone ());
			}
			foreach (var item in LRHAND) {
				notestrustc.LRHAND.Add(item.Clone());
			}
			return notestrustc;
		}
	}
}
