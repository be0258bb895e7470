/*
 * Keeps character rows in a ScriptableObject as named sheets of Param entries, mixing single
 * values for display, movement, colliders and effects with arrays for stats, commands and drops;
 * the class itself holds data only.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_Character : ScriptableObject {

	[System.Serializable]
	public class Sheet {

		public string name = string.Empty;
		public List<Param> list = new List<Param> ();
	}

	[System.Serializable]
	public class Param {

        public int id;
        public string dataName;
        public string charName_jp;
        public string charName_en;
        public string charName_zhcn;
        public string spriteName;
        /// <summary>
        /// animSpeed is the only double in this row; Unity serializes it as a double, unlike the
        /// float fields around it.
        /// </summary>
        public double animSpeed;
        public float pos_z;
        public float scale_x;
        public float scale_y;
        public int attackEffect_id;
        public float searchRadius;
        public float moveDelayTime;
        public float moveSpeed;
        public float attackSpeed;
        public float castSpeed;
        public float shadowPos_y;
        public float shadowScale_x;
        public float shadowScale_y;
        public float colliderSize_x;
        public float colliderSize_y;
        public int deadEffect_id;
        public int eliteEffect_id;
        public float effectScale_x;
        public float effectScale_y;
        public bool isBoss;
        /// <summary>
        /// The startSkillUV fields come in u and v pairs, one pair for each suffix U, UL, L, DL and
        /// D, ten floats in all.
        /// </summary>
        public float startSkillUV_u_U;
        public float startSkillUV_v_U;
        public float startSkillUV_u_UL;
        public float startSkillUV_v_UL;
        public float startSkillUV_u_L;
        public float startSkillUV_v_L;
        public float startSkillUV_u_DL;
        public float startSkillUV_v_DL;
        public float startSkillUV_u_D;
        public float startSkillUV_v_D;
        /// <summary>
        /// The stat arrays from hp to exp are independent int or float arrays; no code here links
        /// an index in one to the same index in another.
        /// </summary>
        public int[] hp;
        public int[] atk;
        public int[] matk;
        public int[] def;
        public int[] mdef;
        public float[] fireRes;
        public float[] coldRes;
        public float[] lightRes;
        public int[] exp;
        public int[] eliteProp;
        /// <summary>
        /// cmdList_id, cmdList_lv and cmdList_anim, and likewise the two unuqueDrop arrays, are
        /// separate fields with no length check between them in this class.
        /// </summary>
        public int[] cmdList_id;
        public int[] cmdList_lv;
        public string[] cmdList_anim;
        public int[] unuqueDrop_id;
        public float[] unuqueDrop_Probability;
    }

	public List<Sheet> sheets = new List<Sheet> ();
}
