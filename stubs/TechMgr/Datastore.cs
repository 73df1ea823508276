// Stand-in for the maker's SDK (TechMgr): the save store, GameDb kept as JSON under Application.persistentDataPath, written also when the app closes.
using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace TechMgr {
    public static class Datastore {
        // Raised at the end of a wipe, where the SDK would reload Unity's scene.
        public static event Action onDataReset;

        static GameDb gameDb;
        static string loadedFrom;

        // As on a phone, what the game left unsaved is written when the app closes.
        static Datastore() {
            Application.quitting += SaveGameDbToDisk;
        }

        static string FilePath {
            get { return Path.Combine(Application.persistentDataPath, "GameDb.json"); }
        }

        // Loaded on first use; a new data folder (a new start of the host) loads its own save.
        public static GameDb GameDb {
            get {
                if (gameDb == null || loadedFrom != Application.persistentDataPath) {
                    Load();
                }
                return gameDb;
            }
        }

        // Reads the save of the current data folder (a fresh GameDb when there is none) and
        // starts a new app session; the host calls it for a new start in the same folder.
        public static void Load() {
            loadedFrom = Application.persistentDataPath;
            gameDb = null;
            if (File.Exists(FilePath)) {
                try {
                    gameDb = JsonMapper.ToObject<GameDb>(File.ReadAllText(FilePath));
                } catch (Exception e) {
                    Debug.LogWarning("GameDb.json is unreadable, starting fresh: " + e.Message);
                }
            }
            if (gameDb == null) {
                gameDb = new GameDb();
            }
            Stats.StartSession();
        }

        public static void SaveGameDbToDisk() {
            string json = JsonMapper.ToJson(GameDb);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, json);
            Stats.SaveAccumulated();
        }

        public static void _DeleteAllDataAndInitGameMgr() {
            if (File.Exists(FilePath)) {
                File.Delete(FilePath);
            }
            gameDb = new GameDb();
            loadedFrom = Application.persistentDataPath;
            Singleton<GameMgr>.Instance.Init();
            onDataReset?.Invoke();
        }
    }
}
