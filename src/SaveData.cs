using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Represents the Information stored in the save file
/// </summary>
[System.Serializable]
public sealed class BlockInformation
{
    public string name;
    public bool cleared;
    public List<LevelInformation> levels;

    /// <summary>
    /// The level list always starts empty, so callers add levels after construction and a new group
    /// never carries levels.
    /// </summary>
    public BlockInformation(string name, bool cleared)
    {
        this.name = name;
        this.cleared = cleared;
        this.levels = new List<LevelInformation>();
    }
}

[System.Serializable]
public sealed class LevelInformation
{
    public string name;
    public string imageName;
    public bool cleared;

    /// <summary>
    /// Holds one level's name, image name and cleared flag; the constructor copies all three as
    /// given.
    /// </summary>
    public LevelInformation(string name, string imageName, bool cleared)
    {
        this.name = name;
        this.imageName = imageName;
        this.cleared = cleared;
    }
}
