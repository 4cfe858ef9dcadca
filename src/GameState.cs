/// <summary>
/// The game's states, in declared order: NotReady, MainMenu, Tutorial, Game, GameOver.
/// </summary>
public enum GameState
{
	NotReady,
	MainMenu,
	Tutorial,
	Game,
	GameOver
}
