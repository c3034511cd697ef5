using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary; // for binary serialization
using System.IO; // for file creation writing reading

namespace Assets.Scripts {
    public static class SaveLoad {

        //String that contains the path to use in other class
        public static string SIMPLE_PATH = string.Empty;

        //String that contains the path to save and to load
        public static string SAVE_PATH = Application.persistentDataPath + "/saveGamesSlots.ahnw";
        //String that contains the path to save and to load the backup files
        public static string SAVE_PATH_BACKUP = Application.persistentDataPath + "/saveGamesSlots_Backup.ahnw"; 

        public static string SAVE_PATH_SETTINGS = Application.persistentDataPath + "/savvSettings.ahnw";
        public static string SAVE_PATH_SETTINGS_BACKUP = Application.persistentDataPath + "/savvSettings_Backup.ahnw";
        public static string PERSISTENT_DATA_PATH = Application.persistentDataPath;
               
        //List with the game saved in each slot
        public static SaveGame[] savedGames = new SaveGame[10];

        public static SaveSettings savedSettings = new SaveSettings ();
        public static bool loadedSettings = false;

        public static int selectedSlot = 0;        

        //save the actual game
        public static void Save (SaveGame saveThis, int saveGameSlot) {

            savedGames [saveGameSlot] = saveThis; // save the value

            BinaryFormatter bf = new BinaryFormatter(); // instaciate from BinaryFormatter
            FileStream file = File.Create(SAVE_PATH); // create a new saved file
            bf.Serialize(file, savedGames); // serialize the gamedata in a file
            file.Close(); // close the file
        }

        //save the settings
        public static void SaveSettings(SaveSettings saveThisSettings) {

            savedSettings = saveThisSettings; // save the value          

            BinaryFormatter bf = new BinaryFormatter(); // instaciate from BinaryFormatter
            FileStream file = File.Create(SAVE_PATH_SETTINGS); // create a new saved file
            bf.Serialize(file, savedSettings); // serialize the gamedata in a file

            if (savedSettings != null) {
                loadedSettings = true;
            }
            file.Close(); // close the file            
        }

        //load the selected game in gameloadscript
        public static SaveGame Load (int saveGameSlot) {

            FileStream file = null;

            try {
                
                //if the path exist
                if (File.Exists(SAVE_PATH)) {

                    BinaryFormatter bf = new BinaryFormatter { Binder = new SaveFileBinder() };
                    file = File.Open (SAVE_PATH, FileMode.Open);            

                    //set the savedGames to the retrieve files and cast it
                    savedGames = (SaveGame[])bf.Deserialize(file); 
                    file.Close ();

                    FileStream file2 = File.Create(SAVE_PATH_BACKUP); // create a new saved file
                    bf.Serialize(file2, savedGames); // serialize the gamedata in a file
                    file2.Close(); // close the file

                    //return the files
                    SaveGame loadedFile = savedGames [saveGameSlot];                    

                    return loadedFile;
                }
                else 
                    return null;
            }
            catch {
                if (file != null)
                    file.Close();

                try {

                    //if the path exist
                    if (File.Exists(SAVE_PATH_BACKUP)) {

                        BinaryFormatter bf = new BinaryFormatter { Binder = new SaveFileBinder() };
                        FileStream file2 = File.Open (SAVE_PATH_BACKUP, FileMode.Open);            

                        //set the savedGames to the retrieve files and cast it
                        savedGames = (SaveGame[])bf.Deserialize(file2); 
                        file2.Close ();

                        //return the files
                        SaveGame loadedFile = savedGames [saveGameSlot];                    

                        return loadedFile;
                    }
                    else 
                        return null;
                }
                catch {
                    return null;
                }
            }
        }        

        //load the settings
        public static SaveSettings LoadSettings() {            

            FileStream file = null;

            try {
                
                //if the path exist
                if (File.Exists(SAVE_PATH_SETTINGS)) {

                    BinaryFormatter bf = new BinaryFormatter { Binder = new SaveFileBinder() };
                    file = File.Open (SAVE_PATH_SETTINGS, FileMode.Open);            

                    //set the savedGames to the retrieve files and cast it
                    savedSettings = (SaveSettings)bf.Deserialize(file);
                    if (savedSettings != null) {
                        loadedSettings = true;
                    }                    
                    file.Close ();                    

                    FileStream file2 = File.Create(SAVE_PATH_SETTINGS_BACKUP); // create a new saved file
                    bf.Serialize(file2, savedSettings); // serialize the gamedata in a file
                    file2.Close(); // close the file


                    return savedSettings;
                }
                else 
                    return null;
            }
            catch {
                
                if (file != null)
                    file.Close();

                try {

                    //if the path exist
                    if (File.Exists(SAVE_PATH_SETTINGS_BACKUP)) {

                        BinaryFormatter bf = new BinaryFormatter { Binder = new SaveFileBinder() };
                        FileStream file2 = File.Open (SAVE_PATH_SETTINGS_BACKUP, FileMode.Open);            

                        //set the savedGames to the retrieve files and cast it
                        savedSettings = (SaveSettings)bf.Deserialize(file2); 
                        if (savedSettings != null) {
                            loadedSettings = true;
                        }
                        file2.Close ();

                        return savedSettings;
                    }
                    else 
                        return null;
                }
                catch {
                    return null;
                }
            }
        }        

        //a save file holds only these types, their arrays and plain values; a file that names any
        //other type is refused before anything of it is built, and the load goes on as for a damaged file
        private sealed class SaveFileBinder : SerializationBinder {

            private static readonly HashSet<Type> SAVE_TYPES = new HashSet<Type> {
                typeof(SaveGame), typeof(SaveSettings), typeof(MyVector2), typeof(MainGameScript2.StageAndPosition),
                typeof(Dictionary<MainGameScript2.StageAndPosition, bool>), typeof(KeyValuePair<MainGameScript2.StageAndPosition, bool>),
                EqualityComparer<MainGameScript2.StageAndPosition>.Default.GetType()
            };

            public override Type BindToType(string assemblyName, string typeName) {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                Type elementType = type != null && type.IsArray ? type.GetElementType() : type;
                if (elementType == null || !(elementType.IsPrimitive || SAVE_TYPES.Contains(elementType)))
                    throw new SerializationException("A save file does not hold " + typeName);
                return type;
            }
        }
    }
}
