/*
 * Backs up MidiSave.Barlist as XML and restores it. Save writes one Bar element a cBar, with its
 * header values as attributes, then its four note lists and four group lists. These lists are
 * reached by reflection through the cBar field names in NoteLists and GroupLists, and Restore
 * reads the same shape back. NotesToXml and XmlToNotes map each public field of Note to one
 * attribute, so the two stay in step only while Note's fields match at save and load. TimeTick
 * saves under the name backup, the file Restore reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using AnasysSheet;
using EVVETIX;
using UnityEngine;

/// <summary>
/// 备份: writes every bar of MidiSave.Barlist, with its notes, to an xml file in
/// Application.dataPath, and reads the backup back.
/// </summary>
public class EXML
{
    /// <summary>
    /// Each name is both a cBar field and the element name, so renaming a field changes the file
    /// format.
    /// </summary>
    private static string[] NoteLists = { "NormalHands", "HandsRestsymbol", "NormalFoots", "FootsRestsymbol" };
    /// <summary>
    /// Each inner list becomes a Group element.
    /// </summary>
    private static string[] GroupLists = { "LegatoHands", "YYHands", "LegatoFoots", "YYFoots" };

    public static void Save(string name)
    {
        XElement root = new XElement("Bars");
        foreach (cBar bar in MidiSave.Barlist)
        {
            XElement xbar = new XElement("Bar",
                new XAttribute("ID", bar.ID),
                new XAttribute("Tempo", bar.Tempo),
                new XAttribute("StartTime", bar.StartTime),
                new XAttribute("Endtime", bar.Endtime),
                new XAttribute("Ticks", bar.Ticks),
                new XAttribute("Numerator", bar.Numerator),
                new XAttribute("Denominator", bar.Denominator),
                new XAttribute("Changetimesigl", bar.Changetimesigl));
            foreach (string list in NoteLists)
            {
                // GetField finds public fields only; each name must be a public cBar field of this
                // list type.
                xbar.Add(NotesToXml(list, (List<Note>)typeof(cBar).GetField(list).GetValue(bar)));
            }
            foreach (string list in GroupLists)
            {
                XElement xgroups = new XElement(list);
                foreach (List<Note> group in (List<List<Note>>)typeof(cBar).GetField(list).GetValue(bar))
                {
                    xgroups.Add(NotesToXml("Group", group));
                }
                xbar.Add(xgroups);
            }
            root.Add(xbar);
        }
        // An existing file of that name is replaced.
        root.Save(Path.Combine(Application.dataPath, name + ".xml"));
    }

    /// <summary>
    /// Replaces MidiSave.Barlist with the bars of backup.xml; without it the list stays empty.
    /// </summary>
    public static void Restore()
    {
        MidiSave.Barlist.Clear();
        string path = Path.Combine(Application.dataPath, "backup.xml");
        if (!File.Exists(path))
        {
            return;
        }
        // Every attribute and list element must be there as Save writes them, or the casts and
        // Element calls fail.
        foreach (XElement xbar in XElement.Load(path).Elements("Bar"))
        {
            cBar bar = new cBar();
            bar.ID = (int)xbar.Attribute("ID");
            bar.Tempo = (int)xbar.Attribute("Tempo");
            bar.StartTime = (int)xbar.Attribute("StartTime");
            bar.Endtime = (int)xbar.Attribute("Endtime");
            bar.Ticks = (int)xbar.Attribute("Ticks");
            bar.Numerator = (int)xbar.Attribute("Numerator");
            bar.Denominator = (int)xbar.Attribute("Denominator");
            bar.Changetimesigl = (bool)xbar.Attribute("Changetimesigl");
            foreach (string list in NoteLists)
            {
                ((List<Note>)typeof(cBar).GetField(list).GetValue(bar)).AddRange(XmlToNotes(xbar.Element(list)));
            }
            foreach (string list in GroupLists)
            {
                foreach (XElement xgroup in xbar.Element(list).Elements("Group"))
                {
                    ((List<List<Note>>)typeof(cBar).GetField(list).GetValue(bar)).Add(XmlToNotes(xgroup));
                }
            }
            MidiSave.Barlist.Add(bar);
        }
    }

    private static XElement NotesToXml(string name, List<Note> notes)
    {
        XElement xnotes = new XElement(name);
        foreach (Note note in notes)
        {
            XElement xnote = new XElement("Note");
            // Every public field, Id included, becomes an attribute of its name; enums are written
            // by name.
            foreach (FieldInfo field in typeof(Note).GetFields())
            {
                xnote.Add(new XAttribute(field.Name, field.GetValue(note)));
            }
            xnotes.Add(xnote);
        }
        return xnotes;
    }

    private static List<Note> XmlToNotes(XElement xnotes)
    {
        List<Note> notes = new List<Note>();
        foreach (XElement xnote in xnotes.Elements("Note"))
        {
            Note note = new Note();
            foreach (FieldInfo field in typeof(Note).GetFields())
            {
                string value = xnote.Attribute(field.Name).Value;
                // Enums parse by name and the rest through Convert.ChangeType; the saved Id
                // replaces the one the constructor made.
                field.SetValue(note, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value) : Convert.ChangeType(value, field.FieldType));
            }
            notes.Add(note);
        }
        return notes;
    }
}
