/*
 * Pairs an objective type with goal data and declares what a level objective offers: checking
 * after clears, clearing, setting and reading per-element goals, and exporting itself.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public struct LevelObjectiveData {
    public ObjectiveType objectiveType;
    public GoalData[] goals;
}

public interface LevelObjectiveInterface {

    ObjectiveType ObjectiveType { get; }

    bool checkOnCleared();

    void clear();

    void setGoal(ElementDescriptor elementDescriptor, int amount);
    int getGoalRest(ElementDescriptor elementDescriptor);
    LevelGoal assertGoal(ElementDescriptor elementDescriptor);
    /// <summary>
    /// Returns a nullable GoalData; invalidate defaults to true when omitted.
    /// </summary>
    GoalData? MeasureGoal(ElementDescriptor elementDescriptor, bool invalidate = true);

    LevelObjectiveData ToLevelObjectiveData();
}
