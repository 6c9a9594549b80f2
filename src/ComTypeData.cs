using UnityEngine;

public enum WindowUIType
{
    Login,
    Main,//主页
    MyClass,//我的课程
    MyClassSong,//我的课程-歌曲
    MyClassCourse,//我的课程-课程
    MyClassSonCourse,//我的课程-课程-jieshi
    MyClassLevel,//我的课程-定级
    MyClassSonLevel,//我的课程-定级-jieshi
    ShopZone,//课程商店
    ShopZoneSong,//课程商店-歌曲
    ShopZoneCourse,//课程商店-课程
    ShopZoneSonCourse,//课程商店-课程-jieshi
    ShopZoneLevel,//课程商店-定级
    ShopZoneSonLevel,//课程商店-定级-jieshi

}

public enum MessageType
{
    UsernameOrPasswordEmpty,
    Waitting,
    WithBg
}


public enum NoteHitType
{
    Amazing,
    Perfect,
    Great,
    Miss,
    Nulltype

}
public enum PlayType
{
    Playing,//歌曲正在播放
    Pause,  //歌曲被暂停
    Stop,   //真正的Stop
    Ready   //准备状态
}
public enum HandType
{
    hand,foot,nullnull
}

/// <summary>
/// Each value is the number of notes in the tuplet, so casting to int gives the count.
/// </summary>
public enum LegatoType
{
    /// <summary>
    /// 三连音
    /// </summary>
    legato_3 = 3,
    /// <summary>
    /// 五连音
    /// </summary>
    legato_5 = 5,
    /// <summary>
    /// 六连音
    /// </summary>
    legato_6 = 6,
    /// <summary>
    /// 七连音
    /// </summary>
    legato_7 = 7,
    /// <summary>
    /// 九连音
    /// </summary>
    legato_9 = 9
}
/// <summary>
/// 按钮上音符类型
/// </summary>
public enum BtnNoteType
{
    /// <summary>
    /// Values follow declaration order from 0. Inserting a member shifts the value of every later
    /// one.
    /// </summary>
    _4notes,
    _8notes,
    _16notes,
    _32notes,
    hardnotes,
    nullnotes,
    fudian,       //附点
    fudiandian,   //附点中的附点
    yiyin,        //切分音
    _8dotnotes,
    _16dotnotes,
    _32dotnotes,
    nullnull


}
/// <summary>
/// y offsets of the drum rows, from crash at the top down to kick.
/// </summary>
public enum NoteY
{
    Crash1Y = 318,
    Crash2Y = 242,
    RideY = 168,
    HihatY = 96,
    SnareY = 21,
    Tom1Y = -55,
    Tom2Y = -134,
    Tom3Y = -210,
    KickY = -287

}

/// <summary>
/// 休止符类型
/// </summary>
public enum RestsymbolType
{
    NullWholeNote,   //全休止符
    NullHalfNote,    //休止
    NullQuarterNote, //休止符
    NullEightNote,   //八分休止符
    NullEightDotNote,//八分休止符附点
    NullSixteenNote,      //十六分休止符
   NullSixteenDotNote,   //十六分附点
    NullThirtytwoNote,
    NullThirtytwoDotNote ,
    NullQuarterDotNote

}


/// <summary>
/// Values are General MIDI percussion note numbers. NullDrum is -1, outside the MIDI range 0 to
/// 127.
/// </summary>
public enum EnjoyDrumType
{
    BaseDrum=36,//kick
    Snare=38,
    Tom3=43,
    Tom2=45,
    HitHat=46,
    Tom1=47,
    Crash1=49,
    Ride=51,
    Crash2=57,
    NullDrum=-1


}

/// <summary>
/// 在线状态
/// </summary>
public enum User_state
{
    /// <summary>
    /// Explicit values keep Online at 0 and OFFline at 1 whatever the declaration order.
    /// </summary>
    Online = 0,
    OFFline = 1
}
/****************************************************/
/************以下是我的课程等界面使用参数***********/
/// <summary>
/// 学习类型
/// </summary>
public enum StudyType
{
    Course,
    Songs,
    Level,
    Null
}
