/*
 * Shows a marker per equipment slot while the item equipped there has no durability left. Start
 * hides every marker. Each frame, Update asks GameManager for the state of each configured slot.
 * The isActive flag stored in the list means SetActive and the icon lookup run only when a slot
 * changes state, not every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_BrokenEquip : MonoBehaviour
{
    private GameManager GameManager;
    private ItemManager ItemManager;

    /// <summary>
    /// A struct, so Update edits a copy of each element and writes it back into the list.
    /// </summary>
    [System.Serializable]
    public struct EquipState
    {
        public Common.DEFINE.ITEM_EQUIP_PARTS part;
        public GameObject obj;
        public Image icon;
        public bool isActive;
    }

    [SerializeField]
    private List<EquipState> equipStateList;

    // Start is called before the first frame update
    void Start()
    {
        GameManager = SingletonMonoBehaviour<GameManager>.Instance;
        ItemManager = SingletonMonoBehaviour<ItemManager>.Instance;

        foreach(EquipState state in equipStateList)
        {
            state.obj.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //リストから判断する
        for (int i = 0; i < equipStateList.Count; i++)
        {
            //リファレンスが置き換わるので直に書き換えはしない
            EquipState equipState = equipStateList[i];

            Common.DEFINE.ITEM_EQUIP_PARTS parts = equipState.part;

            // item_id -1 marks a slot with nothing equipped.
            Common.ItemState itemState = GameManager.GetEquipState(parts);

            //装備中のみ判断する
            if (itemState.item_id != -1)
            {
                //耐久値が残っていたら
                if (((itemState.nowDurability >= 1) && equipState.isActive))
                {
                    // The marker is hidden again once the equipped item has durability 1 or more.
                    equipState.isActive = false;

                    equipState.obj.SetActive(false);
                }

                //耐久値が0になったら
                if (((itemState.nowDurability <= 0) && (equipState.isActive == false)))
                {
                    // Runs once on the change to zero. For example, durability 0 with isActive
                    // false shows the marker and fetches the icon for the item's item_id and
                    // highGrade_id.
                    equipState.isActive = true;

                    equipState.obj.SetActive(true);

                    Sprite icon = ItemManager.GetIconSprite(itemState.item_id, itemState.highGrade_id);
                    equipState.icon.sprite = icon;
                }
            }
            else
            {
                // An emptied slot hides any marker that is still showing.
                if (equipState.isActive)
                {
                    equipState.isActive = false;

                    equipState.obj.SetActive(false);
                }
            }

            //再代入
            equipStateList[i] = equipState;
        }
    }
}
