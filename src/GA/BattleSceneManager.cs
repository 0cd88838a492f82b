namespace GA
{
	/// <summary>
	/// Runs one battle scene at a time: SetScene exits the current one and inits the new one, and
	/// the current one is updated every frame.
	/// </summary>
	public class BattleSceneManager : MonoSingleton<BattleSceneManager>
	{
		private IScene currentScene;

		public static BattleSceneManager Instance
		{
			get { return Get; }
		}

		public void SetScene(IScene scene)
		{
			if (currentScene != null)
			{
				currentScene.Exit();
			}
			currentScene = scene;
			currentScene.Init();
		}

		void Update()
		{
			if (currentScene != null)
			{
				currentScene.Update();
			}
		}
	}
}
