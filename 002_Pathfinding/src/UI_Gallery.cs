/*
 * Builds one gallery page by cloning an entry template for each row of the CG or scene-replay
 * table, chosen by the serialized mode. Start runs SetData as a coroutine. SetData hides the page,
 * fills the entries one at a time and then sets IsEndSetData. Open and Close only toggle the
 * CanvasGroup's visibility and raycast blocking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Gallery : MonoBehaviour
{
    private ParamManager ParamManager;

    /// <summary>
    /// Set true once every entry has finished its SetData. With an empty table this happens during
    /// Start, because the coroutine never yields.
    /// </summary>
    public bool IsEndSetData = false;

    [SerializeField]
    GameObject entryBase = default;
    [SerializeField]
    GameObject entryParent = default;

    [SerializeField]
    Common.DEFINE.GALLERY_MODE mode = default;

    // Start is called before the first frame update
    void Start()
    {
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;

        StartCoroutine(SetData());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator SetData()
    {
        // ギャラリー画面を閉じる
        Close();

        List<int> idList = new List<int>();

        // CSVからデータを読み取る(モード別)
        switch (mode)
        {
            case Common.DEFINE.GALLERY_MODE.CG_VIEW:
                {
                    Data_GalleryCGView data = ParamManager.GetGalleryCGViewData();

                    // Only the first sheet of the table is read, and its row order fixes the order
                    // of the entries.
                    foreach (Data_GalleryCGView.Param param in data.sheets[0].list)
                    {
                        idList.Add(param.id);
                    }
                }
                break;

            case Common.DEFINE.GALLERY_MODE.SCENE_REPLAY:
                {
                    Data_GallerySceneReplay data = ParamManager.GetGallerySceneReplayData();

                    foreach (Data_GallerySceneReplay.Param param in data.sheets[0].list)
                    {
                        idList.Add(param.id);
                    }
                }
                break;
        }

        // 用意したリストの数だけ、複製して配置する
        foreach (int id in idList)
        {
            // The template is switched on just for cloning so that each clone starts active. It is
            // switched off again afterwards so the template itself never shows.
            entryBase.SetActive(true);

            // エントリーを複製　
            GameObject entryObj = Instantiate(entryBase, entryParent.transform);
            GalleryEntry entry = entryObj.GetComponent<GalleryEntry>();
            // Waiting for each entry keeps them filling in order. Each clone's SetData in turn
            // waits for GalleryManager to finish starting.
            yield return StartCoroutine(entry.SetData(id, mode));

            // オブジェクトの複製が終わったら非アクティブにする
            entryBase.SetActive(false);
        }

        IsEndSetData = true;
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    public void Open()
    {
        // CanvasGroup取得
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        // Group表示
        canvasGroup.alpha = 1.0f;
        canvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    public void Close()
    {
        // CanvasGroup取得
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        // Group非表示
        canvasGroup.alpha = 0.0f;
        canvasGroup.blocksRaycasts = false;
    }
}
