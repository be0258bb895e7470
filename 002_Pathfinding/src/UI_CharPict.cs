/*
 * Shows the player character's portrait, chosen by character id and an HP band. Each frame, once
 * the player character exists and has finished init and loading, Update compares the expected
 * bundle and sprite names with the ones last loaded. On a mismatch it starts Update_Pic, which
 * loads the asset bundle from StreamingAssets, loads the sprite asynchronously, and releases the
 * bundle. It then plays a fade and slide-in. isRunningUpdatePic stops loads from overlapping. If
 * the names change during a load, the mismatch remains, and a later frame starts a new load after
 * the flag clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_CharPict : MonoBehaviour
{
    private GameManager GameManager;
    private CharacterManager CharacterManager;

    private bool isRunningUpdatePic;

    private string currentBundleName;
    private string currentPicName;

    [SerializeField]
    private Image CharPict;

    private float m_CanvasGrpAlpha = 1f;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        CharacterManager = SingletonMonoBehaviour<CharacterManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.IsNowMapLoading())
        {
            return;
        }

        //キャラ取得
        MapCharacter playerMapChara = CharacterManager.GetPlayerMapCharacter();

        //存在しなかったら更新しない
        if(playerMapChara == null)
        {
            return;
        }

        //初期化していなかったら更新しない
        if (!playerMapChara.IsEndInit)
        {
            return;
        }

        //ロードしてなかったら更新しない
        if (!playerMapChara.IsEndLoad)
        {
            return;
        }

        //更新フラグ
        bool isUpdate = false;

        //バンドル名が変わったら
        if(currentBundleName != GetAssetBundleName())
        {
            isUpdate = true;
        }

        //スプライト名が変わったら
        if(currentPicName != GetFileName())
        {
            isUpdate = true;
        }

        if (isUpdate)
        {
            //画像の更新
            StartCoroutine(Update_Pic());
        }
    }

    private IEnumerator Update_Pic()
    {
        if (isRunningUpdatePic)
        {
            yield break;
        }

        isRunningUpdatePic = true;

        //現在名より取得
        this.currentBundleName = GetAssetBundleName();
        this.currentPicName = GetFileName();

        //画像登録開始
        string bundlePath = Application.streamingAssetsPath + "/Textures/Pic/CharStatus/" + currentBundleName;
        string uri = "file://" + bundlePath;
        WWW www = new WWW(uri);
        yield return www;

        AssetBundle assetBundle = www.assetBundle;
        // If the bundle cannot be loaded, the sprite stays as it was, but the reset and tween
        // below still run.
        if (assetBundle != null)
        {
            //スプライト読み込み[非同期版]
            AssetBundleRequest sprReq = assetBundle.LoadAssetAsync<Sprite>(currentPicName);
            while (!sprReq.isDone)
            {
                yield return null;
            }

            CharPict.sprite = (Sprite)sprReq.asset;

            // false releases the bundle while keeping the loaded sprite usable by the Image.
            assetBundle.Unload(false);
        }

        //原点を戻す
        transform.localPosition = new Vector3(
            0,
            transform.localPosition.y, transform.localPosition.z);

        //moveと透明度のtweenをかける
        SetTween();

        isRunningUpdatePic = false;
    }

    private string GetAssetBundleName()
    {
        // An id outside 0 to 5 returns an empty name.
        string name = string.Empty;

        Common.CharacterState playerState = GameManager.GetPlayerState();

        //useableListのidを参照
        switch (playerState.id)
        {
            case 0: //!< 勇者
                {
                    name += "CharStatus0010";
                    break;
                }
            case 1: //!< 魔法
                {
                    name += "CharStatus0011";
                    break;
                }
            case 4: //!< 神官
                {
                    name += "CharStatus0014";
                    break;
                }
            case 2: //!< 格闘
                {
                    name += "CharStatus0012";
                    break;
                }
            case 3: //!< アサシン
                {
                    name += "CharStatus0013";
                    break;
                }
            case 5: //!< 盗賊
                {
                    name += "CharStatus0015";
                    break;
                }
        }

        return name;
    }

    private string GetFileName()
    {
        string name = string.Empty;

        Common.CharacterState playerState = GameManager.GetPlayerState();

        //1.spriteの名前
        int id = playerState.id;

        //HP割合を算出
        float nowHp = playerState.nowHP;
        float maxHp = CharacterManager.GetCharParam_MaxHP(playerState);

        // Example: nowHP 30 of a max HP of 100 gives 0.3, so the suffix is "02". Character id 2 at
        // 60% HP gives "CharStatus0012_01".
        float hpRate = nowHp / maxHp;

        //useableListのidを参照
        switch (id)
        {
            case 0: //!< 勇者
                {
                    name += "CharStatus0010_";
                    break;
                }
            case 1: //!< 魔法
                {
                    name += "CharStatus0011_";
                    break;
                }
            case 4: //!< 神官
                {
                    name += "CharStatus0014_";
                    break;
                }
            case 2: //!< 格闘
                {
                    name += "CharStatus0012_";
                    break;
                }
            case 3: //!< アサシン
                {
                    name += "CharStatus0013_";
                    break;
                }
            case 5: //!< 盗賊
                {
                    name += "CharStatus0015_";
                    break;
                }
        }

        // Bands: 0.75 and above gives 00, from 0.5 up to 0.75 gives 01, from 0.25 up to 0.5 gives
        // 02, and anything lower gives 03.
        if (hpRate >= 0.75f)
        {
            name += "00";
        }
        else if((hpRate < 0.75f) && (hpRate >= 0.5f))
        {
            name += "01";
        }
        else if((hpRate < 0.5f) && (hpRate >= 0.25f))
        {
            name += "02";
        }
        else
        {
            name += "03";
        }

        return name;
    }

    private void SetTween()
    {
        const float TIME = 0.4f;

        //alpha
        iTween.ValueTo(
            gameObject,
            iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", TIME,
                "onupdatetarget", gameObject,
                "onupdate", "UpdateTween_Alpha",
                "easeType", iTween.EaseType.easeOutQuad));

        //move
        iTween.MoveFrom(gameObject, iTween.Hash(
            "x", transform.position.x - 12f,
            "time", TIME,
            "easeType", iTween.EaseType.easeOutQuad));

    }

    private void UpdateTween_Alpha(float value)
    {
        GetComponent<CanvasGroup>().alpha = value;
    }
    private void OnDestroy()
    {
        iTween.Stop(gameObject);    //alphaのtweenを止める
    }
}
