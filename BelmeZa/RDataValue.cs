/*
 * Holds the path, name and assembly-qualified type name that identify an asset. Equality and
 * hashing use all three fields, so it works as a key in RDataDictionary's reverse map.
 */
using UnityEngine;
using System;
using System.IO;
using OptimizedSerialization;

namespace BelmeZa
{
	/// <summary>
	/// This structure is used to contain the RData path, name and type informations
	/// </summary>
	[System.Serializable]
	public class RDataValue : IOptzSerializable {
		public string name;
		public string path;
		public string type;

		/// <summary>
		/// The type defaults to GameObject when none is given.
		/// </summary>
		public RDataValue() {
			path = string.Empty;
			name = string.Empty;
			type = typeof( GameObject ).AssemblyQualifiedName;
		}

		public RDataValue( string path, string name ) {
			this.path = path;
			this.name = name;
			this.type = typeof( GameObject ).AssemblyQualifiedName;
		}

		public RDataValue( string path, string name, Type type ) {
			this.path = path;
			this.name = name;
			this.type = type.AssemblyQualifiedName;
		}

		public RDataValue( string path, string name, string type ) {
			this.path = path;
			this.name = name;
			this.type = type;
		}

		/// <summary>
		/// Field-by-field comparison. When either side is null, the fallback compares references.
		/// </summary>
		public static bool operator == (RDataValue a, RDataValue b) {
			if ( (object)a != null && (object)b != null )
				return a.name == b.name && a.path == b.path && a.type == b.type;

			return a == (object)b;
		}

		public static bool operator != ( RDataValue a, RDataValue b ) {
			if ( (object)a != null && (object)b != null )
				return a.name != b.name || a.path != b.path || a.type != b.type;

			return a != (object)b;
		}

		#region Overrides
		public override bool Equals( object obj ) {
			if ( obj is RDataValue )
				return ( this == (RDataValue)obj );

			return base.Equals( obj );
		}

		/// <summary>
		/// Concatenates the same three fields that equality compares, so equal values hash alike.
		/// </summary>
		public override int GetHashCode() {
			return ( name + path + type ).GetHashCode();
		}

		public override string ToString() {
			return string.Format( "[RData: path={0}, name={1}, type={2}]", path, name, type );
		}
		#endregion


		#region IOptzSerializable implementation


		/// <summary>
		/// The field order (path, name, type) must match WriteBinary.
		/// </summary>
		public IOptzSerializable ReadBinary( BinaryReader aInput ) {
			OptimizedSerialization.OptzSerializer<string>.Read( aInput, ref path );
			OptimizedSerialization.OptzSerializer<string>.Read( aInput, ref name );
			OptimizedSerialization.OptzSerializer<string>.Read( aInput, ref type );

			return this;
		}

		public void WriteBinary( BinaryWriter aOutput ) {
			OptimizedSerialization.OptzSerializer<string>.Write( aOutput, path );
			OptimizedSerialization.OptzSerializer<string>.Write( aOutput, name );
			OptimizedSerialization.OptzSerializer<string>.Write( aOutput, type );
		}
		#endregion
	}
}
