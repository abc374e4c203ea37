/*
 * Serializable wrapper that carries an array of ScoreInfo entries.
 */
using System;

namespace MimeMex {
	[Serializable]
	public struct ScoreEvent {
		public ScoreInfo[] scores;
	}
}
