/*
 * Holds the scene references for the goal list: the goal view and sign prefabs, the fill sprites,
 * and separate portrait and landscape layout roots.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class GoalListView : View
{
    private const int GOAL_COUNT = 4;

    [SerializeField]
    public GameObject goalViewPrefab;
    public GameObject goalViewSignPrefab;
    public Sprite[] goalViewFillSprites;

    #region Responsive layouts
    [SerializeField]
    public GameObject portraitLayout;
    [SerializeField]
    public GameObject landscapeLayout;
    #endregion
}
