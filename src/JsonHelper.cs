	/*
	 * Reads and writes lists through JsonUtility, which cannot take a bare top-level list, by
	 * wrapping each list in an object whose only field is "list".
	 */
	using System.Collections.Generic;
using UnityEngine;
using System;

public class JsonHelper
{


		public static List<T> GetList<T>(string json)
		{

			Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
			return wrapper.list;
		}
		
	    public static string ToJson<T>(List<T> _list)
		{

			Wrapper<T> wrapper = new Wrapper<T> {list = _list};

			return JsonUtility.ToJson(wrapper);
		}


		[Serializable]
		private class Wrapper<T>
		{
			public List<T> list;
		}
}
