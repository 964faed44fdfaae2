/*
 * Saves and loads CharacterRecordData for Easy Save 3 by reaching into its private fields by name,
 * so the class needs no public accessors for them. WriteObject writes the seventeen listed fields
 * one after another. The ReadObject overload that takes an object walks the property names found
 * in the saved data and sets the matching field. The parameterless ReadObject builds a fresh
 * instance and hands it to that overload, so both load paths share one switch. The companion array
 * type reuses the element serializer through the static Instance field that the constructor fills.
 */
using UnityEngine;

namespace ES3Types
{
	/// <summary>
	/// Preserve stops Unity's managed code stripping from removing this type. The names in
	/// ES3Properties are the same string keys used in WriteObject and ReadObject, and the three
	/// lists have to stay in step.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"_uid", "_uName", "_stateInGame", "_resurrectionCoolDown", "_timeLeftToResurrection", "_attrScore", "_favorScore", "_clearedUnitHpnStep", "_varUnitHpnType", "_doubtValue", "_unlockPsStep", "_isSpawned", "_visitCount", "_battleCount", "_death_Battle", "_death_Lightning", "_spentGold"})]
	public class ES3UserType_CharacterRecordData : ES3ObjectType
	{
		// Set by the constructor and null until an instance has been built; the array type below
		// reads it when that type is constructed.
		public static ES3Type Instance = null;

		public ES3UserType_CharacterRecordData() : base(typeof(global::CharacterRecordData))
		{ 
			Instance = this;
			priority = 1;
		}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			// Each WritePrivateField call reads the named field by reflection and writes it under
			// that same name, using the field's own declared type. The Read<...> types in
			// ReadObject must therefore match the field declarations.
			var instance = (global::CharacterRecordData)obj;
			
			writer.WritePrivateField("_uid", instance);
			writer.WritePrivateField("_uName", instance);
			writer.WritePrivateField("_stateInGame", instance);
			writer.WritePrivateField("_resurrectionCoolDown", instance);
			writer.WritePrivateField("_timeLeftToResurrection", instance);
			writer.WritePrivateField("_attrScore", instance);
			writer.WritePrivateField("_favorScore", instance);
			writer.WritePrivateField("_clearedUnitHpnStep", instance);
			writer.WritePrivateField("_varUnitHpnType", instance);
			writer.WritePrivateField("_doubtValue", instance);
			writer.WritePrivateField("_unlockPsStep", instance);
			writer.WritePrivateField("_isSpawned", instance);
			writer.WritePrivateField("_visitCount", instance);
			writer.WritePrivateField("_battleCount", instance);
			writer.WritePrivateField("_death_Battle", instance);
			writer.WritePrivateField("_death_Lightning", instance);
			writer.WritePrivateField("_spentGold", instance);
		}

		
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (global::CharacterRecordData)obj;
			// Saved keys are matched by name, so their order does not matter. A key missing from
			// the save leaves that field at whatever value the object already had.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "_uid":
						// SetPrivateField returns the object it wrote to, and the loop carries on
						// with that returned reference.
						instance = (global::CharacterRecordData)reader.SetPrivateField("_uid", reader.Read<System.Int32>(), instance);
						break;
					case "_uName":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_uName", reader.Read<System.String>(), instance);
						break;
					case "_stateInGame":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_stateInGame", reader.Read<global::CharStateOnDB>(), instance);
						break;
					case "_resurrectionCoolDown":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_resurrectionCoolDown", reader.Read<System.SByte>(), instance);
						break;
					case "_timeLeftToResurrection":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_timeLeftToResurrection", reader.Read<System.SByte>(), instance);
						break;
					case "_attrScore":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_attrScore", reader.Read<System.SByte>(), instance);
						break;
					case "_favorScore":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_favorScore", reader.Read<System.SByte>(), instance);
						break;
					case "_clearedUnitHpnStep":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_clearedUnitHpnStep", reader.Read<System.SByte>(), instance);
						break;
					case "_varUnitHpnType":
						// _varUnitHpnType is the only array field; the sbyte array read here
						// replaces whatever array the object held before.
						instance = (global::CharacterRecordData)reader.SetPrivateField("_varUnitHpnType", reader.Read<System.SByte[]>(), instance);
						break;
					case "_doubtValue":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_doubtValue", reader.Read<System.SByte>(), instance);
						break;
					case "_unlockPsStep":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_unlockPsStep", reader.Read<System.SByte>(), instance);
						break;
					case "_isSpawned":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_isSpawned", reader.Read<System.Boolean>(), instance);
						break;
					case "_visitCount":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_visitCount", reader.Read<System.SByte>(), instance);
						break;
					case "_battleCount":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_battleCount", reader.Read<System.SByte>(), instance);
						break;
					case "_death_Battle":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_death_Battle", reader.Read<System.SByte>(), instance);
						break;
					case "_death_Lightning":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_death_Lightning", reader.Read<System.SByte>(), instance);
						break;
					case "_spentGold":
						instance = (global::CharacterRecordData)reader.SetPrivateField("_spentGold", reader.Read<System.Int32>(), instance);
						break;
					default:
						// Skip consumes the unknown key's value so that the next key is read from
						// the right position.
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			// CharacterRecordData needs a parameterless constructor here; any defaults it sets
			// survive for keys the save lacks.
			var instance = new global::CharacterRecordData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_CharacterRecordDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The element serializer is passed as it stands at this moment, so
		/// ES3UserType_CharacterRecordData must already have been constructed for it to be
		/// non-null.
		/// </summary>
		public ES3UserType_CharacterRecordDataArray() : base(typeof(global::CharacterRecordData[]), ES3UserType_CharacterRecordData.Instance)
		{
			Instance = this;
		}
	}
}
