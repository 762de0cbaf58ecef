/*
 * Unity component that passes each message and its receiver unchanged to Server.instance.Send.
 */
using GameNetwork;
using UnityEngine;

public class MessageManager : MonoBehaviour {
	public void Send(TCPMessage msg, EventReceiver eventReceiver) {
		Server.instance.Send(msg, eventReceiver);
	}
}
