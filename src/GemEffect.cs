/*
 * Spawns a pooled gem at the local origin each time PLAY is broadcast, as OnHit does, and plays
 * it. The gem goes back to the pool through FinishAction.
 */
using UnityEngine;

public class GemEffect : MonoBehaviour
{
    public enum EVENT
    {
        PLAY
    }
    public PoolManager pool;
    ////////////////////////////////////////////
    // Use this for initialization
    void Start()
    {
        EventManager.AddListener(EVENT.PLAY, MakeGem);
    }

    public void MakeGem()
    {
        GameObject obj = pool.GetObject(true);
        obj.transform.localPosition = Vector3.zero;
        // Reuses the GameGem already on a recycled object instead of adding a second one.
        GameGem gem = NGUITools.AddMissingComponent<GameGem>(obj);
        gem.FinishAction = RemoveGem;
        gem.Play();
    }
    void RemoveGem(GameGem gem)
    {
        pool.DeActive(gem.gameObject);
    }
}
