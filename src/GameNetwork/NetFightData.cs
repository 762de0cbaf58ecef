/*
 * Decodes a binary battle record from a BinaryReader into the inherited FightData fields: which
 * unit is in each of ten slots, who died, the outcome, and the rounds of actions. Each action
 * comes with a type byte and a declared byte length. CreateActionData picks a nested decoder for
 * the type, and the declared length is used to skip unknown types and to get back in line when a
 * decoder reads a different number of bytes. printBuffInfoes logs the first added or removed buff
 * of each target.
 */
using System.IO;

namespace GameNetwork
{
	public class NetFightData : FightData
	{
		public NetFightData()
		{
		}

		public void read(BinaryReader reader)
		{
			// Bits 0 to 9 mark the occupied slots; bit 10+k marks the k-th listed unit as dead.
			// Example: 0x0405 sets bits 0, 2 and 10, so slot 0 gets ids[0] and is dead, and slot 2
			// gets ids[1] and is alive.
			int attackerMask = reader.ReadInt16();
			int defenderMask = reader.ReadInt16();

			// The count byte must be at least the number of set slot bits, or attackIds[a] throws;
			// extra ids are ignored.
			int attackCount = reader.ReadByte();
			int[] attackIds = new int[attackCount];
			for (int i=0; i<attackCount; i++) {
				attackIds[i] = reader.ReadInt32();
			}

			int defenderCount = reader.ReadByte();
			int[] defenderIds = new int[defenderCount];
			for (int i=0; i<defenderCount; i++) {
				defenderIds[i] = reader.ReadInt32();
			}

			// Empty slots keep id 0 and dead false.
			int[] attackerIdList = new int[10];
			int[] defenderIdList = new int[10];
			bool[] attackerDeadList = new bool[10];
			bool[] defenderDeadList = new bool[10];
			int a = 0;
			int b = 0;
			for (int i = 0; i < 10; i++)
			{			
				if((attackerMask & (1 << i)) != 0)
				{
					attackerIdList[i] = attackIds[a];
					attackerDeadList[i] = (attackerMask & (1 << (10+a))) != 0;
					a ++;
				}
				
				if((defenderMask & (1 << i)) != 0)
				{
					defenderIdList[i] = defenderIds[b];
					defenderDeadList[i] = (defenderMask & (1 << (10+b))) != 0;
					b ++;
				}
			}

			attackerIds = attackerIdList;
			this.defenderIds = defenderIdList;
			attackerDeads = attackerDeadList;
			this.defenderDeads = defenderDeadList;
			// Any nonzero byte means a win.
			isWin = reader.ReadByte() == 0 ? false : true;

			// Each round holds a skill state (two Int16), an action count byte, and then that many
			// actions.
			int numRounds = reader.ReadByte();
			rounds = new RoundData[numRounds];
      string str = string.Empty;
			for (int i=0; i<numRounds; i++) {
				BattleSkillStateData bsState = ReadBattleSkillState(reader);
				int numActions = reader.ReadByte();
				ActionData[] actionData = new ActionData[numActions];
				for (int j = 0; j < numActions; j++) {
	        int actionType = reader.ReadByte();
	        // This is the declared payload length, used to skip the action or to check what its
	        // decoder reads.
	        int dataSize = reader.ReadUInt16();
	        INetActionData netAction = CreateActionData(actionType);
	        // An unknown type skips its payload, and its slot in the array stays null.
	        if (netAction == null) {
	          Log_QL.Error("CreateActionData fail. actiontype=" + actionType);
	          reader.ReadBytes(dataSize);
	        }
	        else {
						actionData[j] = netAction as ActionData;
						int startPos = (int)reader.BaseStream.Position;
	          netAction.read(reader);
						int endPos = (int)reader.BaseStream.Position;
						int size = endPos - startPos;
            // Keeps a trace of every action read so far, which is logged if a length mismatch is
            // found.
            str += i + " " + j + " " + netAction.GetType() + " " + dataSize + " " + size + ", ";
						// Example: dataSize 30 and 26 bytes read; the consumed bytes are logged in
						// hex, the stream moves forward 4 to startPos+30 so the next action starts
						// in the right place, and this action is dropped.
						if (dataSize != size) {
	            Log_QL.Error("Read action data is abnormal. actiontype=" + actionType + " " + dataSize + " " + size + " " + startPos + " " + i + " " + j + " " + numRounds + " " + numActions);
              Log_QL.Error(str);
              reader.BaseStream.Position = startPos;
              byte[] data = reader.ReadBytes(size);
              string bytesText = string.Empty;
              for (int k=0; k<data.Length; k++) {
                bytesText += " " + data[k].ToString("X");
              }
              Log_QL.Error(bytesText);
              reader.BaseStream.Seek(dataSize - size, SeekOrigin.Current);
              if (startPos+dataSize != reader.BaseStream.Position) {
                Log_QL.Error("startPos+size != reader.BaseStream.Position " + (startPos+dataSize) + " " + reader.BaseStream.Position);
              }
	            reader.BaseStream.Position = startPos + dataSize;
              actionData[j] = null;
	          }
	        }
				}

				// The action array can contain null entries for skipped or mismatched actions.
				rounds[i] = new FightData.RoundData(bsState, actionData);
			}
		}

		/// <summary>
		/// Attacker value first; this is also the trailing field of every attack action.
		/// </summary>
		private static BattleSkillStateData ReadBattleSkillState(BinaryReader reader)
		{
			int attackerSkill =reader.ReadInt16();
			int defenderSkill = reader.ReadInt16();

			return new BattleSkillStateData(attackerSkill, defenderSkill);
		}
		
		private class NetAttackActionData : AttackActionData, INetActionData
		{
			public NetAttackActionData()
			{
			}
			
			/// <summary>
			/// Fixed header of 12 bytes, then per target 17 bytes plus 1+4n attached and 1+4m
			/// removed buffs, then a 4-byte skill state. Example: one target with no buffs is
			/// 12+19+4 = 35 bytes. Note that pos comes before isEnemy in targets but after it in
			/// the header.
			/// </summary>
			public void read(BinaryReader reader)
			{
				isEnemy = reader.ReadByte() == 0 ? false : true;
				pos = reader.ReadByte();
				heroId = reader.ReadInt32();
				isNormalAttack = reader.ReadByte() == 0 ? false : true;
				skillId = reader.ReadInt32();

				int targetCount = reader.ReadByte();
				if(targetCount > 1)
				{
					Log_QL.Debug("...... targetCount=" + targetCount + ", " + heroId);
				}
				targetData = new TargetData[targetCount];
				for (int i=0; i<targetCount; i++) {
					targetData[i] = new FightData.TargetData();
					targetData[i].pos = reader.ReadByte();
					targetData[i].targetHeroId = reader.ReadInt32();
					targetData[i].isEnemy = reader.ReadByte() == 0 ? false : true;
					targetData[i].miss = reader.ReadByte() == 0 ? false : true;
					targetData[i].critical = reader.ReadByte() == 0 ? false : true;
					targetData[i].dead = reader.ReadByte() == 0 ? false : true;
					targetData[i].damage = reader.ReadInt32();
					targetData[i].hp = reader.ReadInt32();

					int attachBuffCount = reader.ReadByte();
					targetData[i].attachBuff = new int[attachBuffCount];
					for (int j=0; j<attachBuffCount; j++) {
						targetData[i].attachBuff[j] = reader.ReadInt32();
					}

					int detachBuffCount = reader.ReadByte();
					targetData[i].detachBuff = new int[detachBuffCount];
					for (int j=0; j<detachBuffCount; j++) {
						targetData[i].detachBuff[j] = reader.ReadInt32();
					}
				}

				battleSkillState = NetFightData.ReadBattleSkillState(reader);
			}

			public override string ToString ()
			{
	            return GetType() + "" + isEnemy + " " + pos + " " + heroId + " " + isNormalAttack + " " + skillId + " " + targetData.Length + ", ";
			}
		}

		private class NetRemoveBuffActionData : RemoveBuffActionData, INetActionData
		{
			public NetRemoveBuffActionData()
			{
			}
			
			/// <summary>
			/// Count byte, then per target isEnemy, pos, hero id and a removed-buff list. Example:
			/// one target with two buffs is 1+1+1+4+1+8 = 16 bytes.
			/// </summary>
			public void read(BinaryReader reader)
			{
				int targetCount = reader.ReadByte();
				targets = new Target[targetCount];
				for (int i=0; i<targetCount; i++) {
					targets[i].isEnemy = reader.ReadByte() == 0 ? false : true;
					targets[i].pos = reader.ReadByte();
					targets[i].targetheroId = reader.ReadInt32();
					int detachBuffCount = reader.ReadByte();
					targets[i].detachBuff = new int[detachBuffCount];
					for (int j=0; j<detachBuffCount; j++) {
						targets[i].detachBuff[j] = reader.ReadInt32();
					}
				}
			}

			public override string ToString ()
			{
	            return GetType() + "" + targets.Length + ", ";
			}
		}
		
		/// <summary>
		/// Gives read() one call for every decoder; each implementation also derives from an
		/// ActionData type, which is what makes the cast to ActionData work.
		/// </summary>
		private interface INetActionData
		{
			void read(BinaryReader reader);
		}

		/// <summary>
		/// Only ATTACK and REMOVE_BUFF are decoded; any other type returns null and is skipped.
		/// </summary>
		private INetActionData CreateActionData(int actionType)
		{
			switch (actionType) {
			case (int)ActionTypes.ATTACK:
				return new NetAttackActionData();
			case (int)ActionTypes.REMOVE_BUFF:
				return new NetRemoveBuffActionData();
			default:
				return null;
			}
		}

		/// <summary>
		/// Requires rounds to have been set by read. Null action entries fail both is tests and are
		/// skipped, and only the first buff id of each target is logged.
		/// </summary>
		public void printBuffInfoes()
		{
			for (int i=0; i<rounds.Length; i++) {
				Log_QL.Debug("Round " + (i+1));
				for (int j=0; j<rounds[i].actionData.Length; j++) {
					if (rounds[i].actionData[j] is AttackActionData) {
						AttackActionData attack = rounds[i].actionData[j] as AttackActionData;
						foreach (TargetData t in attack.targetData) {
							if (t.attachBuff != null && t.attachBuff.Length > 0) {
			                    Log_QL.Debug("Add buff " + t.targetHeroId + ": " + t.attachBuff[0]);
			                }
						}
	          }
	          else if (rounds[i].actionData[j] is RemoveBuffActionData) {
	            RemoveBuffActionData remove = rounds[i].actionData[j] as RemoveBuffActionData;
	            foreach (RemoveBuffActionData.Target t in remove.targets) {
	              if (t.detachBuff != null && t.detachBuff.Length > 0) {
	                Log_QL.Debug("Remove buff " + t.targetheroId + ": " + t.detachBuff[0]);
	              }
	            }
	          }
				}
			}
		}
	}
}
