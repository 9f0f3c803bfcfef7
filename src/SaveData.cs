using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Represents the Information stored in the save file
/// </summary>
[System.Serializable]
public sealed class GameInformation
{
    public List<BlockInformation> blocks;

    private GameInformation()
    {
    }

    /// <summary>
    /// Fresh progress: every level of the game, in play order, none cleared.
    /// </summary>
    public static GameInformation CreateGameInformation()
    {
        var firstBlock = new BlockInformation("Block 1", false);
        firstBlock.levels.Add(new LevelInformation("Level 1.1", "Level 1.1", false));
        firstBlock.levels.Add(new LevelInformation("Level 1.2", "Level 1.2", false));

        var secondBlock = new BlockInformation("Block 2", false);
        secondBlock.levels.Add(new LevelInformation("Level 2.1", "Level 2.1", false));
        secondBlock.levels.Add(new LevelInformation("Level 2.2", "Level 2.2", false));

        return new GameInformation { blocks = new List<BlockInformation> { firstBlock, secondBlock } };
    }

    /// <summary>
    /// The first level not cleared, in stored order, or empty when all are.
    /// </summary>
    public string GetNextLevel()
    {
        foreach (var block in blocks)
            foreach (var level in block.levels)
                if (!level.cleared)
                    return level.name;

        return "";
    }

    /// <summary>
    /// Marks the level cleared, and its block once all the block's levels are, and returns the level
    /// after it in stored order, or empty after the last.
    /// </summary>
    public string GetNextLevel(string levelName)
    {
        bool found = false;

        foreach (var block in blocks)
        {
            foreach (var level in block.levels)
            {
                if (found)
                    return level.name;

                if (level.name == levelName)
                {
                    level.cleared = true;
                    block.cleared = block.levels.TrueForAll(l => l.cleared);
                    found = true;
                }
            }
        }

        return "";
    }
}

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
