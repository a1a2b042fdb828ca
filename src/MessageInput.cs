/*
 * Input lock and unlock messages with no data, each sent when constructed.
 */
using UnityEngine;

public class MessageInputUnlocked : Message {
    public MessageInputUnlocked() {
        this.SendMessage();
    }

    public static MessageInputUnlocked Send() {
        return new MessageInputUnlocked();
    }
}

public class MessageInputLocked : Message {
	public MessageInputLocked() {
		this.SendMessage();
	}

	public static MessageInputLocked Send() {
		return new MessageInputLocked();
	}
}
