/*
 * Mirrors the level JSON for JsonUtility, which matches fields by exact name, so renaming a field
 * stops it loading. LevelConfig maps these raw values, the four numbered goal slots and the
 * drop-downs into LevelConfigData.
 */
using System;

/// <summary>
/// JsonUtility only fills nested custom classes marked Serializable, so the dropDowns entries
/// depend on this attribute.
/// </summary>
[Serializable]
public class DropDown
{
    public string type;
    public int concurrents;
    public int probability;
    public string exceptColumns;
}

public class LevelRawData
{
    public int level;
    public int island;
    public int difficulty;
    public int moves;
    public string colorsEnum;
    public string objectiveType;
    public int pirateTurnFreq;
    public int pirateTurnCages;
    public string goalType1;
    public int goalAmount1;
    public string goalType2;
    public int goalAmount2;
    public string goalType3;
    public int goalAmount3;
    public string goalType4;
    public int goalAmount4;
    public int firstStar;
    public int secondStar;
    public int thirdStar;
    public DropDown[] dropDowns;
    public int gridColumn;
    public int gridRow;
    public int surpriseBoosterProbability;
    public string layout;
}
