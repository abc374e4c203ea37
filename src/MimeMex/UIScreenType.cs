/*
 * Values 0 to 8 are explicit, with Main = 0 as the default.
 */
namespace MimeMex {
	public enum UIScreenType {
		Main = 0,
		Game = 1,
		Pause = 2,
		GameOver = 3,
		Settings = 4,
		Shop = 5,
		Item = 6,
		Loading = 7,
		CustomSkin = 8
	}
}
