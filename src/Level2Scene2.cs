/*
 * Second scene of the second level, with eight backgrounds for every mix of three facts: whether
 * the slingshot is still in Level2Scene1, whether a flower was planted here, and whether the tree
 * was watered. A kettle drop sets tallTree and a flower drop sets hasFlower. Each drop then hides
 * its target and redraws from this scene onward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level2Scene2 : GameScene
{
    public Image bgSlingshot;
    public Image bgSlingshotFlower;
    public Image bgSlingshotTree;
    public Image bgSlingshotTreeFlower;
    public Image bgNoSlingshot;
    public Image bgNoSlingshotFlower;
    public Image bgNoSlingshotTree;
    public Image bgNoSlingshotTreeFlower;

    public DropDetector kettleDetector;
    public DropDetector flowerDetector;

    public bool hasFlower;
    public bool tallTree;

    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        // The undo point is recorded before the type check, so even an ignored type leaves one.
        base.OnPropDropped(prop, detector);

        switch (prop.type)
        {
            case "kettle":
                tallTree = true;
                Singleton<SFXManager>.instance.Play("Water");
                break;
            case "flower":
                hasFlower = true;
                Singleton<SFXManager>.instance.Play("Flower");
                break;
            default:
                // Unknown types return before any refresh.
                return;
        }

        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new Dictionary<string, object>
        {
            ["hasFlower"] = hasFlower,
            ["tallTree"] = tallTree
        });
    }

    public override void RestoreState(SceneState state)
    {
        hasFlower = state.Get("hasFlower", hasFlower);
        tallTree = state.Get("tallTree", tallTree);
        OnStateChanged();
    }


    public override IEnumerator RefreshStateWithAnimation()
    {
        // Read on every refresh, so taking the slingshot in the earlier scene changes this picture
        // through the cascade.
        var slingshot = GetPreviousScene<Level2Scene1>().hasSlingshot;

        kettleDetector.gameObject.SetActive(!tallTree);
        flowerDetector.gameObject.SetActive(!hasFlower);

        // Exactly one image is on for each of the eight cases: with the slingshot taken, a flower
        // planted and the tree not watered, only bgNoSlingshotFlower is on.
        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation(
            (bgSlingshot, slingshot && !hasFlower && !tallTree),
            (bgSlingshotFlower, slingshot && hasFlower && !tallTree),
            (bgSlingshotTree, slingshot && !hasFlower && tallTree),
            (bgSlingshotTreeFlower, slingshot && hasFlower && tallTree),
            (bgNoSlingshot, !slingshot && !hasFlower && !tallTree),
            (bgNoSlingshotFlower, !slingshot && hasFlower && !tallTree),
            (bgNoSlingshotTree, !slingshot && !hasFlower && tallTree),
            (bgNoSlingshotTreeFlower, !slingshot && hasFlower && tallTree)
        ));
    }

    public override void RefreshState()
    {
        var slingshot = GetPreviousScene<Level2Scene1>().hasSlingshot;

        // Each target hides once its effect holds, so each drop can happen only once.
        kettleDetector.gameObject.SetActive(!tallTree);
        flowerDetector.gameObject.SetActive(!hasFlower);

        ImageHelper.SetImagesActive(
            (bgSlingshot, slingshot && !hasFlower && !tallTree),
            (bgSlingshotFlower, slingshot && hasFlower && !tallTree),
            (bgSlingshotTree, slingshot && !hasFlower && tallTree),
            (bgSlingshotTreeFlower, slingshot && hasFlower && tallTree),
            (bgNoSlingshot, !slingshot && !hasFlower && !tallTree),
            (bgNoSlingshotFlower, !slingshot && hasFlower && !tallTree),
            (bgNoSlingshotTree, !slingshot && !hasFlower && tallTree),
            (bgNoSlingshotTreeFlower, !slingshot && hasFlower && tallTree)
        );
    }
}
