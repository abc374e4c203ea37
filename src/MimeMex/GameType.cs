    /*
     * Single-player is 0, which is also the PlayerPrefs default.
     */
    namespace MimeMex
    {
 	public enum GameType {
		Single = 0,
		Multi
	}
}
