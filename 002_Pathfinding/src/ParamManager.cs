/*
 * Persistent singleton that holds the game's data tables, each assigned in the Inspector, and
 * serves rows from them. Every row lookup reads only the first sheet (sheets[0]) of its table and
 * walks that list in order. It returns the first row whose key matches, or null when none does, so
 * duplicate keys resolve to the earliest row and callers must check for null. Most tables match on
 * id, but map levels match mapLv, player levels match nowLv and quests match quest_id.
 */
using UnityEngine;
using Common;

/// <summary>
/// CSVデータ管理クラス
/// </summary>
public class ParamManager : SingletonMonoBehaviour<ParamManager>
{
	private GameManager GameManager;

	/// <summary>
	/// These fields are private but serialized, so other code reaches them only through the
	/// accessors below. MapLv, BattleEffect and UIText have row lookups but no whole-table getter.
	/// </summary>
	[SerializeField]
	private Data_Map MapData;
	[SerializeField]
	private Data_MapLv MapLvData;
	[SerializeField]
	private Data_Character CharacterData;
	[SerializeField]
	private Data_BattleEffect BattleEffectData;
	[SerializeField]
	private Data_Item ItemData;
	[SerializeField]
	private Data_Skill SkillData;
	[SerializeField]
	private Data_PlayerLv PlayerLvData;
	[SerializeField]
	private Data_UIText UITextData;
	[SerializeField]
	private Data_ItemAffix ItemAffixData;
	[SerializeField]
	private Data_EliteBattleProperty EliteBattlePropertyData;
	[SerializeField]
	private Data_HighGradeItem HighGradeItemData;
	[SerializeField]
	private Data_Quest QuestData;
	[SerializeField]
	private Data_Buff BuffData;
	[SerializeField]
	private Data_Tutorial TutorialData;
	[SerializeField]
	private Data_Achievement AchievementData;
	[SerializeField]
	private Data_GalleryCGView GalleryCGViewData;
	[SerializeField]
	private Data_GallerySceneReplay GallerySceneReplayData;

	/// <summary>
	/// Same duplicate check as MapManager: only the instance that Instance resolves to survives,
	/// and it is kept across scene loads.
	/// </summary>
	public void Awake()
	{
		if (this != SingletonMonoBehaviour<ParamManager>.Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start()
	{
		// GetCurrentMapParam is the only member that uses this reference, so it works only after
		// Start has run.
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
	}

	//Mapのシートを返す
	public Data_Map GetMapData(){ return this.MapData; }
	//IDからパラメータを返す
	public Data_Map.Param GetMapParam(int id)
    {
		foreach(var param in MapData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}
	//現在のIDからパラメータを返す
	public Data_Map.Param GetCurrentMapParam()
	{
		int id = GameManager.CurrentMapID;
		return GetMapParam(id);
    }

	//マップレベルからパラメータを返す
	public Data_MapLv.Param GetMapLvParam(int map_lv)
    {
		// Keyed by the mapLv column rather than by an id.
		foreach(var param in MapLvData.sheets[0].list)
		{
			if(param.mapLv == map_lv) { return param; }
		}

		return null;
	}

	//Characterのシートを返す
	public Data_Character GetCharacterData(){ return this.CharacterData; }
	//IDからパラメータを返す
	public Data_Character.Param GetCharacterParam(int id)
    {
		foreach(var param in CharacterData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//IDからパラメータを返す
	public Data_BattleEffect.Param GetBattleEffectParam(int id)
    {
		foreach(var param in BattleEffectData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}
	//BattleEffectのリストの数を返す
	public int GetBattleEffectListCount()
    {
		// Counts the rows of the first sheet only, the same sheet that GetBattleEffectParam
		// searches.
		return BattleEffectData.sheets[0].list.Count;
    }

	//Itemのシートを返す
	public Data_Item GetItemData(){ return this.ItemData; }
	//IDからパラメータを返す
	public Data_Item.Param GetItemParam(int id)
    {
		foreach(var param in ItemData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//Skillのシートを返す
	public Data_Skill GetSkillData(){ return this.SkillData; }
	//IDからパラメータを返す
	public Data_Skill.Param GetSkillParam(int id)
    {
		foreach(var param in SkillData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//PlayerLvのシートを返す
	public Data_PlayerLv GetPlayerLvData(){ return this.PlayerLvData; }
	//レベルからパラメータを返す
	public Data_PlayerLv.Param GetPlayerLvParam(int lv)
    {
		// Keyed by nowLv; a level with no row, such as one above the table's highest, returns
		// null.
		foreach(var param in PlayerLvData.sheets[0].list)
		{
			if(param.nowLv == lv) { return param; }
		}

		return null;
	}

	//IDからパラメータを返す
	public Data_UIText.Param GetUITextParam(int id)
    {
		foreach(var param in UITextData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//ItemAffixのシートを返す
	public Data_ItemAffix GetItemAffixData(){ return this.ItemAffixData; }
	//IDからパラメータを返す
	public Data_ItemAffix.Param GetItemAffixParam(int id)
    {
		foreach(var param in ItemAffixData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//HighGradeItemのシートを返す
	public Data_HighGradeItem GetHighGradeItemData(){ return this.HighGradeItemData; }
	//IDからパラメータを返す
	public Data_HighGradeItem.Param GetHighGradeItemParam(int id)
    {
		foreach(var param in HighGradeItemData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//EliteBattlePropertyのシートを返す
	public Data_EliteBattleProperty GetEliteBattlePropertyData(){ return this.EliteBattlePropertyData; }
	//IDからパラメータを返す
	public Data_EliteBattleProperty.Param GetEliteBattlePropertyParam(int id)
    {
		foreach(var param in EliteBattlePropertyData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//Questのシートを返す
	public Data_Quest GetQuestData(){ return this.QuestData; }
	//IDからパラメータを返す
	public Data_Quest.Param GetQuestParam(int id)
    {
		// Matches quest_id, the quest table's key column, rather than id.
		foreach(var param in QuestData.sheets[0].list)
		{
			if(param.quest_id == id) { return param; }
		}

		return null;
	}

	//Buffのシートを返す
	public Data_Buff GetBuffData(){ return this.BuffData; }
	//IDからパラメータを返す
	public Data_Buff.Param GetBuffParam(int id)
    {
		foreach(var param in BuffData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//Tutorialのシートを返す
	public Data_Tutorial GetTutorialData(){ return this.TutorialData; }
	//IDからパラメータを返す
	public Data_Tutorial.Param GetTutorialParam(int id)
    {
		foreach(var param in TutorialData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//Achievementのシートを返す
	public Data_Achievement GetAchievementData(){ return this.AchievementData; }
	//IDからパラメータを返す
	public Data_Achievement.Param GetAchievementParam(int id)
    {
		foreach(var param in AchievementData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//GalleryCGViewのシートを返す
	public Data_GalleryCGView GetGalleryCGViewData(){ return this.GalleryCGViewData; }
	//IDからパラメータを返す
	public Data_GalleryCGView.Param GetGallertyCGViewParam(int id)
    {
		foreach(var param in GalleryCGViewData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}

	//GallerySceneReplayのシートを返す
	public Data_GallerySceneReplay GetGallerySceneReplayData(){ return this.GallerySceneReplayData; }
	//IDからパラメータを返す
	public Data_GallerySceneReplay.Param GetGallerySceneReplayParam(int id)
    {
		foreach(var param in GallerySceneReplayData.sheets[0].list)
		{
			if(param.id == id) { return param; }
		}

		return null;
	}
}
