/*
 * Loads a text resource and parses it into grids of strings, each G.moverows by G.movecols, with
 * every cell starting as "-". LoadLevelData discards earlier levels and calls LoadLevel. GetLevel
 * then returns a parsed grid by position, or null before loading or past the end. Each text line
 * becomes one grid row and each space-separated token becomes one cell.
 */
#define DEBUG_LEVEL_WARN
using UnityEngine;
using System.Collections.Generic;

public class LevelDataMove
{
    public string[,] data = null;
}

public class LevelsMove
{
    public TextAsset data = null;
    public int current { get; set; }

    List<LevelDataMove> _levels = null;
 /// <summary>
 /// levels count
 /// </summary>
    public int Count
    {
        get{
            // Before any load the list is null, so the count is 0.
            if (_levels == null) return 0;
            return _levels.Count;
        }
    }
/// <summary>
/// Start this instance.
/// </summary>
    void Start()
    {
    }
/// <summary>
/// Gets the level.  
/// </summary>
/// <returns>The level.</returns>
/// <param name="number">Number.</param>
    public LevelDataMove GetLevel(int number)
    {
        if (_levels == null || number >=_levels.Count) return null;
        return _levels[number];
    }

    public void LoadLevelData(int number)
    {
        _levels = new List<LevelDataMove>();
        _levels.Clear();

        LoadLevel(number);
    }
/// <summary>
/// Load the specified number.
/// </summary>
/// <param name="number">Number.</param>
    public void LoadLevel(int number)       
    {
        // The resource is looked up as "leveldataadd" followed by the number, e.g. "leveldataadd3"
        // for 3.
        string levelname = "leveldataadd" +  number;
        data = Resources.Load(levelname, typeof(TextAsset)) as TextAsset;
        // A missing resource leaves _levels as it was, which is empty after LoadLevelData.
        if (data == null) {
            D.log("[Levels] level data is null!");
            return ;
        }

        using(FastStringReader reader = new FastStringReader(data.text) ) {
            bool isFinished = false;

            while( !isFinished ) {
                LevelDataMove levelData = new LevelDataMove();
                levelData.data = new string[G.moverows, G.movecols];
                for(int i=0;i<G.moverows;i++){
                    for(int j=0;j<G.movecols;j++){
                        levelData.data[i,j] = "-";
                    }
                }

                bool hasNext = true;
                int num = 0;
                // This loop stops only when ReadLine returns null, so every remaining line goes
                // into this one grid and G.rowsMoveData receives the number of lines read.
                while( hasNext ) {
                    string line = reader.ReadLine();
                    if (line == null) {
                        D.log("[Levels] The data format is corrupted!");
                        hasNext = false;
                        G.rowsMoveData=num;
                    } else {
                        // Runs of spaces are narrowed to single spaces so Split(' ') yields one
                        // token per cell; "1   2  3" becomes cells "1", "2", "3". More tokens than
                        // G.movecols, or more lines than G.moverows, throws on the array write.
                        line = line.Trim().Replace("       ", " ");
                        line = line.Trim().Replace("      ", " ");
                        line = line.Trim().Replace("     ", " ");
                        line = line.Trim().Replace("    ", " ");
                        line = line.Trim().Replace("   ", " ");
                        line = line.Trim().Replace("  ", " ");
                        string[] res = line.Split(' ');
                        for(int i=0;i<res.Length;i++){
                            levelData.data[num,i] = res[i].ToString();
                        }
                    }                    
                    num = num+1;
                }
                
                if (!isFinished) {
                    _levels.Add(levelData);
                    string line = reader.ReadLine();
                    if (line == null) {
                        isFinished = true;
                    }
                }
            }            
        }
        D.log("[Levels] {0} levels found.", _levels.Count);
    }

}
