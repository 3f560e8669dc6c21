using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class GameTests : GameTest
{
    readonly ITestOutputHelper o;
    public GameTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        StartToLobby();
        o.WriteLine(Do("show"));
        o.WriteLine("=====");
        o.WriteLine(Do("click btn_play", "wait 1", "show"));
        o.WriteLine(string.Join("\n", Engine.Errors));
    }
}
