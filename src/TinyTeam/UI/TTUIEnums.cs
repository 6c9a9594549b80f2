/*
 * Option sets passed to the TTUIPage base constructor, as Notice_UI does with PopUp, DoNothing and
 * None.
 */
namespace TinyTeam.UI
{
    public enum UICollider
    {
        None,
        Normal,
        WithBg
    }

    public enum UIMode
    {
        DoNothing,
        HideOther,
        NeedBack,
        NoNeedBack
    }

    public enum UIType
    {
        Normal,
        Fixed,
        PopUp,
        None
    }
}
