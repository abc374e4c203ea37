/*
 * Serializable holder for one data string, stored in the data field.
 */
using System;

namespace MimeMex {
	[Serializable]
	public struct EncryptedData {
		public string data;
	}
}
