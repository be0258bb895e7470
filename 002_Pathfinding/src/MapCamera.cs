/*
 * Drives a 2D map camera that follows a target, keeps its view inside the current map and, in
 * MINIMAP mode, sizes its orthographic view from the map. FixedUpdate moves and resizes the camera
 * on every physics step. Once SetupCamera has finished, Update switches off the lights under
 * tagged child objects while the map view UI is open and switches them back on when it closes.
 * SetupCamera, a coroutine, replaces the camera's tagged children with prefabs listed in the map's
 * parameters. Other code reads the visible world rectangle through the GetCamera methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapCamera : MonoBehaviour {
    private GameManager GameManager = null;
    private AdvDirectManager AdvDirectManager = null;
    private MapManager MapManager = null;
    private ParamManager ParamManager = null;
    private UIManager UIManager = null;
    //-----------------------------------------------

    private bool isEndSetup = false;

    public enum Mode {
        GAMEMAP,
        MINIMAP,
    }

    [SerializeField] private Mode m_Mode = Mode.GAMEMAP;  
    [SerializeField] private GameObject m_TrackingTarget = null;
    [SerializeField] private float m_LerpSpeed = 0.0f;

    /// <summary>
    /// Records whether the child lights are on, so Update_Child runs only when that state changes.
    /// </summary>
    private bool isActiveChild = true;

    // Use this for initialization
    void Start() {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        AdvDirectManager = SingletonMonoBehaviour<AdvDirectManager>.Instance;
        MapManager = SingletonMonoBehaviour<MapManager>.Instance;
        ParamManager = SingletonMonoBehaviour<ParamManager>.Instance;
        UIManager = SingletonMonoBehaviour<UIManager>.Instance;

        Camera camera = GetComponent<Camera>();
        // This is the starting size; MINIMAP mode overwrites it on every FixedUpdate.
        camera.orthographicSize = 5.0f;
    }

    // Update is called once per frame
    void Update() {
        if (!isEndSetup) {
            return;
        }

        switch (m_Mode) {
            case Mode.GAMEMAP: {
                // The lights go off only when the step is UI_MAIN and the UI mode is MAP_VIEW
                // together. They come back on only when neither holds; with just one of the two,
                // the state is left as it is.
                if (GameManager.GetGameStep() != Common.DEFINE.GAME_STEP.UI_MAIN && UIManager.UIMode != Common.DEFINE.UI_MODE.MAP_VIEW && !isActiveChild) {
                    isActiveChild = true;
                    Update_Child();//子がカメラ切り離しで消えないようにそのときだけ更新
                } else if (GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.UI_MAIN && UIManager.UIMode == Common.DEFINE.UI_MODE.MAP_VIEW && isActiveChild) {
                    isActiveChild = false;
                    Update_Child();
                }
            } break;
            case Mode.MINIMAP: {
            } break;
        }
    }

    void FixedUpdate() {
        Update_Pos();
        Update_Size();
    }

    private void Update_Pos(bool isLerp = true) {
        if (!IsTrackingTarget()) {
            return;
        }

        float lerpSpeed = m_LerpSpeed;

        Vector3 pos = transform.position;
        pos.x = m_TrackingTarget.transform.position.x;
        pos.y = m_TrackingTarget.transform.position.y;
        // The camera is always placed at z -10, whatever the target's depth.
        pos.z = -10.0f;

        //外部参照範囲の解除（カメラがマップ外見ないようにする）
        Vector2 cameraViewSize = GetCameraViewSize();
        Vector2 mapSize = GetMapSize();
        // Keeps the view between 0 and the map size. With a view width of 16 and a map width of
        // 40, x is held between 8 and 32. On x the upper bound is applied last and on y the lower
        // bound. So with a map width of 10, x ends at 10 - 8 = 2, while on a map shorter than the
        // view, y ends at half the view height.
        if (pos.x < cameraViewSize.x / 2) {
            pos.x = cameraViewSize.x / 2;
        }
        if (pos.x + cameraViewSize.x / 2 > mapSize.x) {
            pos.x = mapSize.x - cameraViewSize.x / 2;
        }
        if (pos.y + cameraViewSize.y / 2 > mapSize.y) {
            pos.y = mapSize.y - cameraViewSize.y / 2;
        }
        if (pos.y < cameraViewSize.y / 2) {
            pos.y = cameraViewSize.y / 2;
        }

        // The lerp factor lerpSpeed × deltaTime moves the camera a fraction of the remaining
        // distance each step, e.g. a speed of 5 at 0.02 s covers 10%. A speed of 0 or isLerp false
        // snaps straight to the target.
        if (isLerp && lerpSpeed > 0.0f) {
            transform.position = Vector3.Lerp(transform.position, pos, lerpSpeed * Time.deltaTime);
        } else {
            transform.position = pos;
        }
    }

    private void Update_Size() {
        switch (m_Mode) {
            case Mode.GAMEMAP: {
            } break;
            case Mode.MINIMAP: {
                int map_id = GameManager.CurrentMapID;
                Vector2 mapSize = MapManager.GetMapSize(map_id);

                bool isOpenMap = false;
                if (GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.UI_MAIN && UIManager.UIMode == Common.DEFINE.UI_MODE.MAP_VIEW) {//ミニマップorマップ
                    isOpenMap = true;
                }


                float max;
                // The larger map side is used. In map view the size is half of it, so a 60×40 map
                // gives an orthographic size of 30, which shows 60 units vertically.
                if (mapSize.x > mapSize.y) {
                    max = mapSize.x;
                } else {
                    max = mapSize.y;
                }

                if (isOpenMap) {
                    max = max / 2.0f;
                } else {
                    max = 8.0f; //ミニマップで最大カメラ視界に画像をおさめるには8が限度
                }

                Camera camera = GetComponent<Camera>();
                camera.orthographicSize = max;

            } break;
        }
    }

    /// <summary>
    /// Returns the world point at the bottom-left corner of the view; GetCameraMaxPos gives the
    /// top-right corner, and GetCameraViewSize their difference.
    /// </summary>
    public Vector2 GetCameraMinPos() {
        Camera camera = GetComponent<Camera>();
        return camera.ViewportToWorldPoint(Vector2.zero);
    }

    public Vector2 GetCameraMaxPos() {
        Camera camera = GetComponent<Camera>();
        return camera.ViewportToWorldPoint(Vector2.one);
    }

    public Vector2 GetCameraViewSize() {
        Camera camera = GetComponent<Camera>();

        Vector2 min = GetCameraMinPos();
        Vector2 max = GetCameraMaxPos();

        return max - min;
    }

    private Vector2 GetMapSize() {
        int mapID = GameManager.CurrentMapID;
        return MapManager.GetMapSize(mapID);
    }

    private bool IsTrackingTarget() {
        if (m_TrackingTarget == null) {
            return false;
        }

        // During ADV_MAIN the camera follows the target only while AdvDirectManager allows it.
        if (GameManager.GetGameStep() == Common.DEFINE.GAME_STEP.ADV_MAIN) {
            if (!AdvDirectManager.IsFollowCamera) {
                return false;
            }
        }

        return true;
    }

    public void SetTrackingTarget(GameObject obj) {
        m_TrackingTarget = obj;
        // Snaps at once without lerping, so the camera does not glide over from its old target.
        Update_Pos(false);
    }

    public void ResetTrackingTarget() {
        m_TrackingTarget = null;
    }

    //----------------------------
    public IEnumerator SetupCamera(int map_id, GameObject trackingObj = null) {
        isEndSetup = false;

        if (trackingObj != null) {
            SetTrackingTarget(trackingObj);
        }

        // Children tagged MapCameraChildObj from an earlier setup are removed; untagged children
        // stay.
        var oldChildren = gameObject.GetComponentsInChildren<Transform>();
        foreach (var old in oldChildren) {
            if (old.tag == "MapCameraChildObj") {
                Destroy(old.gameObject);
            }
        }

        var mapParam = ParamManager.GetMapParam(map_id);
        // Entries of "NONE" are skipped. Each other name is loaded from Prefabs/MapCameraChild in
        // turn, and each load is awaited before the next starts.
        foreach (var childName in mapParam.cameraChildObject) {
            if (childName != "NONE") {
                string childPath = "Prefabs/MapCameraChild/" + childName;

                ResourceRequest resReq = Resources.LoadAsync(childPath);
                while (!resReq.isDone) {
                    yield return new WaitForEndOfFrame();
                }

                GameObject childObj = Instantiate(resReq.asset) as GameObject;
                childObj.transform.parent = transform;
                // Each child is centred on the camera and renamed to the asset's name, so
                // Instantiate's "(Clone)" suffix is dropped.
                childObj.transform.localPosition = Vector3.zero;
                childObj.name = resReq.asset.name;
            }
        }

        isEndSetup = true;
    }

    //-----------------------------------------
    void OnDestroy() {
        iTween.Stop(gameObject);
    }

    //------------------------------
    private void Update_Child() {
        var children = gameObject.GetComponentsInChildren<Transform>();
        foreach (var child in children) {
            if (child.tag != "MapCameraChildObj") {
                continue;
            }

            // Every Light under a tagged child, including nested ones, follows isActiveChild.
            var lights = child.GetComponentsInChildren<Light>();
            foreach (var light in lights) {
                if (isActiveChild) {
                    light.enabled = true;
                } else {
                    light.enabled = false;
                }
            }
        }
    }
}
