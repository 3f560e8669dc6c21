using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine (every static of the game and the stand-ins back at its first value)
/// with a fresh save folder, plays through the host's commands and reads what was printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly Host host = new Host();

    protected GameTest()
    {
        Fresh();
        Console.SetOut(output);
    }

    /// <summary>A fresh engine on this test's save folder.</summary>
    void Fresh()
    {
        foreach (Assembly assembly in new[] { typeof(Engine).Assembly, typeof(UserData).Assembly })
            foreach (Type type in assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                ResetStatics(type);
                if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    try { ResetStatics(typeof(SA_Singleton<>).MakeGenericType(type)); } catch (ArgumentException) { }
            }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        UnityEngine.Random.InitState(1);
    }

    static unsafe void ResetStatics(Type type)
    {
        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (f.IsLiteral) continue;
            if (!f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            else if (f.GetValue(null) is IList list) list.Clear();
            else if (f.GetValue(null) is IDictionary map) map.Clear();
        }
        // Reflection won't run a type initializer twice; calling it directly runs the field initializers again.
        if (type.TypeInitializer != null) ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
    }

    /// <summary>Runs host commands and returns what they printed.</summary>
    protected string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands) host.Execute(command);
        return output.ToString().Substring(start);
    }

    /// <summary>Everything printed since the test began.</summary>
    protected string Printed { get { return output.ToString(); } }

    /// <summary>Splash, title and the lobby, as a player starts the game.</summary>
    protected void StartToLobby()
    {
        host.Start();
        Do("wait 5");
        Assert.Equal("SceneLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>Starts over after a quit, on the same save, as a player reopens the game.</summary>
    protected void Restart()
    {
        Do("quit");
        Fresh();
        StartToLobby();
    }

    protected static T Find<T>(string name = null) where T : Component
    {
        return Engine.Objects.Where(o => o.activeInHierarchy && (name == null || o.name == name))
            .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>Presses the lane of the good item (or of the bad one).</summary>
    protected string Pick(bool good = true)
    {
        bool left = Find<GameItemManagerBase>().GetSuccessControl() == GameController.CONTROL.LEFT;
        return Do(left == good ? "press btn_left" : "press btn_right");
    }

    protected static UserData U { get { return UserData.Instance; } }

    /// <summary>Whether an active object's path ends with PATH, as the host's click finds it.</summary>
    protected static bool Active(string path)
    {
        return Engine.Objects.Any(o => o.activeInHierarchy && ("/" + Engine.Path(o)).EndsWith("/" + path));
    }

    protected static string Label(string path)
    {
        GameObject go = Engine.Objects.Single(o => o.activeInHierarchy && (Engine.Path(o) == path || Engine.Path(o).EndsWith("/" + path)));
        return go.GetComponent<UILabel>().text;
    }
}
