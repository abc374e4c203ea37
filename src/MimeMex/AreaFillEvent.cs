/*
 * Serializable event data that carries only an integer id.
 */
using System;

namespace MimeMex {
	[Serializable]
	public struct AreaFillEvent {
		public int id;
	}
}
