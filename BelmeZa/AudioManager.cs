/*
 * Keeps one live AudioManager that instantiates sound bank prefabs described by RData, files each
 * resulting controller under a category, and applies a per-category volume to it. Awake turns the
 * inspector lists into lookups: bank to category, and for each category a volume of 1 and an empty
 * controller list. LoadSoundcontroller swaps the loaded set. Banks load together in a coroutine,
 * and OnBankLoaded_Internal instantiates each one under this transform and registers it. Old
 * controllers are destroyed either before loading or after the new ones are in place. Subclasses
 * supply GetController, SpecifyVolumeObject and UnloadController, which the base class leaves
 * empty or returning null.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AllalorTools;

namespace BelmeZa
{
    [Serializable]
    public class AudioManager : UnityBehaviour
    {
        #region Attribute
        /// <summary>
        /// Set by the first Awake and read through Instance; any later instance destroys itself in
        /// its own Awake.
        /// </summary>
        private static AudioManager m_Instance;

        /// <summary>
        /// Category names; each gets a volume entry and a controller list in Awake, so a repeated
        /// name makes Dictionary.Add throw there.
        /// </summary>
        public string[] m_Category = new string[] { "NONE" };
        public List<string> m_EnumBank = new List<string>();
        /// <summary>
        /// Inspector list of bank-to-category pairs copied into m_DicPathPrefab by Awake; for a
        /// bank listed twice the first pair wins and a warning is logged.
        /// </summary>
        public AudioInfo[] m_PathPrefabs = new AudioInfo[] { };
        /// <summary>
        /// Category of every bank that can be loaded; OnBankLoaded_Internal and
        /// Internal_RemoveSoundController index it directly, so a bank missing here throws
        /// KeyNotFoundException when it loads.
        /// </summary>
        protected Dictionary<RData, string> m_DicPathPrefab = new Dictionary<RData, string>();
        /// <summary>
        /// Controllers for the current bank set, keyed by bank; a bank with an entry here is not
        /// instantiated again.
        /// </summary>
        protected Dictionary<RData, UnityEngine.Object> m_DicAudioController;
        /// <summary>
        /// Controllers grouped by category, the lists SetVolumeCategory walks to push a new volume.
        /// </summary>
        protected Dictionary<string, List<UnityEngine.Object>> m_DicAudioCatSort;
        /// <summary>
        /// Controllers of the previous set, kept alive during a LoadSoundcontroller call made with
        /// a_UnloadImmediate false and destroyed once its new banks are registered.
        /// </summary>
        protected Dictionary<RData, UnityEngine.Object> m_DicAudioControllerTransition;
        /// <summary>
        /// Last volume set per category, starting at 1; each newly loaded controller is given its
        /// category's value.
        /// </summary>
        protected Dictionary<string, float> m_DicCategoryVolume;

        private Action<RData> m_CallbackAdditionalBank;

        #endregion

        #region Propriete
        public static AudioManager Instance { get { return m_Instance; } }
        /// <summary>
        /// Returns the live dictionary itself, not a copy; it is null before Awake and after
        /// OnDestroy.
        /// </summary>
        public Dictionary<RData, UnityEngine.Object> CurrentAudioControllers { get { return m_DicAudioController; } }

        /// <summary>
        /// Reads the shared static, so it is true on any instance once one AudioManager has run
        /// Awake.
        /// </summary>
        public bool IsInstantiate { get { return (m_Instance != null); } }
        #endregion

        #region Methods

        #region Monobehaviour 
        /// <summary>
        /// Apart from m_DicPathPrefab, the dictionaries exist only after this runs, so calling
        /// other methods before Awake hits null references.
        /// </summary>
        private void Awake()
        {
            // if m_Instance not contain any reference
            if (m_Instance == null)
            {
                m_Instance = this;
            }
            // else we detect already one instance of this class
            else if (m_Instance != this)
            {
                // we destroy immediatly ourselves
                DestroyImmediate(base.gameObject);
                return;
            }

            m_DicPathPrefab.Clear();
            foreach (AudioInfo info in m_PathPrefabs)
            {
                if (!m_DicPathPrefab.ContainsKey(info.m_RData))
                {
                    m_DicPathPrefab.Add(info.m_RData, info.m_Cat);
                }
                else
                {
                    Debug.LogWarning(info.m_RData + " is declared more than one time in editor audio manager!");
                }
            }

            m_DicAudioController = new Dictionary<RData, UnityEngine.Object>();
            m_DicAudioControllerTransition = new Dictionary<RData, UnityEngine.Object>();
            m_DicAudioCatSort = new Dictionary<string, List<UnityEngine.Object>>();
            m_DicCategoryVolume = new Dictionary<string, float>();

            // Example: m_Category {"NONE","SFX"} gives volumes NONE=1 and SFX=1 and two empty
            // lists. A category named only in m_PathPrefabs gets no volume entry, so loading its
            // bank throws at the volume lookup.
            foreach (string cat in m_Category)
            {
                m_DicCategoryVolume.Add(cat, 1f);
                m_DicAudioCatSort.Add(cat, new List<UnityEngine.Object>());
            }
        }


        protected override void OnDestroy()
        {
            // Stops loads in progress so no coroutine reaches the dictionaries after they are set
            // to null below.
            base.StopAllCoroutines();

            // A duplicate left Awake before its dictionaries were made: nothing to clear.
            if (m_DicAudioController == null)
            {
                base.OnDestroy();
                return;
            }

            // Delete Item in Category
            foreach(string cat in m_Category)
            {
                m_DicAudioCatSort[cat].Clear();
                m_DicAudioCatSort[cat] = null;
            }

            // Delete all Reference
            m_DicPathPrefab.Clear();
            m_DicAudioController.Clear();
            m_DicAudioControllerTransition.Clear();
            m_DicAudioCatSort.Clear();
            m_DicCategoryVolume.Clear();

            //Clear All Reference
            m_DicPathPrefab = null;
            m_DicAudioController = null;
            m_DicAudioControllerTransition = null;
            m_DicAudioCatSort = null;
            m_DicCategoryVolume = null;
            base.OnDestroy();
        }
        #endregion

        #region Bank Handling Methods
        /// <summary>
        /// Replaces the loaded bank set with a_MainBank plus a_AdditionalBank and returns the
        /// loading coroutine so a caller can yield on it. With a_UnloadImmediate true the current
        /// controllers are destroyed at once. With false they move to the transition dictionary and
        /// stay until the new ones are registered.
        /// </summary>
        public virtual Coroutine LoadSoundcontroller(RData a_MainBank, Action<RData> a_OnBankWasLoaded, bool a_UnloadImmediate, params RData[] a_AdditionalBank)
        {
            m_CallbackAdditionalBank = a_OnBankWasLoaded;
            if (a_UnloadImmediate)
            {
                // Keys are copied into a list because RemoveSoundController removes entries from
                // the dictionary being enumerated.
                foreach (RData name in new List<RData>(m_DicAudioController.Keys))
                {
                    RemoveSoundController(name);
                }
            }
            else
            {
                // Old controllers are moved to the transition dictionary and removed by
                // AddAdditionalBanks after the new banks are ready. Those still waiting there for
                // an earlier load that has not ended are removed now, before the list is cleared.
                foreach (RData name in new List<RData>(m_DicAudioControllerTransition.Keys))
                {
                    Internal_RemoveSoundController(name, m_DicAudioControllerTransition);
                }
                m_DicAudioControllerTransition.Clear();

                foreach (KeyValuePair<RData, UnityEngine.Object> pair in m_DicAudioController)
                {
                    m_DicAudioControllerTransition.Add(pair.Key, pair.Value);
                }
            }

            // Emptied in both branches, so every bank in the new set is instantiated anew,
            // including one that was already loaded; the old instance of such a bank survives only
            // in the transition dictionary.
            m_DicAudioController.Clear();
            List<RData> l_AdditionalBank = new List<RData>();
            // The main bank goes first because AddAdditionalBanks passes index 0 to the callback.
            l_AdditionalBank.Add(a_MainBank);

            foreach (RData data in a_AdditionalBank)
            {
                l_AdditionalBank.Add(data);
            }

            return StartCoroutine(AddAdditionalBanks(l_AdditionalBank, a_OnBankWasLoaded, a_UnloadImmediate));
        }

        /// <summary>
        /// Starts every bank load at once, waits on them together, then registers each bank in list
        /// order before disposing any. Example: loading main A plus B with A already loaded and
        /// a_UnloadImmediate false leaves the old A in the transition dictionary. A new A and a B
        /// are instantiated, and the old A is destroyed at the end.
        /// </summary>
        private IEnumerator AddAdditionalBanks(List<RData> a_Bank, Action<RData> a_OnBankWasLoaded, bool a_UnloadImmediate)
        {
            Coroutine[] l_T_LoadCoroutine = new Coroutine[a_Bank.Count];

            for (int i = 0; i < a_Bank.Count; i++)
            {
                l_T_LoadCoroutine[i] = a_Bank[i].Load();
            }

            yield return MultiRoutine.StartCoroutines(this, l_T_LoadCoroutine);

            foreach (RData data in a_Bank)
            {
                OnBankLoaded_Internal(data);
            }

            // Disposal follows all instantiation, since OnBankLoaded_Internal reads each bank's
            // target.
            for (int i = 0; i < a_Bank.Count; i++)
            {
                a_Bank[i].Dispose();
            }

            if (a_OnBankWasLoaded != null)
                a_OnBankWasLoaded(a_Bank[0]);


            if (!a_UnloadImmediate)
            {
                // Keys are copied because Internal_RemoveSoundController removes from the
                // transition dictionary as it goes.
                foreach (RData m_RData in new List<RData>(m_DicAudioControllerTransition.Keys))
                {
                    Internal_RemoveSoundController(m_RData, m_DicAudioControllerTransition);
                }
            }
        }

        /// <summary>
        /// Loads one bank without touching the current set and does not dispose it; the bank's
        /// category must already be in m_DicPathPrefab.
        /// </summary>
        private IEnumerator AddAdditionalBank(RData a_Bank, Action<RData> a_OnBankWasLoaded)
        {
            yield return a_Bank.Load();
            OnBankLoaded_Internal(a_Bank);

            if (a_OnBankWasLoaded != null)
                a_OnBankWasLoaded(a_Bank);
        }

        /// <summary>
        /// Same as AddAdditionalBank, but takes the bank from an AudioInfo built by
        /// AddNewSoundController after that method has registered the category.
        /// </summary>
        private IEnumerator AddNewBank(AudioInfo a_AudioInfo, Action<RData> a_OnBankWasLoaded)
        {
            yield return a_AudioInfo.m_RData.Load();
            OnBankLoaded_Internal(a_AudioInfo.m_RData);

            if (a_OnBankWasLoaded != null)
                a_OnBankWasLoaded(a_AudioInfo.m_RData);
        }

        /// <summary>
        /// Adds a bank alongside the loaded ones. Unlike AddNewSoundController it registers no
        /// category, so the bank must come from m_PathPrefabs or an earlier AddNewSoundController
        /// call.
        /// </summary>
        public void AddSoundController(RData a_Bank, Action<RData> a_OnBankWasLoaded)
        {
            StartCoroutine(AddAdditionalBank(a_Bank, a_OnBankWasLoaded));
        }

        /// <summary>
        /// Registers a bank under a category and loads it. A bank already in the current set is
        /// ignored, so its category cannot be changed here; for other banks a new category
        /// overwrites the old one before the load starts.
        /// </summary>
        public void AddNewSoundController(RData a_RData, string a_Category, Action<RData> a_OnBankWasLoaded)
        {
            if (m_DicAudioController.ContainsKey(a_RData))
            {
                return;
            }

            // The category must be one of m_Category, which has a volume.
            if (!string.IsNullOrEmpty(a_RData.name) && !string.IsNullOrEmpty(a_Category) && m_DicCategoryVolume.ContainsKey(a_Category))
            {
                // Insert In CAT
                if (m_DicPathPrefab.ContainsKey(a_RData))
                {
                    // if category are already exist by RDATA we override it
                    m_DicPathPrefab[a_RData] = a_Category;
                }
                else
                {
                    // else we have the 'first' registration in the list
                    m_DicPathPrefab.Add(a_RData, a_Category);
                }

                // Construct Info
                AudioInfo tmpInfo = new AudioInfo(a_RData, a_Category);

                // Add Bank
                StartCoroutine(AddNewBank(tmpInfo, a_OnBankWasLoaded));
            }
            else
            {
                Debug.LogError("[Igloo] AudioManager : RDATA ou Category is invalid for add a new SoundBank");
            }


        }
        /// <summary>
        /// Instantiates a loaded bank's target under this transform, asks GetController for the
        /// controller, gives it its category's volume and records it both by bank and by category.
        /// An already registered bank is skipped, so a bank listed twice in one load makes only one
        /// instance.
        /// </summary>
        private void OnBankLoaded_Internal(RData a_BankData)
        {
            if (m_DicAudioController.ContainsKey(a_BankData))
            {
                return;
            }

            UnityEngine.Object l_T_Object = a_BankData.target;

            if (l_T_Object != null)
            {
                // The 'as' cast yields null unless target is a GameObject, so bank targets must be
                // GameObject prefabs.
                GameObject l_NewBank = (Instantiate(l_T_Object) as GameObject);
                l_NewBank.transform.parent = transform;

                // The base GetController returns null, so without an override the stored
                // controller is null.
                UnityEngine.Object l_targetController = GetController(a_BankData, l_NewBank);
                string l_Cat = m_DicPathPrefab[a_BankData];
                SpecifyVolumeObject(l_targetController, m_DicCategoryVolume[l_Cat]);
                m_DicAudioController.Add(a_BankData, l_targetController);
                OnBankLoaded_ReferToCat(l_targetController, l_Cat);
            }
            else
            {
                Debug.LogError("Unable to load the Sound Bank (" + a_BankData + "). Verify your RData value");
            }
        }

        private void OnBankLoaded_ReferToCat(UnityEngine.Object a_Object, string a_Category)
        {
            if (string.IsNullOrEmpty(a_Category))
            {
                Debug.LogError("Unable to refer the category Sound Bank verify your Settings values");
                return;
            }

            // The check keeps a controller from being listed twice, which would make
            // SetVolumeCategory apply volume to it twice.
            if (!m_DicAudioCatSort[a_Category].Contains(a_Object))
            {
                m_DicAudioCatSort[a_Category].Add(a_Object);
            }
        }
        #endregion

        #region Remove Audio Controller
        /// <summary>
        /// Remove Sound Controller but unload the BankControllerData 
        /// </summary>
        public virtual void RemoveSoundController(RData a_Bank)
        {
            Internal_RemoveSoundController(a_Bank, m_DicAudioController);
        }

        /// <summary>
        /// Shared by single removal and the transition cleanup. It takes the bank's category from
        /// m_DicPathPrefab and drops the controller from that category's list. It then lets
        /// UnloadController run while the object still exists, destroys the object and removes the
        /// key. A missing or null entry only logs a warning.
        /// </summary>
        private void Internal_RemoveSoundController(RData a_Bank, Dictionary<RData, UnityEngine.Object> a_Dictionnary)
        {
            if (a_Dictionnary.ContainsKey(a_Bank) && a_Dictionnary[a_Bank] != null)
            {
                string l_Cat = m_DicPathPrefab[a_Bank];

                if (!string.IsNullOrEmpty(l_Cat) && m_DicAudioCatSort.ContainsKey(l_Cat))
                {
                    // Category lists are cleaned only for component or GameObject controllers;
                    // other object types stay in the list.
                    if (Reflection.TypeIsSubclassOf(a_Dictionnary[a_Bank].GetType(), typeof(MonoBehaviour)))
                    {
                        m_DicAudioCatSort[l_Cat].Remove(a_Dictionnary[a_Bank]);
                    }
                    else if (a_Dictionnary[a_Bank].GetType() == typeof(GameObject))
                    {
                        m_DicAudioCatSort[l_Cat].Remove(a_Dictionnary[a_Bank]);
                    }
                }

                UnloadController(a_Dictionnary[a_Bank]);

                // A component controller takes its whole GameObject with it, and a GameObject
                // controller is destroyed directly; any other object is only dropped from the
                // dictionary.
                if (Reflection.TypeIsSubclassOf(a_Dictionnary[a_Bank].GetType(), typeof(MonoBehaviour)))
                {
                    Destroy(((MonoBehaviour)a_Dictionnary[a_Bank]).gameObject);
                }
                else if (a_Dictionnary[a_Bank].GetType() == typeof(GameObject))
                {
                    Destroy(a_Dictionnary[a_Bank]);
                }
                else
                {
                    a_Dictionnary[a_Bank] = null;
                }

                a_Dictionnary.Remove(a_Bank);
            }
            else
            {
                Debug.LogWarning(a_Bank + " doesn't link in AudioManager or has been already remove.");
            }
        }

        /// <summary>
        /// Hook called before a controller is destroyed; it is empty in the base class.
        /// </summary>
        protected virtual void UnloadController(UnityEngine.Object a_Object)
        {
        }
        #endregion

        #region Volume Management
        /// <summary>
        /// Unknown categories are ignored and no volume is stored. For a known one the value is
        /// stored first, so banks loaded later get it too, and is then pushed to every listed
        /// controller. Example: SetVolumeCategory("SFX", 0.5f) stores 0.5 and calls
        /// SpecifyVolumeObject(obj, 0.5f) for each live SFX controller.
        /// </summary>
        public void SetVolumeCategory(string a_Category, float a_ValueVolume)
        {
            if (m_DicAudioCatSort.ContainsKey(a_Category))
            {
                m_DicCategoryVolume[a_Category] = a_ValueVolume;
                foreach (UnityEngine.Object l_T_Object in m_DicAudioCatSort[a_Category])
                {
                    // Unity's == reports destroyed objects as null, so a controller destroyed
                    // outside Internal_RemoveSoundController is logged instead of updated.
                    if (l_T_Object != null)
                    {
                        SpecifyVolumeObject(l_T_Object, a_ValueVolume);
                    }
                    else
                    {
                        Debug.LogWarning("[IGLOO] AudioManager :  Data " + l_T_Object + " is null, bank are delete, without call by methodes");
                    }
                }
            }
        }

        /// <summary>
        /// Hook that applies a volume to one controller; it is empty in the base class, so volume
        /// has no effect without an override.
        /// </summary>
        protected virtual void SpecifyVolumeObject(UnityEngine.Object a_Object, float a_ValueVolume) { }
        #endregion

        #region Specific AkSoundEngine SoundBank Access, must be overrided in a child class implentation
        /// <summary>
        /// Hook that picks the controller object from a freshly instantiated bank; its result is
        /// what gets stored, given a volume and later destroyed.
        /// </summary>
        protected virtual UnityEngine.Object GetController(RData a_Name, GameObject a_InstanceBank)
        {
            return null;
        }
        #endregion
        #endregion
        /// <summary>
        /// Serializable pair of bank and category, used for the inspector list m_PathPrefabs and by
        /// AddNewSoundController.
        /// </summary>
        [Serializable]
        public class AudioInfo
        {
            public RData m_RData;
            public string m_Cat;

            public AudioInfo() { }

            public AudioInfo(RData a_Data, string a_Cat)
            {
                this.m_RData = a_Data;
                this.m_Cat = a_Cat;
            }
            public AudioInfo(AudioInfo a_Info)
            {
                this.m_RData = a_Info.m_RData;
                this.m_Cat = a_Info.m_Cat;
            }
        }
    }


}
