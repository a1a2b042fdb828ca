/*
 * Message with no data that sends itself when constructed; Send wraps the constructor.
 */
using UnityEngine;

public class MessageCustomizeSprite : Message {
    public MessageCustomizeSprite() {
        this.SendMessage();
	}

    public static MessageCustomizeSprite Send() {
        return new MessageCustomizeSprite();
    }
}
