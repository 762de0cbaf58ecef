/*
 * Energy update from the server: decodes maximum energy, current energy and seconds left. It logs
 * current energy and seconds, then passes all three values to the player manager.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
	public class SMEnergyUpdate : SMMessage
	{
		private int maxEnergy;
		private int currentEnergy;
		private int leftSeconds;
		
		public SMEnergyUpdate()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_ENERGY_UPDATE;
		}

		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);
            // Both energy values are unsigned bytes (0 to 255); leftSeconds is a signed 16-bit
            // value.
            maxEnergy = br.ReadByte();
            currentEnergy = br.ReadByte();
            leftSeconds = br.ReadInt16();
		}

		override public void run(EventReceiver eventReceiver)
		{
            Log_QL.Debug("SMEnergyUpdate " + currentEnergy + ", " + leftSeconds);
            GameManager.instance.playerManager.UpdateEnergy(maxEnergy, currentEnergy, leftSeconds);
		}		
		
	}

}
