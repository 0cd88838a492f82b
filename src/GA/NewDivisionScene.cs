using DoozyUI;

namespace GA
{
	/// <summary>
	/// Shown after a match that moved the player into another division.
	/// </summary>
	public class NewDivisionScene : IScene
	{
		public NewDivisionScene()
		{
			Name = "NewDivisionScene";
		}

		public override void Init()
		{
			UIManager.ShowUiElement("NewDivision");
		}

		public override void Exit()
		{
			UIManager.HideUiElement("NewDivision");
		}

		public override void Update()
		{
		}
	}
}
