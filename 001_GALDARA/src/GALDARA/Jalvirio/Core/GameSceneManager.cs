/*
 * Loads and unloads Unity scenes additively and tracks, per GameSceneType, the GameSceneBase
 * controller found on each scene's root objects. A scene whose controller is not a
 * GameSubSceneBase becomes the single current main scene, and loading another main scene first
 * unloads the old one together with every sub scene that names it as MainSceneType. ChangeScene
 * and LoadSubScene start coroutines that hide the work behind the UI fader, and while IsLoading is
 * set, further requests are ignored. Setup must run first because it creates the scene dictionary
 * that every other method reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using static GameSetting.Scene;

namespace GALDARA.Jalvirio.Core
{
	public class GameSceneManager : MonoBehaviour
	{
		/// <summary>
		/// The Scene reference is a MonoBehaviour, so returning it as bool uses Unity's object
		/// check: true only when the global manager is valid and its scene manager has not been
		/// destroyed.
		/// </summary>
		public static bool IsValid {
			get {
				if (!Singleton<GameGlobalManagerBase>.IsValid()) {
					return false;
				}

				return Singleton<GameGlobalManagerBase>.I.Scene;
			}
		}

		/// <summary>
		/// Null while the global manager singleton is not valid, so callers must check before use.
		/// </summary>
		public static GameSceneManager I {
			get {
				if (!Singleton<GameGlobalManagerBase>.IsValid()) {
					return null;
				}

				return Singleton<GameGlobalManagerBase>.I.Scene;
			}
		}

		/// <summary>
		/// Interval in seconds between isDone checks while a Unity scene loads or unloads.
		/// </summary>
		[SerializeField] private float sceneLoadCheckSpeceTime = 0.1f;

		/// <summary>
		/// Registered controllers keyed by scene type; an entry is added once its Unity scene has
		/// loaded and removed only after its unload completes, so lookups still find a scene that
		/// is mid-unload.
		/// </summary>
		private Dictionary<GameSceneType, GameSceneBase> loadedSceneDic = null;
		private Coroutine loadSceneCoroutine = null;

		/// <summary>
		/// Frame rate forced while loading; SetFrameRateCurrentScene restores the main scene's own
		/// rate afterwards.
		/// </summary>
		private const int LoadingFrameRate = 60;

		// 目前進入的、裡面有顯示畫面的場景(主要場景) 
		public GameMainSceneBase CurrentMainScene {
			get;
			private set;
		}

		public bool IsLoading {
			get;
			private set;
		}

		/// <summary>
		/// Meant to be yielded by its caller. If only Common is open, it first requests Talk and
		/// Debug additively. When the open scenes are exactly Common and Talk, or Common, Talk and
		/// Debug in that order, it runs the full fade and Title change inline instead of through
		/// ChangeScene, so the IsLoading guard is bypassed and loadSceneCoroutine stays unset.
		/// </summary>
		public IEnumerator Setup()
		{
			// 建立場景記錄的 List ※ （可有 可无） 
			this.loadedSceneDic = new Dictionary<GameSceneType, GameSceneBase>(4);

			// 如果只有 Common 场景，则调转到 Talk 场景（于是自动读取 Debug 场景）。
			if(SceneManager.sceneCount == 1) {
				if(SceneManager.GetSceneAt(0).name == "Common") {
					SceneManager.LoadScene(GameSceneType.Talk.ToString(), LoadSceneMode.Additive);
					Scene debugScene = SceneManager.GetSceneByName("Debug");
					SceneManager.LoadScene("Debug", LoadSceneMode.Additive);
				}
			}

			// 只有 Common 场景 和 Talk 场景，为了与 GameScene 方便运作，关闭 Talk 场景，加载 Title 场景。
			if(SceneManager.sceneCount == 2) {
				if(SceneManager.GetSceneAt(0).name == "Common") {
					if(SceneManager.GetSceneAt(1).name == "Talk") {
						yield return ChangeSceneAsync(GameSceneType.Title);
					}
				}
			}

			// 同上。
			if(SceneManager.sceneCount == 3) {
				if(SceneManager.GetSceneAt(0).name == "Common") {
					if(SceneManager.GetSceneAt(1).name == "Talk") {
						if(SceneManager.GetSceneAt(2).name == "Debug") {
							yield return ChangeSceneAsync(GameSceneType.Title);
						}
					}
				}
			}
		}

		/// <summary>
		/// Stops a running change so it cannot touch the dictionary during teardown, then destroys
		/// the GameObject of every registered controller, main and sub alike.
		/// </summary>
		private void OnDestroy()
		{
			if (this.loadSceneCoroutine != null) {
				StopCoroutine (this.loadSceneCoroutine);
				this.loadSceneCoroutine = null;
			}

			if (this.loadedSceneDic != null) {
				foreach (var sceneItem in this.loadedSceneDic.Values) {
					if (sceneItem != null) {
						DestroyImmediate (sceneItem.gameObject);
					}
				}

				this.loadedSceneDic.Clear ();
				this.loadedSceneDic = null;
			}
		}

		/// <summary>
		/// 場景跳轉 (只能轉換主場景，跳轉時會關閉當前主場景)
		/// </summary>
		/// <param name="targetSceneType"></param>
		/// <param name="changeSceneData"></param>
		/// <param name="onLoaded"></param>
		public void ChangeScene(GameSceneType targetSceneType, ChangeSceneData changeSceneData = null, Action onLoaded = null)
		{
			// A request made while loading is dropped silently, and its onLoaded is never called.
			if (this.IsLoading) {
				return;
			}

			// Only the current main scene's type is compared here.
			if (this.CurrentMainScene != null && this.CurrentMainScene.SceneType == targetSceneType) {
				Debug.LogWarningFormat ("[GameSceneManager - ChangeScene] The target scene ({0}) has loaded ! ", targetSceneType.ToString());
				return;
			}

			//已加入同場景判斷機能, 故不會重複載入相同場景
			this.loadSceneCoroutine = StartCoroutine (this.ChangeSceneAsync (targetSceneType, changeSceneData, onLoaded));
		}

		/// <summary>
		/// 輔助場景跳轉(不會關閉主場景)
		/// </summary>
		/// <param name="targetSceneType"></param>
		/// <param name="changeSceneData"></param>
		/// <param name="onLoaded"></param>
		public void LoadSubScene(GameSceneType targetSceneType, ChangeSceneData changeSceneData = null, bool isFade = true, Action onLoaded = null)
		{
			// A sub scene that is already open is rejected with a warning in LoadSubSceneAsync.
			if (this.IsLoading) {
				return;
			}

			// Kept in the same field ChangeScene uses, so OnDestroy stops whichever coroutine
			// started last.
			this.loadSceneCoroutine = StartCoroutine (LoadSubSceneAsync (targetSceneType, changeSceneData, isFade, onLoaded));
		}

		/// <summary>
		/// Returns null for a type that is not registered; loadedSceneDic must exist, so Setup must
		/// have run.
		/// </summary>
		public GameSceneBase GetLoadedScene(GameSceneType targetSceneType) {
			GameSceneBase targetGameScene = null;
			this.loadedSceneDic.TryGetValue(targetSceneType, out targetGameScene);
			return targetGameScene;
		}


		// 切換場景
		private IEnumerator ChangeSceneAsync(GameSceneType targetSceneType, ChangeSceneData changeSceneData = null, Action onLoaded = null)
		{
			// Set first so ChangeScene and LoadSubScene ignore calls during the change;
			// LoadSubSceneAsync reads it to know it runs inside a change.
			this.IsLoading = true;

			// Fader Show 
			bool isFadeOver = false;
			// One WaitUntil serves both fades; it polls the captured flag each frame, which is why
			// the flag is reset to false before the hide starts.
			var waitFade = new WaitUntil (() => {
				return isFadeOver;
			});

			// Fades to white over 0.5 seconds so the unload of the old main scene and the load of
			// the new one happen off screen.
			GameUiManager.I.Fader.Show(Color.white, 0.5f, DG.Tweening.Ease.InOutQuad, () => {
				isFadeOver = true;
			});
			yield return waitFade;

			// 加載所有 Scene
			yield return LoadSceneAsync(targetSceneType, changeSceneData);

			// (顯示Scene前)加載輔助場景
			if (changeSceneData != null &&changeSceneData.subSceneTypes != null) {
				// Sub scenes load after the main scene because LoadSceneAsync unloads a sub scene
				// whose MainSceneType is not registered; isFade is false since this method's fade
				// already covers the screen.
				for (int i = 0; i < changeSceneData.subSceneTypes.Length; i++) {
					yield return LoadSubSceneAsync(changeSceneData.subSceneTypes[i], changeSceneData, false, null);
				}
			}

			// (顯示前)主場景的回調
			if (onLoaded != null) {
				// Runs while the screen is still covered and before OpenScene, after the main
				// scene and listed sub scenes are set up.
				onLoaded ();
			}

			// 顯示Scene
			if (CurrentMainScene != null) {
				// If the main load failed, CurrentMainScene is still the scene that was current
				// before, or null.
				yield return CurrentMainScene.OpenScene();
			}

			// Fader Hide
			isFadeOver = false;
			GameUiManager.I.Fader.Hide(0.5f, DG.Tweening.Ease.InOutQuad, () => {
				isFadeOver = true;
			});
			yield return waitFade;

			// Cleared only after the fade-out has finished.
			this.IsLoading = false;
		}

		// 加載輔助場景
		private IEnumerator LoadSubSceneAsync(GameSceneType targetSceneType, ChangeSceneData changeSceneData, bool isFade, Action onLoaded = null)
		{
			// A type already registered, as main or sub, ends the coroutine at once without
			// touching IsLoading or calling onLoaded.
			if (GetLoadedScene (targetSceneType) != null) {
				Debug.LogWarningFormat ("[GameSceneManager - LoadSubSceneAsync] The target scene ({0}) has loaded ! ", targetSceneType.ToString());
				yield break;
			}

			// A failed sub scene also clears IsLoading inside LoadSceneAsync, and this method then
			// carries on to the fade hide. Inside a main scene change IsLoading stays set for
			// that change.
			var isInChange = this.IsLoading;
			this.IsLoading = true;

			// Fader Show 
			bool isFadeOver = false;
			var waitFade = new WaitUntil (() => {
				return isFadeOver;
			});
			// With isFade false, as from ChangeSceneAsync, the caller's fade covers the load.
			if(isFade) {
				GameUiManager.I.Fader.Show(Color.white, 0.5f, DG.Tweening.Ease.InOutQuad, () => {
					isFadeOver = true;
				});
				yield return waitFade;
			}

			// 加載Scene
			yield return LoadSceneAsync(targetSceneType, changeSceneData, onLoaded);

			// Fader Hide
			if(isFade) {
				isFadeOver = false;
				GameUiManager.I.Fader.Hide(0.5f, DG.Tweening.Ease.InOutQuad, () => {
					isFadeOver = true;
				});
				yield return waitFade;
			}

			// IsLoading is cleared before OpenScene (unless a main scene change is under way), so
			// a new load may begin while the sub scene is still opening.
			this.IsLoading = isInChange;

			// 顯示Scene (a sub scene whose main scene is missing has been unloaded)
			if (GetLoadedScene (targetSceneType) != null) {
				// OpenScene runs after the fade-out, so unlike a main scene the sub scene opens in
				// view.
				yield return GetLoadedScene (targetSceneType).OpenScene ();
			}
		}

		// 讀取 Unity Scene
		private IEnumerator LoadSceneAsync(GameSceneType targetSceneType, ChangeSceneData changeSceneData, Action onLoaded = null)
		{
			// Every exit below calls SetFrameRateCurrentScene, which leaves this rate in place
			// when there is no main scene.
			Application.targetFrameRate = LoadingFrameRate;

			// Load Additive 
			AsyncOperation loadSceneOperation = SceneManager.LoadSceneAsync(targetSceneType.ToString(), LoadSceneMode.Additive);
			while(!loadSceneOperation.isDone) {
				// Polls isDone every sceneLoadCheckSpeceTime seconds instead of yielding the
				// AsyncOperation itself.
				yield return GameYielderManager.Get (this.sceneLoadCheckSpeceTime);
			}

			// Get GameSceneBase
			Scene scene = SceneManager.GetSceneByName(targetSceneType.ToString() );
			// The scene is looked up by the enum name, so each GameSceneType name must match its
			// Unity scene name.
			GameObject[] rootObjs = scene.GetRootGameObjects();
			if (rootObjs == null || rootObjs.Length == 0) {
				Debug.LogErrorFormat ("[GameSceneManager - LoadSceneAsync] The scene ({0}) root is null !", targetSceneType.ToString());
				SetFrameRateCurrentScene ();
				yield break;
			}

			GameSceneBase loadedSceneController = null; 
			// The first root object carrying a GameSceneBase wins; controllers on later roots or
			// on child objects are ignored.
			for (int i = 0; i < rootObjs.Length; i++) {
				loadedSceneController = rootObjs [i].GetComponent<GameSceneBase> ();
				if (loadedSceneController != null) {
					break;
				}
			}

			// On either error the Unity scene stays loaded but is not registered.
			if (loadedSceneController == null) {
				Debug.LogErrorFormat ("[GameSceneManager - LoadSceneAsync] Can't find the scene script in scene ({0}) !", targetSceneType.ToString());
				SetFrameRateCurrentScene ();
				yield break;
			}

			// Setup Scene
			this.loadedSceneDic.Add (targetSceneType, loadedSceneController);

			// (主場景)卸載當前主場景, 並且設置當前主場景 
			if (loadedSceneController as GameSubSceneBase == null) {
				// The old main scene is unloaded after the new one is registered, which also
				// unloads its sub scenes; one more frame passes before the new scene becomes
				// current.
				if (this.CurrentMainScene != null) {
					yield return UnloadSceneAsync (this.CurrentMainScene.SceneType);
					this.CurrentMainScene = null;
					yield return null;
				}
				// A controller that is neither a sub scene nor a GameMainSceneBase leaves
				// CurrentMainScene null.
				this.CurrentMainScene = loadedSceneController as GameMainSceneBase;

			} 
			// (輔助場景)查詢相對應的主場景是否存在, 不存的話 -> log錯誤, 並且卸載該輔助場景
			else {
				GameSubSceneBase subScene = loadedSceneController as GameSubSceneBase;
				GameSceneBase mainScene = null;
				// The main scene must be registered, not merely current; a main scene loaded
				// earlier in the same change already is.
				this.loadedSceneDic.TryGetValue (subScene.MainSceneType, out mainScene);
				if (mainScene == null) {
					Debug.LogErrorFormat ("[GameSceneManager - LoadSceneAsync] Can't load the sub scene ({0}), because the main scene has not loaded!", targetSceneType.ToString());
					yield return UnloadSceneAsync (targetSceneType, null);
					SetFrameRateCurrentScene ();
					this.IsLoading = false;
					yield break;
				}	
			}

			// Runs after registration, so SetupScene can already find this scene and its main
			// scene through GetLoadedScene.
			yield return loadedSceneController.SetupScene (changeSceneData);
			SetFrameRateCurrentScene ();

			if (onLoaded != null) {
				onLoaded ();
			}
		}

		/// <summary>
		/// 卸載場景
		/// </summary>
		/// <returns>The scene async.</returns>
		/// <param name="targetSceneType">Target scene type.</param>
		/// <param name="onComplete">On complete.</param>
		private IEnumerator UnloadSceneAsync(GameSceneType targetSceneType, Action onComplete = null)
		{
			// An unregistered type resolves to null, which the other overload reports with a
			// warning before still calling onComplete.
			GameSceneBase targetScene = GetLoadedScene (targetSceneType);
			yield return UnloadSceneAsync (targetScene, onComplete);
		}

		private IEnumerator UnloadSceneAsync(GameSceneBase targetScene, Action onComplete = null)
		{
			if (targetScene == null) {
				// Casting to object skips Unity's overloaded equality, so only a real null
				// reference prints as null.
				Debug.LogWarningFormat ("[GameSceneManager - UnloadSceneAsync] The target scene({0}) has not loaded ! ", (object)targetScene == null ? "null" : targetScene.SceneType.ToString());	
				if (onComplete != null) {
					onComplete ();
				}
				yield break;
			}

			// (主場景)卸載所有子場景
			if (!IsSubScene (targetScene)) {
				// GetSubScenes returns a new array, so the recursive unloads may remove dictionary
				// entries while this loop runs.
				GameSceneBase[] subScenes = GetSubScenes(targetScene);
				for(int i = 0 ; i < subScenes.Length ; i++) {
					yield return UnloadSceneAsync(subScenes[i].SceneType);
				}
			}

			// 執行目標場景的Release
			targetScene.Release ();

			// 刪除GameSceneBase
			DestroyImmediate (targetScene.gameObject);

			// 卸載 Unity Scene
			AsyncOperation unLoadSceneOperation = SceneManager.UnloadSceneAsync(targetScene.SceneType.ToString());
			// The dictionary entry is removed only after this wait, so the scene still counts as
			// loaded until the Unity unload finishes.
			while (!unLoadSceneOperation.isDone) {
				yield return GameYielderManager.Get (this.sceneLoadCheckSpeceTime);
			}

			// 更新目前畫面狀態
			this.loadedSceneDic.Remove(targetScene.SceneType);

			if (onComplete != null) {
				onComplete ();
			}
		}
		// 設置影格數
		private void SetFrameRateCurrentScene() {
			// Without a main scene the rate set earlier, such as LoadingFrameRate, stays.
			if (this.CurrentMainScene != null) {
				Application.targetFrameRate = this.CurrentMainScene.TargetFrameRate;
			}
		}

		// 判斷當前場景是否為輔助場景
		private bool IsSubScene(GameSceneBase gameScene) {
			return gameScene as GameSubSceneBase != null;
		}

		// 取得指定主場景的子場景陣列
		public GameSceneBase[] GetSubScenes(GameSceneBase mainScene) {
			// Scans every registered controller; with Title as main plus two sub scenes naming
			// Title and one naming another type, the result has two entries.
			List<GameSceneBase> subScenes = new List<GameSceneBase>(4);
			foreach (GameSceneBase sceneItem in this.loadedSceneDic.Values) {
				GameSubSceneBase targetSubScene = sceneItem as GameSubSceneBase;
				if (targetSubScene != null && targetSubScene.MainSceneType == mainScene.SceneType) {
					subScenes.Add (targetSubScene);
				}
			}

			return subScenes.ToArray();
		}
	}
}
