/*
 * Converts ColDictInfos to and from Easy Save 3 data as seven public list fields: six lists of
 * ColDictTypeBoolean and one list of ColDictTypePsUnlockLV. It derives straight from ES3Type, not
 * ES3ObjectType, so Write and Read handle the whole object themselves. Read always creates a new
 * ColDictInfos and fills it key by key until the reader runs out of property names. Serializers
 * for the list types are looked up through ES3TypeMgr rather than held in fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute(new string[]{"innEventFlags", "innAtticFlags", "colGalleryFlags", "colVideoFlags", "mementoFlags", "achieveFlags", "advFavorRanks"})]
	public class ES3UserType_ColDictInfos : ES3Type
	{
		public static ES3Type Instance = null;

		public ES3UserType_ColDictInfos() : base(typeof(global::ColDictInfos))
		{ 
			Instance = this;
			priority = 1;
		}

		
		public override void Write(object obj, ES3Writer writer)
		{
			var instance = (global::ColDictInfos)obj;

			// The serializer for each list type is fetched from ES3TypeMgr on every Write call,
			// and the same List<ColDictTypeBoolean> type is resolved six times.
			writer.WriteProperty("innEventFlags", instance.innEventFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::ColDictTypeBoolean>), true));
			writer.WriteProperty("innAtticFlags", instance.innAtticFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::ColDictTypeBoolean>), true));
			writer.WriteProperty("colGalleryFlags", instance.colGalleryFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::ColDictTypeBoolean>), true));
			writer.WriteProperty("colVideoFlags", instance.colVideoFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::ColDictTypeBoolean>), true));
			writer.WriteProperty("mementoFlags", instance.mementoFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::ColDictTypeBoolean>), true));
			writer.WriteProperty("achieveFlags", instance.achieveFlags, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::ColDictTypeBoolean>), true));
			writer.WriteProperty("advFavorRanks", instance.advFavorRanks, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(System.Collections.Generic.List<global::ColDictTypePsUnlockLV>), true));
		}

		public override object Read<T>(ES3Reader reader)
		{
			var instance = new global::ColDictInfos();
			string propertyName;
			// ReadPropertyName returns null at the end of this object's block, which ends the
			// loop. A save holding none of the keys yields a ColDictInfos with only its
			// constructor defaults.
			while((propertyName = reader.ReadPropertyName()) != null)
			{
				switch(propertyName)
				{
					
					case "innEventFlags":
						// No serializer is passed, so Read resolves one from the list type alone.
						// The list read replaces the one the new instance started with.
						instance.innEventFlags = reader.Read<System.Collections.Generic.List<global::ColDictTypeBoolean>>();
						break;
					case "innAtticFlags":
						instance.innAtticFlags = reader.Read<System.Collections.Generic.List<global::ColDictTypeBoolean>>();
						break;
					case "colGalleryFlags":
						instance.colGalleryFlags = reader.Read<System.Collections.Generic.List<global::ColDictTypeBoolean>>();
						break;
					case "colVideoFlags":
						instance.colVideoFlags = reader.Read<System.Collections.Generic.List<global::ColDictTypeBoolean>>();
						break;
					case "mementoFlags":
						instance.mementoFlags = reader.Read<System.Collections.Generic.List<global::ColDictTypeBoolean>>();
						break;
					case "achieveFlags":
						instance.achieveFlags = reader.Read<System.Collections.Generic.List<global::ColDictTypeBoolean>>();
						break;
					case "advFavorRanks":
						instance.advFavorRanks = reader.Read<System.Collections.Generic.List<global::ColDictTypePsUnlockLV>>();
						break;
					default:
						// Unknown keys are stepped over instead of stopping the load.
						reader.Skip();
						break;
				}
			}
			return instance;
		}
	}


	public class ES3UserType_ColDictInfosArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Like the other array types, this relies on ES3UserType_ColDictInfos.Instance being set
		/// before this constructor runs.
		/// </summary>
		public ES3UserType_ColDictInfosArray() : base(typeof(global::ColDictInfos[]), ES3UserType_ColDictInfos.Instance)
		{
			Instance = this;
		}
	}
}
