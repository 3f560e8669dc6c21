using UnityEngine;
using DG.Tweening;


public class GameGem : MonoBehaviour
{
    public System.Action<GameGem> FinishAction;


    /// <summary>
    /// Flings the gem in a short arc and invokes FinishAction when it ends. It rises 100 in 0.3 s
    /// and drifts up to 100 sideways over 0.5 s. From 0.3 s it falls to a local y of -200, so the
    /// sequence lasts 0.6 s.
    /// </summary>
    public void Play()
    {
        Vector3 target = gameObject.transform.localPosition;
        target.x += Random.Range(-100.0f, 100.0f);
        target.y += 100;
        float ey = -200;

        Sequence sq = DOTween.Sequence();

        Tweener t1 = transform.DOLocalMoveX(target.x, 0.5f).SetEase(Ease.InSine);
        Tweener t2 = transform.DOLocalMoveY(target.y, 0.3f).SetEase(Ease.OutSine);
        Tweener t3 = transform.DOLocalMoveY(ey, 0.3f).SetEase(Ease.InSine);

        sq.Append(t2);
        // Inserted at time 0 so the sideways drift runs alongside the rise rather than after it.
        sq.Insert(0, t1);
        sq.Insert(0.3f, t3);

        sq.Play();

        sq.OnComplete(OnComplete);
    }

    void OnComplete()
    {
        if (FinishAction != null)
            FinishAction(this);
    }
}
