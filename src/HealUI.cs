/*
 * Listens for MAKE_HEAL with an int amount and shows a pooled HealItem with that amount; the
 * item's Finish returns its object to the pool.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class HealUI : MonoBehaviour
{
    public enum EVENT
    {
        MAKE_HEAL
    }
    public PoolManager pool;
   

    // Use this for initialization
    void Start()
    {
        EventManager.AddListener<int>(EVENT.MAKE_HEAL, MakeHeal);
    }
    void MakeHeal(int heal)
    {
        GameObject obj = pool.GetObject(true);
        // Reuses the HealItem already on a recycled object instead of adding another.
        HealItem item = NGUITools.AddMissingComponent<HealItem>(obj);
        item.Finish = RemoveItem;
        item.SetHeal(heal);
    }
    void RemoveItem(HealItem item)
    {
        pool.DeActive(item.gameObject);
    }
}
