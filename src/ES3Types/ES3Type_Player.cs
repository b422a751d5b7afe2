/*
 * Registers ES3 types for Player components and for Player arrays, and each constructor stores
 * itself in a static Instance. WriteComponent writes no properties, and ReadComponent skips every
 * property it meets, so no Player fields are carried through a save.
 */
using UnityEngine;

namespace ES3Types
{
	[ES3PropertiesAttribute()]
	public class ES3Type_Player : ES3ComponentType
	{
		public static ES3Type Instance = null;

		public ES3Type_Player() : base(typeof(Player))
		{
			Instance = this;
		}

		protected override void WriteComponent(object obj, ES3Writer writer)
		{
			var instance = (Player)obj;
		}

		protected override void ReadComponent<T>(ES3Reader reader, object obj)
		{
			var instance = (Player)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					default:
						reader.Skip();
						break;
				}
			}
		}
	}


	public class ES3Type_PlayerArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The element type is taken from ES3Type_Player.Instance, which stays null until that type
		/// has been constructed.
		/// </summary>
		public ES3Type_PlayerArray() : base(typeof(Player[]), ES3Type_Player.Instance)
		{
			Instance = this;
		}
	}
}
