/*
 * Lets commands that are not MonoBehaviours run coroutines by borrowing the LevelMapRoot component
 * on the injected context view, which is looked up once after injection in OnPostConstruct.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.command.impl;
using System.Collections;

public abstract class LevelMapCoroutineAbstract
{
    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView { get; set; }

    private LevelMapRoot root;

    // This needs to be protected this is an abstract class, doesn't matter says the compiler.
    protected LevelMapCoroutineAbstract() { }

    [PostConstruct]
    public virtual void OnPostConstruct()
    {
        this.root = this.contextView.GetComponent<LevelMapRoot>();
    }

    protected Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine result = null;
        // Without a LevelMapRoot, or before OnPostConstruct runs, the routine is not started and
        // null is returned.
        if (this.root != null)
        {
            result = this.root.StartCoroutine(routine);
        }
        return result;
    }

    protected void StopCoroutine(IEnumerator routine)
    {
        if (this.root != null && routine != null)
        {
            this.root.StopCoroutine(routine);
        }
    }
}
