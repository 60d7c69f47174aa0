/*
 * Opening scene of the first level: clicking the kettle clears hasKettle, sends the kettle to the
 * bag, hides it here and swaps to the empty background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Level1Scene1 : GameScene
{
    public Image bgKettle;
    public Image bgNoKettle;
    public Prop kettle;

    public bool hasKettle = true;

    public override void OnPropClicked(Prop prop)
    {
        // Other props are ignored and leave no undo point.
        if (prop != kettle) return;

        Singleton<GameManager>.instance.AddUndoPoint(this);

        hasKettle = false;
        MovePropToBag(prop);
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
        // The current value is the fallback passed to Get if the key is absent.
        hasKettle = state.Get("hasKettle", hasKettle);
        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        // The prop hides at once, and only the backgrounds go through the animated switch.
        kettle.gameObject.SetActive(hasKettle);

        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation(
            (bgKettle, hasKettle),
            (bgNoKettle, !hasKettle)
        ));
    }

    public override void RefreshState()
    {
        kettle.gameObject.SetActive(hasKettle);

        ImageHelper.SetImagesActive(
            (bgKettle, hasKettle),
            (bgNoKettle, !hasKettle)
        );
    }
}
