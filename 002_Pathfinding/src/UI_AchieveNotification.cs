/*
 * Shows a sliding popup for each newly unlocked achievement, one at a time. Update reads the
 * shared notification queue on UIManager only while no popup is showing. It takes the front id,
 * writes the achievement's name in the current language and removes the id from the queue before
 * OpenMsg runs. OpenMsg sets the busy flag and tweens the message object to the open position.
 * iTween completion callbacks then chain CloseMsg, which slides it back, and EndCloseTween, which
 * clears the flag so the next queued id can be shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public class UI_AchieveNotification : MonoBehaviour
{
    //エリアコンフィグのデータを使用するのでここでもインスタンスを取っておく
    private UIManager           UIManager;
    private ParamManager        ParamManager;
    private ConfigManager       ConfigManager;
    private AudioManager        AudioManager;
    private MapManager          MapManager;

    //表示するメッセージオブジェクト
    [SerializeField]
    private GameObject          msgObject;
    //解除した実績の名前を書くテキスト
    [SerializeField]
    private Text                achieveName;

    //　リストにある要素を上から出したら消える

    //ハコオブジェクトのトゥイーン目標位置
    private Vector3             tweenOpenPos;
    private Vector3             tweenClosePos;
    //現在メッセージを表示しているかどうか
    private bool                isActiveMsg;

    // Start is called before the first frame update
    void Start()
    {
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        ConfigManager = SingletonMonoBehaviour<ConfigManager>.Instance;
        AudioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;

        //メッセージを表示したら移動する位置を自分の位置からセットする
        tweenClosePos = msgObject.transform.position;
        tweenOpenPos = msgObject.transform.position;
        // The open position is the start position moved 304 units to the right; only x is passed
        // to the tweens, so the other axes of both positions are not used.
        tweenOpenPos.x += 304.0f;
    }

    // Update is called once per frame
    void Update()
    {
        //現在実績解除を表示しているなら飛ばし
        if (isActiveMsg)
        {
            // While a popup is animating, further queued ids simply wait in the list until the
            // flag is cleared.
            return;
        }

        //フロント要素番号の実績を開放しているならオープンメッセージ
        if (UIManager.AchieveNotificationList.Count >= 1)
        {
            //持ってきた実績idで名前を変える
            int id = UIManager.AchieveNotificationList[0];
            Data_Achievement.Param param = ParamManager.GetAchievementParam(id);
            //現在の選択している言語を持ってくる
            string LangName = "!ERROR";
            switch (ConfigManager.Language)
            {
                case Common.DEFINE.LANG_SETTING.JP:
                    LangName = param.name_jp;
                    break;
                case Common.DEFINE.LANG_SETTING.EN:
                    LangName = param.name_en;
                    break;
                case Common.DEFINE.LANG_SETTING.ZH_CN:
                    LangName = param.name_zhcn;
                    break;
            }

            achieveName.text = LangName;

            //実績解除リストから消しておく
            UIManager.AchieveNotificationList.RemoveAt(0);

            OpenMsg();
        }
    }

    //メッセージを開く
    private void OpenMsg()
    {
        // Set before the tween starts, so the next Update returns early and no second popup
        // overlaps this one.
        isActiveMsg = true;

        float delayTime = 0.25f;

        //SEを鳴らす
        AudioManager.PlaySE("SE0170");


        //トゥイーン開始
        iTween.MoveTo(msgObject, iTween.Hash("x", tweenOpenPos.x, "time", 0.5f, "delay", delayTime, "oncompletetarget", gameObject, "oncomplete", "CloseMsg", "easeType", iTween.EaseType.easeOutQuad));
    }
       
    //メッセージを閉じる
    private void CloseMsg()
    {
        //トゥイーン開始
        iTween.MoveTo(msgObject, iTween.Hash("x", tweenClosePos.x, "time", 0.5f, "delay", 4, "oncompletetarget", gameObject, "oncomplete", "EndCloseTween", "easeType", iTween.EaseType.easeOutQuad));
    }

    //トゥイーン完了
    private void EndCloseTween()
    {
        // One full cycle takes 0.25 s delay + 0.5 s opening + 4 s delay + 0.5 s closing = 5.25 s
        // per achievement before the queue is read again.
        isActiveMsg = false;
    }

    private void OnDestroy()
    {
        // Stops any tween still running on the message object when this component is destroyed.
        iTween.Stop(msgObject);
    }
}
