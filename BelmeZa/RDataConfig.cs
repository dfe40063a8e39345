using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
namespace BelmeZa
{

	/// <summary>
	/// Asset at Resources/Configs/RData holding the GUID to path, name and type table read by
	/// RDataDictionary.
	/// </summary>
	public class RDataConfig : ScriptableObject
	{
		/// <summary>
		/// The project folder of this asset and the configs beside it.
		/// </summary>
		public const string BaseFolder = "Assets/Resources/Configs";

		[Serializable]
		public class RDataInfos {
			public string m_RDataGUID;
			public RDataValue m_Value;
			public RDataInfos(string aGUID, RDataValue aValue) {
				m_RDataGUID = aGUID;
				m_Value = aValue;
			}
		}

		public List<RDataInfos> m_RDataConfig = new List<RDataInfos>();
	}
}
