/*
 * Sorts one of two item lists when the button is clicked. The inspector-set tab type chooses
 * whether the game manager re-sorts the inventory list or the storage list, after a sound effect
 * plays. Start caches both manager singletons, so OnClick relies on Start having run first.
 */
using UnityEngine;

/// <summary>
/// アイテムソートボタン
/// </summary>
public class UI_ItemSortTab : MonoBehaviour
{
    //---------------------------------------------------------
    // 宣言
    //---------------------------------------------------------
    /// <summary> ゲームマネージャー </summary>
    private GameManager GameManager = null;
    /// <summary> オーディオマネージャー </summary>
    private AudioManager AudioManager = null;

    /// <summary> タブ種別 </summary>
    [SerializeField] private TYPE m_Type = TYPE.INVENTORY;

    //---------------------------------------------------------
    // メソッド
    //---------------------------------------------------------
    /// <summary>
    /// 開始
    /// </summary>
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// ボタンを押した
    /// </summary>
    public void OnClick()
    {
        // 音を鳴らす
        AudioManager.PlaySE("SE0021");

        // Each instance sorts only the list its serialized type names, so covering both lists
        // takes two tab objects.
        switch(m_Type)
        {
            // インベントリ
            case TYPE.INVENTORY:
                GameManager.SortInventoryList();
                break;
            // 備蓄品
            case TYPE.STORAGE:
                GameManager.SortStorageList();
                break;
        }
    }

    //---------------------------------------------------------
    // 列挙型
    //---------------------------------------------------------
    enum TYPE
    {
        /// <summary>
        /// Unity stores this choice as the enum's integer, so reordering these values swaps which
        /// list existing tabs sort.
        /// </summary>
        INVENTORY,
        STORAGE,
    }
}
