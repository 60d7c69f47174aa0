/*
 * Third scene of the second level, combining whether the slingshot is gone with whether a flower
 * was planted and the tree watered here or in Level2Scene2. While the slingshot remains, only the
 * tree-flower prop can be clicked into the bag. After it is gone, kettle and flower drops set this
 * scene's own flags. Each refresh takes its images and active targets from both scenes' state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Level2Scene3 : GameScene
{
    public Image bg;
    public Image bgNoFlower;
    public Image bgHitBird;
    public Image bgHitBirdFlower;
    public Image bgHitBirdTree;
    public Image bgHitHoneycomb;
    public Prop flower;
    public DropDetector kettleDetector;
    public DropDetector flowerDetector;

    public bool hasTreeFlower = true;
    public bool hasGroundFlower;
    public bool tallTree;

    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        base.OnPropDropped(prop, detector);

        switch (prop.type)
        {
            case "kettle":
                tallTree = true;
                Singleton<SFXManager>.instance.Play("Water");
                break;
            case "flower":
                hasGroundFlower = true;
                Singleton<SFXManager>.instance.Play("Flower");
                break;
            default:
                return;
        }

        OnStateChangedWithAnimation();
    }

    public override void OnPropClicked(Prop prop)
    {
        // Only the tree flower can be picked; it goes to the bag and hasTreeFlower clears.
        if (prop != flower) return;

        Singleton<GameManager>.instance.AddUndoPoint(this);

        hasTreeFlower = false;
        MovePropToBag(prop);
        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new Dictionary<string, object>
        {
            ["hasTreeFlower"] = hasTreeFlower,
            ["hasGroundFlower"] = hasGroundFlower,
            ["tallTree"] = tallTree
        });
    }

    public override void RestoreState(SceneState state)
    {
        hasTreeFlower = state.Get("hasTreeFlower", hasTreeFlower);
        hasGroundFlower = state.Get("hasGroundFlower", hasGroundFlower);
        tallTree = state.Get("tallTree", tallTree);
        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        // Reaches Level2Scene1 through the previous scene to get the slingshot flag.
        var slingshot = previous.GetPreviousScene<Level2Scene1>().hasSlingshot;
        
        // These locals shadow the fields, so a flower or a watered tree in either this scene or
        // Level2Scene2 counts.
        var flower = GetPreviousScene<Level2Scene2>().hasFlower || hasGroundFlower;
        var tallTree = GetPreviousScene<Level2Scene2>().tallTree || this.tallTree;
        
        // While the slingshot remains, only bg or bgNoFlower shows and both targets stay hidden.
        // Once it is gone, each target shows only until its effect holds.
        this.flower.gameObject.SetActive(slingshot && hasTreeFlower);
        kettleDetector.gameObject.SetActive(!slingshot && !tallTree);
        flowerDetector.gameObject.SetActive(!slingshot && !flower);

        // One image per case: with the slingshot gone, a flower planted in Level2Scene2 and no
        // tree watered anywhere, only bgHitBirdFlower is on.
        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation(
            (bg, slingshot && hasTreeFlower),
            (bgNoFlower, slingshot && !hasTreeFlower),
            (bgHitBird, !slingshot && !flower && !tallTree),
            (bgHitBirdFlower, !slingshot && flower && !tallTree),
            (bgHitBirdTree, !slingshot && !flower && tallTree),
            (bgHitHoneycomb, !slingshot && flower && tallTree)
        ));
    }

    public override void RefreshState()
    {
        // Same derivation as the animated path, applied without animation.
        var slingshot = previous.GetPreviousScene<Level2Scene1>().hasSlingshot;
        
        var flower = GetPreviousScene<Level2Scene2>().hasFlower || hasGroundFlower;
        var tallTree = GetPreviousScene<Level2Scene2>().tallTree || this.tallTree;
        
        print(slingshot);
        print(hasTreeFlower);
        this.flower.gameObject.SetActive(slingshot && hasTreeFlower);
        kettleDetector.gameObject.SetActive(!slingshot && !tallTree);
        flowerDetector.gameObject.SetActive(!slingshot && !flower);

        ImageHelper.SetImagesActive(
            (bg, slingshot && hasTreeFlower),
            (bgNoFlower, slingshot && !hasTreeFlower),
            (bgHitBird, !slingshot && !flower && !tallTree),
            (bgHitBirdFlower, !slingshot && flower && !tallTree),
            (bgHitBirdTree, !slingshot && !flower && tallTree),
            (bgHitHoneycomb, !slingshot && flower && tallTree)
        );
    }
}
