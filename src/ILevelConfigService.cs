/*
 * Describes a level source: request starts loading, onComplete registers a callback, and grid
 * exposes the result.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;


public interface ILevelConfigService 
{
    Grid grid { get; }
    
    void request();

    void onComplete(Action onCompleteAction);

}
