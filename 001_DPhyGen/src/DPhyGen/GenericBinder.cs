/*
 * Resolves type names during deserialization. It first tries the name with its recorded assembly.
 * If that fails, it maps three fixed PGRemote names onto the local Cmd, CmdDef and DCSCmdDef
 * types.
 */
using System;
using System.Runtime.Serialization;

namespace DPhyGen {
	//*************************************************************************
	public class GenericBinder : SerializationBinder {

		//*************************************************************************
		public override Type BindToType( string assemblyName, string typeName ) {
			Type retType = Type.GetType(string.Format("{0}, {1}",
				typeName, assemblyName));
			if ( retType == null ) {
				if ( typeName == "PGRemote.Cmd" ) {
					return typeof( Cmd );
				} else if ( typeName == "PGRemote.CmdDef" ) {
					return typeof( CmdDef );
				} else if ( typeName == "PGRemote.DCSCmdDef" ) {
					return typeof( DCSCmdDef );
				}
				// For a generic name such as "System.Collections.Generic.List`1[[...]]", the text
				// before the backtick is compared, so a List of any element type binds to
				// List<Cmd>.
				int idx = typeName.IndexOf( '`' );
				if ( idx > 0 ) {
					if ( typeName.Substring( 0, idx ) == "System.Collections.Generic.List" ) {
						retType = typeof( System.Collections.Generic.List<Cmd> );
					 }
				}
			}
			return retType;
		}
	} // class GenericBinder
} // namespace DPhyGen
