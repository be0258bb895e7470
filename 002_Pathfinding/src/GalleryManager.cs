/*
 * Tracks which gallery CG views and scene replays have been unlocked, keeps both lists in an ES3
 * file, and survives scene loads as a singleton. Loading happens in Start rather than Awake
 * because first-run Init builds both lists from ParamManager's data sheets, with every id locked,
 * and then saves them. IsEndInit marks Awake as done, and IsEndStart marks the lists and thumbnail
 * sprites as ready. Unlock calls change only memory until SaveGalleryData runs, and the IsUnlock
 * checks answer true only for a fixed set of ids.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using System;
using UnityEngine.SceneManagement;

public class GalleryManager : SingletonMonoBehaviour<GalleryManager>
{
	List<UnlockGallery> CGViewList;
	List<UnlockGallery> SceneReplayList;

	//スプライト格納Resources内特定フォルダパス
	private const string RESOURCE_PATH_GALLERY_THUMB = "Textures/Gallery/EVCGThumbnail";

	const string GALLERY_FILE_NAME = "GalleryData";
	const string GALLERY_DATA_NAME = "Gallery";

	private ParamManager ParamManager;

	//見る用パラメータ
	public bool IsEndInit = false;//Awakeが終わっているか
	public bool IsEndStart = false;//Startが終わったか

	//サムネイル用スプライト
	private Sprite[] thumbSprites;

	// Use this for initialization
	public void Awake()
	{
		if (this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);


		IsEndInit = true;
	}

	// Use this for initialization
	void Start()
	{
		// ParamManager's Instance must be available by this point, because Init reads its gallery
		// sheets.
		ParamManager = ParamManager.Instance;

		if (IsDataExists())
        {
			LoadGalleryData();
        }
        else
        {
			Init();
			SaveGalleryData();
		}

		LoadSprites();

		IsEndStart = true;
	}

	// Update is called once per frame
	void Update()
	{

	}


	public void Init()
    {
		CGViewList = new List<UnlockGallery>();

		Data_GalleryCGView dataList = ParamManager.GetGalleryCGViewData();
		// Only the first sheet of each data table is read; entries keep that sheet's order and
		// ids.
		foreach (Data_GalleryCGView.Param param in dataList.sheets[0].list)
		{
			UnlockGallery voice = new UnlockGallery();
			voice.id = param.id;
			voice.isUnlocked = false;

			CGViewList.Add(voice);
		}

        SceneReplayList = new List<UnlockGallery>();

        
        Data_GallerySceneReplay dataList2 = ParamManager.GetGallerySceneReplayData();
        foreach (Data_GallerySceneReplay.Param param in dataList2.sheets[0].list)
        {
            UnlockGallery bgm = new UnlockGallery();
            bgm.id = param.id;
            bgm.isUnlocked = false;

            SceneReplayList.Add(bgm);
        }

    }

    /// <summary>
    /// isData = true の場合データは存在する
    /// </summary>
    public bool IsDataExists()
	{
		return ES3.FileExists(GALLERY_FILE_NAME);
	}

	public void LoadGalleryData()
    {
		GalleryData data = ES3.Load<GalleryData>(GALLERY_DATA_NAME, GALLERY_FILE_NAME);
		// Both lists are copied into new List objects, so the in-memory lists are separate from
		// the loaded GalleryData's.
		CGViewList = new List<UnlockGallery>(data.cgViewList);
		SceneReplayList = new List<UnlockGallery>(data.replayList);
	}

	public void SaveGalleryData()
    {
		GalleryData data = new GalleryData();
		data.cgViewList = new List<UnlockGallery>(CGViewList);
		data.replayList=new List<UnlockGallery>(SceneReplayList);

		ES3.Save<GalleryData>(GALLERY_DATA_NAME, data, GALLERY_FILE_NAME);
	}

	/// <summary>
	/// CGを見たことにする
	/// </summary>
	public void UnlockCGView(int id)
	{
		// Marks the first entry with this id as unlocked and stops; an id not in the list changes
		// nothing, and nothing is saved until SaveGalleryData.
		for(int i=0; i< CGViewList.Count; i++)
        {
			UnlockGallery data = CGViewList[i];

			if(data.id == id)
			{
				data.isUnlocked = true;
				// The changed local is stored back by index so that the list holds the unlocked
				// entry.
				CGViewList[i] = data;
				break;
			}
		}
	}

	public bool IsUnlockCGView(int id)
    {
		// Only ids 0, 2, 20 and 24 are looked up; any other id returns false whatever its stored
		// flag, and a listed id missing from CGViewList also returns false.
		switch (id)
		{
			case 0:	// ﾀﾞﾝｼﾞｮﾝｴﾝﾄﾗﾝｽ
			case 2:	// ﾒｲﾝｸｴｽﾄｸﾘｱ1
			case 20: // ﾒｲﾝｸｴｽﾄｸﾘｱ2
			case 24:// ﾀﾞﾝｼﾞｮﾝﾌｨﾆｯｼｭ

				foreach(var cgView in CGViewList)
                {
					if(cgView.id == id)
                    {
						return cgView.isUnlocked;
                    }
                }

				return false;
		}

		return false;
	}

	/// <summary>
	/// シーンリプレイを見たことにする
	/// </summary>
	public void UnlockReplay(int id)
    {
		for (int i = 0; i < SceneReplayList.Count; i++)
		{
			UnlockGallery data = SceneReplayList[i];

			if (data.id == id)
			{
				data.isUnlocked = true;
				SceneReplayList[i] = data;
				break;
			}
		}

	}

	public bool IsUnlockReplay(int id)
    {
		// Follows the same pattern as IsUnlockCGView, but looks up only ids 0, 4, 36 and 40 in
		// SceneReplayList.
		switch (id)
		{
			case 0://ﾂｷﾞｺﾞｽｺﾞｼﾀﾓﾗｴﾃﾅｲ・・・ﾀﾞﾝｼﾞｮﾝｴﾝﾄﾗﾝｽ
			case 4://ﾊﾅダコ・・・1st
			case 36://ﾐﾗｲが帰ってきた！・・・10-5
			case 40://ﾐﾗｲを連れて帰る・・・10-9

				foreach(var replay in SceneReplayList)
                {
					if(replay.id == id)
                    {
						return replay.isUnlocked;
                    }
                }
				return false;
		}

		return false;
    }

	public void LoadSprites()
	{
		// Loads every Sprite under this Resources path; GetThumbSprite searches this array, so
		// Start must have run before it is called.
		thumbSprites = Resources.LoadAll<Sprite>(RESOURCE_PATH_GALLERY_THUMB);
	}

	public Sprite GetThumbSprite(string thumbName)
	{
		Sprite spr = null;

		// Returns the first sprite whose name exactly equals thumbName, or null when none matches.
		spr = System.Array.Find(thumbSprites, (Sprite _sprite) =>
		{
			return _sprite.name.Equals(thumbName);
		});

		return spr;
	}




}
