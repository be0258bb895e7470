/*
 * Stores player level rows in an asset; each Param pairs nowLv with nextExp, addSkillPoint and the
 * int arrays MaxHP and MaxMP.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_PlayerLv : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int nowLv;
        public int nextExp;
        public int addSkillPoint;
        public int[] MaxHP;
        public int[] MaxMP;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
