/*
 * Decodes the reply to redeeming an invite code, which is only a signed-byte error code. Success
 * carries no further payload, and run just signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMInviteCodeBonus : SMMessage
	{
		/// <summary>
		/// Codes 1 to 5 are failures, and this message defines no -1 code.
		/// </summary>
		public const int ERR_OK = 0;
		public const int ERR_NOT_OPEN = 1;
		public const int ERR_CODE_INVALID = 2;
		public const int ERR_CODE_ALREADY_ACCEPT = 3;
		public const int ERR_CODE_USED = 4;
		public const int ERR_CODE_FAIL = 5;

		public int errCode;

		public SMInviteCodeBonus(){
			msgId = (ushort)MSGID_GAMESVR.SM_INVITE_CODE_BONUS;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
				return;
		}
		
		public override void run(EventReceiver eventReceiver){
			if(errCode == ERR_OK){

			}
			
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
