/*
 * Keeps a portal only while GameManager holds a saved portal map id. With -1 it destroys itself in
 * Start; otherwise Update turns its NPCSpawner on whenever it is off.
 */
using UnityEngine;

public class MapPortal : MonoBehaviour
{
    private GameManager GameManager = null;

    [SerializeField]
    private NPCSpawner npcSpawner = null;

    void Start()
    {
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        // 存在しない場合には消す（王都・中継所専用）
        if (this.GameManager.SavedPortalMapID == -1)
        {
            Destroy(this.gameObject);
        }
    }

    void Update()
    {
        // NPCSpawnerの有効化
        if (npcSpawner.enabled == false)
        {
            npcSpawner.enabled = true;
        }
    }
}
