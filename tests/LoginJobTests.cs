using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// Starts the sign-in stand-in on a free loopback port for the login tests.
/// </summary>
public class SignInService : IDisposable
{
    readonly HttpListener listener;
    public readonly Dictionary<string, string> Setting;

    public SignInService()
    {
        // Port 0 makes the system pick a free port, which is read and then released for
        // LoginServer to listen on.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener = LoginServer.Start(port, new Dictionary<string, string> { { "drummer", "secret" } });
        Setting = new Dictionary<string, string> { { "LOGIN_URL", "http://127.0.0.1:" + port + "/" } };
    }

    public void Dispose()
    {
        listener.Stop();
    }
}

/// <summary>
/// The login panel against the sign-in stand-in.
/// </summary>
public class LoginJobTests : IClassFixture<SignInService>
{
    const string Login = "UIRoot/MainPanel(Clone)/Login/";
    readonly SignInService service;

    public LoginJobTests(SignInService service)
    {
        this.service = service;
    }

    PlayerRun LogIn(string name, string password, string more = "")
    {
        return new PlayerRun().Run("type " + Login + "Bg/UserNumber_InputField " + name + "\ntype " + Login + "Bg/UserPassword_InputField " + password + "\n"
            + more + "click " + Login + "Bg/LoginBtn\nshow", service.Setting);
    }

    [Fact]
    public void EmptyNameIsRefused()
    {
        // A single space counts as no name.
        Assert.Contains("AlarmContent @0,0 \"账号不能为空！\"", LogIn(" ", "secret").Shown);
    }

    [Fact]
    public void EmptyPasswordIsRefused()
    {
        Assert.Contains("AlarmContent @0,0 \"密码不能为空！\"", LogIn("drummer", "").Shown);
    }

    [Fact]
    public void WrongPasswordShowsTheServicesText()
    {
        var shown = LogIn("drummer", "wrong").Shown;
        Assert.Contains("AlarmContent @0,0 \"用户名或密码错误\"", shown);
        // The notice holds the service's own text, and the waiting image is gone.
        Assert.DoesNotContain(shown, l => l.StartsWith("Image_Waitting"));
    }

    [Fact]
    public void AnUnreachableServiceIsShownInTheNotice()
    {
        // Nothing listens on loopback port 1, so the notice carries the connection error.
        var shown = new PlayerRun().Run("type " + Login + "Bg/UserNumber_InputField drummer\ntype " + Login + "Bg/UserPassword_InputField secret\nclick " + Login + "Bg/LoginBtn\nshow",
            new Dictionary<string, string> { { "LOGIN_URL", "http://127.0.0.1:1/" } }).Shown;
        Assert.Contains(shown, l => l.StartsWith("AlarmContent @0,0 \"Connection refused"));
        Assert.DoesNotContain(shown, l => l.StartsWith("Image_Waitting"));
    }

    [Fact]
    public void RightPasswordHidesTheLoginPanel()
    {
        var shown = LogIn("drummer", "secret").Shown;
        Assert.DoesNotContain("Login @0,0", shown);
        Assert.Contains("C1 @0,0", shown);
    }

    [Fact]
    public void TickedRememberFillsTheNameAtTheNextStart()
    {
        // Ticking Button_Remember_Count makes the next start on the same PlayerRun fill in the
        // name and show the tick; a login without it empties both at the start after.
        PlayerRun run = LogIn("drummer", "secret", "click " + Login + "Bg/Button_Remember_Count\n");
        run.Run("show");
        Assert.Contains("UserNumber_InputField @0,60 \"drummer\"", run.Shown);
        Assert.Contains("Select_OK @0,0", run.Shown);
        run = LogIn("drummer", "secret");
        run.Run("show");
        Assert.Contains("UserNumber_InputField @0,60", run.Shown);
        Assert.DoesNotContain("Select_OK @0,0", run.Shown);
    }
}
