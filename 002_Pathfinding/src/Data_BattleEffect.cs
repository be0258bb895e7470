/*
 * Serializes battle effect settings as a ScriptableObject asset, with Param rows grouped under
 * named sheets; the class holds data only and runs no code.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_BattleEffect : ScriptableObject {

	/// <summary>
	/// Serializable lets Unity save Sheet instances inside the sheets list of the asset.
	/// </summary>
	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string effectName;
        public float lifeTime;
        public float light_inDelay;
        public float light_inTime;
        public float light_outDelay;
        public float light_outTime;
        public int orderInLayer;
        public string seName;
        public float seVolumeRate;
        public float seSpatialBlend;
        public bool isSELoop;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
