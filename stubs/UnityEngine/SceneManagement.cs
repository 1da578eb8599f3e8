// Stand-in for the Unity engine: scenes. Loads are deferred to the next frame and built by the
// player's scene table (SceneManager.Builder); sceneLoaded fires after Awake/OnEnable and before Start.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly int handle;
		internal Scene(int handle) { this.handle = handle; }
		SceneManager.SceneData Data => SceneManager.Find(handle);
		public string name => Data?.name;
		public bool isLoaded => Data?.loaded ?? false;
		public GameObject[] GetRootGameObjects()
		{
			int h = handle;
			return Engine.objects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle == h).ToArray();
		}
		public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
		public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
		public override bool Equals(object o) => o is Scene s && s.handle == handle;
		public override int GetHashCode() => handle;
	}

	public static class SceneManager
	{
		internal class SceneData { public int handle; public string name; public bool loaded; }
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<Action> pending = new List<Action>();
		static int nextHandle = 1, activeHandle, buildingHandle;
		internal const int DontDestroyHandle = -1, NoSceneHandle = -2;

		/// <summary>The objects kept across loads (DontDestroyOnLoad), as the engine's own scene.</summary>
		public static Scene dontDestroyOnLoadScene => new Scene(DontDestroyHandle);
		/// <summary>Keeps a root object (the player's prefab templates) out of every scene.</summary>
		public static void MoveOutOfScenes(GameObject root) => root.sceneHandle = NoSceneHandle;

		/// <summary>Builds the root objects of the named scene (the player's scene table).</summary>
		public static Action<string> Builder;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void Reset()
		{
			scenes.Clear(); pending.Clear(); activeHandle = 0; buildingHandle = 0; sceneLoaded = null;
		}
		internal static SceneData Find(int handle) => scenes.FirstOrDefault(s => s.handle == handle);
		internal static int NewObjectHandle => buildingHandle != 0 ? buildingHandle : activeHandle;

		public static int sceneCount => scenes.Count(s => s.loaded);
		public static Scene GetSceneAt(int index) => new Scene(scenes.Where(s => s.loaded).ElementAt(index).handle);
		public static Scene GetActiveScene() => new Scene(activeHandle);

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add(() => Load(sceneName, mode));

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			// The last loaded scene is unloaded here like any other. Unity refuses to unload the
			// last loaded scene.
			pending.Add(() => { var s = scenes.FirstOrDefault(d => d.loaded && d.name == sceneName); if (s != null) Unload(s); op.isDone = true; });
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var op = new AsyncOperation();
			pending.Add(() => { var s = Find(scene.handle); if (s != null && s.loaded) Unload(s); op.isDone = true; });
			return op;
		}

		internal static void ProcessPending()
		{
			var work = pending.ToList();
			pending.Clear();
			foreach (var a in work) a();
		}

		static void Unload(SceneData s)
		{
			foreach (var root in new Scene(s.handle).GetRootGameObjects()) Object.DestroyImmediate(root);
			s.loaded = false;
			scenes.Remove(s);
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var s in scenes.ToList()) Unload(s);
			var data = new SceneData { handle = nextHandle++, name = sceneName, loaded = true };
			scenes.Add(data);
			if (mode == LoadSceneMode.Single || activeHandle == 0) activeHandle = data.handle;
			Engine.Suspend();
			buildingHandle = data.handle;
			try { Builder?.Invoke(sceneName); }
			catch (Exception e) { Engine.Report(e); }
			finally { buildingHandle = 0; }
			var scene = new Scene(data.handle);
			Engine.Resume(scene.GetRootGameObjects());
			try { sceneLoaded?.Invoke(scene, mode); }
			catch (Exception e) { Engine.Report(e); }
		}
	}
}
