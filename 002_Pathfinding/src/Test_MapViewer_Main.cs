/*
 * Views the map prefabs listed in the first sheet of the map data. Start loads the first entry. Up
 * and Down step through the list with wrap-around and start LoadMap, which clears the current map
 * and loads the next prefab from Resources asynchronously. LoadMap then applies light settings and
 * replaces tagged camera children. loadMapCount numbers each load, so an older coroutine stops
 * after a wait once a newer load has begun. WASD pan the camera; with LeftShift they set a steady
 * per-frame drift instead, which Enter clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test_MapViewer_Main : MonoBehaviour
{
  private Data_Map mapData = null;

  /// <summary>
  /// Per-frame drift added to the camera position; it stays until Enter resets it.
  /// </summary>
  private Vector2 autoMovePos = Vector2.zero;

  private int mapIdx = 0;

  /// <summary>
  /// Incremented by each LoadMap call; a load whose number no longer matches stops.
  /// </summary>
  private int loadMapCount = 0;


  [SerializeField] private Camera mainCamera = null;

  [SerializeField] private GameObject mapParent = null;

  [SerializeField] private Light dirLight = null;

  [SerializeField] private Light camLight = null;


  private void Awake()
  {
    // Movement below is per frame, so at 60 fps a 0.1 step is 6 units per second.
    Application.targetFrameRate = 60;
  }


  private void Start()
  {
    // フェードイン(FadeManager初期化)
    SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.0f, 0.0f);

    // フルスクリーンFalse
    SingletonMonoBehaviour<ConfigManager>.Instance.IsFullScreen = false;


    mapData = SingletonMonoBehaviour<ParamManager>.Instance.GetMapData();
    autoMovePos = Vector2.zero;

    StartCoroutine(LoadMap(mapIdx));
  }


  private void Update()
  {
    Update_Input();
  }


  private void Update_Input()
  {
    // Reads from Camera.main but writes to mainCamera, so both must be the same camera.
    Vector3 pos = Camera.main.transform.position;

    // カメラ移動
    if(Input.GetKey(KeyCode.W))
    {
      if(Input.GetKey(KeyCode.LeftShift))
      {
        // Shift sets the drift component rather than adding to it. If Shift+W and Shift+S are held
        // together, S wins because it is checked later.
        autoMovePos.y = 0.015f;
      }
      else
      {
        pos.y += 0.10f;
      }
    }
    if(Input.GetKey(KeyCode.A))
    {
      if(Input.GetKey(KeyCode.LeftShift))
      {
        autoMovePos.x = -0.015f;
      }
      else
      {
        pos.x -= 0.10f;
      }
    }

    if(Input.GetKey(KeyCode.S))
    {
      if(Input.GetKey(KeyCode.LeftShift))
      {
        autoMovePos.y = -0.015f;
      }
      else
      {
        pos.y -= 0.10f;
      }
    }
    if(Input.GetKey(KeyCode.D))
    {
      if(Input.GetKey(KeyCode.LeftShift))
      {
        autoMovePos.x = 0.015f;
      }
      else
      {
        pos.x += 0.10f;
      }
    }

    // The drift applies every frame; 0.015 × 60 fps gives 0.9 units per second.
    pos.x += autoMovePos.x;
    pos.y += autoMovePos.y;
    mainCamera.transform.position = pos;


    // ズームイン/アウト
    if(Input.GetAxis("Mouse ScrollWheel") > 0)
    {
      mainCamera.orthographicSize += 0.1f;
    }
    if(Input.GetAxis("Mouse ScrollWheel") < 0)
    {
      mainCamera.orthographicSize -= 0.1f;
    }


    // 自動移動停止
    if(Input.GetKeyDown(KeyCode.Return))
    {
      autoMovePos = Vector2.zero;
    }


    // 上キーで前のマップ読み込み
    if(Input.GetKeyDown(KeyCode.UpArrow))
    {
      mapIdx--;
      if(mapIdx < 0)
      {
        // Wrapping from the first entry goes to the last; the Down branch wraps from the last
        // entry to index 0.
        mapIdx = mapData.sheets[0].list.Count - 1;
      }
      // Earlier loads may still be running. The loadMapCount check makes them stop without
      // instantiating.
      StartCoroutine(LoadMap(mapIdx));
    }


    // 下キーで次のマップ読み込み
    if(Input.GetKeyDown(KeyCode.DownArrow))
    {
      mapIdx++;
      if(mapIdx >= mapData.sheets[0].list.Count)
      {
        mapIdx = 0;
      }
      StartCoroutine(LoadMap(mapIdx));
    }
  }


  private IEnumerator LoadMap(int idx)
  {
    // マップの取得
    Data_Map.Param loadMapParam = mapData.sheets[0].list[idx];
    // Pre-increment gives this call the current count, so any later call makes the check below
    // fail.
    int loadMapId = ++loadMapCount;


    //  現在のマップを削除
    foreach(Transform n in mapParent.transform)
    {
      // Destroy is deferred to the end of the frame, so removing children while iterating over
      // them is fine.
      Destroy(n.gameObject);
    }


    // 次のマップを読み込み
    string loadMapName = loadMapParam.prefabName;
    string loadMapPath = "Prefabs/Map/" + loadMapName;
    ResourceRequest resReq = Resources.LoadAsync(loadMapPath);
    while(!resReq.isDone)
    {
      yield return new WaitForEndOfFrame();
    }
    // A newer load has started, so this one stops; the newer one has already cleared mapParent.
    if(loadMapId != loadMapCount)
    {
      yield break;
    }

    // The as cast gives null if the loaded asset is not a GameObject.
    GameObject map = Instantiate(resReq.asset) as GameObject;
    map.SetActive(true);
    map.name = loadMapName;
    map.transform.parent = mapParent.transform;


    // ライトの調整
    dirLight.intensity = loadMapParam.DirLightIntensity;
    Color32 color = new Color32(255, 255, 255, 255);
    // The casts keep only the low 8 bits, so 300 becomes 44. Values must be 0–255.
    color.r = (byte)loadMapParam.DirLightColor_r;
    color.g = (byte)loadMapParam.DirLightColor_g;
    color.b = (byte)loadMapParam.DirLightColor_b;
    dirLight.color = color;
    if(loadMapParam.isActivateLight)
    {
      // The camera light is either 4 or 0, depending on the map's flag.
      camLight.intensity = 4.0f;
    }
    else
    {
      camLight.intensity = 0.0f;
    }


    // カメラの子オブジェクトを調整
    Transform[] oldChildren = mainCamera.GetComponentsInChildren<Transform>();
    foreach(Transform v in oldChildren)
    {
      if(v.tag == "MapCameraChildObj")
      {
        Destroy(v.gameObject);
      }
    }

    foreach(string childName in loadMapParam.cameraChildObject)
    {
      // "NONE" entries are placeholders that load nothing.
      if(childName != "NONE")
      {
        string childPath = "Prefabs/MapCameraChild/" + childName;
        ResourceRequest camChildReq = Resources.LoadAsync(childPath);
        while(!camChildReq.isDone)
        {
          yield return new WaitForEndOfFrame();
        }
        // Children added earlier in this loop remain when a newer load cuts this one short.
        if(loadMapId != loadMapCount)
        {
          yield break;
        }

        GameObject childObj = Instantiate(camChildReq.asset) as GameObject;
        childObj.transform.parent = mainCamera.transform;
        // Zero local position places the child at the camera's origin.
        childObj.transform.localPosition = Vector3.zero;
        // Uses the asset's name so the instance drops the "(Clone)" suffix that Instantiate adds.
        childObj.name = camChildReq.asset.name;
      }
    }
  }
}
