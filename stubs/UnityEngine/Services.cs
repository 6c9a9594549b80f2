// Stand-in for Unity's services (Debug, Application, Screen, Time, Input, SystemInfo, WWW):
// plain working versions for a program run by the player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// As Unity does with an exception that a script throws: it is logged and the frame goes on.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }
    }

    public static class Application
    {
        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }
        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1360; } }
        public static int height { get { return 768; } }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        /// <summary>
        /// A key event from the player, seen by the scripts in the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key, bool pressed)
        {
            (pressed ? down : up).Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    /// <summary>
    /// Posts the form's fields to the url; the answer is ready when the constructor returns.
    /// </summary>
    public class WWW
    {
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url, WWWForm form)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
