/*
 * Opening scene of the second level. Clicking the slingshot clears hasSlingshot, sends the
 * slingshot to the bag and swaps the background. Later scenes read hasSlingshot to choose their
 * own pictures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level2Scene1 : GameScene
{
    public Prop slingshot;
    public Image bgSlingshot;
    public Image bgNoSlingshot;

    public bool hasSlingshot = true;
    public override void OnPropClicked(Prop prop)
    {
        // Only the slingshot responds; other clicks record no undo point.
        if (prop != slingshot) return;

        Singleton<GameManager>.instance.AddUndoPoint(this);

        hasSlingshot = false;
        MovePropToBag(prop);
        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new Dictionary<string, object>
        {
            ["hasSlingshot"] = hasSlingshot
        });
    }

    public override void RestoreState(SceneState state)
    {
        // The current value is the fallback passed to Get if the key is missing.
        hasSlingshot = state.Get("hasSlingshot", hasSlingshot);
        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        slingshot.gameObject.SetActive(hasSlingshot);

        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation(
            (bgSlingshot, hasSlingshot),
            (bgNoSlingshot, !hasSlingshot)
        ));
    }

    public override void RefreshState()
    {
        // Sets the objects active directly, and then passes the same pairs to ImageHelper.
        bgSlingshot.gameObject.SetActive(hasSlingshot);
        bgNoSlingshot.gameObject.SetActive(!hasSlingshot);
        slingshot.gameObject.SetActive(hasSlingshot);

        ImageHelper.SetImagesActive(
            (bgSlingshot, hasSlingshot),
            (bgNoSlingshot, !hasSlingshot)
        );
    }
}
