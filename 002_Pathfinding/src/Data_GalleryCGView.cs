/*
 * Keeps gallery CG rows in a ScriptableObject; each named sheet lists Param entries with an id, a
 * thumbnail name, an advLabel string and a costume string.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_GalleryCGView : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string thumbName;
        public string advLabel;
        public string costume;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
