/*
 * Maintains the summary shown for each save slot: area name, playtime, band level, each
 * character's class portrait index, main gig state and music track. It also records whether the
 * slot holds a save and the slot's order. The summary is stored as an INI string under the Info
 * section. RecordData builds the summary from live game state. ApplyData ignores its input, so
 * loading a game restores nothing from it. Load reads a slot, converts the older serialized format
 * to INI and rewrites the file, and falls back to blank-slot values when reading fails.
 * UpdateSaveOrder rewrites the slot with only its order changed.
 */
using System;
using MyBox;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.Localization;

namespace Saving{
    public class MetaInfoSaver : Saver{

        [SerializeField] private LocalizedString blankSaveFileString;
        [SerializeField] private string blankMusicTrack = "BlankTape";
        /// <summary>
        /// The older summary format, deserialized directly with SaveSystem. It now serves as the
        /// payload inside DataNew.
        /// </summary>
        [Serializable] public class Data
        {
            public string areaEntityName;
            public string playTime;
            public int bandLevel;
            public int fayeClass;
            public int ianClass;
            public int briffClass;
            public int mainGigState;
            public string musicTrack;
        }

        /// <summary>
        /// The summary plus slot state. Its data field is created by the initializer here, which
        /// CreateNewFile depends on.
        /// </summary>
        [Serializable] public class DataNew
        {
            public bool hasFile;
            public int saveOrder;
            public Data data = new Data();
        }

        public const string InfoSection = "Info";

        public const string AreaKey = "Area";

        public const string PlaytimeKey = "Playtime";

        public const string BandLevelKey = "Level";

        public const string FayeClassKey = "FayeClass";

        public const string IanClassKey = "IanClass";

        public const string BriffClassKey = "BriffClass";

        public const string MainGigKey = "MainGig";

        public const string MusicTrackKey = "MusicTrack";

        public const string HasFileKey = "HasFile";

        public const string SaveOrderKey = "SaveOrder";


        /// <summary>
        /// Empty, so loading a game never writes this summary back into game state.
        /// </summary>
        public override void ApplyData(string s) {}

        public DataNew Load(string prefix, int slot)
        {
            DataNew dataNew = new DataNew();
            string savedGameInfoString = SaveSystem.storer.RetrieveSavedGameInfo(prefix, slot);
            Global.INIParser iniParser = new Global.INIParser();
            iniParser.OpenFromString(savedGameInfoString);
            // A missing Info section means the stored string is in the older serialized Data
            // format, or cannot be read at all.
            if (!iniParser.IsSectionExists(InfoSection))
            {
                try
                {
                    Data data = SaveSystem.Deserialize<Data>(savedGameInfoString);
                    // Both a null result and any exception produce blank-slot values with hasFile
                    // false. In those cases the file is left unchanged.
                    if (data == null)
                    {
                        return CreateNewFile();
                    }

                
                    dataNew.data = data;
                    dataNew.hasFile = true;
                    // Migrates the slot by rewriting the older data as INI with hasFile true and
                    // saveOrder 0. The next Load then takes the INI path.
                    SavedGameDataStorer.WriteStringToFile(SaveSystem.storer.GetSaveGameInfoFilename(prefix, slot), DataToINI(dataNew));
                    return dataNew;
                }
                catch { return CreateNewFile(); }
            }

            dataNew.data = new Data();
            // When a key is absent, it falls back to the same value CreateNewFile uses: the
            // localized blank text, level 1, empty playtime, classes -1 and hasFile false.
            dataNew.data.areaEntityName = iniParser.ReadValue(InfoSection, AreaKey, blankSaveFileString.GetLocalizedString());
            dataNew.data.bandLevel = iniParser.ReadValue(InfoSection, BandLevelKey, 1);
            dataNew.data.playTime = iniParser.ReadValue(InfoSection, PlaytimeKey, string.Empty);
            dataNew.data.mainGigState = iniParser.ReadValue(InfoSection, MainGigKey, 0);
            dataNew.data.musicTrack = iniParser.ReadValue(InfoSection, MusicTrackKey, blankMusicTrack);
            dataNew.data.fayeClass = iniParser.ReadValue(InfoSection, FayeClassKey, -1);
            dataNew.data.ianClass = iniParser.ReadValue(InfoSection, IanClassKey, -1);
            dataNew.data.briffClass = iniParser.ReadValue(InfoSection, BriffClassKey, -1);
            dataNew.hasFile = iniParser.ReadValue(InfoSection, HasFileKey, false);
            dataNew.saveOrder = iniParser.ReadValue(InfoSection, SaveOrderKey, 0);
            return dataNew;
        }

        private DataNew CreateNewFile()
        {
            // The nested data = { ... } initializer assigns members of the Data object that
            // DataNew already created; it does not replace that object.
            DataNew newFileData = 
                new DataNew
                {
                    data =
                    {
                        areaEntityName = blankSaveFileString.GetLocalizedString(),
                        bandLevel = 1,
                        playTime = string.Empty,
                        mainGigState = 0,
                        musicTrack = blankMusicTrack,
                        fayeClass = -1,
                        ianClass = -1,
                        briffClass = -1
                    },
                    hasFile = false,
                    saveOrder = 0
                };
            return newFileData;
        }

        public string GetNewFileINI()
        {
            DataNew newFileData = CreateNewFile();
            return DataToINI(newFileData);
        }

        /// <summary>
        /// Starts from an empty INI, so only the Info section is produced. Every key that Load
        /// reads is written.
        /// </summary>
        private string DataToINI(DataNew dataNew)
        {
            Global.INIParser iniParser = new Global.INIParser();
            iniParser.OpenFromString(string.Empty);
            iniParser.WriteValue(InfoSection, AreaKey, dataNew.data.areaEntityName);
            iniParser.WriteValue(InfoSection, BandLevelKey, dataNew.data.bandLevel);
            iniParser.WriteValue(InfoSection, PlaytimeKey, dataNew.data.playTime);
            iniParser.WriteValue(InfoSection, MainGigKey, dataNew.data.mainGigState);
            iniParser.WriteValue(InfoSection, MusicTrackKey, dataNew.data.musicTrack);
            iniParser.WriteValue(InfoSection, FayeClassKey, dataNew.data.fayeClass);
            iniParser.WriteValue(InfoSection, IanClassKey, dataNew.data.ianClass);
            iniParser.WriteValue(InfoSection, BriffClassKey, dataNew.data.briffClass);
            iniParser.WriteValue(InfoSection, HasFileKey, dataNew.hasFile);
            iniParser.WriteValue(InfoSection, SaveOrderKey, dataNew.saveOrder);
            iniParser.PerformFlush();

            return iniParser.ToString();
        }

        public override string RecordData()
        {
            Core.Party party = CommonObjects.GetParty();
            DataNew newData = new DataNew();
            newData.data.areaEntityName = Field.MapLoader.GetAreaEntityName();
            newData.data.bandLevel = party.level;
            newData.data.playTime = CommonObjects.GetGlobal().playTimer.GetPlaytimeString().ToString();
            newData.data.mainGigState = DialogueLua.GetVariable("Common.MainGigState").AsInt;
            newData.data.musicTrack = Field.MapLoader.GetAreaMusicTrack();
            // Requires allChars to hold at least three entries. Indexes 0, 1 and 2 are taken as
            // Faye, Ian and Briff, and a shorter list throws.
            Core.PartyCharacter faye = party.allChars[0];
            Core.PartyCharacter ian = party.allChars[1];
            Core.PartyCharacter briff = party.allChars[2];
            // A character outside the active party records -1, which is also Load's default.
            // Otherwise the character's class PortraitIndex is stored.
            newData.data.fayeClass = party.Chars.Contains(faye) ? faye.GetClass().LookupInt("PortraitIndex") : -1;
            newData.data.ianClass = party.Chars.Contains(ian) ? ian.GetClass().LookupInt("PortraitIndex") : -1;
            newData.data.briffClass = party.Chars.Contains(briff) ? briff.GetClass().LookupInt("PortraitIndex") : -1;
            newData.hasFile = true;
            newData.saveOrder = 1; // MetaInfoMenu will reassign.
            return DataToINI(newData);
        }

        public void UpdateSaveOrder(string prefix, int slot, int saveOrder)
        {
            // Goes through Load, so an older-format slot is converted first. An unreadable slot is
            // written back as blank values with the new order.
            DataNew dataNew = Load(prefix, slot);
            dataNew.saveOrder = saveOrder;
            SavedGameDataStorer.WriteStringToFile(SaveSystem.storer.GetSaveGameInfoFilename(prefix, slot), DataToINI(dataNew));
        }
    }

}
