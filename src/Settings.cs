/*
 * Holds the game's settings in static fields and persists them through StorageManager's ES2 reader
 * and writer under the "Settings" key. Init must run after StorageManager exists. It calls Load,
 * which either reads the saved tags or assigns defaults. On a first run, when nothing is saved
 * yet, it picks a language from Steam and writes the defaults back with Save. Save and Load share
 * fixed tag names, so adding a setting means changing both. Values that Load reads from storage go
 * straight into the backing fields and skip the property clamps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

	public static class Settings
	{
		/// <summary>
		/// Setting the value clamps it to the range -10 to 10, so a value of 12 is stored as 10.
		/// </summary>
		public static float Gamma
		{
			get
			{
				return gamma;
			}
			set
			{
				gamma = Mathf.Clamp(value, -10f, 10f);
			}
		}

		/// <summary>
		/// The lower bound is 0.001 rather than 0, so setting 0 stores 0.001. The same holds for
		/// MasterVolume and SoundVolume.
		/// </summary>
		public static float MusicVolume
		{
			get
			{
				return musicVolume;
			}
			set
			{
				musicVolume = Mathf.Clamp(value, 0.001f, 1f);
			}
		}

        public static float MasterVolume
        {
            get
            {
                return masterVolume;
            }
            set
            {
                masterVolume = Mathf.Clamp(value, 0.001f, 1f);
            }
        }

        public static float SoundVolume
        {
            get
            {
                return soundVolume;
            }
            set
            {
                soundVolume = Mathf.Clamp(value, 0.001f, 1f);
            }
        }

        /// <summary>
        /// The isInitialized guard makes every call after a successful one do nothing, without even
        /// logging.
        /// </summary>
        public static void Init()
		{
			if (!isInitialized)
			{
				Debug.Log("Settings.Init started");
				// Load returns false when StorageManager is missing or gives no reader, so Init
				// stays uninitialized and a later call can retry.
				if (Load())
				{
					// Load's default branch never writes to storage, so "Settings" is still
					// missing here only on a first run.
					if (!StorageManager.Instance.Exists("Settings"))
					{
						Debug.Log("First run");
                        // Without Steam, Lang keeps the "ENG" that Load assigned as a default.
                        if (SteamManager.Initialized)
                        {
                            string playerLanguage = SteamManager.GetPlayerLanguage();
                            Debug.Log(string.Format("Player's steam language: {0}", playerLanguage));
                            // Any language not listed, including "english", falls to the default
                            // case. Both Portuguese variants map to "PT".
                            switch (playerLanguage)
                            {
                                default:
                                    Lang = "ENG";
                                    break;
                                case "french":
                                    Lang = "FR";
                                    break;
                                case "spanish":
                                    Lang = "SP";
                                    break;
                                case "italian":
                                    Lang = "IT";
                                    break;
                                case "russian":
                                    Lang = "RU";
                                    break;
                                case "german":
                                    Lang = "DE";
                                    break;
                                case "portuguese":
                                case "portuguese-brazil":
                                    Lang = "PT";
                                    break;
                            }
                            
                        }
                        // LangChanged is called only when a language other than the default "ENG"
                        // was chosen.
                        if (Lang != "ENG")
                        {
                            TextAssetsManager.LangChanged();
                        }
						// Persisting the defaults means the next Init finds "Settings" and reads
						// it instead of treating the run as a first run.
						Save();
					}
					isInitialized = true;
				}
				Debug.Log("Settings.Init finished");
			}
		}

		/// <summary>
		/// Each tag written here must match a Read or TagExists call in Load. The writer is saved
		/// and handed to StorageManager before the using block disposes it.
		/// </summary>
		public static void Save()
		{
			Debug.Log("Settings.Save started");
			using (ES2Writer es2Writer = StorageManager.Instance.GetES2Writer("Settings"))
			{
				es2Writer.Write<float>(gamma, "Gamma");
				es2Writer.Write<float>(musicVolume, "MusicVolume");
				es2Writer.Write<string>(Lang, "Lang");
				es2Writer.Write<bool>(IsSubtitlesOn, "SON");
				es2Writer.Write<float>(ControllerAimingSensitivity, "CAS");
                es2Writer.Write<int>(ResolutionWidth, "ResW");
                es2Writer.Write<int>(ResolutionHeight, "ResH");
                es2Writer.Write<int>(QualityLevel, "QualityLevel");
                es2Writer.Write<bool>(FirstGammaSet, "FirstGammaSet");
                es2Writer.Write<bool>(IsControllerInput, "IsControllerInput");
                es2Writer.Write<float>(masterVolume, "MasterVolume");
                es2Writer.Write<float>(soundVolume, "SoundVolume");
                es2Writer.Write<bool>(IsFullScreen, "IsFullScreen");
                es2Writer.Save();
				StorageManager.Instance.HandleSavedES2Writer(es2Writer, "Settings");
			}
			Debug.Log("Settings.Save finished: " + GetSettingParams());
		}

		private static bool Load()
		{
			Debug.Log("Settings.Load started");
            if (StorageManager.Instance == null)
            {
                Debug.LogWarning("Settings.Load called without initialized StorageManager!");
                return false;
            }
			if (StorageManager.Instance.Exists("Settings"))
			{
				using (ES2Reader es2Reader = StorageManager.Instance.GetES2Reader("Settings"))
				{
					// A null reader leaves every field at its previous value, and Load returns false.
					if(es2Reader == null) {
						Debug.LogError("Settings.Load: StorageManager GetES2Reader returned null for 'Settings'!");
						return false;
					} else {
						// These tags are read without a TagExists check, so saved data must
						// contain them. Tags checked below fall back to defaults instead: 0.75 for
						// master volume, 1 for sound volume and true for full screen. A missing
						// IsControllerInput tag keeps the current value.
						gamma = es2Reader.Read<float>("Gamma");
						musicVolume = es2Reader.Read<float>("MusicVolume");
						Lang = es2Reader.Read<string>("Lang");
						IsSubtitlesOn = es2Reader.Read<bool>("SON");
						ControllerAimingSensitivity = es2Reader.Read<float>("CAS");
                        ResolutionWidth = es2Reader.Read<int>("ResW");
                        ResolutionHeight = es2Reader.Read<int>("ResH");
						QualityLevel = es2Reader.Read<int>("QualityLevel");
						FirstGammaSet = es2Reader.Read<bool>("FirstGammaSet");
						if (es2Reader.TagExists("IsControllerInput"))
						{
							IsControllerInput = es2Reader.Read<bool>("IsControllerInput");
						}
						if (es2Reader.TagExists("MasterVolume"))
						{
							masterVolume = es2Reader.Read<float>("MasterVolume");
						}
						else
						{
							masterVolume = 0.75f;
						}
						if (es2Reader.TagExists("SoundVolume"))
						{
							soundVolume = es2Reader.Read<float>("SoundVolume");
						}
						else
						{
							soundVolume = 1f;
						}
                        if (es2Reader.TagExists("IsFullScreen"))
                        {
                            IsFullScreen = es2Reader.Read<bool>("IsFullScreen");
                        }
                        else
                        {
                            IsFullScreen = true;
                        }
					}
				}
				Debug.Log("Setting params loaded: " + GetSettingParams());
				return true;
			}
			Debug.Log("Settings.Load: 'Settings' not found in Storage, using default values");
			// The default branch leaves IsSubtitlesOn, ControllerAimingSensitivity, FirstGammaSet
			// and IsControllerInput at their current values, which are their field initializers on
			// a first run.
			gamma = 0f;
			musicVolume = 1f;
			Lang = "ENG";
            ResolutionWidth = Screen.currentResolution.width;
            ResolutionHeight = Screen.currentResolution.height;
            QualityLevel = 0;
            // These two go through the clamping setters, but 1 and 0.75 are already within range.
            SoundVolume = 1f;
            MasterVolume = 0.75f;
            IsFullScreen = true;
			Debug.Log(Settings.GetSettingParams());
			return true;
		}

		public static string GetSettingParams()
		{
			// There are twelve placeholders, 0 to 11, and each one indexes the array below by
			// position, so reordering either side mislabels the log.
			return string.Format("Gamma:{0};Lang:{1};Subtitles:{2};MasterVol:{3};MusicVol:{4};SoundVol:{5};Resolution:{6}x{7};Quality:{8};ContollerInput:{9};AimingSens:{10};IsFullScreen:{11}", new object[]
			{
				gamma,
				Lang,
				IsSubtitlesOn,
                masterVolume,
                musicVolume,
                soundVolume,
                ResolutionWidth,
                ResolutionHeight,
				QualityLevel,
				IsControllerInput,
				ControllerAimingSensitivity,
                IsFullScreen
			});
		}

		/// <summary>
		/// These public fields, like IS_DEMO and UseableActionDelay, are neither saved nor loaded,
		/// so they reset to their initializers each launch.
		/// </summary>
		public static float MIN_DEMON_TIME = 180f;

		public static float MAX_DEMON_TIME = 540f;

        public static bool IS_DEMO = false;

		/// <summary>
		/// The backing fields stay 0 until Load sets them. Save writes them directly rather than
		/// through the properties.
		/// </summary>
		private static float gamma;

		private static float musicVolume;

        private static float soundVolume;

        private static float masterVolume;

		/// <summary>
		/// Holds the short codes set by Init, such as "FR" or "PT", and is stored as a string under
		/// the "Lang" tag.
		/// </summary>
		public static string Lang = "ENG";

		/// <summary>
		/// Set only after Load returns true, so a failed Load lets a later Init retry.
		/// </summary>
		private static bool isInitialized;

		public static bool IsControllerInput;

		private static bool DEV_FORCED_IsControllerInput;

		/// <summary>
		/// Load overwrites the initial 25 from the "CAS" tag when saved settings exist.
		/// </summary>
		public static float ControllerAimingSensitivity = 25f;

		public static float UseableActionDelay = 1f;

		public static bool IsSubtitlesOn;

		public static bool IsDemoDisclaimerAccepted;

		/// <summary>
		/// The width and height stay 0 until Load fills them, either from storage or from
		/// Screen.currentResolution.
		/// </summary>
		public static int ResolutionWidth;

		public static int ResolutionHeight;

		public static int QualityLevel;

        public static bool IsFullScreen = true;

        public static bool FirstGammaSet;

		private static Dictionary<string, int> pz;
	}
