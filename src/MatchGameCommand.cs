/*
 * Base for match-game commands: a coroutine-capable object whose Execute does nothing unless
 * overridden.
 */
using end.utils;
using strange.extensions.command.impl;

public abstract class MatchGameCommand : MatchGameCoroutineAbstract
{
    protected MatchGameCommand() {}

    public virtual void Execute()
    {
    }
}
