/*
 * Checks the state that server messages leave in GameManager after the client's own reader decodes
 * them. Helpers write message bodies byte by byte with a BinaryWriter, turn a protocol id into the
 * factory's message, read the body into it and run it. RunBundle builds one packet that holds
 * player info, a card list and a rune list. Both tests apply that packet first, and the second one
 * then runs a card-sell message against the resulting state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GameNetwork;
using UnityEngine;
using Xunit;

// The state the game server's messages leave in GameManager, read from bytes by the client's own reader.
public class GameStateTests
{
    /// <summary>
    /// Gets its two methods called by name: OnPlayerUpdate through the player manager's update
    /// receivers, and OnReceive through the EventReceiver passed to run.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public int updates;
        public EventReceiver received;

        void OnPlayerUpdate()
        {
            updates++;
        }

        void OnReceive(EventReceiver param)
        {
            received = param;
        }
    }

    // A message body as MsgCommunicator reads it: the factory makes the message of the protocol id, which reads the stream.
    static SMMessage Read(ushort ptcl, byte[] body)
    {
        TCPMessage msg = GameServerPacketFactory.instance.createMessage(ptcl);
        msg.readFromStream(new MemoryStream(body));
        // If the protocol id yields a message that is not an SMMessage, this cast throws before
        // the test asserts anything.
        return (SMMessage)msg;
    }

    static byte[] Body(Action<BinaryWriter> write)
    {
        MemoryStream mem = new MemoryStream();
        // Encoding.Unicode makes each char written later, such as the '\0' pairs, take two bytes.
        write(new BinaryWriter(mem, Encoding.Unicode));
        return mem.ToArray();
    }

    // A sub packet of SMPacket: size (with this 4-byte head), protocol id, body.
    static void Sub(BinaryWriter w, ushort ptcl, Action<BinaryWriter> write)
    {
        byte[] body = Body(write);
        // The size counts the 4-byte head as well, so a 10-byte body is written with size 14.
        w.Write((ushort)(body.Length + 4));
        w.Write(ptcl);
        w.Write(body);
    }

    static void Card(BinaryWriter w, int uid, int cardId, int rune)
    {
        w.Write(uid); w.Write(cardId); w.Write(0);
        w.Write((byte)0); w.Write((byte)0); w.Write((byte)0);
        // The int after the three bytes is the rune the card wears. A value of 0 is passed for a
        // card with no rune.
        w.Write(rune); w.Write(0); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
        w.Write((byte)0);
    }

    static void Rune(BinaryWriter w, int uid, int runeId, int bagPosition)
    {
        w.Write(uid); w.Write(7); w.Write(runeId); w.Write(0); w.Write(0); w.Write(bagPosition);
    }

    // SMPacket: SMPlayerInfo (level 3, exp 450, money 1234, gold 56, energy 20/30) with SMCardList (cards 100, 101;
    // 100 wears rune 200) and SMRuneList (runes 200, 201); the main message, SMPlayerInfo, goes to receiver.
    static void RunBundle(EventReceiver receiver = null)
    {
        Read(17, Body(w =>
        {
            Sub(w, 513, p =>
            {
                // The test later expects 20 as currentEnergy and 30 as maxEnergy, so those fields
                // must be read in this order.
                p.Write((short)3); p.Write(450); p.Write(1234); p.Write(56); p.Write(40); p.Write(30); p.Write(20); p.Write(5);
                p.Write('\0'); p.Write('\0');
                p.Write((byte)0);
                for (int i = 0; i < 10; i++) p.Write(i == 2 ? 60 : 0);    // runeFragmentCount .. formation; cardCount 60
                p.Write(1L); p.Write(0); p.Write(0);
                p.Write((short)0); p.Write((short)0); p.Write((byte)0);
            });
            // Two sub packets follow, and this count must match them.
            w.Write((short)2);
            Sub(w, 514, c => { c.Write((ushort)2); Card(c, 100, 2001, 200); Card(c, 101, 4001, 0); });
            Sub(w, 519, r => { r.Write((ushort)2); Rune(r, 200, 1001, 1); Rune(r, 201, 1011, 0); });
        })).run(receiver);
    }

    [Fact]
    public void PlayerCardsAndRunesBundleFillsGameManager()
    {
        using (new GameHost())
        {
            GameObject go = new GameObject("playerInfoUI");
            Listener listener = go.AddComponent<Listener>();
            GameManager.instance.playerManager.updateReceivers.Add(new MessageReceiver(go, "OnPlayerUpdate"));

            RunBundle(new EventReceiver(go, "OnReceive"));

            // The null-conditional makes a missing callback fail as a type mismatch rather than a
            // NullReferenceException.
            Assert.IsType<SMPlayerInfo>(listener.received?.message);
            PersistentData.PlayerData player = GameManager.instance.GetPlayerData();
            Assert.Equal(new[] { 3, 450, 1234, 56, 20, 30 }, new[] { player.level, player.exp, player.money, player.gold, player.currentEnergy, player.maxEnergy });
            HeroInfo[] heroes = GameManager.instance.GetHeroesInfo();
            Assert.Equal(new[] { 100, 101 }, heroes.Select(h => h.heroId));
            Assert.Equal(new[] { 2001, 4001 }, heroes.Select(h => h.cardData.id));
            // Card 100 was written wearing rune 200.
            Assert.True(heroes[0].equipRune);
            Data.RuneData[] runes = GameManager.instance.GetRuneDataInfo();
            Assert.Equal(new[] { 200, 201 }, runes.Select(r => r.uid));
            Assert.Equal("防御精魄", runes[1].runeTmp.name);
            // This only holds if the update receiver registered above was messaged while the
            // bundle was applied.
            Assert.True(listener.updates > 0);
        }
    }

    [Fact]
    public void CardSellRemovesTheSoldCardsAndSetsMoney()
    {
        using (new GameHost())
        {
            RunBundle();

            // Body: error code 0, new money 1500, one card, uid 100.
            Read(49, Body(w => { w.Write((sbyte)0); w.Write(1500); w.Write((short)1); w.Write(100); })).run(null);

            Assert.Equal(new[] { 101 }, GameManager.instance.GetHeroesInfo().Select(h => h.heroId));
            Assert.Equal(1500, GameManager.instance.playerManager.money);
        }
    }
}
