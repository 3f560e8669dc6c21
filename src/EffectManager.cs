using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays effects by name on child objects, reusing the ones that have stopped.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public enum NAME
    {
        ArcaneProjectileSmall,
    }

    public static EffectManager Instance { get; private set; }

    /// <summary>
    /// A one-shot effect stops after this long unless the caller sets its own liveTime.
    /// </summary>
    const float ONE_SHOT_TIME = 1.0f;

    List<EffectObject> effectList = new List<EffectObject>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the effect at the world position. A looping effect emits until StopEmit; otherwise it
    /// stops after ONE_SHOT_TIME. target and type would order its particles against target's
    /// widgets; there are no render queues here, so they change nothing.
    /// </summary>
    public EffectObject Play(NAME name, Vector3 position, GameObject target, RenderQueueModifier.renderType type, bool isLoop)
    {
        EffectObject effect = effectList.Find(x => x != null && x.kind == name && !x.isEmit);
        if (effect == null)
        {
            GameObject obj = new GameObject(name.ToString());
            obj.transform.parent = transform;
            effect = obj.AddComponent<EffectObject>();
            effect.kind = name;
            effectList.Add(effect);
        }

        effect.transform.localScale = Vector3.one;
        effect.transform.position = position;

        effect.PlayEmit();
        effect.liveTime = isLoop ? 0 : ONE_SHOT_TIME;
        return effect;
    }
}
