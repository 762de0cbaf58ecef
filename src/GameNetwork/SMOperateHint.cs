/*
 * Unpacks one byte of hint flags into five booleans and copies them onto GameManager. Its
 * operate-hint listeners are notified only after every flag is stored, and then the receiver is
 * signalled.
 */
using System.IO;

namespace GameNetwork
{
	public class SMOperateHint : SMMessage
	{
		private int _flag;
		private bool _drawStone;
		private bool _drawBonus;
		private bool _haveMail;
		private bool _haveNewMail;
		private bool _randomBonus;
		
		public bool drawStone{
			get{
				return _drawStone;
			}
		}

		public bool drawBonus{
			get{
				return _drawBonus;
			}
		}
		
		public bool haveMail{
			get{
				return _haveMail;
			}
		}

		public bool haveNewMail{
			get{
				return _haveNewMail;
			}
		}

		public bool randomBonus{
			get{
				return _randomBonus;
			}
		}

		public SMOperateHint(){
			msgId = (ushort)MSGID_GAMESVR.SM_OPERATE_HINT;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			// Bit 0 is draw stone, bit 1 draw bonus, bit 2 have mail, bit 3 random bonus and bit 4
			// new mail; bits 5 to 7 are ignored. For example, 0x0A sets only drawBonus and
			// randomBonus.
			_flag = br.ReadByte();
			_drawStone = ((_flag & 0b00000001) != 0);
			_drawBonus = ((_flag & 0b00000010) != 0);
			_haveMail = ((_flag & 0b00000100) != 0);
			_randomBonus = ((_flag & 0b00001000) != 0);
			_haveNewMail = ((_flag & 0b00010000) != 0);
		}
		
		public override void run(EventReceiver eventReceiver){
			GameManager.instance.drawStone = drawStone;
			GameManager.instance.drawBonus = drawBonus;
			GameManager.instance.haveMail = haveMail;
			GameManager.instance.randomBonus = randomBonus;
			GameManager.instance.haveNewMail = haveNewMail;
			GameManager.instance.NotifyOperateHintListener();
			
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
