/*
 * Shows a scene whose picture depends on flags from earlier scenes of the level and on whether a
 * slingshot was dropped here. Only hasSlingshot is saved and restored. Both refresh paths
 * recompute the same derived facts from those scenes, then choose the background, the detector's
 * state and the scene manager's satisfied flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level2Scene4 : GameScene
{
    public Image bg;
    public Image bgHitBack;
    public Image bgLaughAt;
    public DropDetector slingshotDetector;
    public bool hasSlingshot = false;

    /// <summary>
    /// Any dropped prop triggers an animated refresh, but only a slingshot changes the state.
    /// </summary>
    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        base.OnPropDropped(prop, detector);

        if (prop.type == "slingshot")
        {
            hasSlingshot = true;
        }

        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new()
        {
            ["hasSlingshot"] = hasSlingshot,
        });
    }

    public override void RestoreState(SceneState state)
    {
        // A missing key keeps the current value.
        hasSlingshot = state.Get("hasSlingshot", hasSlingshot);

        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        // The boy's slingshot, a flower and a tall tree decide whether the honeycomb is hit. For
        // example, no slingshot, a ground flower and a tall tree make hitHoneycomb true.
        var boyHasSlingshot = previous.previous.GetPreviousScene<Level2Scene1>().hasSlingshot;
        var hasFlower = previous.GetPreviousScene<Level2Scene2>().hasFlower ||
                        GetPreviousScene<Level2Scene3>().hasGroundFlower;
        var tallTree = previous.GetPreviousScene<Level2Scene2>().tallTree ||
                       GetPreviousScene<Level2Scene3>().tallTree;

        var hitHoneycomb = !boyHasSlingshot && hasFlower && tallTree;

        // The detector accepts drops only while neither the boy nor this scene has the slingshot
        // and the honeycomb is not hit.
        slingshotDetector.gameObject.SetActive(!boyHasSlingshot && !hitHoneycomb && !hasSlingshot);

        if (hitHoneycomb)
        {
            SFXManager.instance.Play("Bee");
        }

        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation((bg, boyHasSlingshot || !hitHoneycomb && !hasSlingshot),
            (bgHitBack, !hitHoneycomb && hasSlingshot),
            (bgLaughAt, !boyHasSlingshot && hitHoneycomb)));

        // The cackle plays after the fade finishes, on every animated refresh where the honeycomb
        // is not hit.
        if (!hitHoneycomb)
        {
            SFXManager.instance.Play("Cackle");
        }

        // Satisfied only when the boy lacked the slingshot and the honeycomb was hit.
        sceneManager.satisfied = !boyHasSlingshot && hitHoneycomb;
    }

    public override void RefreshState()
    {
        var boyHasSlingshot = previous.previous.GetPreviousScene<Level2Scene1>().hasSlingshot;
        var hasFlower = previous.GetPreviousScene<Level2Scene2>().hasFlower ||
                        GetPreviousScene<Level2Scene3>().hasGroundFlower;
        var tallTree = previous.GetPreviousScene<Level2Scene2>().tallTree ||
                       GetPreviousScene<Level2Scene3>().tallTree;

        var hitHoneycomb = !boyHasSlingshot && hasFlower && tallTree;

        slingshotDetector.gameObject.SetActive(!boyHasSlingshot && !hitHoneycomb && !hasSlingshot);
        ImageHelper.SetImagesActive((bg, !hitHoneycomb && (hitHoneycomb || !hasSlingshot)),
            (bgHitBack, !hitHoneycomb && hasSlingshot),
            (bgLaughAt, hitHoneycomb));

        sceneManager.satisfied = !boyHasSlingshot && hitHoneycomb;
    }
}
