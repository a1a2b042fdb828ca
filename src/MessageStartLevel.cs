/*
 * Carries a level number and sends itself when constructed, after a "Start Level" warning.
 */
using UnityEngine;

public class MessageStartLevel : Message {
	public int level;

    public MessageStartLevel(int level) {
        this.level = level;
		Debug.LogWarning("Start Level");
		this.SendMessage();
	}

    public static MessageStartLevel Send(int level) {
        return new MessageStartLevel(level);
    }
}
