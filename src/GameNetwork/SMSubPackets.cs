/*
 * Unpacks a game-server bundle: a 2-byte count followed by that many sub-messages, each framed by
 * its own size and protocol id. readMessage builds each one through GameServerPacketFactory. It
 * realigns on the declared size when an id is unknown or when parsing reads a different amount.
 * run then executes the parsed messages in order against one EventReceiver. The stream must be
 * seekable, since its position is read and reset.
 */
using System.IO;
using UnityEngine;
using System.Text;

namespace GameNetwork
{
	public class SMSubPackets
	{
		private SMMessage[]	_messages;

		public SMSubPackets() {
		}

		public SMMessage[] messages {
			get {
				return _messages;
			}
		}

		public void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream, Encoding.Unicode);
			int num = reader.ReadInt16();
			// A negative count is logged, and _messages keeps whatever it held before.
			if (num < 0) { 
				Log_QL.Error("Message invalid.");
			}
			else if (num == 0) {
				_messages = null;
			}
			else {
				_messages = new SMMessage[num];
				for (int i = 0 ; i < num ; i ++) {
					_messages[i] = readMessage(stream);
				}
			}
		}

		public static SMMessage readMessage(Stream stream)
		{
			var reader = new BinaryReader(stream, Encoding.Unicode);
			int start = (int)reader.BaseStream.Position;
			// size covers the whole sub-packet from start, including these 4 header bytes. A size
			// of 12 means an 8-byte body, and the check below expects end - start to be 12.
			ushort size = reader.ReadUInt16();
			ushort ptcl = reader.ReadUInt16();

			SMMessage msg = createMessage(ptcl);
			
			if (msg == null) {
				Log_QL.Error("Create message fail. " + ptcl);
				// An unknown id is skipped by jumping past its declared size. The null it returns
				// is stored, and run passes over it.
				reader.BaseStream.Position = start + size;
				return null;
			}

			Log_QL.Debug("Message created. " + msg);
			msg.readFromStream(stream);
			int end = (int)reader.BaseStream.Position;
			int readSize = end - start;
			if (size != readSize) {
				Log_QL.Warn("Read sub packet is abnormal. ptcl=" + ptcl + ", size=" + size + ", readSize=" + readSize + ", startPos=" + start);
				// Resetting to start + size keeps the next sub-packet aligned even when this one
				// was misparsed.
				reader.BaseStream.Position = start + size;
			}
			return msg;
		}

		protected static SMMessage createMessage(ushort ptcl) 
		{
			// Gameserver message factory
			TCPMessage msg = GameServerPacketFactory.instance.createMessage(ptcl);

			// A null or non-SMMessage result from the factory becomes null.
			if (msg is SMMessage) {
				return msg as SMMessage;
			}
			return null;
		}

		public void run(EventReceiver eventReceiver)
		{
			if (_messages == null) { return; }
			foreach (SMMessage msg in _messages) {
				if (msg == null) { continue; }
				if (eventReceiver != null) {
					// This is set before run, so the receiver holds the sub-message that is
					// executing.
					eventReceiver.message = msg;
				}
				msg.run(eventReceiver);
			}
		}
	}
}
