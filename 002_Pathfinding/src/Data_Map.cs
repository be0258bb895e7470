/*
 * Stores map rows in a ScriptableObject as named sheets of Param entries holding size, permission
 * flags, lighting and audio settings; the class has no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Map : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string dispName_jp;
        public string dispName_en;
        public string dispName_zhcn;
        /// <summary>
        /// size_w and size_h are ints, so map dimensions are whole numbers.
        /// </summary>
        public int size_w;
        public int size_h;
        public int category;
        public string prefabName;
        public bool isBattleMap;
        public bool isPermitSave;
        public bool isPermitContinue;
        public bool isPermitTeleport;
        public bool isPermitPortal;
        public bool isDefeatBattleMap;
        public bool isActivateLight;
        public string bgmName;
        public float playerPointLightPos_z;
        public float playerPointLightRange;
        public float playerPointLightIntensity;
        public float DirLightIntensity;
        /// <summary>
        /// The directional light color is split into three separate int fields, r, g and b, rather
        /// than one Color.
        /// </summary>
        public int DirLightColor_r;
        public int DirLightColor_g;
        public int DirLightColor_b;
        /// <summary>
        /// mapLv is an int array, so one map row can list several levels; cameraChildObject is
        /// likewise a string array.
        /// </summary>
        public int[] mapLv;
        public string[] cameraChildObject;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
