/// <summary>
/// The prefix names the mode a state belongs to.
/// </summary>
public enum GameState
{
    Initializing,
    Platformer_InitializeRound,
    Platformer_InGame,
    Platformer_InFade,
    MainMenu_MenuActive,
    MainMenu_MenuTransition,
    /// <summary>
    /// Last, so the other states keep their numbers. Game re-initialises its view models on it.
    /// </summary>
    None
}

public enum Message
{
    /// <summary>
    /// none is 0, so it is the default Message value.
    /// </summary>
    none,
    /// <summary>
    /// A game state has changed from one state to another.
    /// </summary>
    OnGameStateChanged,
    OnGameStateJustChangedFromTo,

    /// <summary>
    /// A movement button has just toggled state.
    /// </summary>
    OnMoveButtonAction,
    OnDeath,
    OnChangeGuiSpriteLeft,
    OnChangeGuiSpriteRight,
    OnChangeColliderMaterial,
    OnStartFadeToTransparent,
    OnStartFadeToOpaque,
    OnEndFadeToTransparent,
    OnEndFadeToOpaque,
    OnTryKillPlayer,
    /// <summary>
    /// Broadcast by MenuTransitioner when the first panel of a set starts moving and when the last
    /// one stops.
    /// </summary>
    OnGuiTransitionSetStarted,
    OnGuiTransitionSetEnded,
    OnGameEnded,
    OnDisplayMessage
}

public enum ReceiveMessage
{
    none,
    ReceiveCurrentGameState,
    ReceiveLimitPosition,
    ReceivePlayerGameObject
}

/// <summary>
/// Callback returns nothing. In CallbackReceiver the return type R comes first, followed by the
/// argument types.
/// </summary>
public delegate void Callback();
public delegate R CallbackReceiver<R>();
public delegate R CallbackReceiver<R, T>(T arg1);
public delegate R CallbackReceiver<R, T, U>(T arg1, U arg2);
public delegate R CallbackReceiver<R, T, U, V>(T arg1, U arg2, V arg3);

public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public enum CollisionPlatformState
{
    Up, Activated, Moving, Down
}

public enum Direction
{
	Up, Down, Left, Right
}

public enum ButtonType
{
	None, Left, Right
}

public enum LimitType {
    Left, Right, Top, Bottom
}

public enum ColliderType
{
    Ground, Wall
}

public enum SpikeTriggerState {
	Up, MovingDown, Down, MovingUp
}

/// <summary>
/// Used by Light2D. Left and Right mark a box's outer visible corners, and Middle marks every other
/// point.
/// </summary>
internal enum VertexType
{
    Left, Middle, Right
}
