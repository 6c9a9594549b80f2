using LitJson;
using System.Security.Cryptography;
using System.Text;
using System;
/// <summary>
/// 返回信息体
/// </summary>
public class Messages
{
    /// <summary>
    /// 普通消息
    /// </summary>
    /// <param name="message">请求方法</param>
    /// <param name="content">请求内容</param>
    /// <returns></returns>
    public static string normalmsg(string message = "", string content = "")
    {
        // Serializes to an object with exactly two keys, Message and Content; both default to
        // empty strings when omitted.
        JsonData json1 = new JsonData();
        json1["Message"] = message;
        json1["Content"] = content;
        return json1.ToJson();
    }
    /// <summary>
    /// 请求集
    /// </summary>
    /// <param name="m1">请求1键</param>
    /// <param name="c1">请求1值</param>
    /// <param name="m2">请求2键</param>
    /// <param name="c2">请求2值</param>
    /// <param name="m3">请求3键</param>
    /// <param name="c3">请求3值</param>
    /// <returns></returns>
    public static string RequestMsg1(string m1, string c1, string m2, string c2, string m3, string c3)
    {
        // If two of m1, m2, m3 are equal, the later assignment overwrites the earlier value, so
        // the object holds fewer than three keys.
        JsonData json1 = new JsonData();
        json1[m1] = c1;
        json1[m2] = c2;
        json1[m3] = c3;
        return json1.ToJson();
    }
}
/// <summary>
/// MD5加密
/// </summary>
public class Md5
{

    /// <summary>
    /// MD5加密
    /// </summary>
    /// <param name="str"></param>
    /// <param name="code">16 or 32</param>
    /// <returns></returns>
    public static string md5(string str, int code)
    {
        // Output is lowercase hex: 32 characters, or the middle 16 of them when code is 16.
        string pwd = string.Empty;
        byte[] bytestr = Encoding.UTF8.GetBytes(str);
        //实例化一个md5对像
        MD5 md5 = MD5.Create();
        // 加密后是一个字节类型的数组
        byte[] buff = md5.ComputeHash(bytestr);
        // 循环遍历转换成字符串
        for (int i = 0; i < buff.Length; i++)
        {
            // Each byte becomes two hex digits, e.g. 0x0A gives "0a", so 16 digest bytes give 32
            // characters.
            pwd += Convert.ToString(buff[i], 16).PadLeft(2, '0');
        }
        // 补足32位
        pwd = pwd.PadLeft(32, '0');
        return code == 16 ? pwd.Substring(8, 16) : pwd;
    }
}
