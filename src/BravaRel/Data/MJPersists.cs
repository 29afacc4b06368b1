namespace BravaRel.Data
{
	using System.IO;
	using System.Xml.Serialization;
	using UnityEngine;

	/// <summary>
	/// An object kept as an XML file (XmlSerializer). Each T has its own defaultPath, set before
	/// Load; Save writes to it.
	/// </summary>
	public class MJPersists<T> where T : new()
	{
		public static string defaultPath;

		public static string storagePath
		{
			get { return Application.persistentDataPath; }
		}

		/// <summary>
		/// The object saved at defaultPath, or a new T when there is no file.
		/// </summary>
		public static T Load()
		{
			if( !File.Exists( defaultPath ) )	return new T();

			using( FileStream lStream = File.OpenRead( defaultPath ) )
			{
				return (T)new XmlSerializer( typeof(T) ).Deserialize( lStream );
			}
		}

		public virtual void Save()
		{
			using( FileStream lStream = File.Create( defaultPath ) )
			{
				new XmlSerializer( typeof(T) ).Serialize( lStream, this );
			}
		}
	}
}
