/*
 * Sends a login JSON string as a form post to a login URL and updates the Login panel from the
 * reply. SendLoginMessage keeps the caller's MainPanel_UI, builds the form and starts the SendPost
 * coroutine. SendPost waits for the request, then either shows the transport error or parses the
 * JSON reply and hides or fills the notice. ClearPassword empties the password input field.
 */
using LitJson;
using EVVETIX;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonsScript : MonoBehaviour
{

    protected MainPanel_UI UI_Master = null;
    public void SendLoginMessage(string jsonstr, MainPanel_UI obj)
    {
        UI_Master = obj;
        WWWForm wform = new WWWForm();
        wform.AddField("", jsonstr);
        StartCoroutine(SendPost(loginpath, wform));
    }
    /// <summary>
    /// 发送数据请求
    /// </summary>
    /// <param name="_url"></param>
    /// <param name="_wform"></param>
    /// <returns></returns>
    private IEnumerator SendPost(string _url, WWWForm _wform)
    {
        WWW postData = new WWW(_url, _wform);
        // Resumes only after the request completes; a transport error is shown in the notice.
        yield return postData;
        if (postData.error != null)
        {
            // The error branch hides the waiting image and writes the error text but does not
            // activate Login/Notice itself, unlike the "Faile" case.
            transform.Find("Login/Notice/Image_Waitting").gameObject.SetActive(false);
            transform.Find("Login/Notice/AlarmContent").GetComponent<Text>().text = postData.error;
        }
        else
        {
            JsonData jsonObj = JsonMapper.ToObject(postData.text);
            // Only a "200" code is handled; any other code, or a message other than "Success" or
            // "Faile", leaves the UI unchanged.
            if (jsonObj["code"].ToString().Equals("200"))
            {
                switch (jsonObj["message"].ToString())
                {
                    case "Success":
                        transform.Find("Login").gameObject.SetActive(false);
                        break;
                    case "Faile":
                        transform.Find("Login/Notice").gameObject.SetActive(true);
                        transform.Find("Login/Notice/Image_Waitting").gameObject.SetActive(false);
                        transform.Find("Login/Notice/AlarmContent").GetComponent<Text>().text = jsonObj["content"].ToString();
                        break;
                }
            }
        }
    }
    public void ClearPassword()
    {
        transform.Find("Login/Bg/UserPassword_InputField").GetComponent<InputField>().text = "";
    }
    /// <summary>
    /// The field initializer runs once per component instance, so LOGIN_URL is read then and later
    /// changes to it are not picked up.
    /// </summary>
    string loginpath = Environment.GetEnvironmentVariable("LOGIN_URL") ?? "https://interface2.login-service.example/API/User/CheckLoginV3";
  
}
