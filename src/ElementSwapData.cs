/*
 * Pairs an origin token with a destination token, both set by the constructor.
 */
using UnityEngine;

public struct ElementSwapData
{
    public Token origin;
    public Token destination;

    public ElementSwapData(Token origin, Token destination)
    {
        this.origin = origin;
        this.destination = destination;
    }
}
