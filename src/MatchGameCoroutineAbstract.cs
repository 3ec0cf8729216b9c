/*
 * Base for injected helpers that run coroutines on the MatchGameRoot component of the context
 * view, which is looked up once after injection. If that component is missing, StartCoroutine
 * returns null and StopCoroutine does nothing.
 */
using System.Collections;
using UnityEngine;

public abstract class MatchGameCoroutineAbstract {
	private MatchGameRoot root;

    [Inject]
    public ViewInterface viewInterface { get; set; }
	[Inject(strange.extensions.context.api.ContextKeys.CONTEXT_VIEW)]
	public GameObject contextView { get; set; }
	[Inject]
	public Grid grid { get; set; }
	[Inject]
	public IPlayer player { get; set; }

    protected MatchGameCoroutineAbstract() { }

    [PostConstruct]
	public virtual void OnPostConstruct() {
		this.root = contextView.GetComponent<MatchGameRoot> ();
	}

	protected Coroutine StartCoroutine(IEnumerator routine) {
		Coroutine coroutine = null;
		if (this.root != null) {
			coroutine = this.root.StartCoroutine (routine);
		}
		return coroutine;
	}

	/// <summary>
	/// Unity stops a routine by enumerator only when it is the same instance that was started.
	/// </summary>
	protected void StopCoroutine(IEnumerator routine) {
		if (this.root != null && routine != null) {
			this.root.StopCoroutine (routine);
		}
	}
}
