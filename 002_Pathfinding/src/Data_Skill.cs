/*
 * Holds skill rows in a ScriptableObject as named sheets of Param entries describing names, icons,
 * animation, timing, colliders, hit behaviour, level caps and scaled values; the class has no
 * logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Skill : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string skillName_jp;
        public string skillName_en;
        public string skillName_zhcn;
        public string icon_path;
        public string icon_spriteName;
        public string playerAnim;
        public string playerVoice;
        public string category;
        public string type;
        public string role;
        public int tier;
        public int section;
        public int shotEffect_id;
        public int hitEffect_id;
        /// <summary>
        /// startTime, delayTime, recastTime and targetRigorTime are plain floats; this class
        /// applies no unit or range to them.
        /// </summary>
        public float startTime;
        public float delayTime;
        public float recastTime;
        public float targetRigorTime;
        public float colliderSize_w;
        public float colliderSize_h;
        public float hitRange;
        public float hitBlast;
        public float moveSpeed;
        public float lifeTime;
        /// <summary>
        /// maxLv_learn and maxLv_enhance are two separate int caps kept side by side.
        /// </summary>
        public int maxLv_learn;
        public int maxLv_enhance;
        /// <summary>
        /// elemental and recastType are strings, not enums, so any text the asset holds is stored
        /// as is.
        /// </summary>
        public string elemental;
        public string recastType;
        public float hitInterval;
        public bool isMultipleHit;
        public bool isShotPierce;
        public bool isHitKnockBack;
        public bool isExecAdditional;
        /// <summary>
        /// MP cost and the primary and secondary values each come as a pair at the minimum and
        /// maximum level, six floats in all.
        /// </summary>
        public float mpCost_minLv;
        public float mpCost_maxLv;
        public bool isFloatPrimaryValue;
        public bool isFloatSecondaryValue;
        public float primaryValue_minLv;
        public float primaryValue_maxLv;
        public float secondaryValue_minLv;
        public float secondaryValue_maxLv;
        public string[] description_jp;
        public string[] description_en;
        public string[] description_zhcn;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
