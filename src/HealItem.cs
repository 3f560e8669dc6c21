/*
 * A floating heal label that shows "+amount". When its animation raises a string event it passes
 * itself to Finish, so the owner can release it.
 */
using UnityEngine;

public class HealItem : MonoBehaviour
{
    public System.Action<HealItem> Finish;
    public UILabel lb_heal;
    public AnimationEventListener animEvent;
    // Use this for initialization
    void Start()
    {
        animEvent.CallString = AnimEvent;
    }

    public void SetHeal(int heal)
    {
        lb_heal.text = string.Format("+{0}", heal);
    }
    void AnimEvent(string result)
    {
        if (Finish != null)
            Finish(this);
    }
}
