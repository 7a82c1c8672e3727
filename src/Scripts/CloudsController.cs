/*
 * Scrolls two cloud layers left forever. When a layer's tween completes, the layer is snapped to
 * world (60, 8.7, 0) and a fresh tween is started from there.
 */
using UnityEngine;
using DG.Tweening;

public class CloudsController : MonoBehaviour {

    public Transform clouds1;
    public Transform clouds2;

	private void OnEnable()
    {
        LoopClouds1();
        LoopClouds2();
    }

    void LoopClouds1()
    {
        // With SetSpeedBased the 0.2 is a speed in units per second, so the length of each pass
        // depends on how far the layer is from -60.
        clouds1.DOLocalMoveX(-60f, 0.2f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(
        () =>
        {
            clouds1.position = new Vector3(60f, 8.7f, 0f);
            // Each completion starts the next pass, so the loop keeps going until the tween is
            // stopped.
            LoopClouds1();
        }).Play();
    }

    void LoopClouds2()
    {
        clouds2.DOLocalMoveX(-60f, 0.2f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(
        () =>
        {
            clouds2.position = new Vector3(60f, 8.7f, 0f);
            LoopClouds2();
        }).Play();
    }
}
