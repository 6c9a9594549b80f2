// Stand-in for the sign-in service that ButtonsScript posts to. It listens on 127.0.0.1, takes the
// form field "" holding {"UserName", "Passwrod" (the MD5 of the password), "DeviceId"}, checks the
// name and password against the users it was given, and answers {"code":"200","message":"Success"}
// or {"code":"200","message":"Faile","content":...}.
//   dotnet LoginServer.dll PORT NAME:PASSWORD [NAME:PASSWORD ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public static class LoginServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args.Skip(1).ToDictionary(a => a.Substring(0, a.IndexOf(':')), a => a.Substring(a.IndexOf(':') + 1)));
        Console.WriteLine("LoginServer on http://127.0.0.1:" + args[0] + "/");
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }

    /// <summary>
    /// Answers every request in the background until the listener is stopped.
    /// </summary>
    public static HttpListener Start(int port, Dictionary<string, string> users)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        listener.BeginGetContext(OnRequest, Tuple.Create(listener, users));
        return listener;
    }

    private static void OnRequest(IAsyncResult result)
    {
        var state = (Tuple<HttpListener, Dictionary<string, string>>)result.AsyncState;
        HttpListenerContext context;
        try
        {
            context = state.Item1.EndGetContext(result);
            state.Item1.BeginGetContext(OnRequest, state);
        }
        catch (Exception)
        {
            return;
        }
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        string answer = "{\"code\":\"200\",\"message\":\"Faile\",\"content\":\"用户名或密码错误\"}";
        try
        {
            string login = body.Split('&').Select(f => f.Split('=')).Where(f => WebUtility.UrlDecode(f[0]) == string.Empty).Select(f => WebUtility.UrlDecode(f[1])).First();
            JsonElement json = JsonDocument.Parse(login).RootElement;
            string password;
            if (state.Item2.TryGetValue(json.GetProperty("UserName").GetString(), out password) && Md5(password) == json.GetProperty("Passwrod").GetString())
            {
                answer = "{\"code\":\"200\",\"message\":\"Success\"}";
            }
        }
        catch (Exception)
        {
            answer = "{\"code\":\"400\",\"message\":\"Bad request\"}";
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private static string Md5(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
