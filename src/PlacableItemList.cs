/*
 * Asset that holds the item catalogue and per-level item lists written as strings.
 * TryParseLevelConfig turns those strings into LevelPlacableConfig entries that code can use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

[CreateAssetMenu(menuName = "PlacableItemList")]
public class PlacableItemList : ScriptableObject
{
    public PlacableItemDesc[] items;
    //for serialize edit
    public string[] levelConfigStrs;
    //for program
    public LevelPlacableConfig[] levelConfig;

    public bool TryParseLevelConfig()
    {
        if (levelConfigStrs == null)
        {
            levelConfig = new LevelPlacableConfig[0];
            return false;
        }

        // Parsing stops at the first bad string, so later slots stay null and readers must skip
        // nulls.
        levelConfig = new LevelPlacableConfig[levelConfigStrs.Length];
        for (int i = 0; i < levelConfigStrs.Length; ++i)
        {
            levelConfig[i] = new LevelPlacableConfig();            
            if (!levelConfig[i].TryParse(levelConfigStrs[i]))
            {
                return false;
            }
        }
        return true;
    }
    
}

[System.Serializable]
public class PlacableItemDesc
{
    public Sprite icon;
    public uint id;
    public GameObject prefab;

}

public class LevelPlacableConfig
{
    public int level;
    public uint[] placables;

    /// <summary>
    /// Expects "level:id,id,...", e.g. "2:1,1,3" gives level 2 and placables [1, 1, 3]. It fails
    /// when there is no colon, when the colon is the last character, or when any id is not an
    /// unsigned integer.
    /// </summary>
    public bool TryParse(string str)
    {
        if (string.IsNullOrWhiteSpace(str))
            return false;

        var separator = str.IndexOf(':');
        if (separator < 0 || separator >= str.Length - 1)
            return false;


        var levelStr = str.Substring(0, separator);
        var placableStr = str.Substring(separator + 1);
        if (int.TryParse(levelStr, out level))
        {
            var ids = placableStr.Split(',');
            var lstPlacables = new List<uint>();
            foreach(var i in ids)
            {
                uint res;
                if (uint.TryParse(i, out res))
                {
                    lstPlacables.Add(res);
                }
                else
                {
                    return false;
                }
            }
            placables = lstPlacables.ToArray();
            return true;
        }

        return false;
    }
}
