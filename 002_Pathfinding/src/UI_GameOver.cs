/*
 * Shows a game-over panel. Close runs at Start: it hides the CanvasGroup, blocks input and
 * destroys spawned UI_GameOverPrefab children. Open is a coroutine that spawns the prefab, waits
 * 0.5 s and fades alpha from 0 to 1 over 0.5 s through iTween and UpdateTween_Alpha. After the
 * fade it re-enables input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UI_GameOver : MonoBehaviour
{
    [SerializeField]
    GameObject m_UIParent;

    [SerializeField]
    GameObject m_UIPrefab;

    private void Start()
    {
        Close();
    }

    private void Update()
    {
    
    }

    /// <summary>
    /// While Open runs, this flag makes a second call exit at once, for about one second in total.
    /// </summary>
    bool isRunningOpen = false;
    public IEnumerator Open()
    {
        if(isRunningOpen == true)
        {
            yield break;
        }
        isRunningOpen = true;

        // Prefab生成
        GameObject obj = Instantiate(m_UIPrefab, m_UIParent.transform);

        yield return new WaitForSeconds(0.5f);

        float time = 0.5f;
        iTween.EaseType easeType = iTween.EaseType.linear;
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.0f,
                                                "to", 1.0f,
                                                "time", time,
                                                "onupdatetarget", this.gameObject,
                                                "onupdate", "UpdateTween_Alpha",
                                                "easeType", easeType));

        yield return new WaitForSeconds(time);

        CanvasGroup _cg = this.GetComponent<CanvasGroup>();
        // Input opens only once alpha reaches 1, so the panel can't be clicked mid-fade.
        _cg.blocksRaycasts = true;

        isRunningOpen = false;
    }
    public void Close()
    {
        CanvasGroup _cg = this.GetComponent<CanvasGroup>();
        _cg.alpha = 0.0f;
        _cg.blocksRaycasts = false;


        // Only children with UI_GameOverPrefab are removed, so spawned instances go and other
        // children stay.
        UI_GameOverPrefab[] datas = this.GetComponentsInChildren<UI_GameOverPrefab>();
        foreach(UI_GameOverPrefab data in datas)
        {
            Destroy(data.gameObject);
        }
    }

    /// <summary>
    /// iTween finds this method by its "onupdate" name, so renaming it stops the fade.
    /// </summary>
    private void UpdateTween_Alpha(float value)
    {
        CanvasGroup _cg = this.GetComponent<CanvasGroup>();
        _cg.alpha = value;
    }
}
