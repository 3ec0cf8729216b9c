/*
 * A move count held in one int, with implicit conversions both to and from int.
 */
using UnityEngine;

public struct PlayerMoves {
    public int value;

    public PlayerMoves (int value) {
        this.value = value;
    }

    static public implicit operator int(PlayerMoves playerMoves) {
        return playerMoves.value;
    }

    static public implicit operator PlayerMoves(int value) {
        return new PlayerMoves (value);
    }
}
