/*
 * Names the sound clips by role, starting at Button = 0.
 */
namespace MimeMex {
	public enum AudioClipType {
		Button = 0,
		Coin,
		Score,
		GameOver,
		BuyItem,
		SelectItem,
		EarnCoin
	}
}
