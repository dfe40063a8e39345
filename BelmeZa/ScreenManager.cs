/*
 * Runs a Unity UI screen stack. Screens are prefabs referenced by RData; they are instantiated
 * into per-layer lists ordered by priority, and camera depth, visibility and input are recomputed
 * on every insert and removal. Public ChangeScreen, ChangeLevel and LoadPrevious calls each start
 * a coroutine and enqueue it under a hash. The internal routines wait until their hash heads
 * m_PendingTransitions and no other change is running, so changes run one at a time in call order.
 * A change hides the main layer, can show a transition screen and a loading screen, loads a scene
 * when needed, then shows the target and plays its intro. Screens and levels left behind go onto a
 * shared history that LoadPrevious pops, and static events report each stage.
 */
namespace BelmeZa {
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AllalorTools.Collections;
	
using UnityEngine;

    /// <summary>
    /// Scene singleton: the first instance to run Awake becomes Instance, and any later one
    /// destroys its own GameObject.
    /// </summary>
    public class ScreenManager : UnityBehaviour {

        #region Members

		/// <summary>
		/// Assigned only in Awake, so it stays null until a manager's Awake has run.
		/// </summary>
		private static ScreenManager m_Instance = null;
		/// <summary>
		/// Logs an error but still returns null when no manager has registered, so callers must
		/// check the result or test IsInstantiate first.
		/// </summary>
		public static ScreenManager Instance {
			get {
				if( m_Instance == null ) {
					Debug.LogError(string.Format("The MonoSingleton '{0}' was not found in the scene.", typeof( ScreenManager ).ToString()));
				}
				return m_Instance; 
			}
		}
		/// <summary>
		/// Same null test as Instance, but without the error log.
		/// </summary>
		public static bool IsInstantiate {
			get { return !(m_Instance == null); }
		}
		
		/// <summary>
		/// False when there is no manager or when its GameObject is inactive in the hierarchy.
		/// </summary>
		public static bool IsEnabled {	
			get { return !(m_Instance == null) && Instance.gameObject.activeInHierarchy; }
		}
		
		#region System Events
		/// <summary>
		/// Event backing fields are static, so subscriptions belong to the class rather than to a
		/// manager instance, and the accessors only combine and remove delegates. OnLevelChange
		/// fires with the target scene name once a level change gets its turn, before anything is
		/// hidden.
		/// </summary>
		private static System.Action<string> m_OnLevelChange;
		public static event System.Action<string> OnLevelChange {
            add {
                m_OnLevelChange = m_OnLevelChange +  value;
            }
            remove {
                m_OnLevelChange = m_OnLevelChange -  value;
            }
        }
		/// <summary>
		/// Fires with the scene name after the level has loaded and the transition screen has been
		/// hidden.
		/// </summary>
		private static System.Action<string> m_OnLevelChanged;
		public static event System.Action<string> OnLevelChanged {
            add {
                m_OnLevelChanged = m_OnLevelChanged +  value;
            }
            remove {
                m_OnLevelChanged = m_OnLevelChanged -  value;
            }
        }
		
		/// <summary>
		/// Fires right after a screen is instantiated, initialised and inserted. It runs after the
		/// per-call callback and before any intro.
		/// </summary>
		private static System.Action<RData,UIScreen> m_OnScreenLoaded;
		public static event System.Action<RData, UIScreen> OnScreenLoaded {
            add {
                m_OnScreenLoaded = m_OnScreenLoaded +  value;
            }
            remove {
                m_OnScreenLoaded = m_OnScreenLoaded -  value;
            }
        }
		/// <summary>
		/// Fires after a screen's intro coroutine finishes, either in ShowScreen_Internal or at the
		/// end of ChangeScreen_Internal.
		/// </summary>
		private static System.Action<RData,UIScreen> m_OnScreenAnimationInDone;
		public static event System.Action<RData, UIScreen> OnScreenAnimationInDone {
            add {
                m_OnScreenAnimationInDone = m_OnScreenAnimationInDone +  value;
            }
            remove {
                m_OnScreenAnimationInDone = m_OnScreenAnimationInDone -  value;
            }
        }
		/// <summary>
		/// Fires just before a screen's outro starts; when a whole layer is hidden, it fires once
		/// per screen.
		/// </summary>
		private static System.Action<RData,UIScreen> m_OnScreenAnimationOutBegin;
		public static event System.Action<RData, UIScreen> OnScreenAnimationOutBegin {
            add {
                m_OnScreenAnimationOutBegin = m_OnScreenAnimationOutBegin +  value;
            }
            remove {
                m_OnScreenAnimationOutBegin = m_OnScreenAnimationOutBegin -  value;
            }
        }
		/// <summary>
		/// Fires after the screen has been removed from its layer list. Unity defers
		/// GameObject.Destroy to the end of the frame, so handlers still get a usable reference
		/// during the current frame.
		/// </summary>
		private static System.Action<RData,UIScreen> m_OnScreenDestroyed;
		public static event System.Action<RData, UIScreen> OnScreenDestroyed {
            add {
                m_OnScreenDestroyed = m_OnScreenDestroyed +  value;
            }
            remove {
                m_OnScreenDestroyed = m_OnScreenDestroyed -  value;
            }
        }
		
		/// <summary>
		/// Receives the main-layer screen being left (or the current scene wrapped as an RData) and
		/// the requested screen. It is raised only for queued top-level changes, never for nested
		/// ones started with hash 0.
		/// </summary>
		private static System.Action<RData,RData> m_OnScreenChangeBegin;
		public static event System.Action<RData, RData> OnScreenChangeBegin {
            add {
                m_OnScreenChangeBegin = m_OnScreenChangeBegin +  value;
            }
            remove {
                m_OnScreenChangeBegin = m_OnScreenChangeBegin -  value;
            }
        }
		/// <summary>
		/// Raised after the target's intro and the transition hide complete. The second argument is
		/// the screen actually shown, which a loading screen may have substituted for the one
		/// passed to OnScreenChangeBegin.
		/// </summary>
		private static System.Action<RData,RData> m_OnScreenChangeEnd;
		public static event System.Action<RData, RData> OnScreenChangeEnd {
            add {
                m_OnScreenChangeEnd = m_OnScreenChangeEnd +  value;
            }
            remove {
                m_OnScreenChangeEnd = m_OnScreenChangeEnd -  value;
            }
        }
		
		#endregion

		#region Layers Managemnt
		/// <summary>
		/// Serializable handle for a layer that stores only the ID; the name and input rules are
		/// looked up by that ID in the manager's settings list.
		/// </summary>
		[Serializable]
        public class Layer {
            public int m_LayerID;

            public Layer() {
            }

            public Layer(int layerID) {

                this.m_LayerID = layerID;
            }

            /// <summary>
            /// Produces text such as [Layer: m_LayerID=(2;Popups)] when the manager knows ID 2, and
            /// (2;null) when the ID is not in the settings. With no manager or no loaded settings
            /// it produces just (2), and reading Instance without a manager also logs an error.
            /// </summary>
            public override string ToString() {
                string id;
                id = string.Format("({0}", m_LayerID);
                if (ScreenManager.Instance != null && ScreenManager.Instance.m_Layer != null) {
                    var layer = ScreenManager.Instance.m_Layer.Find((l) => { return l.ID == m_LayerID; });
                    if (layer != null) {
                        id = id + ";" + layer.m_LayerName;
                    } else {
                        id += ";null";
                    }
                }
                id += ")";
                return string.Format("[Layer: m_LayerID={0}]", id);
            }
        }
		
		/// <summary>
		/// The layer that the change calls replace. Its bottom entry (index 0) counts as the
		/// current screen for history and for the change events.
		/// </summary>
		public Layer m_MainLayer;
		/// <summary>
		/// Scene that must be loaded before screens can be shown; ChangeScreen_Internal loads it
		/// first whenever a different scene is active.
		/// </summary>
		public RData m_DefaultScreenScene;
		
		/// <summary>
		/// When true, ChangeScreen, ChangeLevel and LoadPrevious play m_DefaultTransitionScreen;
		/// the explicit WithTransition and WithoutTransition overloads ignore this flag.
		/// </summary>
		public bool m_UseDefaultTransition;
		public RData m_DefaultTransitionScreen;
		public Layer m_TransitionLayer;
		
        /// <summary>
        /// Layer that receives loading screens (isLoading in ChangeScreen_Internal) instead of the
        /// main layer.
        /// </summary>
        public Layer m_LoadingLayer;
		
		/// <summary>
		/// Layer settings ordered from bottom to top. This order sets camera depth and decides
		/// which layers block input from the layers below them. It stays null when the settings
		/// asset is missing.
		/// </summary>
		private List<LayerInfos> m_Layer;
		/// <summary>
		/// Parent transform for each layer ID under the manager; screens instantiated from an RData
		/// are reparented here.
		/// </summary>
		private Dictionary<int, Transform> m_LayerObjects = new Dictionary<int, Transform>();
		
		/// <summary>
		/// Returns null when Resources/Configs/Layers is missing or is not a LayerSettings, because
		/// of the as cast.
		/// </summary>
		public static LayerSettings LoadLayers() {
			return Resources.Load("Configs/Layers", typeof(LayerSettings)) as LayerSettings;
		}
		
        /// <summary>
        /// Returns a new Layer carrying the ID of the first settings entry whose name matches, or
        /// null when none matches; it relies on the settings loaded in Awake.
        /// </summary>
        public Layer GetLayerByName(string aLayerName) {
            var layer = m_Layer.Find((l) => { return l.m_LayerName == aLayerName; });
            if (layer != null) {
                return new Layer(layer.ID);
            }
            return null;
        }

        #endregion

        #region Class Structures

        /// <summary>
        /// Bookkeeping for one registered screen. A null m_RData marks a screen registered through
        /// AddCamera; the manager never reparents, repositions or destroys such a screen.
        /// </summary>
        protected class ScreenInfos {
			
			public readonly RData m_RData;
			/// <summary>
			/// The constructor overwrites this initial value and may set it to null for ShowScreen
			/// calls without a layer; ShowScreen_Internal then takes the prefab's default layer.
			/// </summary>
			public Layer m_Layer = new Layer();
			/// <summary>
			/// Sort key within the layer: lower values sit lower in the list, and the last entry is
			/// the top of the layer.
			/// </summary>
			public int m_Priority;
			/// <summary>
			/// While this screen is visible, the screens below it in the same layer are marked
			/// hidden and have their cameras turned off until it is destroyed.
			/// </summary>
			public bool m_HideOther;
			
			/// <summary>
			/// Input flag recorded by ChangeScreenInput. UpdateInputLayers_OnRemoveScreen
			/// redistributes input only when the departing screen had it.
			/// </summary>
			public bool m_ReceiveInputs;
			/// <summary>
			/// Set when a HideOther screen covers this one; SetCameraEnabled keeps its cameras off
			/// for as long as it is true.
			/// </summary>
			public bool m_IsHidden;
			
			public UIScreen m_UIScreen;
			/// <summary>
			/// Arguments handed to UIScreen.InitInfos after instantiation; for loading screens this
			/// is the object array built in PlayLoadingScreen.
			/// </summary>
			public object m_ScreenInfos;
			/// <summary>
			/// Per-call callback invoked once the screen is inserted, before the global
			/// OnScreenLoaded event.
			/// </summary>
			public System.Action<UIScreen> m_OnScreenLoaded;

            public ScreenInfos(RData a_RData,
                                Layer a_Layer,
                                UIScreen aScreen,
                                int a_Priority,
                                bool a_HideOther,
                                object a_ScreenInfos,
                                System.Action<UIScreen> a_OnScreenLoaded)
            {
                this.m_RData = a_RData;
                this.m_Layer = a_Layer;
                this.m_Priority = a_Priority;
                this.m_HideOther = a_HideOther;

                this.m_ScreenInfos = a_ScreenInfos;
                this.m_UIScreen = aScreen;
                this.m_OnScreenLoaded = a_OnScreenLoaded;
            }
		}

        /// <summary>
        /// Maps a layer ID to that layer's screens, sorted by ascending m_Priority.
        /// GetInsertPosition creates the lists on demand, and a list is kept, possibly empty, after
        /// its screens are gone.
        /// </summary>
        private Dictionary<int, List<ScreenInfos>> m_CurrentScreens = new Dictionary<int, List<ScreenInfos>>();

        #endregion

        #endregion

        #region Unity Methods

        /// <summary>
        /// Keeps the first manager and immediately destroys any later one's GameObject, returning
        /// before that duplicate can rebuild the layer parents. For each settings entry it creates
        /// a child named index - layer name and maps the layer ID to it; a duplicate ID in the
        /// settings makes Dictionary.Add throw.
        /// </summary>
        private void Awake() {
            if (m_Instance == null) {
                m_Instance = this;
            } else if (m_Instance != this) {
                DestroyImmediate(gameObject);
                return;
            }
            // Seeds the transition screen, so one is set even before the first change call.
            if (m_UseDefaultTransition) {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            // Without settings no layer parents exist; screens can still be inserted, because
            // InsertScreen creates missing parents.
            LayerSettings settings = LoadLayers();
            if (settings != null) {
                m_Layer = settings.m_Layers;
                for (int i = 0; i < m_Layer.Count; i++) {
                    Transform layerParent = new GameObject(string.Format("{0} - {1}", i, m_Layer[i].m_LayerName)).transform;
                    layerParent.parent = transform;
                    m_LayerObjects.Add(m_Layer[i].ID, layerParent);
                }
                DebugLog(LogLevel.INFO, "[ScreenManager] - Layers Ready");
            } else {
                DebugLog(LogLevel.ERROR, "[ScreenManager.Awake] Layers file can't be found !");
            }
        }

        #endregion

        #region Methods

        #region Cameras

        /// <summary>
        /// Registers an existing UIScreen with a null RData at priority 0 on its own
        /// m_DefaultLayer. It then takes part in the depth, hiding and input rules, but the manager
        /// never reparents or destroys it.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen) {
            ScreenInfos screen = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, 0, false, null, null);
            InsertScreen(screen);
        }

        /// <summary>
        /// These overloads differ only in which of layer, priority and HideOther come from the
        /// arguments; the others default to the screen's m_DefaultLayer, 0 and false.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen, Layer aLayer) {
            ScreenInfos screen = new ScreenInfos(null, aLayer, aCameraScreen, 0, false, null, null);
            InsertScreen(screen);
        }

        public void AddCamera(UIScreen aCameraScreen, Layer aLayer, int aPriority) {
            ScreenInfos screen = new ScreenInfos(null, aLayer, aCameraScreen, aPriority, false, null, null);
            InsertScreen(screen);
        }

        public void AddCamera(UIScreen aCameraScreen, Layer aLayer, int aPriority, bool aHideOther) {
            ScreenInfos screen = new ScreenInfos(null, aLayer, aCameraScreen, aPriority, aHideOther, null, null);
            InsertScreen(screen);
        }

        public void AddCamera(UIScreen aCameraScreen, int aPriority) {
            ScreenInfos screen = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, aPriority, false, null, null);
            InsertScreen(screen);
        }

        public void AddCamera(UIScreen aCameraScreen, int aPriority, bool aHideOther) {
            ScreenInfos screen = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, aPriority, aHideOther, null, null);
            InsertScreen(screen);
        }

        /// <summary>
        /// Looks the screen up on m_DefaultLayer, which InsertScreen set to the layer it was
        /// registered on, and the dictionary is indexed directly, so that layer must already have a
        /// list. Because the RData is null, DestroyScreen only updates the lists, hiding and input,
        /// and the GameObject stays.
        /// </summary>
        public void RemoveCamera(UIScreen aCameraScreen) {
            var screen = m_CurrentScreens[aCameraScreen.m_DefaultLayer.m_LayerID].Find((a) => { return a.m_UIScreen == aCameraScreen; });
            DestroyScreen(screen);
        }

        #endregion

        #region Change Level

        /// <summary>
        /// Wraps the scene name in an RData typed as UnityEngine.Object, so the level path can
        /// share the RData overload.
        /// </summary>
        public Coroutine ChangeLevelWithTransition(string aLevel, RData aTransition) {
            return ChangeLevelWithTransition(new RData("", aLevel, typeof(UnityEngine.Object)), aTransition);
        }

        /// <summary>
        /// Sets the transition even when aTransition is null. The hash of the name plus real time
        /// labels this request in m_PendingTransitions. The entry is enqueued only after the
        /// routine has been started; the wait loop allows for this because it simply keeps yielding
        /// until its entry heads the queue.
        /// </summary>
        public Coroutine ChangeLevelWithTransition(RData aLevel, RData aTransition) {
            m_CurrentTransitionScreen = aTransition;
            int hash = (aLevel.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(ChangeLevel_Internal(hash, aLevel, true));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        public Coroutine ChangeLevelWithoutTransition(string aLevel) {
            return ChangeLevelWithoutTransition(new RData("", aLevel, typeof(UnityEngine.Object)));
        }

        /// <summary>
        /// Same queueing as the transition overload, but with no transition screen.
        /// </summary>
        public Coroutine ChangeLevelWithoutTransition(RData aLevel) {
            int hash = (aLevel.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(ChangeLevel_Internal(hash, aLevel, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        public Coroutine ChangeLevel(string aLevel) {
            return ChangeLevel(new RData("", aLevel, typeof(UnityEngine.Object)));
        }

        /// <summary>
        /// Plays the default transition only when m_UseDefaultTransition is set; otherwise no
        /// transition plays.
        /// </summary>
        public Coroutine ChangeLevel(RData aLevel) {
            if (m_UseDefaultTransition) {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            int hash = (aLevel.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(ChangeLevel_Internal(hash, aLevel, m_UseDefaultTransition));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        /// <summary>
        /// Body of a level change. A nonzero hash marks a queued top-level request; hash 0 comes
        /// from LoadPreviousScreenOrScene_Internal, which already holds the turn, so the wait and
        /// the final release of m_IsInTransition are skipped. Order of steps: record history,
        /// optionally play a loading screen, hide the old screens while the transition comes in,
        /// destroy them, load the scene, then hide the transition.
        /// </summary>
        private IEnumerator ChangeLevel_Internal(int hash, RData aLevel, bool playTransition) {

            // The pending loading screen is taken and cleared before the wait, so it belongs to
            // whichever change routine starts next. The nested ChangeScreen_Internal started by
            // PlayLoadingScreen therefore finds none and cannot recurse.
            RData loadingScreen = m_Loading_NextScreen;
            m_Loading_NextScreen = null;
            /*              DEBUT          */
            if (hash != 0) {
                // On each pass, if no change is running and this request heads the queue, it
                // claims the turn. Otherwise it waits for the running change's coroutine, or for
                // one frame when none is running. Example: with requests A then B queued, A claims
                // the turn, B yields on A's routine, and B claims once A has cleared the flag and
                // B heads the queue.
                while (true) {
                    if (!m_IsInTransition && this.m_PendingTransitions.Count > 0 && this.m_PendingTransitions.Peek().m_RoutineID == hash) {
                        var nextRoutine = this.m_PendingTransitions.Dequeue();
                        // Stored so that the requests still waiting can yield on this routine.
                        this.TransitionRoutine = nextRoutine.m_Routine;
                        m_IsInTransition = true;
                        break;
                    } else {
                        if (m_IsInTransition) {
                            yield return TransitionRoutine;
                        } else {
                            yield return null;
                        }
                    }
                }
            }
            /*             INIT            */
            if (m_OnLevelChange != null)
                m_OnLevelChange(aLevel.name);
            

            // Bottom screen of the main layer, or null when that layer is empty. It is replaced by
            // the active scene when the manager is outside the screen system.
            RData m_CurrentScreen = m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID) && m_CurrentScreens[m_MainLayer.m_LayerID].Count > 0 ? m_CurrentScreens[m_MainLayer.m_LayerID][0].m_RData : null;
            // Inside the screen system the main layer's bottom screen is pushed onto the history;
            // after a level change the current scene is pushed as an RData instead. During
            // LoadPrevious both calls return early, which stops this nested call from re-recording
            // what was just popped.
            if (m_IsInScreenSystem) {
                RegisterToPreviousScreens(m_MainLayer);
            } else {
                m_CurrentScreen = new RData("", Application.loadedLevelName, typeof(UnityEngine.Object));
                RegisterToPreviousLevel(m_CurrentScreen);
            }

            // Runs the whole loading screen, including the wait for it to report completion,
            // before any of the steps below start.
            if (loadingScreen != null) {
                yield return this.StartCoroutineAdvanced(PlayLoadingScreen(loadingScreen, playTransition, false, m_CurrentScreen, aLevel));
            }
            /*                 HIDE                */
            List<Coroutine> routines = new List<Coroutine>();
            // Screens are only hidden at this point and destroyed later, once the transition
            // covers them, so nothing vanishes before its outro has played.
            List<ScreenInfos> m_ElementToDestroyAfterwards = new List<ScreenInfos>();
            if (m_IsInScreenSystem) {
                // Without a loading screen, every main-layer screen is hidden. With one, the main
                // layer was already cleared when the loading screen came in, so only the loading
                // screen itself, searched across all layers, is hidden.
                if (loadingScreen == null) {
                    if (m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID)) {
                        m_ElementToDestroyAfterwards.AddRange(m_CurrentScreens[m_MainLayer.m_LayerID]);
                    }
                    routines.Add(this.StartCoroutineAdvanced(HideScreenLayer_Internal(m_MainLayer, false)));
                } else {
                    m_ElementToDestroyAfterwards.Add(m_CurrentScreens.Values.SelectMany(c => c).ToList().Find((screen) => { return screen.m_RData == loadingScreen; }));
                    routines.Add(this.StartCoroutineAdvanced(HideScreen_Internal(m_ElementToDestroyAfterwards[0], false)));
                }
            }
            // The transition is shown on its own layer at the same time as the outros, and
            // MultiRoutine waits for all of them.
            if (playTransition) {
                routines.Add(ShowScreen(m_CurrentTransitionScreen, m_TransitionLayer));
            }
            if (routines.Count > 0) {
                yield return MultiRoutine.StartCoroutines(this, routines.ToArray());
            }

            /*             DESTROY             */
            if (m_IsInScreenSystem) {
                // The hidden screens are destroyed only now that the outros and the transition
                // intro have finished, just before the new scene loads.
                foreach (var aScreen in m_ElementToDestroyAfterwards) {
                    DestroyScreen(aScreen);
                }
            }
            // Waits on Data.LoadLevel's coroutine before the transition is hidden.
            yield return Data.LoadLevel(aLevel);
            if (playTransition) {
                // HideScreen finds the transition screen by RData on the transition layer and
                // destroys it after its outro.
                yield return HideScreen(m_CurrentTransitionScreen, m_TransitionLayer);
            }
            /*      Fin                        */
            m_IsInScreenSystem = false;
            // After a level change the manager is outside the screen system, so the next screen
            // change closes nothing and records the scene in the history. Only the top-level
            // request releases m_IsInTransition.
            if (hash != 0) {
                m_IsInTransition = false;
            }
            if (m_OnLevelChanged != null)
                m_OnLevelChanged(aLevel.name);
        }
        #endregion

        #region Change Screen

        public Coroutine ChangeScreenInstant(RData aScreen) {
            return ChangeScreenInstant(aScreen, null, null);
        }

        public Coroutine ChangeScreenInstant(RData aScreen, object aScreenInfos) {
            return ChangeScreenInstant(aScreen, aScreenInfos, null);
        }

        /// <summary>
        /// Instant changes pass inOutCombo, with no transition: the new screen is shown and plays
        /// its intro while the old ones play their outros.
        /// </summary>
        public Coroutine ChangeScreenInstant(RData aScreen, object aScreenInfos, System.Action<UIScreen> aCallback) {
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, false, true, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        /// <summary>
        /// The ChangeAndGet variants run the same routine through StartCoroutine&lt;UIScreen&gt;
        /// and queue its inner coroutine, so the wait loop can yield on it like on any other
        /// request.
        /// </summary>
        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen) {
            return ChangeAndGetScreenInstant(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen, object aScreenInfos) {
            return ChangeAndGetScreenInstant(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen, object aScreenInfos, System.Action<UIScreen> aCallback) {
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, false, true, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine.coroutine));
            return coroutine;
        }

        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition) {
            return ChangeScreenWithTransition(aScreen, aTransition, null, null);
        }

        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos) {
            return ChangeScreenWithTransition(aScreen, aTransition, aScreenInfos, null);
        }

        /// <summary>
        /// A null aTransition keeps whichever transition screen was set last.
        /// </summary>
        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos, System.Action<UIScreen> aCallback) {
            if (aTransition != null) {
                m_CurrentTransitionScreen = aTransition;
            }
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, true, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition) {
            return ChangeAndGetScreenWithTransition(aScreen, aTransition, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos) {
            return ChangeAndGetScreenWithTransition(aScreen, aTransition, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos, System.Action<UIScreen> aCallback) {
            if (aTransition != null) {
                m_CurrentTransitionScreen = aTransition;
            }
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, true, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine.coroutine));
            return coroutine;
        }

        public Coroutine ChangeScreenWithoutTransition(RData aScreen) {
            return ChangeScreenWithoutTransition(aScreen, null, null);
        }

        public Coroutine ChangeScreenWithoutTransition(RData aScreen, object aScreenInfos) {
            return ChangeScreenWithoutTransition(aScreen, aScreenInfos, null);
        }

        /// <summary>
        /// Plain change: the outros finish, the old screens are destroyed, then the new screen is
        /// shown and plays its intro.
        /// </summary>
        public Coroutine ChangeScreenWithoutTransition(RData aScreen, object aScreenInfos, System.Action<UIScreen> aCallback) {
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, false, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen) {
            return ChangeAndGetScreenWithoutTransition(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen, object aScreenInfos) {
            return ChangeAndGetScreenWithoutTransition(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen, object aScreenInfos, System.Action<UIScreen> aCallback) {
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, false, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine.coroutine));
            return coroutine;
        }

        public Coroutine ChangeScreen(RData aScreen) {
            return ChangeScreen(aScreen, null, null);
        }

        public Coroutine ChangeScreen(RData aScreen, object aScreenInfos) {
            return ChangeScreen(aScreen, aScreenInfos, null);
        }

        /// <summary>
        /// Plays the default transition only when m_UseDefaultTransition is set.
        /// </summary>
        public Coroutine ChangeScreen(RData aScreen, object aScreenInfos, System.Action<UIScreen> aCallback) {
            if (m_UseDefaultTransition) {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, m_UseDefaultTransition, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen) {
            return ChangeAndGetScreen(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen, object aScreenInfos) {
            return ChangeAndGetScreen(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen, object aScreenInfos, System.Action<UIScreen> aCallback) {
            if (m_UseDefaultTransition) {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            int hash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(hash, aScreen, aScreenInfos, aCallback, m_UseDefaultTransition, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine.coroutine));
            return coroutine;
        }

        /// <summary>
        /// Body of a screen change. Hash 0 marks a nested call (from a loading screen or
        /// LoadPrevious) that skips the queue, the history and the change events. playTransition
        /// shows m_CurrentTransitionScreen around the swap, inOutCombo shows the target during the
        /// outros instead of after them, and isLoading puts the target on m_LoadingLayer. It ends
        /// by setting m_IsInScreenSystem, so the next change treats the main layer as holding the
        /// current screens.
        /// </summary>
        private IEnumerator ChangeScreen_Internal(int hash, RData aScreen, object aScreenInfos, System.Action<UIScreen> aCallback, bool playTransition, bool inOutCombo, bool isLoading) {


            // Taken before the wait, as in ChangeLevel_Internal, so the nested call from
            // PlayLoadingScreen sees null.
            var loadingScreen = m_Loading_NextScreen;
            m_Loading_NextScreen = null;

            /*              DEBUT          */

            if (hash != 0) {
                // Same turn-taking loop as in ChangeLevel_Internal.
                while (true) {
                    if (!m_IsInTransition && this.m_PendingTransitions.Count > 0 && this.m_PendingTransitions.Peek().m_RoutineID == hash) {
                        var nextRoutine = this.m_PendingTransitions.Dequeue();
                        this.TransitionRoutine = nextRoutine.m_Routine;
                        m_IsInTransition = true;
                        break;
                    } else {
                        if (m_IsInTransition) {
                            yield return TransitionRoutine;
                        } else {
                            yield return null;
                        }
                    }
                }
            }

            RData m_CurrentScreen = m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID) && m_CurrentScreens[m_MainLayer.m_LayerID].Count > 0 ? m_CurrentScreens[m_MainLayer.m_LayerID][0].m_RData : null;
            /*             INIT            */
            if (hash != 0) {
                if (m_IsInScreenSystem) {
                    RegisterToPreviousScreens(m_MainLayer);
                } else {
                    m_CurrentScreen = new RData("", Application.loadedLevelName, typeof(UnityEngine.Object));
                    RegisterToPreviousLevel(m_CurrentScreen);
                }
            } else if(m_IsInPreviousProcess && !m_IsInScreenSystem) {
                m_CurrentScreen = new RData("", Application.loadedLevelName, typeof(UnityEngine.Object));
            }
            
            // Fires before any loading screen has run, with the screen originally requested.
            if (hash != 0 && m_OnScreenChangeBegin != null)
                m_OnScreenChangeBegin(m_CurrentScreen, aScreen);

            // The loading screen may redirect the change: a non-null LoadingBreakData replaces the
            // target screen, its arguments and its callback.
            if (loadingScreen != null) {
                var loadingThread = this.StartCoroutine<LoadingBreakData>(PlayLoadingScreen(loadingScreen, playTransition, inOutCombo, m_CurrentScreen, aScreen));
                yield return loadingThread.coroutine;
                var screenData = loadingThread.Value;
                if (screenData != null) {
                    aScreen = screenData.m_Screen;
                    aScreenInfos = screenData.m_Args;
                    aCallback = screenData.m_Callback;
                }
            }
            /*              GET   SCREENs               */
            List<ScreenInfos> m_ScreensToClose = new List<ScreenInfos>();
            // With a loading screen, the only screen to close is the loading screen itself.
            // Otherwise all main-layer screens are closed, but only inside the screen system,
            // since after a level change nothing on the main layer counts as current.
            if (loadingScreen != null) {
                m_ScreensToClose.Add(m_CurrentScreens.Values.SelectMany(c => c).ToList().Find((screen) => { return screen.m_RData == loadingScreen; }));
            } else if (m_IsInScreenSystem && m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID)) {
                m_ScreensToClose.AddRange(m_CurrentScreens[m_MainLayer.m_LayerID]);
            }

            // The target record gets priority 0 and no HideOther. Its layer is fixed here, so
            // ShowScreen_Internal writes it onto the prefab's m_DefaultLayer.
            ScreenInfos aTargetScreen = new ScreenInfos(aScreen, isLoading ? m_LoadingLayer : m_MainLayer, null, 0, false, aScreenInfos, aCallback);
            /*             HIDE                */
            List<Coroutine> routines = new List<Coroutine>();
            // Hides without destroying, so destruction can wait until the transition covers the
            // view or, in combo mode, until the new screen is up.
            if (loadingScreen != null) {
                routines.Add(this.StartCoroutineAdvanced(HideScreen_Internal(m_ScreensToClose[0], false)));
            } else {
                routines.Add(this.StartCoroutineAdvanced(HideScreenLayer_Internal(m_MainLayer, false)));
            }
            if (playTransition) {
                routines.Add(ShowScreen(m_CurrentTransitionScreen, m_TransitionLayer));
            }
            // Combo mode without a transition: the target loads and plays its intro alongside the
            // outros, and the old screens are destroyed only after both are done.
            if (!playTransition && inOutCombo) {
                var showRoutine = this.StartCoroutine<UIScreen>(ShowScreen_Internal(aTargetScreen, true));
                routines.Add(showRoutine.coroutine);
                yield return MultiRoutine.StartCoroutines(this, routines.ToArray());
                // Yields the shown UIScreen itself, as ShowScreen_Internal does.
                yield return showRoutine.Value;
                foreach (var screenToClose in m_ScreensToClose) {
                    DestroyScreen(screenToClose);
                }
            } else {
                yield return MultiRoutine.StartCoroutines(this, routines.ToArray());
            }
            /*             DESTROY             */
            if (m_DefaultScreenScene.name != Application.loadedLevelName) {
                // When coming from another scene, the screen scene is loaded after the outros and
                // the transition have covered the switch, and before the target is created.
                yield return Data.LoadLevel(m_DefaultScreenScene);
            }
            // Non-combo order: the old screens are destroyed first, then the target is loaded and
            // inserted with its cameras still off (aPlayTransition false). Its cameras are enabled
            // just before the intro below.
            if (!inOutCombo) {
                foreach (var screenToClose in m_ScreensToClose) {
                    DestroyScreen(screenToClose);
                }
                var showRoutine = this.StartCoroutine<UIScreen>(ShowScreen_Internal(aTargetScreen, false));
                yield return showRoutine.coroutine;
                yield return showRoutine.Value;
            }

            // Reused for the final phase, in which hiding the transition and the target's intro
            // run together.
            routines.Clear();
            if (playTransition) {
                routines.Add(HideScreen(m_CurrentTransitionScreen, m_TransitionLayer));
            }
            /*             INTRO               */
            if (!inOutCombo) {
                // ShowScreen_Internal left these cameras disabled; they are switched on only now,
                // right before the intro starts.
                SetCameraEnabled(aTargetScreen, true);
                routines.Add(aTargetScreen.m_UIScreen.StartIntro());
                yield return MultiRoutine.StartCoroutines(this, routines.ToArray());
                if (m_OnScreenAnimationInDone != null)
                    m_OnScreenAnimationInDone(aTargetScreen.m_RData, aTargetScreen.m_UIScreen);
            } else if (routines.Count > 0) {
                yield return MultiRoutine.StartCoroutines(this, routines.ToArray());
            }
            /*      Fin                        */
            m_IsInScreenSystem = true;
            // Releases the queue only for top-level requests; nested calls leave that to the
            // routine that claimed the turn.
            if (hash != 0) {
                m_IsInTransition = false;
            }
            if (hash != 0 && m_OnScreenChangeEnd != null)
                m_OnScreenChangeEnd(m_CurrentScreen, aScreen);
        }

        /// <summary>
        /// Shows aLoading on the loading layer through a nested ChangeScreen_Internal, then waits
        /// until the loading screen calls the finished callback. The screen receives an object
        /// array holding a setter for its UIScreenLoading, the finished callback, and the previous
        /// and next screens. Calling finished with a non-null screen creates a LoadingBreakData
        /// that redirects the outer change; the last value yielded is that data, or null.
        /// </summary>
        private IEnumerator PlayLoadingScreen(RData aLoading, bool playTransition, bool inOutCombo, RData m_PreviousScreen, RData m_NextScreen) {
            bool loadingFinished = false;
            UIScreenLoading screenLoading = null;
            LoadingBreakData aScreenToBreak = null;
            
            System.Action<UIScreenLoading> addScreenLoading = (screen) => {
                screenLoading = screen;
            };

            System.Action<RData, object, System.Action<UIScreen>> onLoadingFinished = (a_Screen, a_Object, a_Callback) => {
                loadingFinished = true;
                if (a_Screen != null) {
                    aScreenToBreak = new LoadingBreakData(a_Screen, a_Object, a_Callback);
                }
            };
            yield return this.StartCoroutineAdvanced(ChangeScreen_Internal(0, aLoading, new object[] { addScreenLoading, onLoadingFinished, m_PreviousScreen, m_NextScreen }, null, playTransition, inOutCombo, true));
            // screenLoading stays null unless the loading screen called the setter while it was
            // being shown.
            if (m_OnLoadingScreenLoaded != null)
                m_OnLoadingScreenLoaded(screenLoading);

            // Polls once per frame; if finished was already called during the show, the loop ends
            // at once.
            while (!loadingFinished) {
                yield return null;
            }
            yield return aScreenToBreak;
            
        }
        

        /// <summary>
        /// Arms a loading screen for the next change routine to start. That routine reads and
        /// clears it, so it applies only once.
        /// </summary>
        public void LoadingScreen_SetLoading(RData aLoadingScreen) {
            m_Loading_NextScreen = aLoadingScreen;
        }


        #region ShowScreen

        /// <summary>
        /// The ShowScreen overloads add a screen on top of the current stack without going through
        /// the queue. When no layer is given it is null, which means the prefab's default layer;
        /// priority defaults to 0 and HideOther to false.
        /// </summary>
        public Coroutine ShowScreen(RData aScreen) {
            return ShowScreen(aScreen, null, null, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, Layer a_Layer) {
            return ShowScreen(aScreen, null, null, a_Layer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object a_InitInfos) {
            return ShowScreen(aScreen, a_InitInfos, null, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object a_InitInfos, Layer a_Layer) {
            return ShowScreen(aScreen, a_InitInfos, null, a_Layer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object a_InitInfos, int a_Priority, bool a_HideOther) {
            return ShowScreen(aScreen, a_InitInfos, null, null, a_Priority, a_HideOther);
        }

        public Coroutine ShowScreen(RData aScreen, System.Action<UIScreen> a_Callback) {
            return ShowScreen(aScreen, null, a_Callback, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, System.Action<UIScreen> a_Callback, Layer a_Layer) {
            return ShowScreen(aScreen, null, a_Callback, a_Layer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, System.Action<UIScreen> a_Callback, int a_Priority, bool a_HideOther) {
            return ShowScreen(aScreen, null, a_Callback, null, a_Priority, a_HideOther);
        }

        /// <summary>
        /// Runs ShowScreen_Internal with the intro, so the returned coroutine ends after the intro
        /// has played.
        /// </summary>
        public Coroutine ShowScreen(RData aScreen, object a_InitInfos, System.Action<UIScreen> a_Callback, Layer a_Layer, int a_Priority, bool a_HideOther) {
            ScreenInfos screenInfos = new ScreenInfos(aScreen, a_Layer, null, a_Priority, a_HideOther, a_InitInfos, a_Callback);
            return this.StartCoroutineAdvanced(ShowScreen_Internal(screenInfos, true));
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen) {
            return ShowAndGetScreen(aScreen, null, null, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, Layer a_Layer) {
            return ShowAndGetScreen(aScreen, null, a_Layer, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object a_InitInfos) {
            return ShowAndGetScreen(aScreen, a_InitInfos, null, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object a_InitInfos, Layer a_Layer) {
            return ShowAndGetScreen(aScreen, a_InitInfos, a_Layer, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object a_InitInfos, int a_Priority, bool a_HideOther) {
            return ShowAndGetScreen(aScreen, a_InitInfos, null, a_Priority, a_HideOther);
        }

        /// <summary>
        /// Same as ShowScreen but without a per-call callback; the UIScreen comes back through the
        /// Coroutine&lt;UIScreen&gt;.
        /// </summary>
        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object a_InitInfos, Layer a_Layer, int a_Priority, bool a_HideOther) {
            ScreenInfos screenInfos = new ScreenInfos(aScreen, a_Layer, null, a_Priority, a_HideOther, a_InitInfos, null);
            return this.StartCoroutine<UIScreen>(ShowScreen_Internal(screenInfos, true));
        }

        

        /// <summary>
        /// Loads the RData, instantiates it, inserts the UIScreen into its layer, and can then play
        /// the intro. A null or empty RData only produces a log. An asset without a UIScreen
        /// component stays instantiated but is never registered. The RData is disposed after every
        /// load attempt, whether it succeeded or not.
        /// </summary>
        private IEnumerator ShowScreen_Internal(ScreenInfos aScreen, bool aPlayTransition) {
            if (RData.IsNullOrEmpty(aScreen.m_RData)) {
                DebugLog(LogLevel.ERROR, "ShowScreen_Internal - RData is null : " + aScreen.m_RData);
            } else {
                DebugLog(LogLevel.TRACE, "ShowScreen_Internal - Loading RData : " + aScreen.m_RData.ToString());
                // When the layer is known before loading, input is updated early for the insert
                // position the screen will take. The new screen itself is skipped in that pass
                // because its m_UIScreen is still null.
                if (aScreen.m_Layer != null) {
                    int insertPosition = GetInsertPosition(aScreen.m_Priority, aScreen.m_Layer);
                    UpdateInputLayers_OnAddScreen(aScreen.m_Layer, aScreen, insertPosition);
                }
                yield return aScreen.m_RData.Load();
                if (aScreen.m_RData.target != null) {
                    DebugLog(LogLevel.TRACE, "ShowScreen_Internal - Instantiate : " + aScreen.m_RData.target);
                    GameObject screenObject = Instantiate(aScreen.m_RData.target) as GameObject;
                    screenObject.name = aScreen.m_RData.name;
                    DebugLog(LogLevel.TRACE, "ShowScreen_Internal - Screen Object : " + screenObject, screenObject);

                    aScreen.m_UIScreen = screenObject.GetComponent<UIScreen>();
                    if (aScreen.m_UIScreen != null) {
						// Cameras are switched off first so the new screen is not drawn before
						// InitInfos, insertion and depth assignment; they come back on with the
						// intro.
						SetCameraEnabled(aScreen, false);
                        if (aScreen.m_ScreenInfos != null) {
                            aScreen.m_UIScreen.InitInfos(aScreen.m_ScreenInfos);
                        }
                        // The requested layer overrides the prefab's default layer, and the
                        // prefab's default layer fills in when no layer was requested.
                        if (aScreen.m_Layer != null) {
                            aScreen.m_UIScreen.m_DefaultLayer = aScreen.m_Layer;
                        } else {
                            aScreen.m_Layer = aScreen.m_UIScreen.m_DefaultLayer;
                        }
                        InsertScreen(aScreen);

                        if (aScreen.m_OnScreenLoaded != null) {
                            aScreen.m_OnScreenLoaded(aScreen.m_UIScreen);
                        }
                        if (m_OnScreenLoaded != null)
                            m_OnScreenLoaded(aScreen.m_RData, aScreen.m_UIScreen);

                        // Yields the UIScreen before the intro so a Coroutine<UIScreen> caller can
                        // read it. When aPlayTransition is false, the routine effectively ends
                        // here with the cameras still off.
                        yield return aScreen.m_UIScreen;
                        if (aPlayTransition) {
                            SetCameraEnabled(aScreen, true);
                            yield return aScreen.m_UIScreen.StartIntro();
							if (m_OnScreenAnimationInDone != null)
								m_OnScreenAnimationInDone(aScreen.m_RData, aScreen.m_UIScreen);
                        }
                    } else {
                        Debug.LogWarning("The screen " + aScreen.m_RData.ToString() + " doesn't contains a UIScreen script but has been instantiated with the ScreenManager.", screenObject);
                    }
                } else {
                    Debug.LogError("[ScreenManager.ShowScreen] The RData screen could not be loaded : " + aScreen.m_RData);
                }
                // Reached on both the success path and the failed-load path, after the instance
                // (if any) has been created.
                aScreen.m_RData.Dispose();
            }
            
        }

        /// <summary>
        /// Returns the index of the first screen with a strictly higher priority, creating the
        /// layer's list if it is missing. Equal priorities go after the existing ones: with
        /// priorities [0, 0, 5], a new 0 lands at index 2, a new 5 at index 3, and a new -1 at
        /// index 0.
        /// </summary>
        private int GetInsertPosition(int a_ScreenPriority, Layer a_Layer) {
            if (!m_CurrentScreens.ContainsKey(a_Layer.m_LayerID)) {
                m_CurrentScreens.Add(a_Layer.m_LayerID, new List<ScreenInfos>());
            }
            int i = 0;
            for (i = 0; i < m_CurrentScreens[a_Layer.m_LayerID].Count; i++) {
                if (m_CurrentScreens[a_Layer.m_LayerID][i].m_Priority > a_ScreenPriority)
                    break;
            }
            return i;
        }

        /// <summary>
        /// Registers a UIScreen that is ready: it is inserted by priority, RData-backed instances
        /// are parented under their layer object, HideOther visibility is applied, camera depths
        /// are renumbered, and input is updated.
        /// </summary>
        private void InsertScreen(ScreenInfos aScreen) {
            int position = GetInsertPosition(aScreen.m_Priority, aScreen.m_Layer);
            // The HideScreen, RemoveCamera and ContainsScreen lookups use m_DefaultLayer.
            aScreen.m_UIScreen.m_DefaultLayer = aScreen.m_Layer;

            m_CurrentScreens[aScreen.m_Layer.m_LayerID].Insert(position, aScreen);
            if (aScreen.m_RData != null) {
                // A layer that is not in the settings gets a parent created on the fly, named
                // after the current parent count and the ID: with four parents existing and ID 12,
                // the name is 4 - 12.
                if (!m_LayerObjects.ContainsKey(aScreen.m_Layer.m_LayerID)) {
                    DebugLog(LogLevel.WARN, "InsertScreen - The layer " + aScreen.m_Layer.ToString() + " isn't created in the manager. Verify that this Layer is part of the initial configuration.");
                    Transform layerParent = new GameObject(string.Format("{0} - {1}", m_LayerObjects.Count, aScreen.m_Layer.m_LayerID)).transform;
                    layerParent.parent = transform;
                    m_LayerObjects.Add(aScreen.m_Layer.m_LayerID, layerParent);
                }
                aScreen.m_UIScreen.transform.parent = m_LayerObjects[aScreen.m_Layer.m_LayerID];
            }

            // A screen placed under a hidden or a HideOther screen is hidden as well, since a
            // HideOther screen above it already covers that part of the stack.
            if (position < m_CurrentScreens[aScreen.m_Layer.m_LayerID].Count - 1 && (m_CurrentScreens[aScreen.m_Layer.m_LayerID][position + 1].m_IsHidden || m_CurrentScreens[aScreen.m_Layer.m_LayerID][position + 1].m_HideOther)) {
                aScreen.m_IsHidden = true;
                SetCameraEnabled(aScreen, false);
            }

            // Hides the screens below it, starting with the nearest, and stops at the first screen
            // that is already hidden.
            if (aScreen.m_HideOther) {
                for (int j = position - 1; j >= 0; j--) {
                    if (m_CurrentScreens[aScreen.m_Layer.m_LayerID][j].m_IsHidden) {
                        break;
                    }
                    m_CurrentScreens[aScreen.m_Layer.m_LayerID][j].m_IsHidden = true;

                    SetCameraEnabled(m_CurrentScreens[aScreen.m_Layer.m_LayerID][j], false);
                }
            }
            // Depths are renumbered for every layer, because one insertion shifts the depth of
            // every camera above it.
            UpdateScreensDepth();

            // Second input update, now that m_UIScreen is set, so the new screen itself gains or
            // loses input.
            UpdateInputLayers_OnAddScreen(aScreen.m_Layer, aScreen, position);

			OnScreenFinishedLoading(aScreen);
        }

		/// <summary>
		/// Empty virtual method called at the end of every insertion, including AddCamera
		/// registrations; a subclass can override it.
		/// </summary>
		protected virtual void OnScreenFinishedLoading(ScreenInfos a_Screen)
		{
			
		}
		#endregion

        #region HideScreen
        /// <summary>
        /// Hides every screen of the layer in parallel and waits for all the outros. The screens
        /// are copied into a separate list because DestroyScreen removes entries from the layer
        /// list, which would break iterating over it.
        /// </summary>
        private IEnumerator HideScreenLayer_Internal(Layer aLayerToHide, bool aDestroyScreens) {
            List<ScreenInfos> aScreenToHide = new List<ScreenInfos>();
            List<Coroutine> aRoutines = new List<Coroutine>();

            if (m_CurrentScreens.ContainsKey(aLayerToHide.m_LayerID)) {
                foreach (ScreenInfos aScreen in m_CurrentScreens[aLayerToHide.m_LayerID]) {
					if (m_OnScreenAnimationOutBegin != null)
						m_OnScreenAnimationOutBegin(aScreen.m_RData, aScreen.m_UIScreen);
                    aScreenToHide.Add(aScreen);
                    aRoutines.Add(aScreen.m_UIScreen.StartOutro());
                }
                yield return MultiRoutine.StartCoroutines(this, aRoutines.ToArray());
            }
            if (aDestroyScreens) {
                foreach (var aScreen in aScreenToHide) {
                    DestroyScreen(aScreen);
                }
            }
        }

        /// <summary>
        /// Builds one hide-and-destroy enumerator per screen. Iterator bodies do not run until they
        /// are started, so this loop does not change the list it is iterating. Returns null when
        /// the layer has never had a screen.
        /// </summary>
        public Coroutine HideScreenLayer(Layer aLayer) {
            if (m_CurrentScreens.ContainsKey(aLayer.m_LayerID)) {
                List<IEnumerator> coroutines = new List<IEnumerator>(m_CurrentScreens[aLayer.m_LayerID].Count);
                foreach (var screen in m_CurrentScreens[aLayer.m_LayerID]) {
                    coroutines.Add(HideScreen_Internal(screen, true));
                }
                return MultiRoutine.StartCoroutines(this, coroutines.ToArray());
            } else {
                return null;
            }
        }

        /// <summary>
        /// Hides and destroys the first screen with this RData across all layers, in dictionary
        /// enumeration order. Logs an error and returns null when no match is found.
        /// </summary>
        public Coroutine HideScreen(RData aScreen) {
            ScreenInfos screen;
            foreach (var layer in m_CurrentScreens) {
                screen = layer.Value.Find((s) => { return s.m_RData == aScreen; });
                if (screen != null) {
                    return this.StartCoroutineAdvanced(HideScreen_Internal(screen, true));
                }
            }
            Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen.ToString() + " is present in any existing layer.");
			return null;
        }

        /// <summary>
        /// Searches only the screen's m_DefaultLayer, which InsertScreen keeps equal to the layer
        /// the screen lives in.
        /// </summary>
        public Coroutine HideScreen(UIScreen mScreen) {
            ScreenInfos screen;
            if (m_CurrentScreens.ContainsKey(mScreen.m_DefaultLayer.m_LayerID)) {
                screen = m_CurrentScreens[mScreen.m_DefaultLayer.m_LayerID].Find((s) => { return s.m_UIScreen == mScreen; });
                if (screen != null) {
                    return this.StartCoroutineAdvanced(HideScreen_Internal(screen, true));
                }
            }
            Debug.LogError("[ScreenManager.HideScreen] No instance of " + mScreen.name.ToString() + " is present on the layer " + mScreen.m_DefaultLayer.ToString());
			return null;
        }

        public Coroutine HideScreen(RData aScreen, Layer aLayer) {
            ScreenInfos screen;
            if (m_CurrentScreens.ContainsKey(aLayer.m_LayerID)) {
                
                screen = m_CurrentScreens[aLayer.m_LayerID].Find((s) => { return s.m_RData == aScreen; });
                if (screen != null) {
                    return this.StartCoroutineAdvanced(HideScreen_Internal(screen, true));
                }
            }
            Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen.ToString() + " is present on the layer " + aLayer.ToString());
			return null;
        }

        /// <summary>
        /// Raises OnScreenAnimationOutBegin, waits for the outro, then destroys the screen if asked
        /// to. With aDestroyScreen false the screen stays registered.
        /// </summary>
        private IEnumerator HideScreen_Internal(ScreenInfos aScreen, bool aDestroyScreen) {
			if (m_OnScreenAnimationOutBegin != null)
				m_OnScreenAnimationOutBegin(aScreen.m_RData, aScreen.m_UIScreen);
            yield return aScreen.m_UIScreen.StartOutro();
            if (aDestroyScreen) {
                DestroyScreen(aScreen);
            }
        }

        /// <summary>
        /// Unregisters a screen. If it is a visible HideOther screen, the screens below regain
        /// visibility from the nearest downward, stopping after another HideOther screen is
        /// unhidden, since that one keeps everything under it hidden. Input is redistributed before
        /// removal because the input rules count this screen as still in the list.
        /// </summary>
        private void DestroyScreen(ScreenInfos aScreen) {
            if (aScreen.m_HideOther && !aScreen.m_IsHidden) {
                int j = m_CurrentScreens[aScreen.m_Layer.m_LayerID].IndexOf(aScreen);
                j--;
                for (; j >= 0; j--) {
                    if (m_CurrentScreens[aScreen.m_Layer.m_LayerID][j].m_IsHidden) {
                        m_CurrentScreens[aScreen.m_Layer.m_LayerID][j].m_IsHidden = false;
                        SetCameraEnabled(m_CurrentScreens[aScreen.m_Layer.m_LayerID][j], true);
                        if (m_CurrentScreens[aScreen.m_Layer.m_LayerID][j].m_HideOther) {
                            break;
                        }
                    }
                }
            }

            UpdateInputLayers_OnRemoveScreen(aScreen.m_Layer, aScreen);

            m_CurrentScreens[aScreen.m_Layer.m_LayerID].Remove(aScreen);

            // Screens registered through AddCamera (null RData) keep their GameObject.
            if (aScreen.m_RData != null) {
                GameObject.Destroy(aScreen.m_UIScreen.gameObject);
            }
            DebugLog(LogLevel.TRACE, "DestroyScreen - Screen destroyed : " + aScreen.m_RData, aScreen.m_UIScreen);
			if (m_OnScreenDestroyed != null)
				m_OnScreenDestroyed(aScreen.m_RData, aScreen.m_UIScreen);
        }

        #endregion

        #region Manage previous screen/level
        /// <summary>
        /// History stack mixing RData entries (scenes) and ScreenInfos entries (main-layer
        /// screens); its last element is where LoadPrevious goes back to.
        /// </summary>
        List<object> m_PreviousScreens = new List<object>();

        /// <summary>
        /// Pushes the scene unless an entry with the same name already exists; in that case
        /// everything after that entry is dropped instead, so [S1, S2, S3] registering S1 becomes
        /// [S1]. Does nothing while LoadPrevious is running.
        /// </summary>
        private void RegisterToPreviousLevel(RData a_Level) {
            if (m_IsInPreviousProcess) {
                return;
            }
            int index = m_PreviousScreens.FindIndex((s) => {
                return s is RData && ((RData)s).name == a_Level.name;
            });
            if (index == -1) {
                m_PreviousScreens.Add(a_Level);
            } else {
                if (index != m_PreviousScreens.Count - 1) {
                    m_PreviousScreens.RemoveRange(index + 1, m_PreviousScreens.Count - (index + 1));
                }
            }
        }

        /// <summary>
        /// Same rule for the main layer's bottom screen, matched by RData with ==: [A, B, C]
        /// registering B leaves [A, B]. Nothing is recorded when the layer is empty.
        /// </summary>
        private void RegisterToPreviousScreens(Layer a_Layer) {
            if (m_IsInPreviousProcess) {
                return;
            }
            if (m_CurrentScreens.ContainsKey(a_Layer.m_LayerID) && m_CurrentScreens[a_Layer.m_LayerID] != null && m_CurrentScreens[a_Layer.m_LayerID].Count > 0) {
                ScreenInfos screenToRegister = m_CurrentScreens[a_Layer.m_LayerID][0];
                int index = m_PreviousScreens.FindIndex((s) => {
                    ScreenInfos screen = s as ScreenInfos;
                    return screen != null && screen.m_RData == screenToRegister.m_RData;
                });
                if (index == -1) {
                    m_PreviousScreens.Add(screenToRegister);
                } else {
                    if (index != m_PreviousScreens.Count - 1) {
                        m_PreviousScreens.RemoveRange(index + 1, m_PreviousScreens.Count - (index + 1));
                    }
                }
            }
        }

        public Coroutine LoadPreviousWithoutTransition() {
            return LoadPreviousWithoutTransition(null, null);
        }

        public Coroutine LoadPreviousWithoutTransition(object aScreenInfos) {
            return LoadPreviousWithoutTransition(aScreenInfos, null);
        }

        /// <summary>
        /// LoadPrevious requests queue like the change calls. The arguments and callback given here
        /// go to the restored screen; the ones stored in the history are not reused.
        /// </summary>
        public Coroutine LoadPreviousWithoutTransition(object aScreenInfos, System.Action<UIScreen> aCallback) {
            int hash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(LoadPreviousScreenOrScene_Internal(hash, aScreenInfos, aCallback, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition) {
            return LoadPreviousWithTransition(aTransition, null, null);
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition, object aScreenInfos) {
            return LoadPreviousWithTransition(aTransition, aScreenInfos, null);
        }

        /// <summary>
        /// Sets the transition even when aTransition is null.
        /// </summary>
        public Coroutine LoadPreviousWithTransition(RData aTransition, object aScreenInfos, System.Action<UIScreen> aCallback) {
            m_CurrentTransitionScreen = aTransition;
            int hash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(LoadPreviousScreenOrScene_Internal(hash, aScreenInfos, aCallback, true));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        public Coroutine LoadPrevious() {
            return LoadPrevious(null, null);
        }

        public Coroutine LoadPrevious(object aScreenInfos) {
            return LoadPrevious(aScreenInfos, null);
        }

        public Coroutine LoadPrevious(object aScreenInfos, System.Action<UIScreen> a_Callback) {
            if (m_UseDefaultTransition) {
                m_CurrentTransitionScreen = m_DefaultTransitionScreen;
            }
            int hash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            var coroutine = this.StartCoroutineAdvanced(LoadPreviousScreenOrScene_Internal(hash, aScreenInfos, a_Callback, m_UseDefaultTransition));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(hash, coroutine));
            return coroutine;
        }

        /// <summary>
        /// Always waits its turn, since it is never started with hash 0. It then pops the last
        /// history entry and replays it through a nested change with hash 0, while
        /// m_IsInPreviousProcess stops history from being recorded. Example: at screen C with
        /// history [A, B], one call shows B and leaves [A]; a second call shows A and leaves an
        /// empty history.
        /// </summary>
        private IEnumerator LoadPreviousScreenOrScene_Internal(int hash, object aScreenInfos, System.Action<UIScreen> a_Callback, bool aUseTransition) {

            /*              DEBUT          */
            while (true) {
                if (!m_IsInTransition && this.m_PendingTransitions.Count > 0 && this.m_PendingTransitions.Peek().m_RoutineID == hash) {
                    var nextRoutine = this.m_PendingTransitions.Dequeue();
                    this.TransitionRoutine = nextRoutine.m_Routine;
                    m_IsInTransition = true;
                    break;
                } else {
                    if (m_IsInTransition) {
                        yield return TransitionRoutine;
                    } else {
                        yield return null;
                    }
                }
            }
            // Set before the nested change so its RegisterTo calls return early.
            // ChangeLevel_Internal registers even with hash 0, so for levels this flag is the only
            // thing that prevents it.
            m_IsInPreviousProcess = true;

            if (m_PreviousScreens.Count > 0) {
                if (m_PreviousScreens[m_PreviousScreens.Count - 1] is ScreenInfos) {
                    m_IsInPreviousProcess = true;
                    ScreenInfos aScreen = m_PreviousScreens[m_PreviousScreens.Count - 1] as ScreenInfos;
                    m_PreviousScreens.RemoveAt(m_PreviousScreens.Count - 1);
                    yield return this.StartCoroutineAdvanced(ChangeScreen_Internal(0, aScreen.m_RData, aScreenInfos, a_Callback, aUseTransition, false, false));
                } else if (m_PreviousScreens[m_PreviousScreens.Count - 1] is RData) {
                    m_IsInPreviousProcess = true;
                    RData aScreen = m_PreviousScreens[m_PreviousScreens.Count - 1] as RData;
                    m_PreviousScreens.RemoveAt(m_PreviousScreens.Count - 1);
                    yield return this.StartCoroutineAdvanced(ChangeLevel_Internal(0, aScreen, aUseTransition));
                }
            } else {
                // With an empty history nothing changes, and the flags are still cleared below.
                Debug.LogError("ScreenManager.LoadPreviousScreen - No Previous screen or scene to load");
            }

            // Clears m_IsInTransition here because the nested change, started with hash 0, does
            // not clear it.
            m_IsInPreviousProcess = false;
            m_IsInTransition = false;

        }



        #endregion
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Recomputes all camera depths and re-applies the screen's stored input flag. The screen's
        /// m_DefaultLayer must already have a list, since the dictionary is indexed directly.
        /// </summary>
        public void UpdateScreenCameras(UIScreen aScreen) {
            ScreenInfos screen = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find((screenInfos) => { return screenInfos.m_UIScreen == aScreen; });
            if (screen != null) {
                UpdateScreensDepth();
                ChangeScreenInput(screen, screen.m_ReceiveInputs);
            }
        }

		/// <summary>
		/// Checks only the layer recorded in the screen's m_DefaultLayer.
		/// </summary>
		public bool ContainsScreen(UIScreen aScreen)
		{
			return (m_CurrentScreens.ContainsKey(aScreen.m_DefaultLayer.m_LayerID) && m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Exists((screen) => { return screen.m_UIScreen == aScreen; }));
		}
		
		public bool ContainsScreen(RData aScreen, Layer aLayer)
		{
			return (m_CurrentScreens.ContainsKey(aLayer.m_LayerID) && m_CurrentScreens[aLayer.m_LayerID].Exists((screen) => { return screen.m_RData == aScreen; }));
		}
		
		/// <summary>
		/// Searches every layer for a screen with this RData.
		/// </summary>
		public bool ContainsScreen(RData aScreen)
		{
			foreach(var layer in m_CurrentScreens)
			{
				if(layer.Value.Exists((screen) => { return screen.m_RData == aScreen; }))
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// True when the layer has at least one registered screen, counting AddCamera
		/// registrations.
		/// </summary>
		public bool IsLayerActive(Layer a_Layer) {
            return (m_CurrentScreens.ContainsKey(a_Layer.m_LayerID) && m_CurrentScreens[a_Layer.m_LayerID].Count != 0);
        }

        /// <summary>
        /// Returns the first match in dictionary enumeration order, or null when there is none.
        /// </summary>
        public UIScreen GetScreen(RData aScreen) {
            ScreenInfos screen;
            foreach (var layer in m_CurrentScreens) {
                screen = layer.Value.Find((s) => { return s.m_RData == aScreen; });
                if (screen != null) {
                    return screen.m_UIScreen;
                }
            }
            return null;
        }

        public UIScreen GetScreen(RData aScreen, Layer aLayer) {
            ScreenInfos screen;
            if (m_CurrentScreens.ContainsKey(aLayer.m_LayerID)) {
                screen = m_CurrentScreens[aLayer.m_LayerID].Find((s) => { return s.m_RData == aScreen; });
                if (screen != null) {
                    return screen.m_UIScreen;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth given to the lowest camera; each camera above it gets the next integer.
        /// </summary>
        public int m_BaseCameraDepth = 10;

        /// <summary>
        /// Walks the layers in settings order and each layer's screens from bottom to top, giving
        /// every camera the next depth. RData-backed screens are also moved to a separate world
        /// position computed from the depth before their cameras are counted. With base 10, a first
        /// screen with two cameras sits at (3300, 3300, 0) with depths 10 and 11, and the next at
        /// (3900, 3900, 0) starting at depth 12. Layers absent from the settings are skipped.
        /// </summary>
        private void UpdateScreensDepth() {
            int depth = m_BaseCameraDepth;
            for (int i = 0; i < m_Layer.Count; i++) {
                if (m_CurrentScreens.ContainsKey(m_Layer[i].ID)) {
                    foreach (var screen in m_CurrentScreens[m_Layer[i].ID]) {
                        if (screen.m_RData != null) {
                            screen.m_UIScreen.transform.position = new Vector3((depth + 1) * 300, (depth + 1) * 300, 0);
                        }
                        foreach (var camera in screen.m_UIScreen.m_ScreenCameras) {
                            camera.depth = depth++;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Decides input when a screen enters a layer. A non-empty blocking layer above it denies
        /// the new screen input. Otherwise, the first screen of a blocking layer takes input away
        /// from the layers below, and on an input-on-top-only layer a new top screen takes input
        /// from the screen just below it.
        /// </summary>
        private void UpdateInputLayers_OnAddScreen(Layer a_Layer, ScreenInfos a_Screen, int a_InsertPosition) {
            bool canInput = true;
            int layerIndex = m_Layer.FindIndex((l) => { return l.ID == a_Layer.m_LayerID; });
            // A layer missing from the settings has no input ordering: its screen takes input.
            if (layerIndex < 0) {
                if (a_Screen.m_UIScreen) {
                    ChangeScreenInput(a_Screen, true);
                }
                return;
            }
            // Layers that come later in the settings list are above this one.
            for (int i = layerIndex + 1; i < m_Layer.Count; i++) {
                if (m_Layer[i].m_BlockInputs && m_CurrentScreens.ContainsKey(m_Layer[i].ID) && m_CurrentScreens[m_Layer[i].ID].Count > 0) {

                    canInput = false;
                    break;
                }
            }
            if (canInput) {
                if (m_Layer[layerIndex].m_BlockInputs && m_CurrentScreens[a_Layer.m_LayerID].Count <= 1) {
                    // Lower layers lose input from their top screen down, and only their top
                    // screen on input-on-top-only layers. The walk stops after the first non-empty
                    // blocking layer, whose own screens have just lost input; empty layers are
                    // passed over.
                    for (int i = layerIndex - 1; i >= 0; i--) {
                        if (m_CurrentScreens.ContainsKey(m_Layer[i].ID) && m_CurrentScreens[m_Layer[i].ID].Count > 0) {
                            for (int j = m_CurrentScreens[m_Layer[i].ID].Count - 1; j >= 0; j--) {
                                ChangeScreenInput(m_CurrentScreens[m_Layer[i].ID][j], false);
                                if (m_Layer[i].m_InputOnTopOnly) {
                                    break;
                                }
                            }
                            if (m_Layer[i].m_BlockInputs) {
                                break;
                            }
                        }
                    }
                } else if (m_Layer[layerIndex].m_InputOnTopOnly && m_CurrentScreens[a_Layer.m_LayerID].Count > 1 && m_CurrentScreens[a_Layer.m_LayerID].Count - 1 == a_InsertPosition) {
                    // Once the new screen sits at the top, the previous top screen is at
                    // a_InsertPosition - 1.
                    ChangeScreenInput(m_CurrentScreens[a_Layer.m_LayerID][a_InsertPosition - 1], false);
                }

                // On an input-on-top-only layer a screen inserted below the top gets none.
                if (a_Screen.m_UIScreen) {
                    ChangeScreenInput(a_Screen, !m_Layer[layerIndex].m_InputOnTopOnly || a_InsertPosition == m_CurrentScreens[a_Layer.m_LayerID].Count - 1);
                }
            } else {
                if (a_Screen.m_UIScreen) {
                    ChangeScreenInput(a_Screen, false);
                }
            }
        }

        /// <summary>
        /// Redistributes input only if the departing screen had it. On an input-on-top-only layer,
        /// removing the top screen passes input to the screen below. Removing the last screen of a
        /// blocking layer gives input back to the lower layers, down to the first non-empty
        /// blocking one. The departing screen then loses input.
        /// </summary>
        private void UpdateInputLayers_OnRemoveScreen(Layer a_Layer, ScreenInfos a_Screen) {
            if (a_Screen.m_ReceiveInputs) {
                int layerIndex = m_Layer.FindIndex((l) => { return l.ID == a_Layer.m_LayerID; });
                // Count is still taken before removal, so a count above 1 means at least one
                // screen stays.
                // A layer missing from the settings (index -1) has no input ordering.
                if (layerIndex >= 0 && m_CurrentScreens[a_Layer.m_LayerID].Count > 1 && m_Layer[layerIndex].m_InputOnTopOnly) {
                    int indexOf = m_CurrentScreens[a_Layer.m_LayerID].FindIndex((s) => { return s == a_Screen; });
                    if (indexOf == m_CurrentScreens[a_Layer.m_LayerID].Count - 1) {
                        ChangeScreenInput(m_CurrentScreens[a_Layer.m_LayerID][indexOf - 1], true);
                    }
                } else if (layerIndex >= 0 && m_CurrentScreens[a_Layer.m_LayerID].Count == 1 && m_Layer[layerIndex].m_BlockInputs) {
                    for (int i = layerIndex - 1; i >= 0; i--) {
                        if (m_CurrentScreens.ContainsKey(m_Layer[i].ID)){
                            for (int j = m_CurrentScreens[m_Layer[i].ID].Count - 1; j >= 0; j--) {
                                ChangeScreenInput(m_CurrentScreens[m_Layer[i].ID][j], true);
                                if (m_Layer[i].m_InputOnTopOnly) {
                                    break;
                                }
                            }
                        }
                        if(m_Layer[i].m_BlockInputs && m_CurrentScreens.ContainsKey(m_Layer[i].ID) && m_CurrentScreens[m_Layer[i].ID] != null && m_CurrentScreens[m_Layer[i].ID].Count > 0){
                            break;
                        }
                    }
                }

                ChangeScreenInput(a_Screen, false);
            }
        }

        /// <summary>
        /// The base version only stores the flag; because it is virtual, a subclass can make
        /// granting or removing input act on the screen as well.
        /// </summary>
        protected virtual void ChangeScreenInput(ScreenInfos a_Screen, bool a_AllowInput) {
            a_Screen.m_ReceiveInputs = a_AllowInput;
        }

        /// <summary>
        /// Re-applies the stored flag through ChangeScreenInput, for overrides that act on the
        /// screen. As in UpdateScreenCameras, the layer must already have a list.
        /// </summary>
        public void RestoreScreenCamerasInputs(UIScreen aScreen) {
            ScreenInfos screen = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find((screenInfos) => { return screenInfos.m_UIScreen == aScreen; });
            if (screen != null) {
                ChangeScreenInput(screen, screen.m_ReceiveInputs);
            }
        }

        /// <summary>
        /// A hidden screen's cameras stay off even when enabling is requested.
        /// </summary>
        private void SetCameraEnabled(ScreenInfos aScreen, bool aEnabled) {
            foreach (var camera in aScreen.m_UIScreen.m_ScreenCameras) {
                camera.enabled = aEnabled && !aScreen.m_IsHidden;
            }
        }
        
		/// <summary>
		/// Declared from lowest to highest, so the &lt; comparison in DebugLog filters by severity:
		/// with a WARN threshold, TRACE, DEBUG and INFO are dropped.
		/// </summary>
		public enum LogLevel {TRACE, DEBUG, INFO, WARN, ERROR};
        /// <summary>
        /// Static, so a single threshold provider is shared by all managers and outlives scene
        /// loads.
        /// </summary>
        public static System.Func<LogLevel> GetEditorLogLevel;
        /// <summary>
        /// Starts true, treating the initial scene as the screen scene. ChangeLevel_Internal sets
        /// it to false, and ChangeScreen_Internal sets it back to true.
        /// </summary>
        private bool m_IsInScreenSystem = true;

        private void DebugLog(LogLevel aLevel, string a_Message) {
            DebugLog(aLevel, a_Message, null);
        }
        /// <summary>
        /// Writes the message at its level when that level is at or above GetEditorLogLevel(), or
        /// always when GetEditorLogLevel is not set.
        /// </summary>
        private void DebugLog(LogLevel aLevel, string a_Message, UnityEngine.Object obj) {
            if (GetEditorLogLevel != null && aLevel < GetEditorLogLevel()) {
                return;
            }
            if (aLevel == LogLevel.ERROR) {
                Debug.LogError(a_Message, obj);
            } else if (aLevel == LogLevel.WARN) {
                Debug.LogWarning(a_Message, obj);
            } else {
                Debug.Log(a_Message, obj);
            }
        }

        #endregion
		
		/// <summary>
		/// Transition screen used by change routines, which read it when they run rather than when
		/// they were requested.
		/// </summary>
		RData m_CurrentTransitionScreen;
		/// <summary>
		/// Coroutine of the change that currently holds the turn; waiting requests yield on it.
		/// </summary>
		public Coroutine TransitionRoutine;
		/// <summary>
		/// Requests in call order. Each waits until its entry heads the queue and m_IsInTransition
		/// is false.
		/// </summary>
		private Queue<PendingRoutines> m_PendingTransitions = new Queue<PendingRoutines>();
		/// <summary>
		/// True from the moment a request claims its turn until its top-level routine finishes.
		/// </summary>
		private bool m_IsInTransition;
		/// <summary>
		/// Set while LoadPrevious replays history, so the nested change records nothing.
		/// </summary>
		private bool m_IsInPreviousProcess;
		
		/// <summary>
		/// Queue entry that pairs a request's hash with its started coroutine.
		/// </summary>
		private class PendingRoutines {
			public int m_RoutineID;
            public Coroutine m_Routine;
			
			public PendingRoutines(int hash, Coroutine aRoutine) {
				this.m_RoutineID = hash;
                this.m_Routine = aRoutine;
			}
		}

        /// <summary>
        /// Loading screen for the next change routine; set by LoadingScreen_SetLoading.
        /// </summary>
        RData m_Loading_NextScreen;
        /// <summary>
        /// Raised after the loading screen has been shown, with the UIScreenLoading it registered
        /// through the setter, or null.
        /// </summary>
        private static System.Action<UIScreenLoading> m_OnLoadingScreenLoaded;
        public static event System.Action<UIScreenLoading> OnLoadingScreenLoaded {
            add {
                m_OnLoadingScreenLoaded = m_OnLoadingScreenLoaded + value;
            }
            remove {
                m_OnLoadingScreenLoaded = m_OnLoadingScreenLoaded - value;
            }
        }
    }
}
