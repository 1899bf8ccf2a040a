/*
 * Keeps the player's game progress in one in-memory record, stored with BinaryFormatter in a save
 * file under the streaming assets folder, while settings go through thin PlayerPrefs wrappers. The
 * first use of Instance resets the record to defaults and then loads the file. If that read fails,
 * it falls back to a version 1 upgrade or to a fresh default save. Progress flags live in
 * fixed-length BitArrays: the tutorial, collectible, evidence, drawing and lost item setters map
 * an enum value to a bit position, set that bit and rewrite the whole file. The progress getters
 * read straight from memory, and the delete methods clear the record and then save it again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using Steamworks;

public class SaveGameController
{
	//Constants
	public const string mStr_InGameDebugMenu = "InGameDebugMenu";
	public const string mStr_UltraGodMode = "UltraGodMode";
	public const string mStr_GodModeHealth = "GodModeHealth";
	public const string mStr_GodModeCandle = "GodModeCandle";
	public const string mStr_PauseTime = "PauseTime";
	public const string mStr_NoHUD = "NoHUD";
	public const string mStr_OverrideCharacterSpawning = "OverrideCharacterSpawning";
	public const string mStr_TimmyOn = "TimmyOn";
	public const string mStr_ThomasOn = "ThomasOn";
	public const string mStr_LilianOn = "LilianOn";
	public const string mStr_BennyOn = "BennyOn";
	public const string mStr_CalebOn = "CalebOn";
	public const string mStr_LevelUnlocked = "LevelUnlocked";
	public const string mStr_TutorialBase = "Tutorial_";
	public const string mStr_Gamma = "Gamma";
	public const string mStr_DisplayMode = "DisplayMode";
	public const string mStr_ScreenResolution = "ScreenResolution";
	public const string mStr_AspectRatio = "AspectRatio";
	public const string mStr_LockFramerate = "LockFramerate";
	public const string mStr_QualityLevel = "QualityLevel";
	public const string mStr_ShowSubtitles = "ShowSubtitles";
	public const string mStr_ShowTutorials = "ShowTutorials";
	public const string mStr_MasterVolume = "MasterVolume";
	public const string mStr_MusicVolume = "MusicVolume";
	public const string mStr_SFXVolume = "SFXVolume";
	public const string mStr_Controller_InvertY = "Controller_InvertY";
	public const string mStr_Controller_LookSensitivity = "Controller_LookSensitivity";
	public const string mStr_Mouse_InvertY = "Mouse_InvertY";
	public const string mStr_Mouse_Sensitivity = "Mouse_Sensitivity";
	public const string mStr_Mouse_Acceleration = "Mouse_Acceleration";
	public const string mStr_New_Content_Message_Finished = "New_Content_Message_Finished";
	public const string mStr_PreviousLanguage = "Previous_Language";

	//Have to manually keeps these up to date with associated enum count!!
	private const int COUNT_TUTORIALS_ENCOUNTERED = 16;
	/// <summary>
	/// These lengths size every BitArray in ResetSaveData and in the version 1 upgrade, and Load
	/// rejects a file whose arrays differ. Raising one, say evidence from 9 to 10, makes every
	/// existing save fail that check and be replaced by a fresh default save.
	/// </summary>
	private const int COUNT_COLLECTIBLE_TYPE = 15;
	private const int COUNT_EVIDENCE_TYPE = 9;
	private const int COUNT_DRAWING_TYPE = 6;
	private const int COUNT_LOSTITEM_TYPE = 13;
	
	/// <summary>
	/// Holds all persisted progress; Save serializes this whole value, so each Save* setter
	/// rewrites the complete file rather than one entry.
	/// </summary>
	private SAVEDATA_V02 m_SaveData;
	private static SaveGameController sInstance = null;
	/// <summary>
	/// The first read builds the instance and runs Awake, so the save file is read from disk during
	/// whichever call first touches Instance; later reads reuse that instance.
	/// </summary>
	public static SaveGameController Instance
	{
		get
		{
			if( sInstance == null )
			{
				sInstance = new SaveGameController();
				sInstance.Awake ();
			}
			return sInstance;
		}
	}
	
	public SaveGameController()
	{
	}
	
	private void Awake()
	{
		CheckTypeCounts();
		// Defaults are set before Load so that an empty save file, which Load skips without
		// deserializing, still leaves correctly sized arrays and zeroed fields.
		ResetSaveData();
		Load();
	}
	
	private void CheckTypeCounts()
	{
	}

	private void ResetSaveData()
	{
		CheckTypeCounts();

		// Restores the fresh-game state: level 0, every flag false, and every BitArray replaced by
		// a new all-false array of its fixed length, so earlier contents are dropped rather than
		// cleared.
		m_SaveData.levelUnlocked = 0;
		m_SaveData.beatenLastNormalLevel = false;
		m_SaveData.beatenEpilogue = false;
		m_SaveData.beatenPrologueLevel = false;
		m_SaveData.prologueWarningShown = false;
		m_SaveData.reduceTextureQuality = false;
		m_SaveData.tutorialsEncountered = new System.Collections.BitArray(COUNT_TUTORIALS_ENCOUNTERED);
		m_SaveData.collectiblesFound = new System.Collections.BitArray(COUNT_COLLECTIBLE_TYPE);	
		m_SaveData.evidenceFound = new System.Collections.BitArray(COUNT_EVIDENCE_TYPE);
		m_SaveData.drawingFound = new System.Collections.BitArray(COUNT_DRAWING_TYPE);
		m_SaveData.lostItemFound = new System.Collections.BitArray(COUNT_LOSTITEM_TYPE);
	}

	string GetSavePath ()
	{
		// Without Steam the name is Save.bytes; with Steam initialized the account ID is embedded,
		// e.g. an account ID of 42 gives Save.42.bytes, so each Steam account on the machine gets
		// its own file.
		string savePath = "Save.bytes";

		// Check for Steam
		if ( SteamManager.Initialized )
		{
			savePath = "Save." + SteamUser.GetSteamID().GetAccountID().m_AccountID + ".bytes";
		}

		return savePath;
	}

	//The save file's BinaryFormatter makes only the save file's own types (either version) and refuses any other
	private class SaveDataBinder : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// Matches on the full type name only and ignores the assembly name. Any other type in the
		/// stream throws SerializationException, which in Load ends in a failed upgrade attempt and
		/// a fresh default save, so a new serializable type added to the save record must also be
		/// listed here.
		/// </summary>
		public override Type BindToType( string assemblyName, string typeName )
		{
			if( typeName == typeof(SAVEDATA_V02).FullName ) { return typeof(SAVEDATA_V02); }
			if( typeName == typeof(SAVEDATA).FullName ) { return typeof(SAVEDATA); }
			if( typeName == typeof(System.Collections.BitArray).FullName ) { return typeof(System.Collections.BitArray); }

			throw new System.Runtime.Serialization.SerializationException( "Type " + typeName + " is not allowed in a save file" );
		}
	}
	
	//Loads the save game if one exists, otherwise creates a new one with default values
	public void Load()
	{	
		string localpath = GetSavePath ();
		string path = System.IO.Path.Combine (Application.streamingAssetsPath, localpath); 

		System.IO.FileStream f = null;
		try
		{
			f = System.IO.File.OpenRead( path );
			// A zero-length file is not deserialized: m_SaveData keeps what it held, which on the
			// Awake path is the defaults, and nothing is written back.
			if( f.Length > 0 )
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
					new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();			
				bf.Binder = new SaveDataBinder();
				
				// A version 1 file deserializes as SAVEDATA through the binder and then fails this
				// cast, leaving f open so the catch below takes the upgrade path.
				m_SaveData = (SAVEDATA_V02)bf.Deserialize( f );

				//Ensure the save data isn't broken first!
				if( m_SaveData.tutorialsEncountered.Length != COUNT_TUTORIALS_ENCOUNTERED ||
					m_SaveData.collectiblesFound.Length != COUNT_COLLECTIBLE_TYPE ||
					m_SaveData.evidenceFound.Length != COUNT_EVIDENCE_TYPE ||
					m_SaveData.drawingFound.Length != COUNT_DRAWING_TYPE ||
					m_SaveData.lostItemFound.Length != COUNT_LOSTITEM_TYPE 
				   ) 
				{	
					//Bad save file, close it and throw exception to catch location
					f.Close();
					// Clearing f makes the catch below treat a wrongly sized file like a missing
					// one and overwrite it with defaults; a tutorial array of 15 bits instead of
					// 16, for example, ends up here.
					f = null;
					throw new System.InvalidOperationException( "Save file is the correct version, but data is corrupted!" );
				}
			}
			
			f.Close();			
		}
		catch( System.Exception e )
		{
			Debug.Log( string.Format("{0} Exception caught.", e) ); 
			
			// f is null when OpenRead itself failed, such as when no file exists yet, or when the
			// length check above rejected the data. Failures after a successful open leave f set
			// and lead to the upgrade attempt.
			if( f == null )
			{
				Debug.Log("Creating a new save file!");
				f = System.IO.File.OpenWrite( path );
				f.Close();
				ResetSaveData();
				Save ();
			}
			else
			{
				//Try to check for v1 files and attempt to upgrade them if they exist!
				try
				{
					Debug.Log("Old save file detected... Attempting to upgrade from version 1 to 2");

					// The failed read above has already consumed part of the stream, so reading
					// again as version 1 must start from the first byte.
					f.Seek(0L, SeekOrigin.Begin);
					
					System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf2 = 
						new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();	
					bf2.Binder = new SaveDataBinder();

					// Any failure from here on, including a file that is neither version or holds
					// a type the binder refuses, falls to the inner catch.
					SAVEDATA prevsave = (SAVEDATA)bf2.Deserialize( f );
					// Only these three fields carry over from version 1; the remaining flags are
					// set to false below and lost items start empty.
					m_SaveData.levelUnlocked = prevsave.levelUnlocked;
					m_SaveData.beatenLastNormalLevel = prevsave.beatenLastNormalLevel;
					m_SaveData.beatenEpilogue = prevsave.beatenEpilogue;	

					m_SaveData.tutorialsEncountered = new System.Collections.BitArray(COUNT_TUTORIALS_ENCOUNTERED);
					m_SaveData.collectiblesFound = new System.Collections.BitArray(COUNT_COLLECTIBLE_TYPE);	
					m_SaveData.evidenceFound = new System.Collections.BitArray(COUNT_EVIDENCE_TYPE);
					m_SaveData.drawingFound = new System.Collections.BitArray(COUNT_DRAWING_TYPE);
					m_SaveData.lostItemFound = new System.Collections.BitArray(COUNT_LOSTITEM_TYPE);	

					// Bits are copied by position into the new fixed-length arrays. A shorter old
					// array leaves the trailing bits false, while a longer one makes the indexer
					// throw and sends control to the inner catch, which starts over.
					for( int i = 0; i < prevsave.tutorialsEncountered.Length; ++i )
						{ m_SaveData.tutorialsEncountered[i] = prevsave.tutorialsEncountered[i]; }
					for( int i = 0; i < prevsave.collectiblesFound.Length; ++i )
						{ m_SaveData.collectiblesFound[i] = prevsave.collectiblesFound[i]; }
					for( int i = 0; i < prevsave.evidenceFound.Length; ++i )
						{ m_SaveData.evidenceFound[i] = prevsave.evidenceFound[i]; }
					for( int i = 0; i < prevsave.drawingFound.Length; ++i )
						{ m_SaveData.drawingFound[i] = prevsave.drawingFound[i]; }

					m_SaveData.lostItemFound = new System.Collections.BitArray(COUNT_LOSTITEM_TYPE);	
					
					m_SaveData.beatenPrologueLevel = false;
					m_SaveData.prologueWarningShown = false;
					m_SaveData.reduceTextureQuality = false;

					f.Close();
					// Writing back at once stores the upgraded data in the version 2 layout, so
					// the next Load deserializes it directly.
					Save ();
					Debug.Log("Upgrade to save game version 2 complete");
				}
				catch( System.Exception e2 )
				{	
					Debug.LogError( string.Format("{0} Exception caught.", e2) ); 	
					Debug.Log("Clearing existing save file and creating a new one!");

					//Eh, could be an old version or corrupted save data... Just start a new save :(
					f.Close();
					// The reset is needed because a failed upgrade may already have copied some
					// fields into m_SaveData; the default record is then written over the
					// unreadable file.
					ResetSaveData();
					Save ();
				}
			}
		}
	}
	
	//Saves data to the default save game file
	public void Save()
	{		
		// Failures are only logged: the caller is not told, and the in-memory record keeps the
		// change even when the file does not.
		try
		{
			string localpath = GetSavePath();
			string path = System.IO.Path.Combine( Application.streamingAssetsPath, localpath);

			System.IO.FileStream f = System.IO.File.OpenWrite( path );
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = 
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();			

			bf.Serialize( f, m_SaveData );
			f.Close();
		}
		catch( System.Exception e )
		{
			Debug.LogError( string.Format("{0} Exception caught.", e) ); 
		}
	}

	/////SAVE FUNCTIONS/////
	
	private int GetByteArrayIndexForTutorials( TutorialText.TutorialType type )
	{
		// Each position here is a bit index in the saved file, so reordering the cases changes
		// what existing saves mean. A value with no case yields -1, which makes BitArray.Set in
		// SaveTutorial throw ArgumentOutOfRangeException.
		int index = -1;
		switch( type )
		{
			case TutorialText.TutorialType.SURVIVE_THE_NIGHT:	index = 0; break;
			case TutorialText.TutorialType.DONT_WAKE_HIM:		index = 1; break;
			case TutorialText.TutorialType.KEEP_MOVING:			index = 2; break;
			case TutorialText.TutorialType.CANDLE_SAFETY:		index = 3; break;
			case TutorialText.TutorialType.RUN:					index = 4; break;
			case TutorialText.TutorialType.PICKUP:				index = 5; break;
			case TutorialText.TutorialType.COLLECT_DRAWING:		index = 6; break;
			case TutorialText.TutorialType.COLLECT_ITEM:		index = 7; break;
			case TutorialText.TutorialType.MATCH:				index = 8; break;
			case TutorialText.TutorialType.LIGHT_CANDLE_MATCH:	index = 9; break;
			case TutorialText.TutorialType.LIGHT_CANDLE_CANDLE:	index = 10; break;
			case TutorialText.TutorialType.STRUGGLE:			index = 11; break;
			case TutorialText.TutorialType.SKIP_TO_GRAVEYARD:	index = 12; break;
			case TutorialText.TutorialType.CHECK_MAP:			index = 13; break;
			case TutorialText.TutorialType.PICK_UP_ITEM:		index = 14; break;
			case TutorialText.TutorialType.PLACE_ITEM:			index = 15; break;
		}
		
		return index;
	}
	
	private int GetByteArrayIndexForCollectibles( Collectible.COLLECTIBLETYPE type )
	{
		// Same scheme as the tutorial mapping: positions 0 to 14 cover the 15 collectible bits,
		// and an unmapped value returns -1.
		int index = -1;
		switch( type )
		{
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_1:	index = 0; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_2:	index = 1; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_TIMOTHY_3:	index = 2; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_1:	index = 3; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_2:	index = 4; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_LILLIAN_3:	index = 5; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_1:	index = 6; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_2:	index = 7; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_THOMAS_3:	index = 8; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_1:	index = 9; break;	
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_2:	index = 10; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_BENNY_3:	index = 11; break;	
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_1:	index = 12; break;	
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_2:	index = 13; break;
			case Collectible.COLLECTIBLETYPE.COLLECTIBLE_CALEB_3:	index = 14; break;
		}
		
		return index;
	}

	private int GetByteArrayIndexForEvidence( Evidence.EVIDENCETYPE type )
	{
		// Positions 0 to 8 fill the 9 evidence bits, each one less than the number in its enum
		// name.
		int index = -1;
		switch( type )
		{
			case Evidence.EVIDENCETYPE.EVIDENCE_1:	index = 0; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_2:	index = 1; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_3:	index = 2; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_4:	index = 3; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_5:	index = 4; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_6:	index = 5; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_7:	index = 6; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_8:	index = 7; break;
			case Evidence.EVIDENCETYPE.EVIDENCE_9:	index = 8; break;
		}
		
		return index;
	}

	private int GetByteArrayIndexForDrawing( Drawing.DRAWINGTYPE type )
	{
		int index = -1;
		switch( type )
		{
			case Drawing.DRAWINGTYPE.DRAWING_01:	index = 0; break;
			case Drawing.DRAWINGTYPE.DRAWING_02:	index = 1; break;
			case Drawing.DRAWINGTYPE.DRAWING_03:	index = 2; break;
			case Drawing.DRAWINGTYPE.DRAWING_04:	index = 3; break;
			case Drawing.DRAWINGTYPE.DRAWING_05:	index = 4; break;
			case Drawing.DRAWINGTYPE.DRAWING_06:	index = 5; break;
		}
		
		return index;
	}


	private int GetByteArrayIndexForLostItem( LostItem.LOSTITEMTYPE type )
	{
		// Positions 0 to 12 fill the 13 lost item bits; the prerequisite helpers near the end
		// address the lowest of these bits by plain position.
		int index = -1;
		switch( type )
		{
			case LostItem.LOSTITEMTYPE.LOSTITEM_01:				index = 0; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_02:				index = 1; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_03:				index = 2; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_04:				index = 3; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_05:				index = 4; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_06:				index = 5; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_07:				index = 6; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_08:				index = 7; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_09:				index = 8; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_10:				index = 9; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_11:				index = 10; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_12:				index = 11; break;
			case LostItem.LOSTITEMTYPE.LOSTITEM_13:				index = 12; break;
		}
		
		return index;
	}

	public void SaveLevelUnlocked( int level )
	{
		// Every Save* setter writes through to disk immediately, so each call costs a full
		// serialization of the record.
		m_SaveData.levelUnlocked = level;
		Save ();
	}
	
	
	public void SaveBeatenEpilogue( bool wasBeaten ) 
	{ 
		m_SaveData.beatenEpilogue = wasBeaten; 
		Save();
	}
	
	public void SaveBeatenLastNormalLevel( bool wasBeaten ) 
	{ 
		m_SaveData.beatenLastNormalLevel = wasBeaten; 
		Save();
	}

	public void SaveBeatenPrologue( bool wasBeaten ) 
	{ 
		m_SaveData.beatenPrologueLevel = wasBeaten; 
		Save();
	}

	public void SavePrologueWarningWasShown( bool wasShown ) 
	{ 
		m_SaveData.prologueWarningShown = wasShown; 
		Save();
	}

	public void SaveReduceTextureQuality( bool wasReduced )
	{ 
		m_SaveData.reduceTextureQuality = wasReduced; 
		Save();
	}

	public void SaveTutorial( TutorialText.TutorialType tutorial, bool onoff ) 
	{ 
		// A tutorial type with no mapped position gives -1 here, and Set throws before anything is
		// saved.
		int bytearrayindex = GetByteArrayIndexForTutorials( tutorial );
		m_SaveData.tutorialsEncountered.Set( bytearrayindex, onoff ); 
		Save();
	}

	public void SaveCollectible( Collectible.COLLECTIBLETYPE collectible, bool onoff ) 
	{ 
		int bytearrayindex = GetByteArrayIndexForCollectibles( collectible );
		m_SaveData.collectiblesFound.Set( bytearrayindex, onoff ); 
		Save();
	}

	public void SaveEvidence( Evidence.EVIDENCETYPE evidence, bool onoff ) 
	{ 
		int bytearrayindex = GetByteArrayIndexForEvidence( evidence );
		m_SaveData.evidenceFound.Set( bytearrayindex, onoff ); 
		Save();
	}

	public void SaveDrawing( Drawing.DRAWINGTYPE drawing, bool onoff ) 
	{ 
		int bytearrayindex = GetByteArrayIndexForDrawing( drawing );
		m_SaveData.drawingFound.Set( bytearrayindex, onoff ); 
		Save();
	}
	
	public void SaveLostItem( LostItem.LOSTITEMTYPE li, bool onoff ) 
	{ 
		int bytearrayindex = GetByteArrayIndexForLostItem( li );
		m_SaveData.lostItemFound.Set( bytearrayindex, onoff ); 
		Save();
	}

	/////LOAD FUNCTIONS/////

	public int GetLevelUnlocked()
	{
		return m_SaveData.levelUnlocked;
	}

	public bool GetBeatenEpilogue()
	{
		return m_SaveData.beatenEpilogue;
	}
	
	public bool GetBeatenLastNormalLevel()
	{
		return m_SaveData.beatenLastNormalLevel;
	}

	public bool GetBeatenPrologue()
	{
		return m_SaveData.beatenPrologueLevel;
	}
	
	public bool GetPrologueWarningWasShown()
	{
		return m_SaveData.prologueWarningShown;
	}

	public bool GetReduceTextureQuality()
	{
		return m_SaveData.reduceTextureQuality;
	}
	
	public bool GetTutorial( TutorialText.TutorialType tutorial )
	{
		// Reads at the enum's integer value, while SaveTutorial writes at the mapped index. A
		// saved tutorial reads back only when its value's number equals its mapped position, e.g.
		// RUN needs the value 4; the other bit getters below follow the same rule.
		return m_SaveData.tutorialsEncountered.Get ((int)tutorial);
	}

	public bool GetCollection( Collectible.COLLECTIBLETYPE collectible )
	{
		return m_SaveData.collectiblesFound.Get((int)collectible);
	}
	
	public bool GetEvidence( Evidence.EVIDENCETYPE evidence )
	{
		return m_SaveData.evidenceFound.Get((int)evidence);
	}
	
	public bool GetDrawing( Drawing.DRAWINGTYPE drawing )
	{
		return m_SaveData.drawingFound.Get((int)drawing);
	}
	
	public bool GetLostItem( LostItem.LOSTITEMTYPE li )
	{
		return m_SaveData.lostItemFound.Get((int)li);
	}

	public void UpdateQualitySettingsFromSave()
	{
		// Quality level 3 is used when nothing was stored; the second argument asks Unity to apply
		// expensive changes too. vSync is 1 only when LockFramerate was stored as true.
		QualitySettings.SetQualityLevel(this.GetInt( mStr_QualityLevel, 3 ), true);
		if( !this.GetBool( mStr_LockFramerate, false ) ) { QualitySettings.vSyncCount = 0; }
		else { QualitySettings.vSyncCount = 1; }
	}


	public void SetBool(string key, bool on)
	{
		PlayerPrefs.SetInt( key, on ? 1 : 0);
	}
	
	public bool GetBool(string key, bool defaultValue = false)
	{
		// -1 marks a missing key, so the caller's default is returned. Any stored value other than
		// 1, such as 0 or 5, reads as false, and a key set to -1 through SetInt looks missing.
		int default_int = -1;
		int get_int = PlayerPrefs.GetInt( key, default_int );
		if (get_int == default_int)
		{
			return defaultValue;
		}
		return get_int == 1 ? true : false;
	}
	
	public void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat( key, value );
	}
	
	public float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat( key, defaultValue );
	}
	
	public void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt( key, value );
	}
	
	public int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt( key, defaultValue );
	}
	
	public void SetString(string key, string name)
	{
		PlayerPrefs.SetString( key, name );
	}
	
	public string GetString(string key, string defaultString)
	{
		// When the lookup yields the null sentinel, the caller's defaultString is returned; any
		// other stored text comes back unchanged.
		string default_string = null;
		string get_string = PlayerPrefs.GetString( key, default_string );
		if (get_string == default_string)
		{
			return defaultString;
		}
		return get_string;
	}

	public void DeleteSaveData()
	{
		// Clears every PlayerPrefs key, settings included, before resetting game progress.
		PlayerPrefs.DeleteAll();

		DeleteGameSaveData();
		
		SceneManager.Instance.SelectedLevel = -1;
	}

	public void DeleteGameSaveData()
	{
		// Clears progress in place. The arrays keep their lengths, so the file written by the Save
		// below still passes Load's length check.
		m_SaveData.levelUnlocked = 0;
		m_SaveData.beatenEpilogue = false;
		m_SaveData.beatenLastNormalLevel = false;
		m_SaveData.beatenPrologueLevel = false;
		m_SaveData.prologueWarningShown = false;
		m_SaveData.reduceTextureQuality = false;

		for( int i=0; i<m_SaveData.tutorialsEncountered.Count; ++i ) { m_SaveData.tutorialsEncountered.Set(i, false); }
		for( int i=0; i<m_SaveData.collectiblesFound.Count; ++i ) { m_SaveData.collectiblesFound.Set(i, false); }
		for( int i=0; i<m_SaveData.evidenceFound.Count; ++i ) { m_SaveData.evidenceFound.Set(i, false); }
		for( int i=0; i<m_SaveData.drawingFound.Count; ++i ) { m_SaveData.drawingFound.Set(i, false); }
		for( int i=0; i<m_SaveData.lostItemFound.Count; ++i ) { m_SaveData.lostItemFound.Set(i, false); } 

		// Clear player pref events.
		PlayerPrefs.DeleteKey("EVENT_FLASHBACK");
		PlayerPrefs.DeleteKey("TimothyIntroEvent");
		PlayerPrefs.DeleteKey("LillianIntroEvent");
		PlayerPrefs.DeleteKey("ThomasIntroEvent");
		PlayerPrefs.DeleteKey("PrequelGraveyardSkip");

		Save();
		
		SceneManager.Instance.SelectedLevel = -1;
	}

	public bool IsThereAnyGameSaveData()
	{
		// Returns true at the first field that differs from the fresh-game defaults,
		// reduceTextureQuality included. Right after ResetSaveData it returns false, and a single
		// set collectible bit makes it true.
		if( m_SaveData.levelUnlocked > 0 ) { return true; }

		if( m_SaveData.beatenEpilogue ) { return true; }
		if( m_SaveData.beatenLastNormalLevel ) { return true; }
		if( m_SaveData.beatenPrologueLevel ) { return true; }
		if( m_SaveData.prologueWarningShown ) { return true; }
		if( m_SaveData.reduceTextureQuality ) { return true; }
		
		for( int i=0; i<m_SaveData.tutorialsEncountered.Count; ++i ) { if( m_SaveData.tutorialsEncountered.Get(i) ) {return true; } }
		for( int i=0; i<m_SaveData.collectiblesFound.Count; ++i ) { if( m_SaveData.collectiblesFound.Get(i) ) {return true; } }
		for( int i=0; i<m_SaveData.evidenceFound.Count; ++i ) { if( m_SaveData.evidenceFound.Get(i) ) {return true; } }
		for( int i=0; i<m_SaveData.drawingFound.Count; ++i ) { if( m_SaveData.drawingFound.Get(i) ) {return true; } }
		for( int i=0; i<m_SaveData.lostItemFound.Count; ++i ) { if( m_SaveData.lostItemFound.Get(i) ) {return true; } }
		
		return false;
	}

	public bool DoesThePlayerHaveAllCollectables()
	{
		// True only when all 15 collectible bits are set; the first unset one returns false.
		for( int i=0; i<m_SaveData.collectiblesFound.Count; ++i ) { if( !m_SaveData.collectiblesFound.Get(i) ) { return false; } }
		return true;
	}
	
	public bool IsThePrequelLevelUnlocked()
	{
		// Checks lost item positions from 0 up to one below the numeric value of
		// PREREQ_LOSTITEMS_COUNT, casting each position to the enum. If that value were 3,
		// positions 0, 1 and 2 would all be needed.
		for( int i = 0; i < (int)LostItem.LOSTITEMTYPE.PREREQ_LOSTITEMS_COUNT; ++i )
		{
			if( !GetLostItem( (LostItem.LOSTITEMTYPE)i ) ) { return false; }
		}
		return true;
	}

	public void UnlockAllCollectables()
	{
		// The unlock helpers change only the in-memory record; nothing reaches the file until a
		// later call runs Save.
		for( int i=0; i<m_SaveData.collectiblesFound.Count; ++i ) { m_SaveData.collectiblesFound.Set(i, true); }
	}

	public void UnlockAllEvidence()
	{
		for( int i=0; i<m_SaveData.evidenceFound.Count; ++i ) { m_SaveData.evidenceFound.Set(i, true); }
	}
	
	public void UnlockAllDrawings()
	{
		for( int i=0; i<m_SaveData.drawingFound.Count; ++i ) { m_SaveData.drawingFound.Set(i, true); }
	}
	
	public void UnlockAllLostItems()
	{
		for( int i=0; i<m_SaveData.lostItemFound.Count; ++i ) { m_SaveData.lostItemFound.Set(i, true); }
	}
	
	public void UnlockAllPrereqLostItems()
	{
		// Sets exactly the positions IsThePrequelLevelUnlocked checks, so that check returns true
		// afterwards. A count above 13 would make Set throw.
		for( int i = 0; i < (int)LostItem.LOSTITEMTYPE.PREREQ_LOSTITEMS_COUNT; ++i ) { m_SaveData.lostItemFound.Set(i, true); }
	}
	
}
