/*
 * Drives one request-and-response exchange with the login server on top of MsgCommunicator. In
 * CONNECTING the first message must be SMInit. Its session id is copied into the pending request,
 * the state moves to REQUESTING, and the request is sent. The next message of any type becomes the
 * response; the state becomes RESPONSED and the client is closed. createMessage supplies an empty
 * message object for each login-server id the base class receives.
 */
using UnityEngine;
using GameNetwork.Login;

namespace GameNetwork
{
	public class LoginMsgCommunicator: MsgCommunicator
	{
		/// <summary>
		/// Session id taken from SMInit; it is kept after being copied into the request.
		/// </summary>
		int sessionId;

		public LoginMsgCommunicator()
		{
		}

		protected override void onReceiveMessage(TCPMessage msg)
		{
			if (_state == State.CONNECTING) {
				// Wait SMInit
				if (!(msg is SMInit)) {
					// Any other first message ends the exchange without sending the request.
					_state = State.REQUESTFAIL;
					return;
				}
				sessionId = (msg as SMInit).sessionId;
				// This is set before SendMsg, so the server's reply is handled by the REQUESTING
				// branch below.
				_state = State.REQUESTING;
				
				// Send request msg
				if (_requestMsg is CMLoginRequest) {
					(_requestMsg as CMLoginRequest).sessionId = sessionId;
					(_requestMsg as CMLoginRequest).serverVersionCode = Server.versionCode;
					(_requestMsg as CMLoginRequest).clientVersionCode = Server.clientVersionCode;
					(_requestMsg as CMLoginRequest).includeZero = (byte)(Server.includeZeroClientVersionCode ? 1 : 0);
					// The version codes logged here were read from Server at send time.
					// includeZero is 1 when Server.includeZeroClientVersionCode is true and 0
					// otherwise.
					Log_QL.Debug(string.Format("CMLoginRequest {0}, {1}, {2}, {3}",
					                           (_requestMsg as CMLoginRequest).sessionId,
					                           (_requestMsg as CMLoginRequest).serverVersionCode,
					                           (_requestMsg as CMLoginRequest).clientVersionCode,
					                           (_requestMsg as CMLoginRequest).includeZero
					                           ));
				}
				else if (_requestMsg is CMServerList) {
					(_requestMsg as CMServerList).sessionId = sessionId;
					(_requestMsg as CMServerList).serverVersionCode = Server.versionCode;
					(_requestMsg as CMServerList).clientVersionCode = Server.clientVersionCode;
					(_requestMsg as CMServerList).includeZero = (byte)(Server.includeZeroClientVersionCode ? 1 : 0);
					Log_QL.Debug(string.Format("CMServerList {0}, {1}, {2}, {3}",
					                           (_requestMsg as CMServerList).sessionId,
					                           (_requestMsg as CMServerList).serverVersionCode,
					                           (_requestMsg as CMServerList).clientVersionCode,
					                           (_requestMsg as CMServerList).includeZero
					                           ));
				}
				else if (_requestMsg is GameNetwork.Login.CMEnterGame) {
					(_requestMsg as GameNetwork.Login.CMEnterGame).sessionId = sessionId;
				}
				else if (_requestMsg is CMQueueCheck) {
					(_requestMsg as CMQueueCheck).sessionId = sessionId;
				}
				else if (_requestMsg is CMQueueCancel) {
					(_requestMsg as CMQueueCancel).sessionId = sessionId;
				}
				else if (_requestMsg is CMLogoutRequest) {
					(_requestMsg as CMLogoutRequest).sessionId = sessionId;
				}
				else if (_requestMsg is CMSignin) {
					(_requestMsg as CMSignin).sessionId = sessionId;
				}
				else if (_requestMsg is CMThirdPartyBindRequest) {
					(_requestMsg as CMThirdPartyBindRequest).sessionId = sessionId;
				}
				else if (_requestMsg is CMActivateState) {
					(_requestMsg as CMActivateState).sessionId = sessionId;
				}
				else if (_requestMsg is CMActivateDevice) {
					(_requestMsg as CMActivateDevice).sessionId = sessionId;
				}

				// A request type missing from the chain above, such as CMServerInfo, is sent as
				// built, with no session id stamped in.
				SendMsg(_requestMsg);
			}
			else if (_state == State.REQUESTING) {
				// Login server close connection after send out rsponse msg.
				_state = State.RESPONSED;
				// The second message is kept as the response whether or not it matches the
				// request. No branch handles RESPONSED, so later messages are ignored.
				_responseMsg = msg;
				_client.Close();
			}
		}

		/// <summary>
		/// Maps a login-server message id to a new, empty message for the base class to parse into;
		/// each call returns a fresh instance.
		/// </summary>
		protected override TCPMessage createMessage(ushort ptcl) 
		{
			// Loginserver message factory
			if (ptcl == (ushort)MSGID_LOGIN.SM_INIT) { return new SMInit(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_LOGIN_FAIL) { return new SMLoginFail(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_SERVER_LIST) { return new SMServerList(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_SERVER_INFO) { return new SMServerInfo(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_LOGIN_RESPONSE) { return new SMLoginResponse(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_LOGOUT_RESPONSE) { return new SMLogoutResponse(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_SIGNIN) { return new SMSignin(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_THIRDPARTY_BIND_RESPONSE) { return new SMThirdPartyBindResponse(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_ENTER_GAME) { return new GameNetwork.Login.SMEnterGame(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_QUEUE_CHECK) { return new SMQueueCheck(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_QUEUE_CANCEL) { return new SMQueueCancel(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_ACTIVATE_STATE) { return new SMActivateState(); }
			else if (ptcl == (ushort)MSGID_LOGIN.SM_ACTIVATE_DEVICE) { return new SMActivateDevice(); }
			// An id with no match yields null.
			return null;
		}
	}
}
