using UnityEngine;
using Utage;

public class Game_Adv_Messenger : MonoBehaviour
{
    public AdvEngine engine;
    GameManager GameManager;
    AdvDirectManager AdvDirectManager;

    AdvEngine Engine
    {
        // The inspector value is used when set; otherwise the first AdvEngine found is cached in
        // engine for later calls.
        get { return engine ?? (engine = FindObjectOfType<AdvEngine>()); }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Managers are fetched once here, so they must already exist when this component starts.
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        this.AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
