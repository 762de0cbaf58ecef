/*
 * Base type for messages exchanged over TCP. Each message carries an id, subclasses override the
 * two stream methods (which do nothing here), and static helpers encode strings either
 * zero-terminated or in a fixed byte width.
 */
using System;
using System.IO;
using System.Text;

namespace GameNetwork
{
    [Serializable]
    public abstract class TCPMessage
    {
        private ushort _msgId;

        public ushort msgId
        {
            get { return _msgId; }
            set { _msgId = value; }
        }

        public virtual void readFromStream(Stream stream)
        {
        }

        public virtual void writeToStream(Stream stream)
        {
        }

        // 0으로 끝나는 문자열 읽기
        public static string readS(BinaryReader reader)
        {
            StringBuilder sb = new StringBuilder();

            while (true)
            {
                // Reads characters with the reader's encoding until a zero character; if the
                // stream ends first, ReadChar throws EndOfStreamException.
                char ch = reader.ReadChar();
                if (ch == 0)
                    break;

                sb.Append(ch);
            }

            return sb.ToString();
        }

        // 0으로 끝나는 문자열 쓰기
        public static void writeS(BinaryWriter writer, string str)
        {
            // Null and empty strings both become a lone terminator, so readS reads them back as an
            // empty string.
            if (string.IsNullOrEmpty(str))
            {
                writer.Write('\0');
                return;
            }

            foreach (char ch in str)
            {
                writer.Write(ch);
            }

            writer.Write('\0');
        }

        // 고정 길이 필드 쓰기: UTF-8로 length 바이트까지(글자 단위로 자름), 나머지는 0
        public static void writeFixed(BinaryWriter writer, string str, int length)
        {
            // Always writes exactly length bytes; for example, "abc" with length 8 gives three
            // UTF-8 bytes and then five zeros. Unlike writeS, str must not be null.
            byte[] bytes = new byte[length];
            int charsUsed, bytesUsed;
            bool completed;
            Encoding.UTF8.GetEncoder().Convert(str.ToCharArray(), 0, str.Length, bytes, 0, length, true, out charsUsed, out bytesUsed, out completed);
            writer.Write(bytes);
        }
    }
}
