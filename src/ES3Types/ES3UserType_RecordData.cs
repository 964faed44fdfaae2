/*
 * Serializes RecordData through its public fields. These include gold, token, fame and doubt
 * counters, theme and difficulty state, the list of character records, space purchases, skill name
 * lists and several flag dictionaries. WriteObject writes forty-four keys, each paired with one of
 * three kinds of serializer: a built-in one held in a static Instance, the ThemeInfo user type, or
 * one fetched from ES3TypeMgr for collections and other nested types. ReadObject has one case per
 * key. The parameterless ReadObject creates a new RecordData and fills it through that same
 * switch.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"curVerInfo", "curThemeNum", "curThemeInfo", "themeProgressInfos", "curDifficulty", "countEventValues", "isNewGame", "isSaveClearData", "isStoryClearData", "testWeekNum", "wispNum", "goldSum", "gold", "goldForSara", "abilityOperSum", "abilityServSum", "abilityFoodSum", "token_MOU", "token_SEA", "token_ALL", "fame_MOU", "intFameTier_MOU", "fame_SEA", "intFameTier_SEA", "doubt_MOU", "doubt_SEA", "curAeFacilType", "curAeStock", "reservedHpnUID", "exchangeTokenCountOnWeek", "fameSum_MOU", "fameSum_SEA", "characters", "tileLvStatesOfSpace", "purchaseInfoOnSpaces", "purchaseInfoForKnowhowBonus", "lockedMoveSkillUNames", "lockedBattleSkillUNames", "equippedMoveSkillUNames", "equippedBattleSkillUNames", "innEventFlags", "colGalleryFlags", "colMementoFlags", "isNewWeekInitForLobby"})]
	public class ES3UserType_RecordData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_RecordData() : base(typeof(global::RecordData))
		{ 
			Instance = this;
			priority = 1;
		}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (global::RecordData)obj;

			// curVerInfo, themeProgressInfos, countEventValues and every collection field get
			// their serializers from ES3TypeMgr each time WriteObject runs. The scalar fields use
			// fixed built-in instances.
			writer.WriteProperty("curVerInfo", instance.curVerInfo, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::VerInfoMigration), true));
			writer.WriteProperty("curThemeNum", instance.curThemeNum, ES3Type_int.Instance);
			// ES3UserType_ThemeInfo.Instance is a static that is set when that serializer is
			// constructed, and it is used directly on both write and read.
			writer.WriteProperty("curThemeInfo", instance.curThemeInfo, ES3UserType_ThemeInfo.Instance);
			writer.WriteProperty("themeProgressInfos", instance.themeProgressInfos, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::ThemeProgressInfo[]), true));
			// curDifficulty goes through the shared enum serializer rather than one built for
			// DifficultyType.
			writer.WriteProperty("curDifficulty", instance.curDifficulty, ES3Type_enum.Instance);
			writer.WriteProperty("countEventValues", instance.countEventValues, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::CountEventValues), true));
			writer.WriteProperty("isNewGame", instance.isNewGame, ES3Type_bool.Instance);
			writer.WriteProperty("isSaveClearData", instance.isSaveClearData, ES3Type_bool.Instance);
			writer.WriteProperty("isStoryClearData", instance.isStoryClearData, ES3Type_bool.Instance);
			writer.WriteProperty("testWeekNum", instance.testWeekNum, ES3Type_int.Instance);
			writer.WriteProperty("wispNum", instance.wispNum, ES3Type_int.Instance);
			writer.WriteProperty("goldSum", instance.goldSum, ES3Type_int.Instance);
			writer.WriteProperty("gold", instance.gold, ES3Type_int.Instance);
			writer.WriteProperty("goldForSara", instance.goldForSara, ES3Type_int.Instance);
			writer.WriteProperty("abilityOperSum", instance.abilityOperSum, ES3Type_int.Instance);
			writer.WriteProperty("abilityServSum", instance.abilityServSum, ES3Type_int.Instance);
			writer.WriteProperty("abilityFoodSum", instance.abilityFoodSum, ES3Type_int.Instance);
			writer.WriteProperty("token_MOU", instance.token_MOU, ES3Type_int.Instance);
			writer.WriteProperty("token_SEA", instance.token_SEA, ES3Type_int.Instance);
			writer.WriteProperty("token_ALL", instance.token_ALL, ES3Type_int.Instance);
			writer.WriteProperty("fame_MOU", instance.fame_MOU, ES3Type_int.Instance);
			// The fame tiers are stored as sbyte, so they hold -128 to 127, and ReadObject reads
			// them back with the sbyte serializer. Changing the field type means changing both the
			// write and the read.
			writer.WriteProperty("intFameTier_MOU", instance.intFameTier_MOU, ES3Type_sbyte.Instance);
			writer.WriteProperty("fame_SEA", instance.fame_SEA, ES3Type_int.Instance);
			writer.WriteProperty("intFameTier_SEA", instance.intFameTier_SEA, ES3Type_sbyte.Instance);
			writer.WriteProperty("doubt_MOU", instance.doubt_MOU, ES3Type_int.Instance);
			writer.WriteProperty("doubt_SEA", instance.doubt_SEA, ES3Type_int.Instance);
			writer.WriteProperty("curAeFacilType", instance.curAeFacilType, ES3Type_int.Instance);
			writer.WriteProperty("curAeStock", instance.curAeStock, ES3Type_int.Instance);
			writer.WriteProperty("reservedHpnUID", instance.reservedHpnUID, ES3Type_int.Instance);
			// exchangeTokenCountOnWeek is a byte, 0 to 255, written and read with the byte
			// serializer.
			writer.WriteProperty("exchangeTokenCountOnWeek", instance.exchangeTokenCountOnWeek, ES3Type_byte.Instance);
			writer.WriteProperty("fameSum_MOU", instance.fameSum_MOU, ES3Type_int.Instance);
			writer.WriteProperty("fameSum_SEA", instance.fameSum_SEA, ES3Type_int.Instance);
			// characters is a list of CharacterRecordData, and each element goes through whatever
			// serializer ES3TypeMgr holds for that type.
			writer.WriteProperty("characters", instance.characters, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::CharacterRecordData>), true));
			writer.WriteProperty("tileLvStatesOfSpace", instance.tileLvStatesOfSpace, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(global::TileSpaceLvState[]), true));
			// purchaseInfoOnSpaces maps each string key to a ValueTuple of two sbytes, each
			// limited to -128 to 127.
			writer.WriteProperty("purchaseInfoOnSpaces", instance.purchaseInfoOnSpaces, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.String, System.ValueTuple<System.SByte, System.SByte>>), true));
			// purchaseInfoForKnowhowBonus maps int keys to byte values from 0 to 255.
			writer.WriteProperty("purchaseInfoForKnowhowBonus", instance.purchaseInfoForKnowhowBonus, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.Int32, System.Byte>), true));
			writer.WriteProperty("lockedMoveSkillUNames", instance.lockedMoveSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			writer.WriteProperty("lockedBattleSkillUNames", instance.lockedBattleSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			writer.WriteProperty("equippedMoveSkillUNames", instance.equippedMoveSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			writer.WriteProperty("equippedBattleSkillUNames", instance.equippedBattleSkillUNames, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<System.String>), true));
			// innEventFlags and colGalleryFlags share their key names with ColDictInfos but hold
			// dictionaries here, not lists. Keys are only matched within the object being read, so
			// the two layouts do not collide.
			writer.WriteProperty("innEventFlags", instance.innEventFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.String, System.Boolean>), true));
			writer.WriteProperty("colGalleryFlags", instance.colGalleryFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.Int32, System.Boolean>), true));
			writer.WriteProperty("colMementoFlags", instance.colMementoFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.Dictionary<System.Int32, System.Boolean>), true));
			writer.WriteProperty("isNewWeekInitForLobby", instance.isNewWeekInitForLobby, ES3Type_bool.Instance);
		}

		
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::RecordData)obj;
			// A key absent from the save leaves that field holding whatever the target object
			// already had, so a partial save loads without error.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "curVerInfo":
						// Fields are public and assigned directly, with no reflection, unlike the
						// ES3ObjectType serializers that set private fields.
						instance.curVerInfo = reader.Read<global::VerInfoMigration>();
						break;
					case "curThemeNum":
						instance.curThemeNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "curThemeInfo":
						// Reads with the same ThemeInfo serializer instance the writer used, so
						// both sides agree on layout.
						instance.curThemeInfo = reader.Read<global::ThemeInfo>(ES3UserType_ThemeInfo.Instance);
						break;
					case "themeProgressInfos":
						// This field and the other collection fields are replaced outright by the
						// newly read array, list or dictionary, not merged. References to the old
						// collection held elsewhere keep the contents from before the load.
						instance.themeProgressInfos = reader.Read<global::ThemeProgressInfo[]>();
						break;
					case "curDifficulty":
						instance.curDifficulty = reader.Read<global::DifficultyType>(ES3Type_enum.Instance);
						break;
					case "countEventValues":
						instance.countEventValues = reader.Read<global::CountEventValues>();
						break;
					case "isNewGame":
						instance.isNewGame = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "isSaveClearData":
						instance.isSaveClearData = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "isStoryClearData":
						instance.isStoryClearData = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "testWeekNum":
						instance.testWeekNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "wispNum":
						instance.wispNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "goldSum":
						instance.goldSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "gold":
						instance.gold = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "goldForSara":
						instance.goldForSara = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "abilityOperSum":
						instance.abilityOperSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "abilityServSum":
						instance.abilityServSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "abilityFoodSum":
						instance.abilityFoodSum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "token_MOU":
						instance.token_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "token_SEA":
						instance.token_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "token_ALL":
						instance.token_ALL = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "fame_MOU":
						instance.fame_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "intFameTier_MOU":
						instance.intFameTier_MOU = reader.Read<System.SByte>(ES3Type_sbyte.Instance);
						break;
					case "fame_SEA":
						instance.fame_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "intFameTier_SEA":
						instance.intFameTier_SEA = reader.Read<System.SByte>(ES3Type_sbyte.Instance);
						break;
					case "doubt_MOU":
						instance.doubt_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "doubt_SEA":
						instance.doubt_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "curAeFacilType":
						instance.curAeFacilType = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "curAeStock":
						instance.curAeStock = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "reservedHpnUID":
						instance.reservedHpnUID = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "exchangeTokenCountOnWeek":
						instance.exchangeTokenCountOnWeek = reader.Read<System.Byte>(ES3Type_byte.Instance);
						break;
					case "fameSum_MOU":
						instance.fameSum_MOU = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "fameSum_SEA":
						instance.fameSum_SEA = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "characters":
						// The whole character list is rebuilt here, together with each
						// CharacterRecordData inside it.
						instance.characters = reader.Read<System.Collections.Generic.List<global::CharacterRecordData>>();
						break;
					case "tileLvStatesOfSpace":
						instance.tileLvStatesOfSpace = reader.Read<global::TileSpaceLvState[]>();
						break;
					case "purchaseInfoOnSpaces":
						instance.purchaseInfoOnSpaces = reader.Read<System.Collections.Generic.Dictionary<System.String, System.ValueTuple<System.SByte, System.SByte>>>();
						break;
					case "purchaseInfoForKnowhowBonus":
						instance.purchaseInfoForKnowhowBonus = reader.Read<System.Collections.Generic.Dictionary<System.Int32, System.Byte>>();
						break;
					case "lockedMoveSkillUNames":
						instance.lockedMoveSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "lockedBattleSkillUNames":
						instance.lockedBattleSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "equippedMoveSkillUNames":
						instance.equippedMoveSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "equippedBattleSkillUNames":
						instance.equippedBattleSkillUNames = reader.Read<System.Collections.Generic.List<System.String>>();
						break;
					case "innEventFlags":
						instance.innEventFlags = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Boolean>>();
						break;
					case "colGalleryFlags":
						instance.colGalleryFlags = reader.Read<System.Collections.Generic.Dictionary<System.Int32, System.Boolean>>();
						break;
					case "colMementoFlags":
						instance.colMementoFlags = reader.Read<System.Collections.Generic.Dictionary<System.Int32, System.Boolean>>();
						break;
					case "isNewWeekInitForLobby":
						instance.isNewWeekInitForLobby = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// Unrecognised keys are skipped so the rest of the object still loads.
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			// New RecordData from its parameterless constructor; anything that constructor
			// initialises stays in place for keys the save lacks.
			var instance = new global::RecordData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_RecordDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Captures ES3UserType_RecordData.Instance at construction, so that serializer must
		/// already exist for arrays of RecordData to use it.
		/// </summary>
		public ES3UserType_RecordDataArray() : base(typeof(global::RecordData[]), ES3UserType_RecordData.Instance)
		{
			Instance = this;
		}
	}
}
