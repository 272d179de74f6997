/*
 * On the instance with authority, it reads each registered custom item's count from the body's
 * inventory on every frame. It passes the body and that count to the item's update delegate, even
 * when the count is zero.
 */
using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class CustomItemHandler : UnityEngine.Networking.NetworkBehaviour
    {
        private CharacterBody m_characterBody = default;
        private Inventory m_inventory = default;

        void Start()
        {
            m_characterBody = GetComponent<CharacterBody>();

            if (m_characterBody != null)
            {
                // The inventory is read only here; Update never fetches it again, so Update exits
                // early whenever it is null.
                m_inventory = m_characterBody.inventory;
            }
        }

        void Update()
        {
            if (hasAuthority == false)
                return;

            if (m_inventory == null)
                return;

            if (m_characterBody == null)
            {
                // The body is fetched again and that frame is skipped, so the delegates start on
                // the following frame.
                m_characterBody = GetComponent<CharacterBody>();
                return;
            }

            var items = MainPlugin.s_customItemManager.AccessRegisteredItems().AccessArray();

            for (int i = 0; i < items.Length; i++)
            {
                var item = items[i];
                var itemCount = m_inventory.GetItemCount(item.itemDef.itemIndex);

                if (item.OnCustomItemUpdate_Delegate != null)
                {
                    // This is called for every registered item with a delegate, so a count of 0
                    // reaches the delegate too.
                    item.OnCustomItemUpdate_Delegate(m_characterBody, itemCount);
                }
            }
        }
    }
}
