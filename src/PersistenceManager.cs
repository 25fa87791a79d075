/*
 * Saves and loads the whole game as one XML document. Start registers each persisting manager
 * under a key. Save writes an AcademiaSave root with a Build attribute and one child element per
 * manager, in registration order. Loading hands each child element to the manager registered under
 * its tag name. Save, load, auto-save and new-game requests arrive as signals hooked in Awake and
 * removed in OnDestroy. Static members list, count and delete the .xml files in the saves folder,
 * and saves from builds below LAST_SUPPORTED_BUILD are refused with a modal message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common.GameStates;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using UnityEngine;
using Common;
using Common.Debugging;
using UnityEngine.SceneManagement;

namespace Game
{
	/// <summary>
	/// Used to deal with save files, loading them and such.
	/// </summary>
	internal class PersistenceManager : AcademiaComponent
	{
		/// <summary>
		/// Game variables read at runtime: whether to load a save at startup, which file to load,
		/// and the build number stamped into each save.
		/// </summary>
		private static readonly BoolGameVariable AUTO_LOAD_SAVE_FILE = new BoolGameVariable("AutoLoadSaveFile");
		private static readonly StringGameVariable DEFAULT_SAVE_FILE = new StringGameVariable("DefaultSaveFile");
		private static readonly StringGameVariable BUILD_NUMBER = new StringGameVariable("BuildNumber");

		/// <summary>
		/// Resolver for the GetLastSaveFilename query; returns null until a manual save or load
		/// sets the name.
		/// </summary>
		private object ResolveLastSaveFilename(IQueryRequest request)
		{
			return this.lastSaveFilename;
		}
		
		private string savesFolder;
		private string savePath;
		private string lastSaveFilename;

		private class ManagerEntry : SerializedPair<string, AcademiaComponent> {}
		/// <summary>
		/// Registration order is the order of elements written into a save file.
		/// </summary>
		private SimpleList<ManagerEntry> persistingManagers = new SimpleList<ManagerEntry>();

		/// <summary>
		/// Keys double as XML element names; renaming one leaves that element in existing saves
		/// unmatched, and LoadFromManagers skips it without error.
		/// </summary>
		private const string GROUND_GENERATOR = "GroundGenerator";
		private const string DAY_TIMER = "DayTimer";
		private const string CLASSROOM_MANAGER = "ClassroomManager";
		private const string FOOD_MANAGER = "FoodManager";
		private const string REFRIGERATOR_MANAGER = "RefrigeratorManager";
		private const string CANTEEN_TABLE_MANAGER = "CanteenTableManager";
		private const string KITCHEN_SINK_MANAGER = "KitchenSinkManager";
		private const string PLATE_COUNTER_MANAGER = "PlateCounterManager";
		private const string DIRT_MANAGER = "DirtManager";
		private const string LITTER_MANAGER = "LitterManager";
		private const string TRASH_CAN_MANAGER = "TrashCanManager";
		private const string TRASH_DUMPSTER_MANAGER = "TrashDumpsterManager";
		private const string OBJECTS_MANAGER = "ObjectsManager";
		private const string ZONE_MANAGER = "ZoneManager";
		private const string STUDENT_MANAGER = "StudentManager";
		private const string TEACHERS_MANAGER = "TeachersManager";
		private const string SCHOOL_MANAGER = "SchoolManager";
		private const string TRANSFEREES_ADMISSIONS_HANDLER = "TransfereesAdmissionsHandler";
		private const string WORLD_CAMERA = "WorldCamera";
		private const string WORKERS_MANAGER = "WorkersManager";
		private const string COOKS_MANAGER = "CooksManager";
		private const string JANITORS_MANAGER = "JanitorsManager";
		private const string NURSES_MANAGER = "NursesManager";
		private const string GRANTS_HANDLER = "GrantsHandler";
		private const string EVALUATION_HANDLER = "EvaluationHandler";
		private const string NAMES_POOL = "NamesPool";
		private const string TEACHERS_POOL = "TeachersPool";
		private const string OFFICE_MANAGER = "OfficeManager";
		private const string PRINCIPAL_MANAGER = "PrincipalManager";
		private const string ROUTE_MANAGER = "RouteManager";

		/// <summary>
		/// Saves whose Build attribute is below this value are refused on load.
		/// </summary>
		private const int LAST_SUPPORTED_BUILD = 50;

		public const string PATH_SUFFIX = "/Saves";

		private const string FILE_EXTENSION = "xml";

		/// <summary>
		/// Marker put into auto-save file names; GetAutosaveCount and GetAutosaveIndex find
		/// auto-saves by checking that names contain it.
		/// </summary>
		private const string AUTOSAVE = "AUTOSAVE";

		private void Awake()
		{
			savesFolder = Application.persistentDataPath + PATH_SUFFIX;
			Debug.Log("Saves Folder: " + savesFolder);
			// Provisional path; Load and ProcessSave overwrite it with the file actually used.
			savePath = savesFolder + "/" + DEFAULT_SAVE_FILE.Value;
			if(!Directory.Exists(savesFolder))
			{
				Directory.CreateDirectory(savesFolder);
			}

			// Each listener here has a matching removal in OnDestroy.
			GameSignals.PROCESS_SAVE.AddListener(this.ProcessSave);
			GameSignals.PROCESS_LOAD.AddListener(this.ProcessLoad);
			GameSignals.AUTO_SAVE.AddListener(this.OnAutoSave);
			GameSignals.LOAD_NEW_GAME.AddListener(this.LoadNewGame);
			QuerySystem.RegisterResolver("GetLastSaveFilename", this.ResolveLastSaveFilename);
		}

        private void OnDestroy()
        {
            GameSignals.PROCESS_SAVE.RemoveListener(this.ProcessSave);
            GameSignals.PROCESS_LOAD.RemoveListener(this.ProcessLoad);
            GameSignals.AUTO_SAVE.RemoveListener(this.OnAutoSave);
            GameSignals.LOAD_NEW_GAME.RemoveListener(this.LoadNewGame);
            QuerySystem.RemoveResolver("GetLastSaveFilename");
        }

		private void Start()
		{
			//need to add persisting managers before trying to load save game
			GameObject groundRoot = GameObject.Find("GroundRoot");
			// The ground root is optional. Without it no GroundGenerator entry exists, so that
			// element is neither saved nor loaded. The other managers are looked up with
			// GetRequiredComponent.
			if(groundRoot != null)
			{
				this.AddPersistingManager(GROUND_GENERATOR, groundRoot.GetComponent<GridMeshHandler>());
			}
			this.AddPersistingManager(DAY_TIMER, UnityUtils.GetRequiredComponent<DayTimer>("DayTimerRoot"));
			this.AddPersistingManager(DIRT_MANAGER, UnityUtils.GetRequiredComponent<DirtManager>(DIRT_MANAGER));
			this.AddPersistingManager(CLASSROOM_MANAGER, UnityUtils.GetRequiredComponent<ClassroomManager>(CLASSROOM_MANAGER));
			this.AddPersistingManager(FOOD_MANAGER, UnityUtils.GetRequiredComponent<FoodManager>(FOOD_MANAGER));
			this.AddPersistingManager(REFRIGERATOR_MANAGER, UnityUtils.GetRequiredComponent<RefrigeratorManager>(REFRIGERATOR_MANAGER));
			this.AddPersistingManager(CANTEEN_TABLE_MANAGER, UnityUtils.GetRequiredComponent<TableManager>(CANTEEN_TABLE_MANAGER));
			this.AddPersistingManager(KITCHEN_SINK_MANAGER, UnityUtils.GetRequiredComponent<KitchenSinkManager>(KITCHEN_SINK_MANAGER));
			this.AddPersistingManager(PLATE_COUNTER_MANAGER, UnityUtils.GetRequiredComponent<PlateCounterManager>(PLATE_COUNTER_MANAGER));
			this.AddPersistingManager(LITTER_MANAGER, UnityUtils.GetRequiredComponent<LitterManager>(LITTER_MANAGER));
			this.AddPersistingManager(TRASH_CAN_MANAGER, UnityUtils.GetRequiredComponent<TrashCanManager>(TRASH_CAN_MANAGER));
			this.AddPersistingManager(TRASH_DUMPSTER_MANAGER, UnityUtils.GetRequiredComponent<TrashDumpsterManager>(TRASH_DUMPSTER_MANAGER));
			this.AddPersistingManager(OBJECTS_MANAGER, UnityUtils.GetRequiredComponent<ObjectsManager>("ObjectsRoot"));
			this.AddPersistingManager(ZONE_MANAGER, UnityUtils.GetRequiredComponent<ZoneManager>("ZoneRoot"));
			this.AddPersistingManager(STUDENT_MANAGER, UnityUtils.GetRequiredComponent<StudentManager>(STUDENT_MANAGER));
			this.AddPersistingManager(TEACHERS_MANAGER, UnityUtils.GetRequiredComponent<TeachersManager>(TEACHERS_MANAGER));
			this.AddPersistingManager(WORKERS_MANAGER, UnityUtils.GetRequiredComponent<WorkersManager>("WorkersRoot"));
			this.AddPersistingManager(COOKS_MANAGER, UnityUtils.GetRequiredComponent<CooksManager>(COOKS_MANAGER));
			this.AddPersistingManager(JANITORS_MANAGER, UnityUtils.GetRequiredComponent<JanitorsManager>(JANITORS_MANAGER));
			this.AddPersistingManager(NURSES_MANAGER, UnityUtils.GetRequiredComponent<NursesManager>(NURSES_MANAGER));
			this.AddPersistingManager(SCHOOL_MANAGER, UnityUtils.GetRequiredComponent<SchoolManager>("SchoolRoot"));
			this.AddPersistingManager(TRANSFEREES_ADMISSIONS_HANDLER, UnityUtils.GetRequiredComponent<TransfereeAdmissionsHandler>("TransfereeAdmissionsRoot"));
			this.AddPersistingManager(GRANTS_HANDLER, UnityUtils.GetRequiredComponent<GrantsHandler>(GRANTS_HANDLER));
			this.AddPersistingManager(EVALUATION_HANDLER, UnityUtils.GetRequiredComponent<EvaluationPanelHandler>("EvaluationPanelRoot"));
			this.AddPersistingManager(NAMES_POOL, UnityUtils.GetRequiredComponent<NamesPool>(NAMES_POOL));
			this.AddPersistingManager(TEACHERS_POOL, UnityUtils.GetRequiredComponent<TeachersPool>(TEACHERS_POOL));
			this.AddPersistingManager(ROUTE_MANAGER, UnityUtils.GetRequiredComponent<RouteManager>("RoutesRoot"));
			this.AddPersistingManager(OFFICE_MANAGER, UnityUtils.GetRequiredComponent<OfficeManager>(OFFICE_MANAGER));
			this.AddPersistingManager(PRINCIPAL_MANAGER, UnityUtils.GetRequiredComponent<PrincipalManager>(PRINCIPAL_MANAGER));
			this.AddPersistingManager(WORLD_CAMERA, UnityUtils.GetRequiredComponent<WorldCamera>(WORLD_CAMERA));

			if(AUTO_LOAD_SAVE_FILE.Value)
			{
				StartCoroutine(this.LoadDefault());
			}
		}

		private IEnumerator LoadDefault()
		{
			// Defers the load by one frame, so it runs after the Start calls of the current frame.
			yield return null;
			if(!string.IsNullOrEmpty(DEFAULT_SAVE_FILE.Value))
			{
				// CLEAR_ALL is dispatched before managers receive the saved data.
				GameSignals.CLEAR_ALL.Dispatch();
				this.Load(DEFAULT_SAVE_FILE.Value);
			}
		}
		private void AddPersistingManager(string key, AcademiaComponent manager)
		{
			ManagerEntry pair = new ManagerEntry();
			pair.First = key;
			pair.Second = manager;
			this.persistingManagers.Add(pair);
		}

		private void Save(string path)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// The using block disposes the writer, closing the file, even if a manager's Serialize
			// throws.
			using(XmlWriter writer = XmlWriter.Create(path, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("AcademiaSave");
				// Written as the raw string of BUILD_NUMBER; LoadXml reads it back as an int to
				// compare with LAST_SUPPORTED_BUILD.
				writer.WriteAttributeString("Build", BUILD_NUMBER.Value);
				for(int i=0; i<this.persistingManagers.Count; i++)
				{
					writer.WriteStartElement(this.persistingManagers[i].First);
					this.persistingManagers[i].Second.Serialize(writer);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			}

			Debug.Log("Saved to " + path);
		}

		private void Load(string fileName)
		{
			this.savePath = this.savesFolder + "/" + fileName;
			// A missing save is created by copying the default map to that path, so loading an
			// unknown name starts from the default map under that name.
			if(!File.Exists(this.savePath))
			{
				string source = Application.streamingAssetsPath + "/BaseGame/Data/DefaultMap.xml";
				File.Copy(source, this.savePath);
				Debug.Log("File does not exist: " + this.savePath);
			}
			
			this.LoadXml(savePath);
		}

		private void LoadNewGame()
		{
			string target = this.savesFolder + "/NewGame.xml";
			string source = Application.streamingAssetsPath + "/BaseGame/Data/DefaultMap.xml";
			// Overwrites NewGame.xml with the default map on every call, so a new game never
			// inherits an earlier NewGame.xml.
			File.Copy(source, target, true);
			this.LoadXml(target);
		}

		private void LoadXml(string fullPath)
		{
			SimpleXmlReader xmlReader = new SimpleXmlReader();
			string contents = File.ReadAllText(fullPath);
			SimpleXmlNode root = xmlReader.Read(contents).FindFirstNodeInChildren("AcademiaSave");
			// If the document has no AcademiaSave element, nothing is deserialized but
			// DESERIALIZATION_DONE is still dispatched.
			if(root != null)
			{
				int loadedBuildNumber = root.GetAttributeAsInt("Build");
				// Example: a save with Build 49 is refused, and the message is formatted with
				// "0050". The method returns before DESERIALIZATION_DONE is dispatched.
				if(loadedBuildNumber < LAST_SUPPORTED_BUILD)
				{
					Signal showModalMessage = GameSignals.SHOW_MODAL_MESSAGE;
					showModalMessage.ClearParameters();
					showModalMessage.AddParameter("HeaderText", LocalizationCenter.GetTranslation("LoadGame"));
					string notSupported = LocalizationCenter.GetTranslation("SavesNoLongerSupported");
					showModalMessage.AddParameter("BodyText", notSupported.FormatWith(LAST_SUPPORTED_BUILD.ToString("0000")));
					showModalMessage.Dispatch();
					return;
				}
				// An exception from any manager stops the remaining managers from loading.
				// Managers already deserialized keep the loaded state, and DESERIALIZATION_DONE is
				// not dispatched.
				try
				{
					this.LoadFromManagers(root);
				}
				catch(Exception exception)
				{
					Debug.LogError(exception);
					Debug.LogError(exception.StackTrace);
					Signal showModalMessage = GameSignals.SHOW_MODAL_MESSAGE;
					showModalMessage.ClearParameters();
					showModalMessage.AddParameter("HeaderText", LocalizationCenter.GetTranslation("LoadGame"));
					showModalMessage.AddParameter("BodyText", LocalizationCenter.GetTranslation("ErrorDuringLoading"));
					showModalMessage.Dispatch();
					return;
				}
			}
			GameSignals.DESERIALIZATION_DONE.Dispatch();
		}

		private void LoadFromManagers(SimpleXmlNode root)
		{
			// Follows the order of elements in the file, not registration order. Unknown tags are
			// ignored, and managers whose element is absent are left untouched.
			for(int i=0; i<root.Children.Count; i++)
			{
				var child = root.Children[i];
				var manager = this.Find(child.TagName);
				if(manager != null)
				{
					manager.Deserialize(child);
				}
			}
		}
		
		/// <summary>
		/// Linear scan returning the first entry with the key, or null when none matches.
		/// </summary>
		private AcademiaComponent Find(string managerKey)
		{
			for(int i=0; i<this.persistingManagers.Count; i++)
			{
				if(this.persistingManagers[i].First == managerKey)
				{
					return this.persistingManagers[i].Second;
				}
			}
			
			return null;
		}


		/// <summary>
		/// Counts files whose extension contains "xml"; returns 0 when the saves folder does not
		/// exist.
		/// </summary>
		public static int FileCount
		{
			get
			{
				int count = 0;

				DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);
				if(!dir.Exists)
				{
					return count;
				}
				
				FileInfo[] files = dir.GetFiles();
				foreach(FileInfo file in files)
				{
					if(file.Extension.Contains(FILE_EXTENSION))
					{
						count++;
					}
				}

				return count;
			}
		}

		public static string GetName(int index)
		{
			// Indexes a list rebuilt from the folder on each call, so the index must come from the
			// current directory contents.
			return SlotNames[index];
		}


		/// <summary>
		/// Exact, case-sensitive match on fileName plus ".xml"; returns false when the folder is
		/// missing.
		/// </summary>
		public static bool HasFile(string fileName)
		{
			DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);
			if(dir.Exists)
			{
				FileInfo[] files = dir.GetFiles();

				foreach(FileInfo file in files)
				{
					if(file.Name == fileName + ".xml")
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Rebuilds the list on every access by scanning the folder. Order follows
		/// DirectoryInfo.GetFiles, which does not promise any sorting.
		/// </summary>
		public static List<string> SlotNames
		{
			get
			{
				List<string> names = new List<string>();

				DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);
				FileInfo[] files = dir.GetFiles();
				foreach(FileInfo file in files)
				{
					// make sure to include only xml
					if(file.Extension.Contains(FILE_EXTENSION))
					{
						names.Add(GetSlotDisplayName(file));
					}
				}

				return names;
			}
		}

		private static string GetSlotDisplayName(FileInfo file)
		{
			// Removes every ".xml" occurrence in the name to form the slot name shown for the
			// file.
			return file.Name.Replace(".xml", string.Empty);
		}

		/// <summary>
		/// Deletes every file in the saves folder whose name equals fileName plus ".xml".
		/// </summary>
		public static void DeleteSave(string fileName)
		{
			DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + PATH_SUFFIX);
			FileInfo[] files = dir.GetFiles();
			foreach(FileInfo file in files)
			{
				if(file.Name.Equals(fileName + ".xml"))
				{
					Debug.Log("Deleted " + file.Name);
					file.Delete();
				}
			}
		}

		private int GetAutosaveCount()
		{
			int count = 0;
			// Each loop iteration reads SlotNames, which rescans the saves folder.
			for(int i=0; i<PersistenceManager.SlotNames.Count; i++)
			{
				if(PersistenceManager.SlotNames[i].Contains(AUTOSAVE))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns the position of the first auto-save in SlotNames order, or 0 if none is found.
		/// </summary>
		private int GetAutosaveIndex()
		{
			for(int i=0; i<PersistenceManager.SlotNames.Count; i++)
			{
				if(PersistenceManager.SlotNames[i].Contains(AUTOSAVE))
				{
					return i;
				}
			}
			// should not reach
			return 0;
		}

		private void ProcessSave(ISignalParameters parameters)
		{
			// The parameter is converted with ToString, and the save goes to savesFolder/Name.xml;
			// the same name is what the query resolver returns.
			this.lastSaveFilename = parameters.GetParameter("Name").ToString();
			this.savePath = string.Format("{0}/{1}.xml", this.savesFolder, this.lastSaveFilename);
			this.Save(this.savePath);
		}

		private void ProcessLoad(ISignalParameters parameters)
		{
			// Uses "as string", so a non-string parameter yields null, and the loaded file name is
			// then just ".xml".
			this.lastSaveFilename = parameters.GetParameter("Name") as string;
			this.Load(this.lastSaveFilename + ".xml");
		}

		private void LoadNewGame(ISignalParameters parameters)
		{
			this.LoadNewGame();
		}

		/// <summary>
		/// Builds the name "AUTOSAVE - month-day hour-minute". PadLeft(1) adds nothing, so 09:05 on
		/// 3 March gives "AUTOSAVE - 3-3 9-5.xml".
		/// </summary>
		private void OnAutoSave(ISignalParameters parameters)
		{
			DateTime now = DateTime.Now;
			string datePart = string.Format("{0}-{1}", now.Month, now.Day);
			string timePart = string.Format("{0}-{1}", now.Hour.ToString().PadLeft(1, '0'),
			                                now.Minute.ToString().PadLeft(1, '0'));
			string dateTimePart = string.Format("{2} - {0} {1}", datePart, timePart, AUTOSAVE);

			// Deletes the first auto-save in SlotNames order until at most four remain, so after
			// this save there are at most five.
			while(GetAutosaveCount() > 4)
			{
				int autoSaveIndex = GetAutosaveIndex();
				DeleteSave(SlotNames[autoSaveIndex]);
			}

			// Auto-saves go straight to Save and do not change lastSaveFilename or savePath.
			this.Save(string.Format("{0}/{1}.xml", this.savesFolder, dateTimePart));
		}
	}
}
