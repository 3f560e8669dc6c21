/*
 * Builds the item pair for each step, and switches every item to GEM at fever start.
 */
using UnityEngine;


public class GameItemManager : GameItemManagerBase {

    protected override ItemSeed GetSeed()
    {
        // Drawn from 0..49, so a value of 0 gives a 1-in-50 chance of POISON.
        int r = Random.Range(0, 50);

        ItemSeed seed = new ItemSeed();
        if (isFever)
        {
            seed.type1 = ItemSeed.TYPE.GEM;
            seed.type2 = ItemSeed.TYPE.GEM;
        }
        else
        {
            // One side gets a normal or critical item and the other an obstacle. The random draw
            // picks which side holds the obstacle.
            if (Random.Range(0, 2) == 0)    // 정상, 방해물 둘 중 하나
            {
                seed.type1 = NormalOrCritical();

                if (r == 0)
                    seed.type2 = ItemSeed.TYPE.POISON;
                else
                    seed.type2 = ItemSeed.TYPE.SLEEP;
            }
            else
            {
                seed.type2 = NormalOrCritical();

                if (r == 0)
                    seed.type1 = ItemSeed.TYPE.POISON;
                else
                    seed.type1 = ItemSeed.TYPE.SLEEP;
            }
        }

        return seed;
    }


    /// <summary>
    /// Sets the flag so GetSeed returns gem pairs, and converts every item already in both lists to
    /// GEM.
    /// </summary>
    public override void StartFever()
    {
        isFever = true;

        for(int i = 0; i < list1.Count; ++i)
        {
            list1[i].SetType(ItemSeed.TYPE.GEM);
        }

        for (int i = 0; i < list2.Count; ++i)
        {
            list2[i].SetType(ItemSeed.TYPE.GEM);
        }
    }

}
