using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

public enum TimerMode {
	Never,
	OnReplays,
	Always
}

/// <summary>
/// The saved settings, in one file under Application.persistentDataPath.
/// </summary>
[DataContract]
public class Global {
	[DataMember] public bool LUnB; // campaign unlock bought
	[DataMember] public bool TSB; // telekinetic skin bought
	[DataMember] public int canUnL; // level-unlock points
	[DataMember] public TimerMode timerMode;
	[DataMember] public bool hardcore;
	// Level key to best seconds.
	[DataMember] public Dictionary<string, float> bestTimesLevels = new Dictionary<string, float> ();
	[DataMember] public Dictionary<string, float> bestTimesLevelsHardcore = new Dictionary<string, float> ();

	static string FilePath {
		get { return Path.Combine (Application.persistentDataPath, "global.xml"); }
	}

	/// <summary>
	/// Writes the settings at once, whatever getLastSave says.
	/// </summary>
	public static void Save (Global global, bool getLastSave) {
		using (FileStream stream = File.Create (FilePath)) {
			new DataContractSerializer (typeof (Global)).WriteObject (stream, global);
		}
	}

	/// <summary>
	/// Null when nothing was saved; throws when the file can't be read.
	/// </summary>
	public static Global Load () {
		if (!File.Exists (FilePath)) {
			return null;
		}
		using (FileStream stream = File.OpenRead (FilePath)) {
			return (Global)new DataContractSerializer (typeof (Global)).ReadObject (stream);
		}
	}
}
