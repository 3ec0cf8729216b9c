/*
 * Plain struct holding one level's settings: objective and pirate options, level number, zone,
 * difficulty, moves, colors, goals, spawn and surprise box rules, grid size and star scores.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.injector.api;


public struct LevelConfigData {

    public ObjectiveType objectiveType;
    /// <summary>
    /// Nested structs are value types, so editing a copy of this field leaves the original struct
    /// unchanged.
    /// </summary>
    public PirateObjectiveSetting pirate;

    public LevelNumber levelNumber;
    public string zone;
    public int difficulty;
    public int moves;
    /// <summary>
    /// Arrays stay shared when the struct is copied, unlike the nested struct fields.
    /// </summary>
    public int[] elementColors;
    public GoalStruct[] goals;
    public SpawnableMechanic spawnableMechanic;
    public SurpriseBoxMechanic surpriseBoxMechanic;
    public int ColumnCount; 
    public int RowCount;
    public int[] starScores;

    public struct PirateObjectiveSetting
    {
        public int turnFrequency;
        public int turnCageCount;
    }

    public struct SpawnableMechanic {
        public ElementType elementType;
        public int concurrentLimit;
        public float probability;
        public int[] exceptColumns;
    }

    public struct SurpriseBoxMechanic {
        public float boosterProbability;
    }

}
