/*
 * Sends the CM_FIGHTFRIENDS request, with nothing after the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMFightFriends : CMPlayerMessage
    {
        //战斗中好友行为同步
        public CMFightFriends()
        {
            msgId = CM_PROTOCOL.CM_FIGHTFRIENDS;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
