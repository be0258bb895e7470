/*
 * Builds a table, once at startup, from character ID to that character's animation AssetBundle and
 * then serves bundles by ID. Start launches CreateBundleList, which walks the first sheet of the
 * character data. For each character it reuses a bundle already in the serialized
 * CharAnimBundleList when the name matches, otherwise loads the file from StreamingAssets, and
 * records the bundle's list index. IsCreatedCharAnimList turns true only after that coroutine
 * ends, and lookups made before then can miss characters that are not indexed yet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクターのアニメーションが格納されているbundleマネージャー
/// </summary>
public class AnimationManager : SingletonMonoBehaviour<AnimationManager>
{
    //-------------------------------------------------------------
    /// <summary>
    /// キャラクターアニメーションbundleのインデックス
    /// </summary>
    [System.Serializable]
    private struct CharacterAnimBundleIdx
    {
        /// <summary>
        /// Pairs a character ID with an index into CharAnimBundleList; the index stays valid
        /// because bundles are only appended, never removed.
        /// </summary>
        public int char_id;
        public int bundle_idx;
    }


    private ParamManager ParamManager = null;

    private bool m_IsCreatedCharAnimList = false;

    //キャラクターのアニメーションbundleファイル
    [SerializeField]
    private List<CharacterAnimBundleIdx> CharAnimBundleIdxList;
    /// <summary>
    /// Can be filled in the inspector; CreateBundleList appends each bundle it loads.
    /// </summary>
    [SerializeField]
    private List<AssetBundle> CharAnimBundleList = null;

    public void Awake()
    {
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;

        // Runs as a coroutine because each file load is waited on frame by frame.
        StartCoroutine(CreateBundleList());
    }

    void Update ()
    {
		
	}

    //-------------------------------------------------------------
    /// <summary>
    /// アニメーションをキャッシュしておく
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateBundleList()
    {
        string _path = Application.streamingAssetsPath + "/Textures/MapCharacter/Animation/";
        string path = "file://" + _path;

        Data_Character data = ParamManager.GetCharacterData();

        foreach (Data_Character.Param param in data.sheets[0].list)
        {
            int id = param.id;
            // For example, the sprite name Hero gives hero_animation, which is compared against
            // bundle names and used as the file name in the folder.
            string fileName = param.spriteName.ToLower() + "_animation";

            //先にダウンロードされているbundleのインデックスを作る
            bool isLoadedBundle = false;
            // The first bundle whose name matches is used.
            for (int b = 0; b < CharAnimBundleList.Count; b++)
            {
                if (fileName == CharAnimBundleList[b].name)
                {
                    CharacterAnimBundleIdx bundleIdx;
                    bundleIdx.char_id = id;
                    bundleIdx.bundle_idx = b;
                    CharAnimBundleIdxList.Add(bundleIdx);
                    isLoadedBundle = true;
                    break;
                }
            }
            if (isLoadedBundle == true)
            {
                continue;
            }

            //存在していたらダウンロード
            if (System.IO.File.Exists(_path + fileName))
            {
                using (var www = new WWW(path + fileName))
                {
                    while (!www.isDone)
                    {
                        // Polls once per frame until the load finishes.
                        yield return new WaitForEndOfFrame();
                    }

                    AssetBundle bundle = www.assetBundle;
                    if (bundle == null)
                    {
                        // When no bundle comes out of the file, the character gets no index entry
                        // and GetCharAnimBundle returns null for it.
                        continue;
                    }
                    CharAnimBundleList.Add(bundle);
                }

                //ダウンロードが完了したらインデックスを作る
                CharacterAnimBundleIdx bundleIdx;
                bundleIdx.char_id = id;
                // The new bundle was just appended, so its index is Count - 1.
                bundleIdx.bundle_idx = CharAnimBundleList.Count - 1;
                CharAnimBundleIdxList.Add(bundleIdx);

            }

        }

        m_IsCreatedCharAnimList = true;
    }

    public bool IsCreatedCharAnimList()
    {
        return m_IsCreatedCharAnimList;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// 既に読み込まれているキャラアニメーションバンドルを渡す
    /// </summary>
    /// <param name="char_id">キャラクターID</param>
    /// <returns></returns>
    public AssetBundle GetCharAnimBundle(int char_id)
    {
        // A linear search that returns the bundle for the first matching entry, or null if the ID
        // has no entry yet.
        foreach( CharacterAnimBundleIdx char_anim_idx in CharAnimBundleIdxList)
        {
            if(char_anim_idx.char_id == char_id)
            {
                return CharAnimBundleList[char_anim_idx.bundle_idx];
            }
        }

        return null;
    }


}
