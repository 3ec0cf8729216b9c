using UnityEngine;

/// <summary>
/// The context view of the match-game scene. It makes the match context and starts the level
/// once the scene's views exist.
/// </summary>
public sealed class MatchGameRoot : strange.extensions.context.impl.ContextView
{
	[Inject] public LevelStartCommand levelStartCommand { get; set; }

	private void Awake()
	{
		context = new MatchGameContext(this);
	}

	private void Start()
	{
		levelStartCommand.Execute();
	}
}
