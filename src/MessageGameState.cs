/*
 * Two messages carrying a GameStateName, each storing the state before sending itself from its
 * constructor; Send constructs one.
 */
using UnityEngine;

public class MessageGameState : Message {
    public GameStateName state;

    public MessageGameState(GameStateName state) {
        this.state = state;
        this.SendMessage();
    }

    public static MessageGameState Send(GameStateName state) {
        return new MessageGameState(state);
    }
}

public class MessageChangeGameState : Message {
    public GameStateName state;

    public MessageChangeGameState(GameStateName state) {
        this.state = state;
        this.SendMessage();
    }

    public static MessageChangeGameState Send(GameStateName state) {
        return new MessageChangeGameState(state);
    }
}
