/*
 * Tests the static Messenger's two channels. Plain broadcasts call the listeners registered for a
 * message with zero, one or two arguments. Receiver broadcasts ask a registered function for a
 * value. Each test starts with Messenger.Cleanup so listeners left over from other tests cannot
 * add to what is recorded.
 */
using Xunit;

public class MessengerTests
{
    [Fact]
    public void ListenersHearTheirBroadcastUntilRemovedOrCleaned()
    {
        Messenger.Cleanup();
        string heard = "";
        Callback none = () => heard += "0";
        Callback<string> one = (a) => heard += a;
        Callback<ButtonType, bool> two = (b, down) => heard += b + ":" + down;
        Messenger.AddListener(Message.OnDeath, none);
        Messenger.AddListener(Message.OnEndFadeToOpaque, one);
        Messenger.AddListener(Message.OnMoveButtonAction, two);

        Messenger.Broadcast(Message.OnDeath);
        Messenger.Broadcast(Message.OnEndFadeToOpaque, "x");
        Messenger.Broadcast(Message.OnMoveButtonAction, ButtonType.Left, true);
        // OnGameEnded has no listener here, and the expected string shows that broadcasting it
        // adds nothing and does not throw.
        Messenger.Broadcast(Message.OnGameEnded);
        // The listeners append in broadcast order: "0" from none, "x" from one, then
        // ButtonType.Left with true, formatted as "Left:True".
        Assert.Equal("0xLeft:True", heard);

        Messenger.RemoveListener(Message.OnEndFadeToOpaque, one);
        // A second removal of a listener that is already gone is expected to pass quietly.
        Messenger.RemoveListener(Message.OnEndFadeToOpaque, one);
        Messenger.Broadcast(Message.OnEndFadeToOpaque, "y");
        Messenger.Cleanup();
        Messenger.Broadcast(Message.OnDeath);
        Messenger.Broadcast(Message.OnMoveButtonAction, ButtonType.Left, true);
        // The string is unchanged: "y" was not heard after the removal, and after Cleanup neither
        // the no-argument nor the two-argument listener fires.
        Assert.Equal("0xLeft:True", heard);
    }

    [Fact]
    public void ReceiversAnswerOrTheDefaultComesBack()
    {
        Messenger.Cleanup();
        // With no receiver registered, the call is expected to return the result type's default: 0
        // for float here, and null for the GameObject below.
        Assert.Equal(0f, Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Left));
        Assert.Null(Messenger.BroadcastReceiver<UnityEngine.GameObject>(ReceiveMessage.ReceivePlayerGameObject));

        Messenger.AddReceiverListener<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, (lt) => lt == LimitType.Left ? -3f : 3f);
        Messenger.AddReceiverListener<GameState>(ReceiveMessage.ReceiveCurrentGameState, () => GameState.Platformer_InGame);
        // Left maps to -3 in the registered lambda, so the argument is passed through to the
        // receiver.
        Assert.Equal(-3f, Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Left));
        Assert.Equal(GameState.Platformer_InGame, Messenger.BroadcastReceiver<GameState>(ReceiveMessage.ReceiveCurrentGameState));

        Messenger.Cleanup();
        // Cleanup drops receivers too, so the value for "no answer" comes back, which the test
        // expects to be Initializing.
        Assert.Equal(GameState.Initializing, Messenger.BroadcastReceiver<GameState>(ReceiveMessage.ReceiveCurrentGameState));
    }
}
