/*
 * A persistent singleton that adventure scenes call to stage events. It tweens the map camera, the
 * player and adventure NPCs with iTween, and plays character animations with a direction suffix
 * added to the name. It also stores data for other code to read: the next map, the enemies to
 * spawn and the event label. Every tween start adds the moved object to TweenObjList, and the
 * matching stop method or completion callback removes it, so the list holds the objects still in
 * motion. References to the other managers are fetched in Start, so the public methods need Start
 * to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アドベンチャーパートの演出を操作するマネージャー
/// </summary>
public class AdvDirectManager : SingletonMonoBehaviour<AdvDirectManager>
{
    //-------------------------------------------------------------
    /// <summary>
    /// エネミー生成情報
    /// </summary>
    public struct CreateEnemy
    {
        /// <summary>
        /// Enemy ID, spawn position and facing. AddCreateEnemy fills these in and CreateEnemyList
        /// exposes the queued entries.
        /// </summary>
        public int id;
        public Vector2 pos;
        public Common.DEFINE.MAPCHAR_DIR dir;
    }

    /// <summary>
    /// These five references stay null until Start runs, so the public methods below depend on
    /// Start having completed.
    /// </summary>
    private MapManager MapManager = null;
    private CharacterManager CharacterManager = null;
    private ParamManager ParamManager = null;
    private GameManager GameManager = null;
    private ItemManager ItemManager = null;

    /// <summary>
    /// Queued enemy spawns. Init creates a new list each time it runs, so a reference taken earlier
    /// from CreateEnemyList keeps pointing at the old list.
    /// </summary>
    private List<CreateEnemy> m_CreateEnemyList = null;
    /// <summary>
    /// Init sets this to -1; after that it changes only through the EndFadeTime setter.
    /// </summary>
    private float m_EndFadeTime = 0.0f;
    /// <summary>
    /// Init sets this to -1; SetNextMap overwrites it only with IDs that ParamManager returns map
    /// data for.
    /// </summary>
    private int m_NextMapID = 0;
    private Vector2 m_NextMapPos = Vector2.zero;
    /// <summary>
    /// Unlike the other next-map fields, Init does not reset this, so it keeps the last direction
    /// passed to SetNextMap.
    /// </summary>
    private Common.DEFINE.MAPCHAR_DIR m_NextMapDir;
    /// <summary>
    /// Every camera move and focus method clears this, ShakeCamera does not touch it, and only a
    /// completed focus tween or Init sets it back to true.
    /// </summary>
    private bool m_IsFollowCamera = true;
    [SerializeField]
    private string m_AdvEVLabel;
    /// <summary>
    /// Read and written only through IsRunningAdvEnd; no method in this class changes it on its
    /// own.
    /// </summary>
    private bool m_IsRunningAdvEnd = false; //イベント終了の処理だ実行されているか
    /// <summary>
    /// Every start method adds its object here, and each stop method or completion callback removes
    /// one occurrence. The list is public and Init replaces it with a new instance.
    /// </summary>
    public List<GameObject> TweenObjList = null;    //Tween中のオブジェクトリスト


    /// <summary>
    /// Starts at -1 and, like the other public fields below, is not reset by Init.
    /// </summary>
    public int ClearedQuestID = -1;                             //アドベンチャーが終了したクエストID
    public bool IsGameBGMLock = false;                          //フィールドに戻っても戦闘前のBGMを継続する
    public bool IsTutorialViewerMode = false;                   //チュートリアルの確認画面モード
    public bool IsRunningGalleryAdv = false;                    //ギャラリーのアドベンチャーを再生しているか
    public string GalleryAdvCostume = "";                       //ギャラリーアドベンチャーを再生しているパーティメンバーの衣装名

    //getter--------------------------------------------------
    public List<CreateEnemy> CreateEnemyList { get { return m_CreateEnemyList; } }      //生成する予定のエネミーリストを渡す
    public float EndFadeTime { get { return m_EndFadeTime; } set { m_EndFadeTime = value; } }   //フェード終了秒数
    public int NextMapID { get { return m_NextMapID; } }                                //次移動するマップのidを渡す
    public Vector2 NextMapPos { get { return m_NextMapPos; } }                          //次移動するマップのポジションを渡す
    public Common.DEFINE.MAPCHAR_DIR NextMapDir { get { return m_NextMapDir; } }        //次移動するマップのキャラ向きを渡す
    public bool IsFollowCamera { get { return m_IsFollowCamera; } }                     //カメラ追従中か
    public bool IsRunningAdvEnd { get { return m_IsRunningAdvEnd; } set { m_IsRunningAdvEnd = value; } }   //イベント終了の処理が実行されているか


    /////////////////////////////////////////////////////////////
	// Unity関数
    /////////////////////////////////////////////////////////////
    public void Awake()
    {
        // A second copy destroys its own GameObject and returns before Init, so the first instance
        // keeps its state.
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        // Keeps the manager, and the state queued in it, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);

        // Init runs in Awake, so the lists exist before any Start method runs.
        Init();  
    }

	void Start ()
    {
        // All five references come from the singletons' Instance properties, so every method that
        // uses them relies on Start having run.
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
	}
	
	void Update ()
    {

	}


    /////////////////////////////////////////////////////////////
	// カメラTween操作処理
    /////////////////////////////////////////////////////////////
	/// <summary>
    /// カメラをTweenでmove_posだけ移動させる
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">時間</param>
    /// <param name="easeType">移動のタイプ</param>
    public void MoveByTweenCamera(Vector2 pos, float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // Following is turned off here and is not restored when this tween ends; only a completed
        // focus tween turns it back on.
        m_IsFollowCamera = false;
        // Stopping first removes the camera from TweenObjList, so the Add below leaves one entry
        // for the camera rather than two.
        StopTweenCamera();
        GameObject camera_obj = MapManager.GetGameMapCameraObj();
        // MoveBy offsets the camera by pos from where it is now. When the tween ends, iTween calls
        // the method named by oncomplete on this object and passes the camera, so renaming
        // CompleteTweenCamera breaks the callback.
        iTween.MoveBy(camera_obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "time", time,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenCamera",
            "oncompleteparams", camera_obj
        ));

        // CompleteTweenCamera or StopTweenCamera removes this entry again.
        TweenObjList.Add(camera_obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラをTweenでmove_posの位置に移動させる
    /// </summary>
    /// <param name="pos">移動位置</param>
    /// <param name="time">時間</param>
    /// <param name="easeType">移動のタイプ</param>
    public void MoveToTweenCamera(Vector2 pos, float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        m_IsFollowCamera = false;
        StopTweenCamera();
        GameObject camera_obj = MapManager.GetGameMapCameraObj();

        // MoveTo treats pos as an absolute target rather than an offset; only x and y are passed
        // to it.
        iTween.MoveTo(camera_obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "time", time,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenCamera",
            "oncompleteparams", camera_obj
        ));

        TweenObjList.Add(camera_obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラをTweenでmove_posだけ移動させる
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="speed">スピード</param>
    /// <param name="easeType">移動のタイプ</param>
    public void MoveByTweenCameraSpeed(Vector2 pos, float speed, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        m_IsFollowCamera = false;
        StopTweenCamera();
        GameObject camera_obj = MapManager.GetGameMapCameraObj();
        // With speed in place of time, iTween works out the duration from the distance, so a
        // longer offset takes longer.
        iTween.MoveBy(camera_obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "speed", speed,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenCamera",
            "oncompleteparams", camera_obj
        ));

        TweenObjList.Add(camera_obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラをTweenでmove_posの位置に移動させる
    /// </summary>
    /// <param name="pos">移動位置</param>
    /// <param name="speed">スピード</param>
    /// <param name="easeType">移動のタイプ</param>
    public void MoveToTweenCameraSpeed(Vector2 pos, float speed, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        m_IsFollowCamera = false;
        StopTweenCamera();
        GameObject camera_obj = MapManager.GetGameMapCameraObj();

        iTween.MoveTo(camera_obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "speed", speed,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenCamera",
            "oncompleteparams", camera_obj
        ));

        TweenObjList.Add(camera_obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラTweenを停止する
    /// </summary>
    public void StopTweenCamera()
    {
        GameObject camera_obj = MapManager.GetGameMapCameraObj();
        // iTween.Stop ends every tween on the camera, a shake included, and then one occurrence of
        // the camera is removed from the list.
        iTween.Stop(camera_obj);

        TweenObjList.Remove(camera_obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラのTweenが終了した時に呼ばれる
    /// </summary>
    /// <param name="cameraObj"></param>
    void CompleteTweenCamera(GameObject cameraObj)
    {
        // iTween calls this by name through oncomplete, and it removes the entry that the start
        // method added.
        TweenObjList.Remove(cameraObj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラをTweenでプレイヤーまで移動させる
    /// </summary>
    /// <param name="time">時間</param>
    /// <param name="easeType">移動のタイプ</param>
    public void FocusTweenCameraToPlayer(float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // Following stays off during the move and is switched back on by CompleteFocusTweenCamera.
        m_IsFollowCamera = false;
        GameObject player_obj = CharacterManager.GetPlayerObject();
        // The player object must exist, because FocusTweenCamera reads its transform without
        // checking for null.
        FocusTweenCamera(player_obj, time, easeType);

    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラをTweenでアドベンチャー表示されているNPCまで移動させる
    /// </summary>
    /// <param name="time">時間</param>
    /// <param name="npc_index">アドベンチャーのNPCインデックス（01-05）</param>
    /// <param name="easeType">移動のタイプ</param>
    public void FocusTweenCameraToAdvNPC(float time, int npc_index, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        m_IsFollowCamera = false;
        // npc_index is passed to CharacterManager unchanged; the valid range is decided there.
        GameObject npc_obj = CharacterManager.GetAdvNPCObject(npc_index);
        FocusTweenCamera(npc_obj, time, easeType);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラをTweenでその座標まで移動させ追従オブジェクトをそのオブジェクトにする
    /// </summary>
    /// <param name="obj">移動先オブジェクト</param>
    /// <param name="time">時間</param>
    /// <param name="easeType">移動のタイプ</param>
    private void FocusTweenCamera(GameObject obj, float time, iTween.EaseType easeType)
    {
        // Stops any earlier camera tween and drops its list entry before the focus move starts.
        StopTweenCamera();
        // The target position is read once, so if the target moves during the tween the camera
        // ends where the target stood at the start.
        Vector2 pos = obj.transform.position;

        GameObject camera_obj = MapManager.GetGameMapCameraObj();
        // The new tracking target is set immediately, while m_IsFollowCamera stays false until the
        // move completes.
        camera_obj.GetComponent<MapCamera>().SetTrackingTarget(obj);

        // Completion goes to CompleteFocusTweenCamera rather than CompleteTweenCamera, and that
        // callback is what turns following back on.
        iTween.MoveTo(camera_obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "time", time,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteFocusTweenCamera",
            "oncompleteparams", camera_obj
        ));

        TweenObjList.Add(camera_obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// カメラがフォーカスの移動を終了した時に呼ばれる
    /// </summary>
    /// <param name="cameraObj"></param>
    void CompleteFocusTweenCamera(GameObject cameraObj)
    {
        // If another camera method stops a focus tween early, this callback never fires and
        // following stays false.
        m_IsFollowCamera = true;

        TweenObjList.Remove(cameraObj);
    }



    //-------------------------------------------------------------
    /// <summary>
    /// カメラを揺らす
    /// </summary>
    /// <param name="strength">強さ</param>
    /// <param name="time">時間</param>
    public void ShakeCamera(Vector2 strength, float time)
    {
        // Ends any camera move and removes its list entry. The shake itself is not added to
        // TweenObjList and has no completion callback, so it never appears in the list.
        StopTweenCamera();

        GameObject camera_obj = MapManager.GetGameMapCameraObj();
        // strength.x and strength.y set the shake amount on each axis for time seconds.
        iTween.ShakePosition(camera_obj, iTween.Hash(
            "x", strength.x,
            "y", strength.y,
            "time", time
        ));
    }

    /////////////////////////////////////////////////////////////
	// アドベンチャーシーンのキャラクター制御
    /////////////////////////////////////////////////////////////
    /// <summary>
    /// プレイヤーのアニメーションを再生する
    /// </summary>
    /// <param name="dir">アニメーションの方向</param>
    /// <param name="animName">アニメーション名</param>
    /// <param name="speed">アニメーションのスピード</param>
    public void PlayAnimPlayer(Common.DEFINE.MAPCHAR_DIR dir, string animName, double speed)
    {
        // Routed through PlayAnim, which checks the object and adds the direction suffix.
        GameObject player_obj = CharacterManager.GetPlayerObject();
        PlayAnim(player_obj, dir, animName, speed);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーNPCのアニメーションを再生する
    /// </summary>
    /// <param name="dir">アニメーションの方向</param>
    /// <param name="animName">アニメーション名</param>
    /// <param name="speed">アニメーションのスピード</param>
    /// <param name="npc_index">0-4アドベンチャーNPCのインデックス</param>
    public void PlayAnimAdvNPC(Common.DEFINE.MAPCHAR_DIR dir, string animName, double speed, int npc_index)
    {
        GameObject npc_obj = CharacterManager.GetAdvNPCObject(npc_index);
        PlayAnim(npc_obj, dir, animName, speed);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// アニメーションを再生する
    /// </summary>
    /// <param name="charObj">キャラクターのオブジェクト</param>
    /// <param name="dir">アニメーションの方向</param>
    /// <param name="animName">アニメーション名</param>
    /// <param name="speed">アニメーションのスピード</param>
    private void PlayAnim(GameObject charObj, Common.DEFINE.MAPCHAR_DIR dir, string animName, double speed)
    {
        // A missing object, or one without a MapCharacter, is ignored without error.
        if (charObj == null)
        {
            return;
        }
        if (charObj.GetComponent<MapCharacter>() == null)
        {
            return;
        }

        bool is_char_anim = true;
        // These three names are played exactly as given; every other name gets a direction suffix.
        if(animName == "DOWN_00" || animName == "DOWN_01" || animName == "DOWN_02")
        {
            is_char_anim = false;
        }
        if (is_char_anim == true)
        {
            // Mirrored directions share one suffix. For example, WALK with dir R becomes WALK_L,
            // and with DR it becomes WALK_DL. A direction not listed here leaves the name
            // unchanged.
            switch (dir)
            {
                case Common.DEFINE.MAPCHAR_DIR.U:
                    animName += "_U";
                    break;

                case Common.DEFINE.MAPCHAR_DIR.UR:
                case Common.DEFINE.MAPCHAR_DIR.UL:
                    animName += "_UL";
                    break;

                case Common.DEFINE.MAPCHAR_DIR.R:
                case Common.DEFINE.MAPCHAR_DIR.L:
                    animName += "_L";
                    break;

                case Common.DEFINE.MAPCHAR_DIR.DR:
                case Common.DEFINE.MAPCHAR_DIR.DL:
                    animName += "_DL";
                    break;

                case Common.DEFINE.MAPCHAR_DIR.D:
                    animName += "_D";
                    break;
            }

        }

        // The direction is stored on the character before the animation starts, including for the
        // DOWN names that get no suffix.
        charObj.GetComponent<MapCharacter>().SetDir(dir);
        // The coroutine is started on this manager, so it belongs to this persistent object rather
        // than to the character.
        StartCoroutine(charObj.GetComponent<MapCharacter>().PlayAnim(animName, speed));
    }


    //-------------------------------------------------------------
    /// <summary>
    /// プレイヤーをtimeかけて移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">時間</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveByTweenPlayer(Vector2 pos, float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // Stopping first ends any earlier movement and removes the player's entry, so the helper's
        // Add leaves one entry.
        StopTweenPlayer();
        GameObject player_obj = CharacterManager.GetPlayerObject();

        MoveByTweenObj(player_obj, pos, time, easeType);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// プレイヤーをspeedで移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">スピード</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveByTweenPlayerSpeed(Vector2 pos, float speed, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        StopTweenPlayer();
        GameObject player_obj = CharacterManager.GetPlayerObject();

        MoveByTweenObjSpeed(player_obj, pos, speed, easeType);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// プレイヤーをtimeかけて移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">時間</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveToTweenPlayer(Vector2 pos, float time, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        StopTweenPlayer();
        GameObject player_obj = CharacterManager.GetPlayerObject();

        MoveToTweenObj(player_obj, pos, time, easeType);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// プレイヤーをspeedで移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">スピード</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveToTweenPlayerSpeed(Vector2 pos, float speed, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        StopTweenPlayer();
        GameObject player_obj = CharacterManager.GetPlayerObject();

        MoveToTweenObjSpeed(player_obj, pos, speed, easeType);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// プレイヤーの移動を停止する
    /// </summary>
    public void StopTweenPlayer()
    {
        // iTween.Stop ends every tween on the player, not only the movement started by this class.
        GameObject player_obj = CharacterManager.GetPlayerObject();
        iTween.Stop(player_obj);

        TweenObjList.Remove(player_obj);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーNPCをtimeかけて移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">時間</param>
    /// <param name="npc_index">0-4アドベンチャーNPCのインデックス</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveByTweenAdvNPC(Vector2 pos, float time, int npc_index, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // Only the NPC at npc_index is stopped before its new movement starts.
        StopTweenAdvNPC(npc_index);
        GameObject npc_obj = CharacterManager.GetAdvNPCObject(npc_index);

        MoveByTweenObj(npc_obj, pos, time, easeType);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーNPCをspeedで移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="speed">スピード</param>
    /// <param name="npc_index">0-4アドベンチャーNPCのインデックス</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveByTweenAdvNPCSpeed(Vector2 pos, float speed, int npc_index, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        StopTweenAdvNPC(npc_index);
        GameObject npc_obj = CharacterManager.GetAdvNPCObject(npc_index);

        MoveByTweenObjSpeed(npc_obj, pos, speed, easeType);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーNPCをtimeかけて移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">時間</param>
    /// <param name="npc_index">0-4アドベンチャーNPCのインデックス</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveToTweenAdvNPC(Vector2 pos, float time, int npc_index, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        StopTweenAdvNPC(npc_index);
        GameObject npc_obj = CharacterManager.GetAdvNPCObject(npc_index);

        MoveToTweenObj(npc_obj, pos, time, easeType);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーNPCをspeedで移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="speed">スピード</param>
    /// <param name="npc_index">0-4アドベンチャーNPCのインデックス</param>
    /// <param name="easeType">移動タイプ</param>
    public void MoveToTweenAdvNPCSpeed(Vector2 pos, float speed, int npc_index, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        StopTweenAdvNPC(npc_index);
        GameObject npc_obj = CharacterManager.GetAdvNPCObject(npc_index);

        MoveToTweenObjSpeed(npc_obj, pos, speed, easeType);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーNPCの移動を停止する（-1の場合とりあえず5キャラ止める）
    /// </summary>
    /// <param name="npc_index">0-4アドベンチャーNPCのインデックス</param>
    public void StopTweenAdvNPC(int npc_index = -1)
    {
        // -1 is the default and stops every object returned by GetAdvNPCObjects; any other value
        // is passed to GetAdvNPCObject as an index.
        if (npc_index == -1)
        {
            GameObject[] npc_objs = CharacterManager.GetAdvNPCObjects();
            for (int i = 0; i < npc_objs.Length ; i++)
            {
                iTween.Stop(npc_objs[i]);
                // List.Remove drops one occurrence of each object and does nothing for objects
                // that are not in the list.
                TweenObjList.Remove(npc_objs[i]);
            }
        }
        else
        {
            GameObject npc_obj = CharacterManager.GetAdvNPCObject(npc_index);
            iTween.Stop(npc_obj);
            TweenObjList.Remove(npc_obj);
        }

    }

    //-------------------------------------------------------------
    /// <summary>
    /// オブジェクトをtimeかけてmove_posだけ移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">時間</param>
    /// <param name="obj">移動するオブジェクト</param>
    /// <param name="easeType">移動タイプ</param>
    private void MoveByTweenObj(GameObject obj, Vector2 pos, float time, iTween.EaseType easeType)
    {
        // The public wrappers stop the object before calling this, which keeps one list entry per
        // object.
        iTween.MoveBy(obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "time", time,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenObj",
            "oncompleteparams", obj
        ));

        // CompleteTweenObj removes this entry when iTween finishes the move.
        TweenObjList.Add(obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// オブジェクトをspeedでmove_posだけ移動する
    /// </summary>
    /// <param name="pos">移動量</param>
    /// <param name="time">スピード</param>
    /// <param name="obj">移動するオブジェクト</param>
    /// <param name="easeType">移動タイプ</param>
    private void MoveByTweenObjSpeed(GameObject obj, Vector2 pos, float speed, iTween.EaseType easeType)
    {
        // The speed-paced variant: iTween derives the duration from the length of the offset.
        iTween.MoveBy(obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "speed", speed,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenObj",
            "oncompleteparams", obj
        ));

        TweenObjList.Add(obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// オブジェクトをtimeかけてmove_posの位置に移動する
    /// </summary>
    /// <param name="pos">移動位置</param>
    /// <param name="time">時間</param>
    /// <param name="obj">移動するオブジェクト</param>
    /// <param name="easeType">移動タイプ</param>
    private void MoveToTweenObj(GameObject obj, Vector2 pos, float time, iTween.EaseType easeType)
    {

        // Moves to an absolute position over time; completion is routed to CompleteTweenObj like
        // the other object tweens.
        iTween.MoveTo(obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "time", time,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenObj",
            "oncompleteparams", obj
        ));

        TweenObjList.Add(obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// オブジェクトをspeedでmove_posの位置に移動する
    /// </summary>
    /// <param name="pos">移動位置</param>
    /// <param name="time">スピード</param>
    /// <param name="obj">移動するオブジェクト</param>
    /// <param name="easeType">移動タイプ</param>
    private void MoveToTweenObjSpeed(GameObject obj, Vector2 pos, float speed, iTween.EaseType easeType)
    {

        iTween.MoveTo(obj, iTween.Hash(
            "x", pos.x,
            "y", pos.y,
            "speed", speed,
            "easeType", easeType,
            "oncompletetarget", this.gameObject,
            "oncomplete", "CompleteTweenObj",
            "oncompleteparams", obj
        ));

        TweenObjList.Add(obj);
    }
    //-------------------------------------------------------------
    /// <summary>
    /// オブジェクトが移動を終了した時に呼ばれる
    /// </summary>
    /// <param name="obj"></param>
    void CompleteTweenObj(GameObject obj)
    {
        // iTween calls this by name, so renaming it breaks the oncomplete strings in the four
        // object tween helpers.
        TweenObjList.Remove(obj);
    }



    //-------------------------------------------------------------
    /// <summary>
    /// 次の移動マップを設定する
    /// </summary>
    /// <param name="map_id">移動するマップID</param>
    /// <param name="pos">移動先のポジション</param>
    /// <param name="dir">移動先のキャラクター方向</param>
    public void SetNextMap(int map_id, Vector2 pos, Common.DEFINE.MAPCHAR_DIR dir)
    {
        // An ID without map data is ignored and all three next-map fields keep their earlier
        // values; if no valid call follows Init, NextMapID stays -1.
        if (ParamManager.GetMapParam(map_id) == null)
        {
            return;
        }

        m_NextMapID = map_id;
        m_NextMapPos = pos;
        m_NextMapDir = dir;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// フィールドマップにエネミーを配置する
    /// </summary>
    /// <param name="enemy_id">生成するエネミーID</param>
    /// <param name="pos">生成するポジション</param>
    /// <param name="dir">生成するエネミーの向き</param>
    public void AddCreateEnemy(int enemy_id, Vector2 pos, Common.DEFINE.MAPCHAR_DIR dir)
    {
        // Each call appends one entry, duplicates included; only Init clears the queue, by
        // replacing the list.
        CreateEnemy create_enemy;
        create_enemy.id = enemy_id;
        create_enemy.pos = pos;
        create_enemy.dir = dir;

        m_CreateEnemyList.Add(create_enemy);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// インベントリにアイテムを追加する
    /// </summary>
    /// <param name="item">アイテム情報</param>
    public void AddItemToInventory(Common.ItemState item)
    {
        // The item goes straight into the inventory when IsInventoryEmpty returns true or its
        // category is VALUABLE; every other item is placed on the map instead.
        if (GameManager.IsInventoryEmpty() || ItemManager.GetItemCategory(item.item_id) == Common.DEFINE.ITEM_CATEGORY.VALUABLE)
        {
            GameManager.AddItemToInventory(item);
            return;
        }

        int cur_map_id = GameManager.CurrentMapID;
        // The map item is created on the current map at the player's position at the moment of the
        // call.
        Vector2 player_pos = CharacterManager.GetPlayerObjectPos();

        Common.MapItemState mi = ItemManager.CreateMapItemState(item, cur_map_id, player_pos);
        // On this path the item is handed to ItemManager.LoadMapItem and is not added to the
        // inventory through GameManager.
        ItemManager.LoadMapItem(mi, 10, false);
    }


    /////////////////////////////////////////////////////////////
	// 初期化処理
    /////////////////////////////////////////////////////////////
	//-------------------------------------------------------------
    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // Only the fields set here are reset; m_NextMapDir, m_IsRunningAdvEnd and the public
        // fields keep their values.
        m_EndFadeTime = -1.0f;
        m_NextMapID = -1;
        m_NextMapPos = Vector2.zero;
        m_IsFollowCamera = true;
        m_AdvEVLabel = "NONE";
        // New list instances replace the old ones rather than clearing them in place.
        m_CreateEnemyList = new List<CreateEnemy>();
        TweenObjList = new List<GameObject>();
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーイベントのラベルをセットする
    /// </summary>
    /// <param name="label">ラベル</param>
    public void SetEVLabel(string label)
    {
        // Stores the string as given, and GetEVLabel returns it unchanged.
        m_AdvEVLabel = label;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// アドベンチャーイベントのラベルを渡す
    /// </summary>
    public string GetEVLabel()
    {
        return m_AdvEVLabel;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// ラベルを初期化する
    /// </summary>
    public void ClearEVLabel()
    {
        // Restores the same NONE value that Init sets.
        m_AdvEVLabel = "NONE";
    }


}
