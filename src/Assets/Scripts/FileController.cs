/*
 * Stores any serializable object under a PlayerPrefs key by binary-serializing it into memory and
 * keeping the bytes as a Base64 string. Load reverses this. It returns default(T) when the key is
 * absent, and the binder accepts only a stream whose type name equals T's full name.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class FileController : MonoBehaviour {

	public static bool Save<T>( string prefKey , T serializableObject)

	{

		MemoryStream memoryStream = new MemoryStream();

		BinaryFormatter binaryFormatter = new BinaryFormatter();

		binaryFormatter.Serialize(memoryStream, serializableObject);

		string base64String = Convert.ToBase64String(memoryStream.ToArray());

		try{
			PlayerPrefs.SetString(prefKey, base64String);

		}catch(PlayerPrefsException){
			// Only a PlayerPrefsException becomes a false result; exceptions from serialization
			// above are not caught.
			return false;
		}
		return true;

	}

	public static T Load<T>( string prefKey )

	{
		if(PlayerPrefs.HasKey(prefKey)==false) return default(T);
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		binaryFormatter.Binder = new SavedTypeBinder<T>();

		string _serialized = PlayerPrefs.GetString(prefKey);

		MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(_serialized));

		return (T)binaryFormatter.Deserialize(memoryStream);
	}

	//a save reads back only as the class that was saved
	class SavedTypeBinder<T> : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName){
			// Only the full type name is compared and the assembly name is ignored; a type in the
			// graph with any other name makes Deserialize throw.
			if(typeName != typeof(T).FullName) throw new SerializationException("not a saved " + typeof(T).Name + ": " + typeName);
			return typeof(T);
		}
	}
}
