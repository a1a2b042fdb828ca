/*
 * Carries a lost flag and sends itself when constructed, logging a "Berry Lost" warning whatever
 * the flag.
 */
using UnityEngine;

public class MessageLostBerry : Message {
	public bool lost;

	public MessageLostBerry (bool lost) {
		this.lost = lost;
		Debug.LogWarning("Berry Lost");
		this.SendMessage();
	}

	public static MessageLostBerry Send (bool lost) {
		return new MessageLostBerry(lost);
	}
}
