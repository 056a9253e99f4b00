/*
 * Stores player values as id-keyed int and string cells and writes both lists as JSON to
 * playerData.save under the persistent data path. The first instance to wake becomes Instance and
 * loads the file, and each static method forwards to it. Every getter and setter puts the static
 * SaveDataPrefix in front of the id, so changing the prefix switches to a different set of keys in
 * the same file. Setters write to disk only when their save flag is true, while storing a
 * timestamp and a full reset always save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GALRINOR {

    /// <summary>
    /// Id-value pair kept in plain lists by both stores; lookups scan the list in order and use the
    /// first match.
    /// </summary>
    [Serializable]
    public class IntCell {
        public string Id;
        public int Value;

        public IntCell (string id, int value) {
            Id = id;
            Value = value;
        }
    }

    [Serializable]
    public class StringCell {
        public string Id;
        public string Value;

        public StringCell (string id, string value) {
            Id = id;
            Value = value;
        }
    }

    /// <summary>
    /// Serialized shape of playerData.save: the two cell lists side by side.
    /// </summary>
    [Serializable]
    public class PlayerSaveFile {
        public List<IntCell> intCells;
        public List<StringCell> stringCells;
    }


    [Serializable]
    public class SaveData : MonoBehaviour {

        public static SaveData Instance;

        [SerializeField] List<IntCell> intCells;
        [SerializeField] List<StringCell> stringCells;

        /// <summary>
        /// This is static, so it is shared by every instance and is never written to the file;
        /// while it is null, concatenation leaves ids unchanged.
        /// </summary>
        public static string SaveDataPrefix;

        int cash;

        /// <summary>
        /// intCells is emptied before the singleton check; Load then replaces it with the file's
        /// list when one is read.
        /// </summary>
        void Awake () {
            intCells = new List<IntCell>();
            if (Instance == null) {
                Instance = this;
            }
            else {
                Destroy(gameObject);
                return;
            }

            Load();
        }

        /// <summary>
        /// Stores an int value with the SaveDataPrefix prepended to its id
        /// </summary>
        public static void SetIntValue (string id, int value, bool save = false) {
            Instance.SetIntValueInternal(id, value, save);
        }

        /// <summary>
        /// Stores an int value with the SaveDataPrefix prepended to its id
        /// </summary>
        void SetIntValueInternal (string id, int value, bool save = false) {
            // The prefixed id is what gets stored and compared, so an existing cell is overwritten
            // in place and only an unknown id appends a new one.
            id = SaveDataPrefix + id;
            for (int i = 0; i < intCells.Count; i++) {
                if (intCells[i].Id == id) {
                    intCells[i].Value = value;
                    if (save) { Save(); }
                    return;
                }
            }
            intCells.Add(new IntCell(id, value));
            if (save) { Save(); }
        }


        public static void SetStringValue (string id, string value, bool save = false) {
            Instance.SetStringValueInternal(id, value, save);
        }

        public void SetStringValueInternal (string id, string value, bool save = false) {
            id = SaveDataPrefix + id;
            for (int i = 0; i < stringCells.Count; i++) {
                if (stringCells[i].Id == id) {
                    stringCells[i].Value = value;
                    if (save) { Save(); }
                    return;
                }
            }
            stringCells.Add(new StringCell(id, value));
            if (save) { Save(); }
        }


        public static void AddIntValue (string id, int value, bool save = false) {
            Instance.AddIntValueInternal(id, value, save);
        }

        /// <summary>
        /// A missing id starts at value, the same as adding to 0.
        /// </summary>
        public void AddIntValueInternal (string id, int value, bool save = false) {
            id = SaveDataPrefix + id;
            for (int i = 0; i < intCells.Count; i++) {
                if (intCells[i].Id == id) {
                    intCells[i].Value += value;
                    if (save) { Save(); }
                    return;
                }
            }
            intCells.Add(new IntCell(id, value));
            if (save) { Save(); }
        }


        public static void Save () {
            Instance.SaveInternal();
        }


        /// <summary>
        /// Serializes the live lists as they are, with their prefixed ids, and overwrites the whole
        /// file on each call.
        /// </summary>
        public void SaveInternal () {
            var data = new PlayerSaveFile { intCells = intCells, stringCells = stringCells };
            File.WriteAllText(Application.persistentDataPath + "/playerData.save", JsonUtility.ToJson(data));
        }

        public static void Load () {
            Instance.LoadInternal();
        }

        /// <summary>
        /// A missing file, a null result or JSON that throws ArgumentException keeps the current
        /// lists. Null lists, whether they came from the file or were never set, are replaced with
        /// empty ones so that later loops can rely on them.
        /// </summary>
        public void LoadInternal () {
            if (File.Exists(Application.persistentDataPath + "/playerData.save")) {
                try {
                    var data = JsonUtility.FromJson<PlayerSaveFile>(File.ReadAllText(Application.persistentDataPath + "/playerData.save"));
                    if (data != null) {
                        intCells = data.intCells;
                        stringCells = data.stringCells;
                    }
                }
                catch (ArgumentException) {
                }
            }

            if (intCells == null) {
                intCells = new List<IntCell>();
            }
            if (stringCells == null) {
                stringCells = new List<StringCell>();
            }
        }

        public static int GetIntValue (string id, int defaultValue = 0) {
            return Instance.GetIntValueInternal(id, defaultValue);
        }

        /// <summary>
        /// defaultValue applies only to ids never stored; a stored 0 comes back as 0.
        /// </summary>
        public int GetIntValueInternal (string id, int defaultValue = 0) {
            id = SaveDataPrefix + id;
            for (int i = 0; i < intCells.Count; i++) {
                if (intCells[i].Id == id) {
                    return intCells[i].Value;
                }
            }
            return defaultValue;
        }


        public static string GetStringValue (string id) {
            return Instance.GetStringValueInternal(id);
        }

        /// <summary>
        /// A missing id returns an empty string rather than null.
        /// </summary>
        public string GetStringValueInternal (string id) {
            id = SaveDataPrefix + id;
            for (int i = 0; i < stringCells.Count; i++) {
                if (stringCells[i].Id == id) {
                    return stringCells[i].Value;
                }
            }

            return "";
        }


        public static void SetTimeStamp (string id, DateTime stamp) {
            Instance.SetTimeStampInternal(id, stamp);
        }


        /// <summary>
        /// The id is prefixed here and again inside each SetIntValue call, so the six keys carry
        /// SaveDataPrefix twice: prefix p with id last gives pplastYear. GetTimeStampInternal does
        /// the same, so the pair reads back what was written. Only the Second write saves, which
        /// stores all six values with one file write.
        /// </summary>
        public void SetTimeStampInternal (string id, DateTime stamp) {
            id = SaveDataPrefix + id;
            SetIntValue(id + "Year", stamp.Year);
            SetIntValue(id + "Month", stamp.Month);
            SetIntValue(id + "Day", stamp.Day);
            SetIntValue(id + "Hour", stamp.Hour);
            SetIntValue(id + "Minute", stamp.Minute);
            SetIntValue(id + "Second", stamp.Second, save: true);
        }


        public static DateTime GetTimeStamp (string id) {
            return Instance.GetTimeStampInternal(id);
        }


        public DateTime GetTimeStampInternal (string id) {
            id = SaveDataPrefix + id;
            // An id never stamped reads year, month and day 1, giving DateTime.MinValue.
            return new DateTime(GetIntValue(id + "Year", 1), GetIntValue(id + "Month", 1), GetIntValue(id + "Day", 1), GetIntValue(id + "Hour"), GetIntValue(id + "Minute"), GetIntValue(id + "Second"));
        }

        /// <param name="nameContains">If exact, needs to be an exact match. Else, only contains.</param>
        public static void Reset (string nameContains = null, bool exact = false) {
            Instance.ResetInternal(nameContains, exact);
        }

        /// <param name="nameContains">If exact, needs to be an exact match. Else, only contains.</param>
        public void ResetInternal (string nameContains = null, bool exact = false) {
            // A non-null filter removes matching cells and returns without saving, so the removal
            // reaches disk only with a later save.
            if (nameContains != null) {
                for (int i = 0; i < intCells.Count; i++) {
                    // Exact mode compares against the prefixed id. Contains mode matches
                    // nameContains anywhere in the stored id, with no prefix added: "coin" removes
                    // both "coins" and "bestcoin".
                    if (exact) {
                        if (intCells[i].Id.Equals(SaveDataPrefix + nameContains)) {
                            Debug.Log("Removing? " + intCells[i].Id);
                            intCells.RemoveAt(i);
                            // Stepping i back keeps the loop on the element that shifted into slot
                            // i after RemoveAt.
                            i--;
                        }
                    }
                    else if (intCells[i].Id.Contains(nameContains)) {
                        Debug.Log("Removing? " + intCells[i].Id);
                        intCells.RemoveAt(i);
                        i--;
                    }
                }

                for (int i = 0; i < stringCells.Count; i++) {
                    if (exact) {
                        if (stringCells[i].Id.Equals(SaveDataPrefix + nameContains)) {
                            Debug.Log("Removing? " + stringCells[i].Id);
                            stringCells.RemoveAt(i);
                            i--;
                        }
                    }
                    else if (stringCells[i].Id.Contains(nameContains)) {
                        Debug.Log("Removing? " + stringCells[i].Id);
                        stringCells.RemoveAt(i);
                        i--;
                    }
                }


                return;
            }

            // A null filter wipes both lists and saves at once, so the file is emptied too.
            intCells = new List<IntCell>();
            stringCells = new List<StringCell>();
            Save();
        }


    }



}
