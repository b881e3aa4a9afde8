/*
 * Saves and loads the world model as binary files under the persistent data path. A main save is
 * written on quit or pause, and a backup can be written on a background thread to a temp file and
 * then moved into place as the stable copy. A small times file records when each copy was last
 * written, so loading can start from the newer one and fall back to the other.
 * SetPersistentDataPath must run before any path is used, and TryLoadWorld sets the save times
 * that later saves update.
 */
using System;
using System.IO;
using UnityEngine;
using System.Threading;
using Polenter.Serialization;

public class SaveController : ViewBehaviour
{
	/// <summary>
	/// Each name starts with a slash because it is appended straight onto the data path.
	/// </summary>
	private const string _mainfile   = "/world.bin";
	private const string _tempfile   = "/tempSave.bin";
	private const string _stableBackupfile  = "/stableBackup.bin";
	private const string _savetimefile  = "/savetimes.bin";
	
	public class SaveTimes
	{
		public DateTime MainSave { get; set; }
		public DateTime BackSave { get; set; }
	}
	
	/// <summary>
	/// One shared serializer serves both the main thread and the backup thread, so every use of it
	/// for writing goes through _serializerLock.
	/// </summary>
	private static SharpSerializer sharpBinarySerializer = new SharpSerializer(binary: true);
	private static readonly object _serializerLock = new object();
	
	/// <summary>
	/// A non-null value means a backup is in progress, and further backup requests are refused
	/// until the callback clears it.
	/// </summary>
	private static Thread _workingThread;
	private static string _dataPath;
	private static SaveTimes _saveTimes;
	
	public static string SaveFilePath { get { return _dataPath + _mainfile; } }
	public static string TempFilePath { get { return _dataPath + _tempfile; } }
	public static string StableFilePath { get { return _dataPath + _stableBackupfile; } }
	public static string SaveTimePath { get { return _dataPath + _savetimefile; } }

	protected override void Init ()
	{
	
	}
	
	void OnApplicationQuit()
	{
		SaveWorldModel();
	}

	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			SaveWorldModel();
		}
	}

	public static void SetPersistentDataPath()
	{
		_dataPath = Application.persistentDataPath;
	}

	/// <summary>
	/// Picks the copy whose recorded time is newer, and the other copy is the fallback. When the
	/// times are equal, including both at default because no times file exists, the main save is
	/// tried first.
	/// </summary>
	public static bool TryLoadWorld(out WorldModel world)
	{
		world = null;

		// Load save times
		if(!TryLoadSaveTimes(out _saveTimes)) _saveTimes = new SaveTimes();

		// save times not found, just try loading main save file as default; 
		if (DateTime.Compare(_saveTimes.MainSave, _saveTimes.BackSave) >= 0)
		{
			if(!TryLoadWorldModel(out world, SaveFilePath))
			{
				// if that fails we probably want to try a backup
				if(!TryLoadWorldModel(out world, StableFilePath)) return false;
			}
		}
		else
		{
			if(!TryLoadWorldModel(out world, StableFilePath))
			{

				if(!TryLoadWorldModel(out world, SaveFilePath))
				{
					// Neither save backup exists
					return false;
				}
			}
		}

		// Load successful
		return true;

	}
	
	/// <summary>
	/// Deletes the main save, the stable backup and the times file, each only if it exists.
	/// </summary>
	public static void ClearWorldModelData()
	{
		Debug.LogWarning ("Clearing World Model Data");
		if (File.Exists (SaveFilePath))
			File.Delete (SaveFilePath);

		if (File.Exists (StableFilePath))
			File.Delete (StableFilePath);
		
		if (File.Exists(SaveTimePath))
			File.Delete (SaveTimePath);
	}

	/// <summary>
	/// Writes the main save under the lock and then records its time in UTC. This relies on
	/// _saveTimes having been set by TryLoadWorld.
	/// </summary>
	private void SaveWorldModel()
	{
		if(_context != null)
		{
			lock(_serializerLock)
			{
			_worldModel.PrepForSave();

			sharpBinarySerializer.Serialize(_worldModel, SaveFilePath);

			_saveTimes.MainSave = DateTime.Now.ToUniversalTime();
            sharpBinarySerializer.Serialize(_saveTimes, SaveTimePath);
			}
            
		}
		else
		{
			Debug.LogWarning ("Could not save world model - not found");
		}
	}
	
	/// <summary>
	/// Returns false for a missing file or one that fails to deserialize, so the caller can try the
	/// other copy.
	/// </summary>
	private static bool TryLoadWorldModel(out WorldModel world, string path)
	{
		world = null;
		try
		{
			if (File.Exists(path) == true )
			{
				world = sharpBinarySerializer.Deserialize(path) as WorldModel; 
				return true;
			}
			else
			{
				return false;
			}
		}
		catch (Exception e){
			Debug.LogWarning ("Warning: Exception loading " + path + " " + e.ToString());

			return false;
		}
	}
	
	private static bool TryLoadSaveTimes(out SaveTimes times)
	{

		times = null;

		try
		{
			if( !File.Exists(SaveTimePath) )
			{
				return false;
			}
			else 
			{
				times = sharpBinarySerializer.Deserialize(SaveTimePath) as SaveTimes;
				return true;
			}

		}
		catch (Exception)
		{
			Debug.LogWarning ("Warning: Unable to load save times");
			return false;
		}
	}
	
	
	// Threading
	public delegate void ThreadCallbackWithCode(int code);
	
	/// <summary>
	/// Passes the live world model to the worker thread, which prepares and serializes it while
	/// holding the lock.
	/// </summary>
	public static void SaveWorldBackup()
	{
		if(_workingThread != null)
		{
			Debug.Log("Save thread is already in use");
			return;
		}
		
		_workingThread = new Thread(SaveBackupInBackgroundThread);
		_workingThread.IsBackground = true;
		_workingThread.Start(GameContext.Instance.WorldModel);
	}
	
	/// <summary>
	/// Runs on the worker thread from its finally block. Only on success is the temp file moved
	/// over the stable backup and the backup time written, and in every case the busy flag is
	/// cleared.
	/// </summary>
	public static void ThreadDoneCallback(int code)
	{
		Debug.Log ("Save thread has finished code: " + code);

		if(code == (int)ExitCodes.Success)
		{
			// The existing stable file is deleted first so that the move has a free target.
			if(File.Exists(StableFilePath)) File.Delete(StableFilePath);
			
			File.Move(TempFilePath, StableFilePath);
			
			lock(_serializerLock)
			{
			_saveTimes.BackSave = DateTime.Now.ToUniversalTime();
			sharpBinarySerializer.Serialize(_saveTimes, SaveTimePath);
			}
		}
		
		_workingThread = null;
	}
	
	public static void SaveBackupInBackgroundThread(object data)
	{
		// Stays Failure only if neither the try block nor either catch sets another code.
		ExitCodes code = ExitCodes.Failure;
		
		try
		{
			WorldModel worldModel = (WorldModel)data;

			lock(_serializerLock)
			{
			worldModel.PrepForSave();
		
			sharpBinarySerializer.Serialize (worldModel, TempFilePath);
			}
			
			// Exit Code - Success
			code = ExitCodes.Success;
		}
		catch (ThreadAbortException e){
			Debug.LogWarning ("Warning: Thread exception - " + e.ToString());

			code = ExitCodes.Aborted;
		}
		catch (Exception e){
			Debug.LogWarning ("Warning: Thread exception - " + e.ToString());

			code = ExitCodes.Error;
		}
		finally {
			// Running the callback in finally ensures the busy flag is released even after an
			// exception.
			ThreadDoneCallback((int)code);
		}
	}
}
