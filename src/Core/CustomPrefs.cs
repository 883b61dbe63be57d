/*
 * Keeps integer, string and float preferences in three in-memory dictionaries behind a lazily
 * created shared instance, reached through static accessors. Save turns them into a SaveObject
 * that holds one child object per type under the SaveTag member names. Load reads such an object
 * back and merges its entries into the dictionaries, then copies one value over from Unity's
 * PlayerPrefs if it is still missing. The three maps are separate, so one key can hold an int, a
 * string and a float at the same time.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using PlayerPrefs = UnityEngine.PlayerPrefs;

namespace TelneDor.Core
{
    public class CustomPrefs
    {
        /// <summary>
        /// Member names become the child keys of the saved object through SaveObject's enum
        /// indexer, so Int is stored under the key "Int". Renaming a member means Load no longer
        /// finds data saved under the old name.
        /// </summary>
        enum SaveTag { Int, String, Float };

        /// <summary>
        /// Created on first use of Instance; every static accessor goes through it, so all callers
        /// share one set of dictionaries.
        /// </summary>
        static CustomPrefs instance;
        public static CustomPrefs Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CustomPrefs();
                }
                return instance;
            }
        }

        Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>
        /// These properties hand out the live dictionaries, so changes made through them are saved
        /// just like changes made through the setters.
        /// </summary>
        public Dictionary<string, int> Ints { get { return ints; } }
        Dictionary<string, string> strings = new Dictionary<string, string>();
        public Dictionary<string, string> Strings { get { return strings; } }
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<string, float> Floats { get { return floats; } }

        public static bool HasKey(string key)
        {
            // True when the key exists in any of the three maps, whatever its type; GetInt on a
            // key held only as a string still returns the default.
            return Instance.ints.ContainsKey(key) || Instance.floats.ContainsKey(key) || Instance.Strings.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            // Indexer assignment adds a new key or overwrites an existing one, so setting a key
            // again replaces its value.
            Instance.ints[key] = value;
        }

        public static int GetInt(string key, int def = 0)
        {
            if (Instance.Ints.ContainsKey(key))
            {
                return Instance.Ints[key];
            }
            else return def;
        }

        public static void SetString(string key, string val)
        {
            Instance.strings[key] = val;
        }

        public static string GetString(string key, string def = "")
        {
            return Instance.Strings.ContainsKey(key) ? Instance.Strings[key] : def;
        }

        public static void SetFloat(string key, float val)
        {
            Instance.Floats[key] = val;
        }

        public static float GetFloat(string key, float def = 0.0f)
        {
            return Instance.Floats.ContainsKey(key) ? Instance.Floats[key] : def;
        }

        public static void Load(SaveValue saveValue)
        {
            Instance.LoadImpl(saveValue);
        }

        public static SaveValue Save()
        {
            return Instance.SaveImpl();
        }

        /// <summary>
        /// Runs at the end of LoadImpl so that a value read from the save wins. Only when no map
        /// holds the key is the PlayerPrefs value copied in, or 0 if PlayerPrefs lacks it too, and
        /// from then on it is written out with the next Save.
        /// </summary>
        void Migrate()
        {
            string key = "ShowedControlsPopup";
            if (!HasKey(key))
            {
                SetInt(key, PlayerPrefs.GetInt(key, 0));
            }
        }

        SaveValue SaveImpl()
        {
            SaveObject intObj = new SaveObject();

            foreach (var item in Ints)
            {
                intObj[item.Key] = item.Value;
            }

            SaveObject strObj = new SaveObject();
            foreach (var item in Strings)
            {
                strObj[item.Key] = item.Value;
            }

            SaveObject floatObj = new SaveObject();
            foreach (var item in Floats)
            {
                floatObj[item.Key] = item.Value;
            }

            SaveObject saveObj = new SaveObject();
            saveObj[SaveTag.Int] = intObj;
            saveObj[SaveTag.Float] = floatObj;
            saveObj[SaveTag.String] = strObj;
            return saveObj;
        }

        void LoadImpl(SaveValue saveValue)
        {
            // Anything other than a SaveObject, including null, returns before Migrate runs and
            // leaves the current values untouched.
            SaveObject saveObject = saveValue as SaveObject;
            if (saveObject == null) return;

            // Entries are merged: keys absent from the save keep their current values, and a
            // section that is missing or is not an object is skipped.
            if (saveObject.Has(SaveTag.Int))
            {
                SaveObject obj = saveObject[SaveTag.Int] as SaveObject;
                if (obj != null)
                {
                    foreach (var item in obj)
                    {
                        SetInt(item.Key, (int)item.Value);
                    }
                }
            }

            if (saveObject.Has(SaveTag.Float))
            {
                SaveObject obj = saveObject[SaveTag.Float] as SaveObject;
                if (obj != null)
                {
                    foreach (var item in obj)
                    {
                        SetFloat(item.Key, (float)item.Value);
                    }
                }
            }

            if (saveObject.Has(SaveTag.String))
            {
                SaveObject obj = saveObject[SaveTag.String] as SaveObject;
                if (obj != null)
                {
                    foreach (var item in obj)
                    {
                        SetString(item.Key, (string)item.Value);
                    }
                }
            }

            Migrate();
        }
    }
}
