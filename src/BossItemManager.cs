using UnityEngine;

/// <summary>
/// Boss battle items: outside fever the good side is a potion one time in ten. The bad side and
/// fever gems follow the normal game.
/// </summary>
public class BossItemManager : GameItemManager {

    protected override ItemSeed GetSeed()
    {
        ItemSeed seed = base.GetSeed();

        if (!isFever && Random.Range(0, 10) == 0)
        {
            if (seed.type1 == ItemSeed.TYPE.SLEEP || seed.type1 == ItemSeed.TYPE.POISON)
                seed.type2 = ItemSeed.TYPE.POSION;
            else
                seed.type1 = ItemSeed.TYPE.POSION;
        }

        return seed;
    }
}
