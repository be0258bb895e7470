/*
 * Keeps a toggle and GameManager.IsChangeClassUnEquip in step. Start copies the flag into the
 * toggle, and after that each frame writes any toggle change back to GameManager. The class also
 * hands out a serialized parent object for entries.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

/// <summary>
/// ？キャラ変時の装備解除スクリプト
/// </summary>
public class UI_CostumeChangePrefab : MonoBehaviour
{
    // 各種ManagerクラスへのReference
    private GameManager GameManager = null;

    // 初期化終了フラグ
    private bool m_IsEndInit = false;

    [SerializeField] private Toggle m_Toggle;
    [SerializeField] private GameObject m_EntryParent;

    // Use this for initialization
    private void Start()
    {
        // 各種Managerクラスの取得
        this.GameManager = SingletonMonoBehaviour<GameManager>.Instance;

        // チェックボックスの状態をゲームマネージャに基づいて設定
        m_Toggle.isOn = this.GameManager.IsChangeClassUnEquip;

        // Update does nothing until this is set, because it needs the GameManager reference
        // fetched in Start.
        m_IsEndInit = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_IsEndInit == false)
        {
            return;
        }

        // The flag is written only when it differs from the toggle.
        if (this.GameManager.IsChangeClassUnEquip != m_Toggle.isOn)
        {
            this.GameManager.IsChangeClassUnEquip = m_Toggle.isOn;
        }
    }

    /// <summary>
    /// エントリの親objを渡す
    /// </summary>
    public GameObject GetEntryParent()
    {
        return m_EntryParent;
    }

    public void OnClickToggle()
    {
    }
}
