using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    [Fact]
    public void Explore()
    {
        StartToLobby();
        System.IO.File.WriteAllText("/tmp/show.txt", Do("show", "click btn_option", "show"));
    }
}
