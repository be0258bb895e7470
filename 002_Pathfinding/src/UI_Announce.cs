using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Marker component on each announcement clone; counting these tells how many announcements are on
/// screen.
/// </summary>
public class AnnounceMsgEntry : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/// <summary>
/// Drains UIManager.AnnounceList into on-screen messages, at most one per 0.25 s and at most 10
/// visible.
/// </summary>
public class UI_Announce : MonoBehaviour
{
    private UIManager UIManager;
    private GameManager GameManager;
    

    //次のメッセージを作成できるまでのクールタイム
    private const float CREATE_MSG_DELAY = 0.25f;
    //最大出力数
    private const int MAX_MSG_NUM = 10;

    //現在のクールタイム
    private float createMsgDelay;


    //メッセージエントリーのプレハブ
    [SerializeField]
    private GameObject baseEntry;

    // Start is called before the first frame update
    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        //Entryの表示だけはしないようにしておく
        baseEntry.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        //マップ読み込み画面なら即帰る
        if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.GAME_MAIN)
        {
            // Announcements stay queued, and the cooldown is frozen, outside GAME_MAIN.
            return;
        }

        //クールタイム減少
        if (createMsgDelay >= 0.0f)
        {
            createMsgDelay -= Time.deltaTime;
        }

        //新たに作成できるなら作る
        if(UIManager.AnnounceList.Count >= 1 && MAX_MSG_NUM > CountDrawMessage() && createMsgDelay <= 0.0f)
        {
            CreateMessage();

            //クールタイムおき
            createMsgDelay = CREATE_MSG_DELAY;
        }
    }

    //アナウンスを作る
    private void CreateMessage()
    {
        //アナウンスリストの0番目を抜き出す
        Common.AnnounceState getData = UIManager.AnnounceList[0];
        //取り出したらオブジエクトを作る
        GameObject instance = Instantiate(baseEntry, transform);
        instance.SetActive(true);
        //文字列を書き込む
        Text text = instance.GetComponentInChildren<Text>();
        text.text = getData.message;
        //色を塗る
        text.color = getData.color;

        //出てる時間の調整
        float showTime = 4.5f;
        // With a backlog of 20 or more, each message lasts 2.25 s instead of 4.5 s so the queue
        // drains faster.
        if (UIManager.AnnounceList.Count >= 20)
        {
            showTime *= 0.5f;
        }


        //メッセージを消す
        Destroy(instance, showTime);
        //しまったメッセージは消す
        UIManager.AnnounceList.Remove(getData);
    }

    //表示中のメッセージ数を求める
    private int CountDrawMessage()
    {
        int count = 0;

        //メッセージエントリーのスクリプトだけを持ってくる
        AnnounceMsgEntry[] obj = GetComponentsInChildren<AnnounceMsgEntry>();
        foreach (AnnounceMsgEntry script in obj)
        {
            count++;
        }

        return count;
    }
}
