/*
 * Persistent singleton that answers questions about maps and converts between positions, angles
 * and the eight character directions. Each per-map answer comes from the map's row, fetched
 * through ParamManager.GetMapParam. When the id has no row, the answer falls back to false, 0, a
 * zero size, "NONE", "!ERROR" or MAP_ACT_CATEGORY.NONE. Most queries come in pairs: a
 * parameterless overload reads GameManager.CurrentMapID and forwards to the overload that takes an
 * id. A map change is handed to the scene's Game_Map_Main coroutine, and a changer id stored in
 * PlayerSetChangerID is later consumed by PlayerToMapChanger to place the player.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;

public class MapManager : SingletonMonoBehaviour<MapManager>
{
	public const string CAMERA_GAMEMAP_OBJ_NAME = "Camera_GameMap";
	public const string CAMERA_MINIMAP_OBJ_NAME = "Camera_MiniMap";
	public const string MAPCHANGER_PARENT_OBJ_NAME = "MapChangers";
	
	private GameManager GameManager;
	private ParamManager ParamManager;
	private ConfigManager ConfigManager;

	//プレイヤー切り替え情報を取得
	private int m_PlayerSetChangerID = -1;
	/// <summary>
	/// A value of -1 means no changer is pending; the public PlayerToMapChanger reads it and, by
	/// default, resets it to -1 once used.
	/// </summary>
	public int PlayerSetChangerID{
		get{ return m_PlayerSetChangerID; }
    	set{ m_PlayerSetChangerID = value; }
    }

    //帰還証明の方法で町に帰還したかどうか
    private bool m_IsCastReturnTown = false;
    public bool IsCastReturnTown{
    	get{ return m_IsCastReturnTown; }
    	set{ m_IsCastReturnTown = value; }
    }

    //ポータルワープかどうか
    private bool m_IsPortalWarp = false;
    public bool IsPortalWarp{
    	get{ return m_IsPortalWarp; }
    	set{ m_IsPortalWarp = value; }
    }

    //ワープポータルのセーブデータの一時保管庫
    private SavedMap m_SavedWaypoint;
    /// <summary>
    /// Start replaces this with a fresh SavedMap whose map_id is -1, so callers can test map_id
    /// against -1 before trusting the stored waypoint.
    /// </summary>
    public SavedMap SavedWaypoint{
    	get{ return m_SavedWaypoint; }
    	set{ m_SavedWaypoint = value; }
    }

	/// <summary>
	/// Only the instance that Instance resolves to survives: any other copy destroys its whole
	/// GameObject, and the survivor is kept across scene loads.
	/// </summary>
	public void Awake()
	{
		if (this != SingletonMonoBehaviour<MapManager>.Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start()
	{
		// The manager references are cached here rather than in Awake, so every query below that
		// touches them works only once Start has run.
		GameManager = SingletonMonoBehaviour<GameManager>.Instance;
		ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
		ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;

		m_SavedWaypoint = new SavedMap();
		m_SavedWaypoint.map_id = -1;	//未取得時
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	//マップ切り替え実行
	public void ExecMapChange(int nextMap_id, float waitTime = 0.0f)
	{
		// The map is located by the "SceneScript_Main" tag. Starting the coroutine on this object
		// ties its lifetime to the persistent manager rather than to the scene object that
		// produced it.
		var mapMain = GameObject.FindGameObjectWithTag("SceneScript_Main").GetComponent<Game_Map_Main>();
		if(mapMain != null)
		{
			//ブラックアウトしてから呼ぶ
			StartCoroutine(mapMain.ExecMapChange(nextMap_id, waitTime, 0.2f, true));
		}
	}

	//プレイヤーを切り替えジャンプ地点に移動
	public void PlayerToMapChanger(GameObject player, bool isDeleteChanger_id = true)
	{
		// Uses the pending id; if it is -1 or matches no changer, the player's position and
		// direction are left unchanged.
		PlayerToMapChanger(player, m_PlayerSetChangerID);

		//IDを初期化して使い終わったことをフラグする
		if(isDeleteChanger_id)
		{
            m_PlayerSetChangerID = -1;
        }
	}

	//プレイヤーを指定切り替えジャンプ地点に移動
	private void PlayerToMapChanger(GameObject player, int changer_id)
	{
		// Stays at zero unless a matching changer is found.
		Vector2 pos = Vector2.zero;
		//プレイヤーの配置位置を調整する
		GameObject mapChangers = GameObject.Find(MapManager.MAPCHANGER_PARENT_OBJ_NAME);
		MapChanger[] objList = mapChangers.GetComponentsInChildren<MapChanger>();
		foreach(MapChanger obj in objList)
		{
			// Every child changer is checked, so if several share the id, the last match wins
			// because each overwrites the position and direction.
			if(obj.GetID() == changer_id)
			{
				pos = obj.GetOnStartPlayerPos();
				GameManager.SetPlayerState_Pos(pos);
				GameManager.SetPlayerState_Dir(obj.GetStartPlayerDir());
			}
		}
	}

	//マップ名を取得
	public string GetMapName(int map_id, DEFINE.LANG_SETTING lang = DEFINE.LANG_SETTING.NONE)
	{
		// NONE means "use the configured language", which lets callers omit the argument.
		if(lang == DEFINE.LANG_SETTING.NONE)
		{
			lang = ConfigManager.Language;
		}
		var param = ParamManager.GetMapParam(map_id);
		if(param == null)
		{
			return "!ERROR";
		}

		// A language with no name column here falls through to the same "!ERROR" marker as an
		// unknown map id.
		switch(lang)
		{
			case DEFINE.LANG_SETTING.JP:	return param.dispName_jp;
			case DEFINE.LANG_SETTING.EN:	return param.dispName_en;
			case DEFINE.LANG_SETTING.ZH_CN:	return param.dispName_zhcn;
		}
		return "!ERROR";
	}

	//現マップのアクトを取得
	public DEFINE.MAP_ACT_CATEGORY GetActCategory()
	{
		int map_id = GameManager.CurrentMapID;
		return GetActCategory(map_id);
	}

	//任意マップのアクトを取得
	public DEFINE.MAP_ACT_CATEGORY GetActCategory(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null)
		{
			return DEFINE.MAP_ACT_CATEGORY.NONE;
		}

		var result = DEFINE.MAP_ACT_CATEGORY.NONE;
		// Maps the sheet's numeric category 0..3 to ACT1..ACT4; any other number gives NONE, the
		// same as a missing row.
		switch(param.category)
		{
			case 0:	result = DEFINE.MAP_ACT_CATEGORY.ACT1;	break;
			case 1:	result = DEFINE.MAP_ACT_CATEGORY.ACT2;	break;
			case 2:	result = DEFINE.MAP_ACT_CATEGORY.ACT3;	break;
			case 3:	result = DEFINE.MAP_ACT_CATEGORY.ACT4;	break;
		}

		return result;
	}

	//現マップ時のセーブ許可設定を確認する
	public bool IsPermitSave()
	{
		int map_id = GameManager.CurrentMapID;
		return IsPermitSave(map_id);
    }

    //任意マップ時のセーブ許可設定を確認する
    public bool IsPermitSave(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return false; }
		return param.isPermitSave;
    }

    //任意マップ時のコンティニュー許可設定を確認する
    public bool IsPermitContinue(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return false; }
		return param.isPermitContinue;
	}

	//現マップ時のテレポート許可設定を確認する
	public bool IsPermitTeleport()
	{
		int map_id = GameManager.CurrentMapID;
		return IsPermitTeleport(map_id);
	}

	//任意マップ時のテレポート許可設定を確認する
	public bool IsPermitTeleport(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return false; }
		return param.isPermitTeleport;
	}

	//現マップ時のポータル許可設定を確認する
	public bool IsPermitPortal()
	{
		int map_id = GameManager.CurrentMapID;
		return IsPermitPortal(map_id);
	}

	//任意マップ時のポータル許可設定を確認する
	public bool IsPermitPortal(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		// Unknown maps are denied first. Then each scenario flag pair blocks portals while its
		// first flag is set and its second is not: the first two pairs apply on every map, the
		// last four only on their listed map id. These checks come before the sheet's
		// isPermitPortal, so they can deny it but never grant it.
		if(param == null){ return false; }

        //特殊条件処理-----------

		//パルスメイドを助けていない間は移動不可
		if(GameManager.GetScenarioFlagState(19) && !GameManager.GetScenarioFlagState(20))
		{
            return false;
        }

        //アヴェラゴとの戦いが終わるまで移動不可
        if (GameManager.GetScenarioFlagState(42) && !GameManager.GetScenarioFlagState(43))
        {
            return false;
        }

        //リッチイビルを倒すまで移動不可
        if (map_id == 1900 && GameManager.GetScenarioFlagState(54) && !GameManager.GetScenarioFlagState(55))
        {
            return false;
        }

        //2-10でアンクレシアスを倒すまで移動不可
        if (map_id == 2900 && GameManager.GetScenarioFlagState(82) && !GameManager.GetScenarioFlagState(83))
        {
            return false;
        }

        //3-10でホロウ戦に勝つまで移動不可
        if (map_id == 3900 && GameManager.GetScenarioFlagState(100) && !GameManager.GetScenarioFlagState(104))
        {
            return false;
        }

        //4-10でシャドウ戦に勝つまで移動不可
        if (map_id == 4900 && GameManager.GetScenarioFlagState(111) && !GameManager.GetScenarioFlagState(113))
        {
            return false;
        }

        return param.isPermitPortal;
    }

	//任意マップが戦闘でしか負けられないかどうか
	public bool IsDefeatBattleMap(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return false; }
		return param.isDefeatBattleMap;
	}

	//任意マップの為BGM名を返す
	public string GetBGMName(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return "NONE"; }
		return param.bgmName;
	}

	//任意マップの設定最低レベルを返す
	public int GetMapLv(int map_id)
	{
		// Uses the difficulty of the game in progress.
		DEFINE.GAME_DIFF diff = GameManager.GameDiff;
		return GetMapLv(map_id, diff);
	}

	//任意の難易度での任意マップの設定最低レベルを返す
	public int GetMapLv(int map_id, DEFINE.GAME_DIFF diff)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return 0; }

		int result = 0;
		// mapLv holds one level per tier: index 0 is shared by EASY and NORMAL, 1 is NIGHTMARE and
		// 2 is HELL. For example, NIGHTMARE returns param.mapLv[1]. Any other difficulty leaves
		// the result at 0, the same as an unknown map.
		switch(diff)
		{
			case DEFINE.GAME_DIFF.EASY:
			case DEFINE.GAME_DIFF.NORMAL:
				result = param.mapLv[0];
				break;
			case DEFINE.GAME_DIFF.NIGHTMARE:
				result = param.mapLv[1];
				break;
			case DEFINE.GAME_DIFF.HELL:
				result = param.mapLv[2];
				break;
		}
		return result;
	}

	//任意マップで戦闘するかどうかのフラグを返す
	public bool IsBattleMap()
	{
		int map_id = GameManager.CurrentMapID;
		return IsBattleMap(map_id);
	}

	//任意マップで戦闘するかどうかのフラグを返す
	public bool IsBattleMap(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return false; }
		return param.isBattleMap;
	}

	//任意マップでライト光源が設定可能かどうか
	public bool IsActivateLight()
	{
		int map_id = GameManager.CurrentMapID;
		return IsActivateLight(map_id);
	}

	//任意マップでライト光源が設定可能かどうか
	public bool IsActivateLight(int map_id)
	{
		var param = ParamManager.GetMapParam(map_id);
		if(param == null){ return false; }
		return param.isActivateLight;
	}

	//任意マップのマップサイズを返す
	public Vector2 GetMapSize(int map_id)
	{
		// Stays (0,0) when the map has no row.
		Vector2 size = Vector2.zero;
		var param = ParamManager.GetMapParam(map_id);
		if(param != null)
		{
			size.x = param.size_w;
			size.y = param.size_h;
		}

		return size;
	}

	//fromからtoへの方向をラジアンで返す
	public float PosToRadian(Vector2 fromPos, Vector2 toPos)
	{
		// Atan2(y, x) measures the angle counter-clockwise from +x, between -pi and pi; for
		// example, from (0,0) to (0,1) it gives pi/2.
		var pos = toPos - fromPos;
		return Mathf.Atan2(pos.y, pos.x);
	}

	//fromからtoへの方向を角度[deg]で返す
	public float PosToDegree(Vector2 fromPos, Vector2 toPos)
	{
		var rad = PosToRadian(fromPos, toPos);
		// The result lies in -180..180, which is the range DegreeToCharDir's sectors cover.
		return rad * Mathf.Rad2Deg;
	}

	//fromからtoへの距離を返す
	public float PosToDistance(Vector2 fromPos, Vector2 toPos)
	{
		// Euclidean length of toPos - fromPos; for example, (0,0) to (3,4) gives 5.
		var dis = Mathf.Sqrt((toPos.x - fromPos.x) * (toPos.x - fromPos.x) + (toPos.y - fromPos.y) * (toPos.y - fromPos.y));
		return dis;
	}

	//CharDirをDegreeに変換して返す
	public float CharDirToDegree(DEFINE.MAPCHAR_DIR dir)
	{
		// Uses the same convention as PosToDegree: 0 is right (+x) and 90 is up (+y). Left is
		// written as -180, which DegreeToCharDir maps back to L. A direction not listed returns 0,
		// i.e. right.
		float result = 0.0f;
		switch(dir)
		{
			case DEFINE.MAPCHAR_DIR.U: result = 90.0f; break;
			case DEFINE.MAPCHAR_DIR.UL: result = 135.0f; break;
			case DEFINE.MAPCHAR_DIR.L: result = -180.0f; break;
			case DEFINE.MAPCHAR_DIR.DL: result = -135.0f; break;
			case DEFINE.MAPCHAR_DIR.D: result = -90.0f; break;
			case DEFINE.MAPCHAR_DIR.DR: result = -45.0f; break;
			case DEFINE.MAPCHAR_DIR.R: result = 0.0f; break;
			case DEFINE.MAPCHAR_DIR.UR: result = 45.0f; break;
		}
		return result;
	}

	//DegreeをCharDirに変換して返す
	public DEFINE.MAPCHAR_DIR DegreeToCharDir(float deg)
	{
		// Splits the circle into eight 45-degree sectors, each centred on its direction. For
		// example, -100 falls in [-112.5, -67.5) and gives D. L is the default and covers below
		// -157.5 and from 157.5 upward. Angles are not wrapped, so any value outside the listed
		// sectors, such as 200, also gives L.
		var dir = DEFINE.MAPCHAR_DIR.L;
		if(deg >= -157.5f && deg < -112.5f)
		{
			dir = DEFINE.MAPCHAR_DIR.DL;
		}
		else if(deg >= -112.5f && deg < -67.5f)
		{
			dir = DEFINE.MAPCHAR_DIR.D;
		}
		else if(deg >= -67.5f && deg < -22.5f)
		{
			dir = DEFINE.MAPCHAR_DIR.DR;
		}
		else if(deg >= -22.5f && deg < 22.5f)
		{
			dir = DEFINE.MAPCHAR_DIR.R;
		}
		else if(deg >= 22.5f && deg < 67.5f)
		{
			dir = DEFINE.MAPCHAR_DIR.UR;
		}
		else if(deg >= 67.5f && deg < 112.5f)
		{
			dir = DEFINE.MAPCHAR_DIR.U;
		}
		else if(deg >= 112.5f && deg < 157.5f)
		{
			dir = DEFINE.MAPCHAR_DIR.UL;
		}

		return dir;
	}

	//度からラジアンに変換
	public float DegreeToRadian(float degree)
	{
		return degree * Mathf.PI / 180.0f;
	}

	//座標と角度、距離からもう1つの座標を求める
	public Vector2 DegreeAndDistanceToPos(Vector2 fromPos, float degree, float distance)
	{
        // Moves distance units from fromPos along the heading. For example, from (1,1) at 90
        // degrees with distance 2, the result is about (1,3), with tiny float noise in x from the
        // cosine.
        float rad = DegreeToRadian(degree);
        Vector2 pos = fromPos;
		pos.x += Mathf.Cos(rad) * distance;
		pos.y += Mathf.Sin(rad) * distance;
		return pos;
	}

	//放置ゲームマップのカメラオブジェクトを返す
	public GameObject GetGameMapCameraObj()
	{
		// Looked up by object name on every call; GameObject.Find returns null when no active
		// object has that name.
		GameObject obj = GameObject.Find(CAMERA_GAMEMAP_OBJ_NAME);
		return obj;
	}

	//放置ゲームマップのカメラを返す
	public MapCamera GetGameMapCamera()
	{
		return GetGameMapCameraObj().GetComponent<MapCamera>();
	}

	//指定の座標が壁に衝突しているかどうかをチェックする
	public bool IsHitMapObstacle(Vector2 pos)
	{
		// A zero-direction, zero-distance RaycastAll acts as a point test: it reports colliders on
		// the masked layer that contain pos. Layer 8 is checked first, then layer 12, and the
		// first hit on either returns true.
		int mask = LayerMask.GetMask(LayerMask.LayerToName(8));
		var hitlist = Physics2D.RaycastAll(pos, Vector2.zero, 0.0f, mask);
		foreach(RaycastHit2D hit in hitlist)
		{
			if(hit.collider){ return true; }
		}

		mask = LayerMask.GetMask(LayerMask.LayerToName(12));
		hitlist = Physics2D.RaycastAll(pos, Vector2.zero, 0.0f, mask);
		foreach(RaycastHit2D hit in hitlist)
		{
			if(hit.collider){ return true; }
		}

		return false;
	}

	//マップの霧の状態を取得する
	public FoW.FogOfWar GetFogOfWar()
	{
		FoW.FogOfWar fow = null;
		// The fog component is read from the minimap camera object, found by name.
		GameObject obj = GameObject.Find(CAMERA_MINIMAP_OBJ_NAME);
		fow = obj.GetComponent<FoW.FogOfWar>();
		return fow;
	}

	//現在のマップの霧の状態を保存する
    public void SaveCurrentMapFogState()
    {
		// Saves only when a FogOfWar component is found.
		FoW.FogOfWar fow = GetFogOfWar();
		if(fow != null)
		{
			SaveCurrentMapFogState(fow);
		}
    }

	//現在のマップの霧の状態を保存する
    public void SaveCurrentMapFogState(FoW.FogOfWar fow)
    {
		// The values are stored under the current map id. If CurrentMapID has already moved to the
		// next map, they would be filed under that map instead.
		int map_id = GameManager.CurrentMapID;
		GameManager.SaveMapFogState(map_id, fow.fogValues);
    }
}
