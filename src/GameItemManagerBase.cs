/*
 * Keeps two parallel columns of pooled items, left in list1 and right in list2, and tops each up
 * to ten. Every pair comes from one seed, so one side is a NORMAL or CRITICAL hit and the other is
 * SLEEP or POISON, or both are GEM during fever. LeftButton and RightButton take the front pair:
 * the chosen item flies to the player and the other drops away. CheckSuccess then reports the
 * chosen type through ResultAction and, for hit types, fires a projectile at the target. MakeItem
 * refills both lists and RePosition lays them out again, so the two lists must stay the same
 * length because both are indexed by the same position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class GameItemManagerBase : MonoBehaviour
{
    /// <summary>
    /// Called from CheckSuccess with the chosen item's type, before any shooting starts.
    /// </summary>
    public System.Action<ItemSeed.TYPE> ResultAction;
    public GameObject player;
    public GameObject target;

    /// <summary>
    /// Supplies item objects in MakeItem; OnRemove hands them back with DeActive.
    /// </summary>
    public PoolManager pool;

    /// <summary>
    /// While true, GetSeed makes only GEM pairs.
    /// </summary>
    protected bool isFever = false;

    protected int level = 1;

    /// <summary>
    /// Index 0 of each list is the front pair that the buttons act on.
    /// </summary>
    protected List<GameItem> list1 = new List<GameItem>();
    protected List<GameItem> list2 = new List<GameItem>();
    //////////////////////////////////////////////////////////
    void Start()
    {
        MakeItem();
    }

    /// <summary>
    /// Also turns the items already queued into GEM, so the whole visible column changes, not just
    /// new ones.
    /// </summary>
    public virtual void StartFever()
    {
        isFever = true;
        for (int i = 0; i < list1.Count; ++i)
        {
            list1[i].SetType(ItemSeed.TYPE.GEM);
        }
        for (int i = 0; i < list2.Count; ++i)
        {
            list2[i].SetType(ItemSeed.TYPE.GEM);
        }
    }
    
    /// <summary>
    /// Only clears the flag; GEM items already made stay GEM until they are taken.
    /// </summary>
    public void StopFever()
    {
        isFever = false;
    }

    public void LeftButton()
    {
        if (GameBase.isPlaying == false)
            return;
        SelectItem(1);
    }
    public void RightButton()
    {
        if (GameBase.isPlaying == false)
            return;
        SelectItem(2);
    }
    public void MakeItem()
    {
        // Fills only missing slots. After one selection list1 holds 9, so i 0 to 8 skip and i 9
        // adds one pair, bringing both lists back to 10.
        for (int i = 0, max = 10; i < max; ++i)
        {
            if (list1.Count > i)
            {
                continue;
            }

            ItemSeed seed = GetSeed();
            GameObject obj1 = pool.GetObject(true);
            GameItem item1 = obj1.GetComponent<GameItem>();
            item1.SetType(seed.type1);
            item1.Finish = OnRemove;
            // New items start high at y 1200 and slide down into their slot through RePosition's
            // tween.
            item1.transform.localPosition = new Vector3(-180, 1200, 0);
            list1.Add(item1);

            GameObject obj2 = pool.GetObject(true);
            GameItem item2 = obj2.GetComponent<GameItem>();
            item2.transform.localPosition = new Vector3(180, 1200, 0);
            item2.SetType(seed.type2);
            item2.Finish = OnRemove;
            list2.Add(item2);
        }
        RePosition();
    }
    /// <summary>
    /// Returns the side that holds the hit in the front pair: if the left is SLEEP or POISON the
    /// right is the hit, otherwise the left. A GEM pair gives LEFT, and an empty list1 would throw.
    /// </summary>
    public GameController.CONTROL GetSuccessControl()
    {
        ItemSeed.TYPE type1 = list1[0].type;
        if (type1 == ItemSeed.TYPE.SLEEP || type1 == ItemSeed.TYPE.POISON)
        {
            return GameController.CONTROL.RIGHT;
        }
        else
        {
            return GameController.CONTROL.LEFT;
        }
    }
    void OnRemove(GameItem item)
    {
        this.pool.DeActive(item.gameObject);
    }
    public void RePosition()
    {
        // Each slot sits 100 units higher than the one before it, and depth 10 - i draws front
        // items over later ones. The front pair moves to x ±130 and tweens to scale 1.5; the rest
        // sit at ±180 and snap to scale 1. For example, i = 3 on the left goes to (-180, 300).
        for (int i=0; i < list1.Count; ++i)
        {
            GameItem item1 = list1[i];
            item1.SetDepth(10 - i);

            if (i == 0)
            {
                
                Move(item1, new Vector3(-130, 100 * i, 0));
                list1[i].transform.DOScale(VectorUtil.scale2D(1.5f), 0.2f);
            }
            else
            {
                Move(item1, new Vector3(-180, 100 * i, 0));
                list1[i].transform.localScale = VectorUtil.scale2D(1);
            }

            GameItem item2 = list2[i];
            item2.SetDepth(10 - i);

            if (i == 0)
            {
                Move(item2, new Vector3(130, 100 * i, 0));
                list2[i].transform.DOScale(VectorUtil.scale2D(1.5f), 0.2f);
            }
            else
            {
                Move(item2, new Vector3(180, 100 * i, 0));
                list2[i].transform.localScale = VectorUtil.scale2D(1);
            }
        }
    }
    /// <summary>
    /// A select of 1 takes the left item and any other value takes the right. The front pair is
    /// raised to depth 11 so it draws above the column while it animates out. It is removed from
    /// the lists before MakeItem, so the refill adds exactly one pair.
    /// </summary>
    void SelectItem(int select)
    {
        // With nothing queued the press is ignored.
        if (list1.Count <= 0)
            return;
        GameItem item1 = list1[0];
        item1.SetDepth(11);
        GameItem item2 = list2[0];
        item2.SetDepth(11);
        list1.RemoveAt(0);
        list2.RemoveAt(0);

        if (select == 1)
        {
            MoveSuccess(item1);
            MoveTrash(item2);

            CheckSuccess(item1);
        }
        else
        {
            MoveSuccess(item2);
            MoveTrash(item1);

            CheckSuccess(item2);
        }

        MakeItem();
    }

    /// <summary>
    /// DOComplete snaps any running tween to its end first, so the new move starts from the final
    /// spot of the last one instead of fighting it.
    /// </summary>
    void Move(GameItem item, Vector3 pos)
    {
        float duration = 0.1f;
        item.transform.DOComplete();
        item.transform.DOLocalMove(pos, duration);
    }
    void MoveSuccess(GameItem item)
    {
        float duration = 0.2f;
        item.transform.DOComplete();

        // Hit types shrink to zero while flying to the player; other types fly there at full size.
        // Both call item.OnRemove when they arrive.
        if (item.type == ItemSeed.TYPE.NORMAL ||
            item.type == ItemSeed.TYPE.CRITICAL ||
            item.type == ItemSeed.TYPE.GEM)
        {
            item.transform.DOScale(new Vector3(0, 0, 0), duration);
            item.transform.DOLocalMove(player.transform.localPosition, duration, true).OnComplete(item.OnRemove);
        }
        else
        {
            item.transform.DOLocalMove(player.transform.localPosition, duration, true).OnComplete(item.OnRemove);
        }
    }

    void MoveTrash(GameItem item)
    {
        item.transform.DOComplete();

                    // The item that was not picked falls to y -800 over 0.3 s and is then removed.
                    item.transform.DOLocalMoveY(-800, 0.3f, true).OnComplete(item.OnRemove);
    }

    /// <summary>
    /// With effects off the hit lands at once. Otherwise a projectile effect travels from the
    /// player to the target in 0.2 s, and OnHit runs when it arrives.
    /// </summary>
    protected void OnShooting()
    {
        if (UserData.Instance.isEffect == false)
        {
            OnHit();
            return;
        }
        EffectObject ef = EffectManager.Instance.Play(EffectManager.NAME.ArcaneProjectileSmall,
        player.transform.position, target, RenderQueueModifier.renderType.front, false);
        ef.liveTime = 0.2f;
        ef.transform.DOMove(target.transform.position, 0.2f).OnComplete(OnHit);
    }
    /// <summary>
    /// Broadcasting PLAY makes GemEffect spawn a gem; the target then shakes with a 10 degree punch
    /// on z.
    /// </summary>
    protected void OnHit()
    {
        EventManager.Broadcast(GemEffect.EVENT.PLAY);
        target.transform.DOComplete();
        target.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.3f, 20, 1);
    }
    /// <summary>
    /// Only NORMAL, GEM and CRITICAL lead to shooting; the other types do nothing here beyond
    /// ResultAction.
    /// </summary>
    public virtual void CheckSuccess(GameItem item)
    {
        if (ResultAction != null)
            ResultAction(item.type);

        switch (item.type)
        {
            case ItemSeed.TYPE.NORMAL:
            case ItemSeed.TYPE.GEM:
            case ItemSeed.TYPE.CRITICAL:
                {
                    OnShooting();
                }
                break;
            case ItemSeed.TYPE.SLEEP:
                {

                }
                break;
            case ItemSeed.TYPE.POISON:
                {

                }
                break;
            case ItemSeed.TYPE.POSION:
                {

                }
                break;
        }
    }
    protected virtual ItemSeed GetSeed()
    {
        // Drawn before the fever check. A value of 0, one chance in 50, makes the bad item POISON
        // instead of SLEEP.
        int rand = UnityEngine.Random.Range(0, 50);
        ItemSeed item = new ItemSeed();
        if (isFever)
        {
            item.type1 = ItemSeed.TYPE.GEM;
            item.type2 = ItemSeed.TYPE.GEM;
            return item;
        }

        // A coin flip decides which side gets the hit; the other side gets the bad item.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            item.type1 = NormalOrCritical();
          
            if (rand == 0)
            {
                item.type2 = ItemSeed.TYPE.POISON;
            }
            else
            {
                item.type2 = ItemSeed.TYPE.SLEEP;
            }
        }
        else
        {
            item.type2 = NormalOrCritical();
   
            if (rand == 0)
            {
                item.type1 = ItemSeed.TYPE.POISON;
            }
            else
            {
                item.type1 = ItemSeed.TYPE.SLEEP;
            }
        }

        return item;
    }

    /// <summary>
    /// Treats helmet as a percent chance of CRITICAL. Helmet 25 passes for 25 of the 100 values
    /// from Range(0, 100); 0 or less never passes and 100 or more always does.
    /// </summary>
    protected ItemSeed.TYPE NormalOrCritical()
    {
        int chance = UserData.Instance.helmet;

        if (UnityEngine.Random.Range(0, 100) < chance)
            return ItemSeed.TYPE.CRITICAL;

        return ItemSeed.TYPE.NORMAL;
    }
}
/// <summary>
/// Holds one pair: type1 goes to the left list and type2 to the right.
/// </summary>
public class ItemSeed
{
    public enum TYPE
    {
        NORMAL,
        SLEEP,
        POISON,
        GEM,
        CRITICAL,
        POSION,
    }
    public TYPE type1;
    public TYPE type2;
}
