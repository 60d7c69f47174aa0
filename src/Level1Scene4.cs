/*
 * Scene that takes the kettle as a drop. Once the kettle is dropped, the background switches, the
 * drop target hides and the level is marked satisfied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Level1Scene4 : GameScene
{
    public Image bgKettle;
    public Image bgNoKettle;
    public DropDetector kettleDetector;

    public bool hasKettle;

    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        // Records the undo point first, for any type the detector let through.
        base.OnPropDropped(prop, detector);

        if (prop.type == "kettle")
        {
            hasKettle = true;
        }

        // Refreshes even when the dropped prop was not the kettle.
        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new Dictionary<string, object>
        {
            ["hasKettle"] = hasKettle
        });
    }

    public override void RestoreState(SceneState state)
    {
        hasKettle = state.Get("hasKettle", hasKettle);
        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        kettleDetector.gameObject.SetActive(!hasKettle);

        // One of the two sounds plays on each animated refresh, including refreshes that cascade
        // from earlier scenes.
        if (hasKettle) Singleton<SFXManager>.instance.Play("Drinking");
        else Singleton<SFXManager>.instance.Play("Crying");

        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation(
            (bgKettle, hasKettle),
            (bgNoKettle, !hasKettle)
        ));

        // Set only after the animation, so the level counts as satisfied once its pictures have
        // switched.
        sceneManager.satisfied = hasKettle;
    }

    public override void RefreshState()
    {
        ImageHelper.SetImagesActive(
            (bgKettle, hasKettle),
            (bgNoKettle, !hasKettle)
        );

        kettleDetector.gameObject.SetActive(!hasKettle);

        sceneManager.satisfied = hasKettle;
    }
}
