using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using Host;
using LanvoDor.Simplex;
using Microsoft.AspNetCore.Builder;
using Storm.Jacks.Common.Entities.Webservice;
using UnityEngine;

/// <summary>
/// Starts the game as the host does, against one server stand-in on a free 127.0.0.1 port for the
/// whole run, and drives frames and the host's commands.
/// </summary>
public sealed class GameHarness
{
    private static readonly Lazy<string> Server = new Lazy<string>(() =>
    {
        WebApplication app = GameServer.GameServerApp.Start("http://127.0.0.1:0", null);
        return app.Urls.First();
    });

    private static int sDevices;

    public readonly HostCommands Commands = new HostCommands(TextWriter.Null, false);

    public readonly string PlayerPrefsFile = Path.Combine(Path.GetTempPath(), "jacks-tests-" + Guid.NewGuid() + ".json");

    /// <summary>
    /// The player this device signed in: display name, password (the device id) and id.
    /// </summary>
    public string Name;
    public string Password;
    public int Id;

    /// <summary>
    /// A new device: its own id and an empty PlayerPrefs file.
    /// </summary>
    public GameHarness()
    {
        EngineHost.Log = line => { };
        EngineHost.DeviceId = "test-device-" + Environment.ProcessId + "-" + Interlocked.Increment(ref sDevices);
    }

    /// <summary>
    /// Starts the game, or starts it again as a new process would: the engine and every static of
    /// the game are back at their first values, PlayerPrefs are read from the file.
    /// </summary>
    public GameHarness Launch()
    {
        string device = EngineHost.DeviceId;
        EngineHost.Reset();
        EngineHost.DeviceId = device;
        ResetStatics();
        Program.Start(Server.Value, PlayerPrefsFile);
        return this;
    }

    /// <summary>
    /// Starts the game on this device and signs in through the login choice's Skip: the game list,
    /// with the tutorial offer declined unless it is to stay up.
    /// </summary>
    public GameHarness SignIn(bool tutorialOffer = false)
    {
        Launch();
        Xunit.Assert.True(UntilShown("scene: LOGIN_CHOICE"));
        Run("press MenuLoginChoice.SkipPressed");
        Xunit.Assert.True(UntilShown("Their Turn"), Show());
        if (!tutorialOffer)
        {
            Run("press DialogConfirm.NegativeActionPressed");
        }
        Name = Player.CurrentPlayer.CurrentPlayer.DisplayName;
        Password = EngineHost.DeviceId;
        Id = Player.CurrentPlayer.CurrentPlayer.PlayerId;
        return this;
    }

    /// <summary>
    /// Every static of the game back at its first value, as in a new process. The billing
    /// stand-in's receipts are the store's, not the game's: they stay.
    /// </summary>
    public static void ResetStatics()
    {
        foreach (Type type in typeof(MenuGameList).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<")))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
            if (type.TypeInitializer != null && type != typeof(Unibiller))
            {
                // Invoking the initializer by reflection does not run it twice; a call from IL does.
                DynamicMethod initializer = new DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = initializer.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                ((Action)initializer.CreateDelegate(typeof(Action)))();
            }
        }
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds, giving the server time to answer; false after 15 s.
    /// </summary>
    public bool Until(Func<bool> condition)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(15);
        while (!condition())
        {
            if (DateTime.UtcNow > end)
            {
                return false;
            }
            Commands.Frame();
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>
    /// A route of WebServices called as a screen calls it, on a live script; its reply.
    /// </summary>
    public WebWrapper<T> Call<T>(Func<Action<WebWrapper<T>, object, Exception>, IEnumerator> call)
    {
        WebWrapper<T> reply = null;
        DialogContainer.Instance.StartCoroutine(call((r, o, e) => reply = r));
        Xunit.Assert.True(Until(() => reply != null));
        return reply;
    }

    /// <summary>
    /// A call made by that device's player (with their credentials) and run to its answer, which
    /// must be a success; this device's player's credentials are back afterwards.
    /// </summary>
    public T As<T>(GameHarness who, Func<Action<WebWrapper<T>, object, Exception>, IEnumerator> call)
    {
        WebCredentialsManager.SetCredentials(who.Name, who.Password);
        WebWrapper<T> reply = Call(call);
        WebCredentialsManager.SetCredentials(Name, Password);
        Xunit.Assert.True(reply.Error == null, reply.Error?.ErrorMessage);
        return reply.ResponseObject;
    }

    public bool Active(string objectName)
    {
        return EngineHost.SceneObjects.Any(g => g.name == objectName && g.activeInHierarchy);
    }

    public bool UntilShown(string text)
    {
        return Until(() => Show().Contains(text));
    }

    public string Show()
    {
        return HostCommands.Show();
    }
}
