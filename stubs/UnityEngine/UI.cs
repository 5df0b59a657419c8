// Stand-in for the game engine's UI components (UnityEngine.UI), as far as the game's scripts call them.
namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Button : Component {
		public bool interactable = true;
	}
}
