using UnityEngine;

/// <summary>
/// A place and time in the sheet, for a note or a beat of playback.
/// </summary>
public class SheetNotePos
{
    public Vector2 Pos;
    public float Time;
    public int Col;
    public int Row;
    public int Barid;
    public int Numerator;
    public int Denominator;
    public float Tempo;
    public int Bquartid;
    /// <summary>
    /// The last marker of a row: playback moves to Diffpos before the next row.
    /// </summary>
    public bool ChangeLine = false;
    public Vector3 Diffpos;

    public SheetNotePos(Vector2 pos, float time, int col, int row, int barid, int numerator, int denominator, float tempo)
    {
        Pos = pos;
        Time = time;
        Col = col;
        Row = row;
        Barid = barid;
        Numerator = numerator;
        Denominator = denominator;
        Tempo = tempo;
    }

    public SheetNotePos(Vector2 pos, float time, int col, int row, int barid, int numerator, int denominator, float tempo, int bquartid)
        : this(pos, time, col, row, barid, numerator, denominator, tempo)
    {
        Bquartid = bquartid;
    }
}
