/*
 * Displays one item slot. SetType activates only the child object matching the type. SetDepth
 * layers backgrounds and icons, and OnRemove hands the item back through Finish.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameItem : MonoBehaviour
{
    public System.Action<GameItem> Finish;

    public GameObject goNormal;
    public GameObject goCritical;
    public GameObject goSleep;
    public GameObject goPoison;
    public GameObject goGem;
    public GameObject goPosion;

    public List<UISprite> bgList = new List<UISprite>();
    public List<UISprite> iconList = new List<UISprite>();

    public ItemSeed.TYPE type
    {
        get; set;
    }

    public void SetType(ItemSeed.TYPE type)
    {
        this.type = type;

        goNormal.SetActive(type == ItemSeed.TYPE.NORMAL);
        goCritical.SetActive(type == ItemSeed.TYPE.CRITICAL);
        goSleep.SetActive(type == ItemSeed.TYPE.SLEEP);
        goPoison.SetActive(type == ItemSeed.TYPE.POISON);
        goGem.SetActive(type == ItemSeed.TYPE.GEM);
        goPosion.SetActive(type == ItemSeed.TYPE.POSION);
    }

    public void SetDepth(int depth)
    {
        for(int i = 0; i < bgList.Count; ++i)
        {
            // Each item gets a band of 10. Depth 3 puts backgrounds at 30 and icons at 31, so
            // icons draw above their backgrounds.
            bgList[i].depth = depth * 10;
        }

        for (int i = 0; i < iconList.Count; ++i)
        {
            iconList[i].depth = (depth * 10) + 1;
        }
    }

    public void OnRemove()
    {
        if(Finish != null)
            Finish(this);
    }
}
