using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The XML names in these attributes must match the level files exactly. Renaming a field does not
/// change what is read.
/// </summary>
public struct LevelData
{
    [XmlAttribute("levelNumber")]
    public int levelNumber;

    [XmlAttribute("levelName")]
    public string levelName;

    [XmlAttribute("levelHasKey")]
    public bool levelHasKey;

    /// <summary>
    /// Read as an unlockedLevels element with one unlockedLevel child for each int.
    /// </summary>
    [XmlArray("unlockedLevels")]
    [XmlArrayItem("unlockedLevel")]
    public List<int> unlockedLevels;
}

/// <summary>
/// Marked Serializable for progress data, not for the XmlSerializer like its neighbours.
/// </summary>
[Serializable]
struct LevelInfo
{
    //set levelComplete to true ONLY IF player has completed a level
    //that can be made easier using 4+ keys, that is type D levels
    //not type levels E!
    //the reason is - the game will highlight his containing stage complete
    public bool levelComplete;

    public bool levelCompleteWithBonus;

    public bool levelCompleteWithoutUndoOrRestart;
}

public struct StageSegment
{
    [XmlAttribute("keysNeededToUnlock")]
    public int keysNeededToUnlock;

    [XmlArray("levels")]
    [XmlArrayItem("level")]
    public List<LevelData> levels;
}
