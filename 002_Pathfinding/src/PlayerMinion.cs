/*
 * Manages a companion character on battle maps, chosen by the item held in the minion slot. In
 * GAME_MAIN, each frame compares the current minion item with the one last seen. On a change, it
 * destroys the old character and, if the new item_id is not -1, loads a new one using the item's
 * value as the character ID. Leaving a battle map destroys the minion and resets the saved item.
 * While a minion exists, it turns with the player, and a looping iTween moves this object up and
 * down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Common.DEFINE;
using Common;

public class PlayerMinion : MonoBehaviour
{
    //Tween演出パラメータ
    private const float TWEEN_TIME = 0.75f; //秒（演出間隔）
    private const float TWEEN_DELAY = 0.00f; //遅延時間

    private GameManager GameManager = null;
    private ItemManager ItemManager = null;
    private CharacterManager CharacterManager = null;
    private MapManager MapManager = null;

    //---------------------------------
    private ItemState m_MinionItemState;
    /// <summary>
    /// Found among this object's children after loading; null when there is no minion.
    /// </summary>
    private MapCharacter m_MinionCharacter;

    //---------------------------------
    private void Start()
    {
        //キャラクターセット（プレイヤーの装備によって、見た目が変化するタイプ）
        m_MinionItemState = new ItemState();
        m_MinionItemState.affixList = new List<Affix>();
        // An item_id of -1 marks that no minion item is set.
        m_MinionItemState.item_id = -1;

        //各インスタンス
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
    }

    //---------------------------------
    private void Update()
    {
        //バトルマップかどうかチェック、掃討戦クリアなどで移動した場合は対象のミニオンを非表示にしておく
        if (!MapManager.IsBattleMap())
        {
            if (m_MinionCharacter != null)
            {
                DestroyMinion();
                // A fresh ItemState replaces the last equipped item, so it no longer stands for
                // the destroyed minion.
                m_MinionItemState = new ItemState();    //再入場した際に再度初期化されるようにアイテム情報もリセットで空情報を格納
            }
            return;
        }

        //ゲームのステータスがバトル以外では何もしない
        if (GameManager.GetGameStep() != GAME_STEP.GAME_MAIN)
        {
            return;
        }

        //ミニオン用アイテムの状態をチェック
        ItemState itemState = GameManager.GetMinionItemState();

        //前回と装備品IDが異なる（装着したばかり）場合は、キャラの再生成を行う
        if (!ItemManager.IsSameItems(m_MinionItemState, itemState))
        {
            // The new state is saved before spawning, so the next frame sees no change and does
            // not start a second spawn.
            m_MinionItemState = itemState;

            DestroyMinion();
            // With no minion item, the old minion is destroyed and nothing replaces it.
            if (m_MinionItemState.item_id != -1)
            {
                StartCoroutine(SpawnMinion());
            }
        }

        //ミニオンの更新
        if (m_MinionCharacter != null)
        {
            Update_Minion();
        }
    }

    //---------------------------------
    //キャラクターの向きと位置の更新
    private void Update_Minion()
    {
        MAPCHAR_DIR playerDir = CharacterManager.GetPlayerMapCharacter().Dir; 
        MAPCHAR_DIR npcDir = m_MinionCharacter.Dir;

        // Direction and position change only when the player's direction changes; between turns,
        // the tween moves this object freely.
        if (playerDir != npcDir)
        {
            m_MinionCharacter.SetDir(playerDir); //プレイヤーに合わせて方向を変更
            transform.position = CharacterManager.GetPlayerMinionPos(); //方向に合わせて位置も移動
        }
    }

    //---------------------------------
    //ミニオンを破棄する
    private void DestroyMinion()
    {
        // Every object returned for this object's name is destroyed, except this object itself.
        GameObject[] objects = GameManager.GetChildrenObj(gameObject.name); 
        foreach (GameObject obj in objects)
        {
            if (obj == gameObject)
            {
                continue;
            }
            Destroy(obj);
            m_MinionCharacter = null;
        }
    }

    //---------------------------------
    //ミニオンをスポーンさせる
    private IEnumerator SpawnMinion()
    {
        // The item's value field is used as the minion's character ID.
        int char_id = m_MinionItemState.value;

        CharacterState minionState = CharacterManager.CreatePlayerMinionState(char_id);
        yield return StartCoroutine(CharacterManager.LoadPlayerMinion(minionState, gameObject));

        // The loaded character is looked up among this object's children once loading has
        // finished.
        m_MinionCharacter = GetComponentInChildren<MapCharacter>();
        SetTween_Up();
    }

    //---------------------------------
    //浮かせる演出
    private void SetTween_Up()
    {
        iTween.EaseType easetype = iTween.EaseType.linear;
        // Moves up 0.2 over 0.75 seconds, then iTween calls SetTween_Down by name on this object.
        // The two methods call each other with no end, so the oncomplete names must match these
        // method names.
        iTween.MoveBy(gameObject, iTween.Hash(
            "y", 0.2f,
            "time", TWEEN_TIME,
            "delay", TWEEN_DELAY,
            "oncompletetarget", gameObject,
            "oncomplete", "SetTween_Down",
            "easeType", easetype
        ));
    }

    //---------------------------------
    //沈める演出
    private void SetTween_Down()
    {
        iTween.EaseType easetype = iTween.EaseType.linear;
        iTween.MoveBy(gameObject, iTween.Hash(
            "y", -0.2f,
            "time", TWEEN_TIME,
            "delay", TWEEN_DELAY,
            "oncompletetarget", gameObject,
            "oncomplete", "SetTween_Up",
            "easeType", easetype
        ));
    }

    //---------------------------------
    //Tween停止
    private void OnDestroy()
    {
        // Stops the endless up-and-down chain when this object is destroyed.
        iTween.Stop(gameObject);
    }
}
