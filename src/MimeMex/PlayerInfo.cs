/*
 * Serializable player record: id, name, image data and skin strings.
 */
using System;

namespace MimeMex {
	[Serializable]
	public struct PlayerInfo {
		public int id;
		public string name;
		public string imageData;
		public string[] skinInfo;
	}
}
