/*
 * Runs a login form and a score-editing toolbar on one page. Awake first finds the input fields,
 * then restores the remembered username from a local text file, then wires each button either to a
 * local panel toggle or to a named event on EventDispatcher.global with a fixed payload. The login
 * button checks that both fields hold something besides whitespace, shows the notice panel and
 * calls Login. Login hashes the password, hands the request to the page's ButtonsScript component,
 * and rewrites the username file. The IsRemeberUserName flag is shared by the file read, the
 * remember toggle and the file write, so the checkbox state at the moment of login decides what is
 * saved.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TinyTeam.UI;
using MusicSheet;
using AnasysSheet;
using LitJson;
using System.IO;

/// <summary>
/// The constructor passes UIType.Normal, UIMode.DoNothing and UICollider.None to TTUIPage and sets
/// uiPath; every child path searched in Awake is relative to this page's gameObject.
/// </summary>
public class MainPanel_UI : TTUIPage
{
    public InputField username;
    public InputField password;
    /// <summary>
    /// Set from the saved file on Awake, flipped by the remember button, and written back on each
    /// login.
    /// </summary>
    private bool IsRemeberUserName = false;
    /// <summary>
    /// Each save is one line of the form "flag|username", for example "True|alice", kept in the
    /// application's data folder.
    /// </summary>
    private string UserNameTxtPath = Application.dataPath + "/Usename.txt";
    // Use this for initialization
    public MainPanel_UI() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "DotSoundsMode/UIPrefab/MainPanel";
    }

    /// <summary>
    /// 读取本地保存的用户名txt文档
    /// </summary>
    private void ReadUserNameTxt(string path)
    {
        // With no file, the flag stays false and the username field keeps whatever it already had.
        if (!File.Exists(path))
            return;
        StreamReader sr = new StreamReader(path);
        // Only the first line is read. An empty line or an empty file leaves all state unchanged.
        string str = sr.ReadLine();
        sr.Close();
        if (string.IsNullOrEmpty(str))
            return;
        // For "True|bob" the split gives ["True","bob"]. Lowercasing lets the "True" written by
        // bool.ToString match "true". Any other first part, including "False", clears the flag.
        string[] remember = str.Split('|');
        if (remember[0].ToLower() == "true")
            IsRemeberUserName = true;
        else
            IsRemeberUserName = false;
        // A line with no '|' still sets the flag but leaves the username field untouched.
        if (remember.Length > 1)
        {
            // The name is stored even when remembering is off, so the flag alone decides whether
            // it is shown or cleared.
            if (IsRemeberUserName)
                username.text = remember[1];
            else
                username.text = null;
        }

    }

    /// <summary>
    /// 写入本地保存的用户名txt文档
    /// </summary>
    private void WriteUserNameTxt(string path)
    {
        // FileMode.Create truncates an existing file or creates a new one, so each login replaces
        // the whole saved line.
        FileStream fs = new FileStream(path, System.IO.FileMode.Create, FileAccess.Write);
        StreamWriter sw = new StreamWriter(fs);
        // bool.ToString gives "True" or "False". ReadUserNameTxt lowercases this before comparing.
        // The username is written raw, so a name containing '|' would be cut at that character on
        // the next read.
        sw.WriteLine(IsRemeberUserName.ToString() + "|" + username.text);
        //清空缓冲区
        sw.Flush();
        //关闭流
        sw.Close();
        fs.Close();
    }

    /// <summary>
    /// 是否记住用户名
    /// </summary>
    /// <param name="Isbool"></param>
    private void UserNameRemeber(bool Isbool)
    {
        // Matches the Select_OK checkmark under the remember button to the given flag. SetActive
        // is only called when the visible state differs.
        if (Isbool)
        {
            if (!gameObject.transform.Find("Login/Bg/Button_Remember_Count").gameObject.transform.Find("Select_OK").gameObject.activeSelf)
            {
                gameObject.transform.Find("Login/Bg/Button_Remember_Count").gameObject.transform.Find("Select_OK").gameObject.SetActive(true);
            }
        }
        else
        {
            if (gameObject.transform.Find("Login/Bg/Button_Remember_Count").gameObject.transform.Find("Select_OK").gameObject.activeSelf)
            {
                gameObject.transform.Find("Login/Bg/Button_Remember_Count").gameObject.transform.Find("Select_OK").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Order matters here: the input fields must be found before ReadUserNameTxt, because it writes
    /// username.text. The checkmark is synced only after the flag has been read.
    /// </summary>
    public override void Awake(GameObject go)
    {
        username = gameObject.transform.Find("Login/Bg/UserNumber_InputField").GetComponent<InputField>();
        password = gameObject.transform.Find("Login/Bg/UserPassword_InputField").GetComponent<InputField>();
        // A missing or empty file leaves IsRemeberUserName false, so the checkmark below is
        // hidden.
        ReadUserNameTxt(UserNameTxtPath);
        UserNameRemeber(IsRemeberUserName);

        //登入操作。
        transform.Find("Login/Bg/LoginBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            string strMsg = Messages.normalmsg(string.Empty, string.Empty);
            // Trim makes a whitespace-only username count as empty. The username is checked before
            // the password, so when both are empty only the username message appears.
            if (username.text.Trim().Equals(string.Empty))
            {               
                strMsg = Messages.normalmsg(MessageType.UsernameOrPasswordEmpty.ToString(), "usernameempty");
                transform.Find("Login/Notice").gameObject.SetActive(true);
                transform.Find("Login/Notice/AlarmContent").GetComponent<Text>().text = "账号不能为空！";
                // The waiting image is hidden so that an error notice shows only its text.
                transform.Find("Login/Notice/Image_Waitting").gameObject.SetActive(false);
                return;
            }
            if (password.text.Trim().Equals(string.Empty))
            {
                strMsg = Messages.normalmsg(MessageType.UsernameOrPasswordEmpty.ToString(), "passwordempty");
                transform.Find("Login/Notice").gameObject.SetActive(true);
                transform.Find("Login/Notice/AlarmContent").GetComponent<Text>().text = "密码不能为空！";
                transform.Find("Login/Notice/Image_Waitting").gameObject.SetActive(false);
                return;
            }
            strMsg = Messages.normalmsg(MessageType.Waitting.ToString(), "waitting");
            // The notice is opened without changing its text or image, so it keeps whatever an
            // earlier error or the prefab left there. Login then runs straight away in this
            // handler.
            transform.Find("Login/Notice").gameObject.SetActive(true);
            Login();
        });
        //是否记住用户名
        transform.Find("Login/Bg/Button_Remember_Count").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The checkmark's current visibility is the source of truth for the toggle. The new
            // flag is not saved until the next Login writes the file.
            if (transform.Find("Login/Bg/Button_Remember_Count").gameObject.transform.Find("Select_OK").gameObject.activeSelf)
            {
                transform.Find("Login/Bg/Button_Remember_Count").gameObject.transform.Find("Select_OK").gameObject.SetActive(false);
                IsRemeberUserName = false;
            }
            else
            {
                transform.Find("Login/Bg/Button_Remember_Count").gameObject.transform.Find("Select_OK").gameObject.SetActive(true);
                IsRemeberUserName = true;
            }
        });

        //提示关闭按钮添加监听。
        transform.Find("Login/Notice/Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Closing only hides the notice panel. Its text and waiting image keep their last
            // state for the next time it opens.
            transform.Find("Login/Notice").gameObject.SetActive(false);
        });
        //存档
        transform.Find("C1/bannerbutton/save").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Sends "SaveMidiFile" with the fixed payload 123. Any meaning of that number lies
            // with the listeners.
            EventDispatcher.global.Dispatch<int>("SaveMidiFile", 123);
        });

        //添加伴奏
        transform.Find("C1/bannerbutton/addbanzou").GetComponent<Button>().onClick.AddListener(() =>
        {
            EventDispatcher.global.Dispatch<int>("ADDMIDI", 0);
        });

        // b15 shows or hides the C2/Sn panel, which holds the ChangeSn buttons wired further down.
        transform.Find("C1/ButtonList/b15").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameObject snobj = gameObject.transform.Find("C2/Sn").gameObject;
            if (snobj.activeSelf)
            {
                snobj.SetActive(false);
            }
            else
            {
                snobj.SetActive(true);
            }
        });

        transform.Find("C1/bannerbutton/saveTempo").GetComponent<Button>().onClick.AddListener(() =>
        {
            int tempo;
            // The tempo comes from the banner's InputField. Text that is not an integer (for
            // example "12a" or an empty field) returns with no event, while "120" dispatches 120.
            // Zero and negative numbers also parse and are sent.
            if (!int.TryParse(gameObject.transform.Find("C1/bannerbutton/InputField").GetComponent<InputField>().text, out tempo))
                return;
            EventDispatcher.global.Dispatch<int>("OnTempChange", tempo);
        });

        //添加小节。
        transform.Find("C1/ButtonList/b11").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The measure buttons below (new, copy, delete, clear) and the page buttons all send a
            // payload of 0, so only the event name tells them apart.
            EventDispatcher.global.Dispatch<int>("NEWMEASURE", 0);
        });

        // 选择音符类型，点击类型按钮。
        transform.Find("C1/ButtonList/b1").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // b1 to b5 each send the same "NoteType" event, differing only in the BtnNoteType
                // value.
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType.hardnotes);
            }
        );

        //复制小节。
        transform.Find("C1/ButtonList/b12").GetComponent<Button>().onClick.AddListener(() =>
        {
            EventDispatcher.global.Dispatch<int>("COPYMEASURE", 0);
        });

        //删除小节。
        transform.Find("C1/ButtonList/b13").GetComponent<Button>().onClick.AddListener(() =>
        {
            EventDispatcher.global.Dispatch<int>("DELETEMEASURE", 0);
        });

        //清空小节。
        transform.Find("C1/ButtonList/b14").GetComponent<Button>().onClick.AddListener(() =>
        {
            EventDispatcher.global.Dispatch<int>("CLEARDATA", 0);
        });

        //上一页
        transform.Find("C1/ButtonList/prepage").GetComponent<Button>().onClick.AddListener(() =>
        {
            EventDispatcher.global.Dispatch<int>("PREPAGE", 0);
        });

        //下一页
        transform.Find("C1/ButtonList/nextpage").GetComponent<Button>().onClick.AddListener(() =>
        {
            EventDispatcher.global.Dispatch<int>("NEXTPAGE", 0);
        });

        transform.Find("C1/ButtonList/b2").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType.nullnotes);
            }
        );
        transform.Find("C1/ButtonList/b3").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType.fudian);
            }
        );
        transform.Find("C1/ButtonList/b5").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType.fudiandian);
            }
        );
        transform.Find("C1/ButtonList/b4").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType.yiyin);
            }
        );
        transform.Find("C1/ButtonList/b6").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // b6 to b9 first send "NoteAttribute" with the button's own name, then "NoteType",
                // so listeners get the attribute before the type.
                EventDispatcher.global.Dispatch<string>("NoteAttribute", "b6");
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType._8notes);
            }
        );
        transform.Find("C1/ButtonList/b7").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<string>("NoteAttribute", "b7");
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType._4notes);
            }
        );
        transform.Find("C1/ButtonList/b8").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<string>("NoteAttribute", "b8");
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType._16notes);
            }
        );
        transform.Find("C1/ButtonList/b9").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<string>("NoteAttribute", "b9");
                EventDispatcher.global.Dispatch<BtnNoteType>("NoteType", BtnNoteType._32notes);
            }
        );

        //左右手。
        transform.Find("C1/ButtonList/b16").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // b16 and b17 share the "RightLeft" event and are told apart only by the payloads
                // 1 and 2.
                EventDispatcher.global.Dispatch<int>("RightLeft", 1);
            }
        );
        transform.Find("C1/ButtonList/b17").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("RightLeft", 2);
            }
        );
        //删除note
        transform.Find("C1/ButtonList/removenote").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // "DeleteNote", "AddAddNote" and "Restore" carry an empty string, so the event
                // name alone selects the action.
                EventDispatcher.global.Dispatch<string>("DeleteNote", string.Empty);
            }
        );
        //增加concat
        transform.Find("C1/ButtonList/addaddnote").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<string>("AddAddNote", string.Empty);
            }
        );
        //插入休止符
        transform.Find("C1/ButtonList/InsertBar").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // Unlike its neighbours, this event carries the string "OnInsertBar" rather than
                // an empty payload.
                EventDispatcher.global.Dispatch<string>("InsertBar", "OnInsertBar");
            }
        );

        //复原
        transform.Find("C1/ButtonList/restore").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<string>("Restore", string.Empty);
            }
        );
        //登出
        transform.Find("C1/bannerbutton/LoginOut").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                // The logout event goes out through the same dispatcher. This page hides nothing
                // itself when it fires.
                EventDispatcher.global.Dispatch<string>("LoginOut", string.Empty);
            }
        );

        // Each drum button's child name matches the DrumType member it sends with "DrumClick". A
        // new drum needs both a child named like the enum member and a listener block like these.
        transform.Find("C1/Drums/hhclosed").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.hhclosed);
            }
        );
        transform.Find("C1/Drums/hhopen").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.hhopen);
            }
        );
        transform.Find("C1/Drums/hhpredal").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.hhpredal);
            }
        );
        transform.Find("C1/Drums/crash1").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.crash1);
            }
        );
        transform.Find("C1/Drums/tom1").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.tom1);
            }
        );
        transform.Find("C1/Drums/tom2").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.tom2);
            }
        );
        transform.Find("C1/Drums/snare").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.snare);
            }
        );
        transform.Find("C1/Drums/snareRim").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.snareRim);
            }
        );
        transform.Find("C1/Drums/tom3").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.tom3);
            }
        );
        transform.Find("C1/Drums/ride").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.ride);
            }
        );
        transform.Find("C1/Drums/ridebell").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.ridebell);
            }
        );
        transform.Find("C1/Drums/crash2").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.crash2);
            }
        );
        transform.Find("C1/Drums/kick").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<DrumType>("DrumClick", DrumType.kick);
            }
        );

        // b10 shows or hides the C2/LY panel, whose buttons send "ChangeLY".
        transform.Find("C1/ButtonList/b10").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameObject lyobj = gameObject.transform.Find("C2/LY").gameObject;
            if (lyobj.activeSelf)
            {
                lyobj.SetActive(false);

            }
            else
            {
                lyobj.SetActive(true);
            }
        }
        );

        // Each "ChangeLY" payload is the number in the button's name: B3 sends 3, B9 sends 9.
        transform.Find("C2/LY/B3").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeLY", 3);
            }
        );
        transform.Find("C2/LY/B5").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeLY", 5);
            }
        );
        transform.Find("C2/LY/B6").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeLY", 6);
            }
        );
        transform.Find("C2/LY/B7").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeLY", 7);
            }
        );
        transform.Find("C2/LY/B9").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeLY", 9);
            }
        );



        // Each "ChangeSn" payload is the digits of the button's name: B42 sends 42, B83 sends 83
        // and B812 sends 812. Values are passed as plain integers, not split into parts.
        transform.Find("C2/Sn/B42").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 42);
            }
        );
        transform.Find("C2/Sn/B43").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 43);
            }
        );
        transform.Find("C2/Sn/B44").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 44);
            }
        );
        transform.Find("C2/Sn/B45").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 45);
            }
        );
        transform.Find("C2/Sn/B46").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 46);
            }
        );
        transform.Find("C2/Sn/B47").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 47);
            }
        );
        transform.Find("C2/Sn/B48").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 48);
            }
        );
        transform.Find("C2/Sn/B49").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 49);
            }
        );

        transform.Find("C2/Sn/B83").GetComponent<Button>().onClick.AddListener(
                     () =>
                     {
                         EventDispatcher.global.Dispatch<int>("ChangeSn", 83);
                     }
                 );
        transform.Find("C2/Sn/B86").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 86);
            }
        );
        transform.Find("C2/Sn/B89").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 89);
            }
        );
        transform.Find("C2/Sn/B812").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                EventDispatcher.global.Dispatch<int>("ChangeSn", 812);
            }
        );
    }

    /// <summary>
    /// When the page is refreshed, clearing the password is delegated to the ButtonsScript
    /// component on this page's object.
    /// </summary>
    public override void Refresh()
    {
        gameObject.GetComponent<ButtonsScript>().ClearPassword();
    }

    /// <summary>
    /// Called only from the login button, after both fields have passed the emptiness checks.
    /// </summary>
    private void Login()
    {
        string usename = username.text.Trim();
        // The username is trimmed but the password is not. The password is passed through Md5.md5
        // with 0 as its second argument, and the device id comes from
        // SystemInfo.deviceUniqueIdentifier. The key names, including "Passwrod", are sent exactly
        // as written.
        string messagejson = Messages.RequestMsg1("UserName", usename, "Passwrod", Md5.md5(password.text, 0), "DeviceId", SystemInfo.deviceUniqueIdentifier);
        // Passes this page along with the JSON so that ButtonsScript can refer back to it. The
        // username file is written right after this call returns, whatever the login outcome turns
        // out to be.
        gameObject.GetComponent<ButtonsScript>().SendLoginMessage(messagejson, this);
        //写入本地保存的用户名txt文档
        WriteUserNameTxt(UserNameTxtPath);
    }
}
