using System;
using UnityEngine;
using AllalorTools;

#pragma warning disable 660,661

namespace BelmeZa
{
	/// <summary>
	/// Use ERData
	/// This add a new attribute to an enum, so it may become a pointer.
	/// </summary>
	public class ERDataAttribute : System.Attribute {

		public RData mRData;
		public ERDataAttribute(string path, string name, System.Type type) {
			// The attribute resolves the GUID once, when the attribute object is created.
			mRData = new RData(path, name, type);
		}
	}


	public static class ERDataUtil {

		/// <summary>
		/// Returns null for an enum member without an ERData attribute.
		/// </summary>
		public static RData ToRData( this System.Enum aEnumeration ) {
			ERDataAttribute attr = EnumUtil.GetAttribute<ERDataAttribute>(aEnumeration);
			
			if ( attr != null )
				return attr.mRData;
			return null;
		}
	}
}
