/*
 * Pans and zooms an orthographic camera from input each frame. The mouse wheel changes
 * orthographicSize by 0.1, and WASD move the camera by 0.1 units while held.
 */
using UnityEngine;
using UnityEngine.Playables;

public class Test_CharacterViewer_Main : MonoBehaviour
{
  [SerializeField] private Camera m_MainCamera;


  private void Start()
  {
  }


  private void Update()
  {
    Update_Input();
  }


  private void Update_Input()
  {
    // ズームイン/アウト
    if(Input.GetAxis("Mouse ScrollWheel") > 0)
    {
      // A larger orthographicSize shows more of the scene, so wheel-up zooms out.
      m_MainCamera.orthographicSize += 0.1f;
    }
    if(Input.GetAxis("Mouse ScrollWheel") < 0)
    {
      m_MainCamera.orthographicSize -= 0.1f;
    }


    // transform.position returns a struct copy, so it is edited here and written back.
    Vector3 pos = m_MainCamera.transform.position;

    // カメラ移動
    if(Input.GetKey(KeyCode.W))
    {
      pos.y += 0.10f;
    }

    if(Input.GetKey(KeyCode.A))
    {
      pos.x -= 0.10f;
    }

    if(Input.GetKey(KeyCode.S))
    {
      pos.y -= 0.10f;
    }

    if(Input.GetKey(KeyCode.D))
    {
      pos.x += 0.10f;
    }

    m_MainCamera.transform.position = pos;
  }
}
