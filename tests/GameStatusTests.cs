/*
 * Checks GameStatus against JSON read by Unity's JsonUtility and against the text GameStatusPrint
 * writes to the console, including a payload that leaves out the status list.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameStatusTests
{
    [Fact]
    public void GameStatusIsParsedFromJsonAndPrinted()
    {
        EngineHost.Reset();
        GameStatus status = JsonUtility.FromJson<GameStatus>(
            "{\"gameName\":\"Pet\",\"version\":\"1.2\",\"isStereo\":true,\"isUseHardWare\":false," +
            "\"statusList\":[{\"name\":\"hunger\",\"id\":1},{\"name\":\"sleep\",\"id\":2}]}");
        Assert.Equal("Pet", status.gameName);
        Assert.True(status.isStereo);
        Assert.Equal(2, status.statusList.Length);

        // Console output is redirected only around the print and restored in finally, so a throw
        // cannot leave later tests writing into this buffer.
        TextWriter stdout = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { status.GameStatusPrint(); }
        finally { Console.SetOut(stdout); }
        // Trimming and dropping empty entries keeps the comparison free of line endings and
        // padding; each list entry prints on its own line.
        string[] lines = printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        Assert.Equal(new[]
        {
            "gameName = Pet", "version = 1.2", "isStereo = True", "isUseHardWare = False",
            "==========r.name =  hunger      r.id = 1", "==========r.name =  sleep      r.id = 2"
        }, lines);
    }

    [Fact]
    public void StatusWithoutListIsPrintedWithAnEmptyOne()
    {
        EngineHost.Reset();
        // JsonUtility fills the missing array as empty, and printing must not fail on a list with
        // no entries.
        GameStatus status = JsonUtility.FromJson<GameStatus>("{\"gameName\":\"Pet\"}");
        Assert.Empty(status.statusList);
        status.GameStatusPrint();
    }
}
