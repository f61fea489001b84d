// Stand-in for Unity's SceneManager (headless): scenes are the host's builders registered with EngineHost.RegisterScene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly int m_BuildIndex;

		internal Scene(int buildIndex)
		{
			m_BuildIndex = buildIndex;
		}

		public int buildIndex
		{
			get { return m_BuildIndex; }
		}
	}

	public static class SceneManager
	{
		/// <summary>
		/// Destroys every object not marked DontDestroyOnLoad (OnDisable, OnDestroy), builds the scene
		/// (Awake/OnEnable when the builder returns, Start next frame), then sends OnLevelWasLoaded to
		/// the surviving behaviours. Called during a frame it happens when that frame ends, as in
		/// Unity; between frames it happens at once.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			EngineHost.RequestLoadScene(sceneBuildIndex);
		}

		public static Scene GetActiveScene()
		{
			return new Scene(EngineHost.activeScene);
		}
	}
}
