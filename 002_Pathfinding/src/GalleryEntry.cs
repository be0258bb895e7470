/*
 * Fills one gallery thumbnail and handles input on it. UI_Gallery runs SetData as a coroutine on
 * each cloned entry. SetData caches the manager singletons and waits until GalleryManager reports
 * IsEndStart. It then reads the replay or CG row for the id, which gives the thumbnail, unlock
 * state and number. A click hands the stored costume and label to AdvDirectManager. Hovering a
 * scene-replay entry shows its text in the GalleryDescription found in the scene until the pointer
 * leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GalleryEntry : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private ParamManager ParamManager;
    private GalleryManager GalleryManager;
    private AdvDirectManager AdvDirectManager;
    private AudioManager AudioManager;
    private ConfigManager ConfigManager;

    int id;
    Common.DEFINE.GALLERY_MODE entryMode;
    string costume;
    string advLabel;
    bool isUnlocked;
    string descriptionStr;

    /// <summary>
    /// -1 means no number. Only the SCENE_REPLAY branch sets it, so CG entries never show one.
    /// </summary>
    int galleryNumber = -1;

    [SerializeField]
    Text numberTxt = default;
    [SerializeField]
    Button button = default;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public IEnumerator SetData(int id, Common.DEFINE.GALLERY_MODE mode)
    {
        entryMode = mode;

        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        GalleryManager = SingletonMonoBehaviour<GalleryManager>.Instance;
        AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;

        // Polled once per frame, so the row lookups and GetThumbSprite below run only after
        // GalleryManager has finished starting.
        while (!GalleryManager.IsEndStart)
        {
            yield return null;
        }

        string thumbName = string.Empty;
        descriptionStr = string.Empty;

        switch (mode)
        {
            case Common.DEFINE.GALLERY_MODE.SCENE_REPLAY:
                {
                    Data_GallerySceneReplay.Param param = ParamManager.GetGallerySceneReplayParam(id);
                    thumbName = param.thumbName;
                    advLabel = param.advLabel;
                    costume = param.costume;

                    galleryNumber = param.galleryNumber;
                    isUnlocked = GalleryManager.IsUnlockReplay(id);

                    // Only JP, EN and ZH_CN pick a text. Any other language value leaves
                    // descriptionStr empty, so the hover panel opens blank.
                    Common.DEFINE.LANG_SETTING lang = ConfigManager.Language;
                    switch(lang)
                    {
                        case Common.DEFINE.LANG_SETTING.JP: descriptionStr = param.description_jp; break;
                        case Common.DEFINE.LANG_SETTING.EN: descriptionStr = param.description_en; break;
                        case Common.DEFINE.LANG_SETTING.ZH_CN: descriptionStr = param.description_zhcn; break;
                    }
                } break;

            case Common.DEFINE.GALLERY_MODE.CG_VIEW:
                {
                    Data_GalleryCGView.Param param = ParamManager.GetGallertyCGViewParam(id);
                    thumbName = param.thumbName;
                    advLabel = param.advLabel;
                    costume = param.costume;

                    isUnlocked = GalleryManager.IsUnlockCGView(id);
                } break;
        }

        Image thumbImage = GetComponent<Image>();
        thumbImage.sprite = GalleryManager.GetThumbSprite(thumbName);

        // A locked entry can't be clicked, and its thumbnail is drawn as a black silhouette at
        // alpha 160 of 255.
        if (isUnlocked)
        {
            button.interactable = true;
            thumbImage.color = (Color)new Color32(255, 255, 255, 255);
        }
        else
        {
            button.interactable = false;
            thumbImage.color = (Color)new Color32(0, 0, 0, 160);
        }

        // numberTxt is optional; without it the number is skipped. A locked entry clears the
        // number even when its row has one.
        if (numberTxt != null)
        {
            // 番号があるなら插入
            if (galleryNumber != -1 && isUnlocked)
            {
                numberTxt.text = galleryNumber.ToString();
            }
            else
            {
                numberTxt.text = string.Empty;
            }
        }
    }

    public void OnClick()
    {
        // The managers are cached only by SetData, so a click that arrives before SetData ran does
        // nothing.
        if(AdvDirectManager == null)
        {
            return;
        }

        if (AudioManager == null)
        {
            return;
        }

        AudioManager.PlaySE("SE0000");

        // The costume is set before SetEVLabel, so it is already in place when the label is handed
        // over.
        AdvDirectManager.GalleryAdvCostume = costume;
        AdvDirectManager.SetEVLabel(advLabel);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Only scene replays carry description text, so CG entries leave the panel as it is.
        if (entryMode != Common.DEFINE.GALLERY_MODE.SCENE_REPLAY)
        {
            return;
        }

        GalleryDescription galleryDescription = FindObjectOfType<GalleryDescription>();
        galleryDescription.Open(descriptionStr);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Runs for every mode; for a CG entry the panel was not opened by this entry, so this only
        // sets its alpha to 0.
        GalleryDescription galleryDescription = FindObjectOfType<GalleryDescription>();
        galleryDescription.Close();
    }
}
