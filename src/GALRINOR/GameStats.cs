/*
 * Keeps named lists of integer stats and saves them as JSON in stats.dat under the persistent data
 * path. The first instance to wake becomes the shared Instance and loads the file. Any later
 * instance destroys its own object. Every static method works through Instance, so the first
 * object must have woken before any of them is called. Add and Set change every list at once,
 * while Get reads a single list, "all" by default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GALRINOR {


    public class GameStats : MonoBehaviour {

        public static GameStats Instance;

        [SerializeField] List<StatsList> statLists;

        /// <summary>
        /// When set, LoadInternal ignores any existing file and starts from three fresh lists; the
        /// file on disk is only replaced at the next save.
        /// </summary>
        [SerializeField] bool m_forceReset;

        void Awake () {
            if (Instance == null) {
                Instance = this;
            }
            else {
                Destroy(gameObject);
                return;
            }

            LoadInternal();
        }


        public static void Save () {
            Instance.SaveInternal();
        }

        public void SaveInternal () {
            var data = new StatsSaveFile { lists = statLists };
            File.WriteAllText(Application.persistentDataPath + "/stats.dat", JsonUtility.ToJson(data));
        }


        public static void Load () {
            Instance.LoadInternal();
        }


        public void LoadInternal () {

            // Several cases leave loaded null and fall through to fresh lists: a missing file,
            // m_forceReset, a null result, null lists, or JSON that throws ArgumentException.
            // Other exceptions, such as I/O errors, propagate.
            List<StatsList> loaded = null;
            if (File.Exists(Application.persistentDataPath + "/stats.dat") && !m_forceReset) {
                try {
                    var data = JsonUtility.FromJson<StatsSaveFile>(File.ReadAllText(Application.persistentDataPath + "/stats.dat"));
                    if (data != null) {
                        loaded = data.lists;
                    }
                }
                catch (ArgumentException) {
                }
            }

            if (loaded != null) {
                statLists = loaded;
            }
            else {
                statLists = new List<StatsList>();
                AddList("all");
                AddList("session");
                AddList("game");
            }

            // This runs after either branch, so the "session" and "game" lists start empty on
            // every load, including any max_ entries they held, while "all" keeps what was read.
            ResetList("session");
            ResetList("game");
        }


        /// <param name="remove">If false, just resets</param>
        public static void ResetList (string listId, bool remove = false) {
            // The return right after Remove ends the foreach before it advances, because going on
            // over a modified List would throw; only the first list with the id is affected.
            foreach (StatsList s in Instance.statLists) {
                if (s.ListId == listId) {
                    if (remove) {
                        Instance.statLists.Remove(s);
                    }
                    else {
                        s.Reset();
                    }
                    return;
                }
            }
        }


        public static void AddList (string id) {
            Debug.Log("Adding new stats list: " + id);
            // Duplicate ids are ignored, so calling this for an existing list leaves that list and
            // its stats untouched; the log line still prints.
            foreach (StatsList s in Instance.statLists) {
                if (s.ListId == id) {
                    return;
                }
            }
            Instance.statLists.Add(new StatsList(id));
        }

        /// <param name="rememberMaxValue">If yes, it checks to see if this value is higher than previous one, stored in a separate variable. Same as adding a "Max X" value for a stat</param>
        public static void Add (string id, int value, bool save = false, bool rememberMaxValue = false) {
            // Every list receives the value, so one call counts toward "all", "session" and "game"
            // together. With rememberMaxValue, max_ plus the id is raised to the list's new total
            // when higher: kills at 3 plus 2 gives 5, and max_kills becomes 5 unless it already
            // held more.
            foreach (StatsList s in Instance.statLists) {
                s.Add(id, value);
                if (rememberMaxValue) {
                    s.Set("max_" + id, s.Get(id), onlyIfHigher: true);
                }
            }
            foreach (StatsList s in Instance.statLists) {
                s.PrintOut();
            }
            if (save) {
                Instance.SaveInternal();
            }
        }

        /// <summary>
        /// Zeroes the stat in every list but keeps its cell; lists that lack the id are left
        /// unchanged.
        /// </summary>
        public static void Reset (string id) {
            foreach (StatsList s in Instance.statLists) {
                s.ResetStat(id);
            }
        }

        public static int Get (string id, string listId = "all") {
            foreach (StatsList s in Instance.statLists) {
                if (s.ListId == listId) {
                    return s.Get(id);
                }
            }
            return 0;
        }


        public static void Set (string id, int value, bool onlyIfLarger) {
            foreach (StatsList s in Instance.statLists) {
                s.Set(id, value, onlyIfLarger);
            }
        }

    }

    [Serializable]
    public class StatsSaveFile {
        public List<StatsList> lists;
    }

    [Serializable]
    public class StatsList {
        public string ListId;
        [SerializeField] List<IntCell> stats;

        public void PrintOut () {
            Debug.Log("Contents of StatsList: " + ListId);
            foreach (IntCell ic in stats) {
                Debug.Log(ic.Id + ": " + ic.Value);
            }
        }

        public StatsList (string listId) {
            ListId = listId;
            stats = new List<IntCell>();
        }

        public void Add (string id, int value) {
            foreach (IntCell ic in stats) {
                if (ic.Id == id) {
                    ic.Value += value;
                    return;
                }
            }
            stats.Add(new IntCell(id, value));
        }

        public int Get (string id) {
            foreach (IntCell ic in stats) {
                if (ic.Id == id) {
                    return ic.Value;
                }
            }
            return 0;
        }

        /// <summary>
        /// An absent id is always created with value, even when onlyIfHigher is set, so the first
        /// max_ write stores whatever total it receives, negative included.
        /// </summary>
        public void Set (string id, int value, bool onlyIfHigher = false) {
            foreach (IntCell ic in stats) {
                if (ic.Id == id) {
                    if (onlyIfHigher) {
                        if (value > ic.Value) {
                            ic.Value = value;
                        }
                        return;
                    }
                    else {
                        ic.Value = value;
                    }
                    return;
                }
            }
            Add(id, value);
        }

        public void ResetStat (string id) {
            foreach (IntCell ic in stats) {
                if (ic.Id == id) {
                    ic.Value = 0;
                    return;
                }
            }
        }

        /// <summary>
        /// Removes every stored stat
        /// </summary>
        public void Reset () {
            // Removes the cells themselves, so later Get calls return 0 and Add starts each stat
            // afresh.
            stats.Clear();
        }

    }




}
