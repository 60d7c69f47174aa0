/*
 * Scene with one background that is always turned on by its refresh; it keeps no state of its own
 * to save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Level1Scene3 : GameScene
{
    public Image bg;


    public override IEnumerator RefreshStateWithAnimation()
    {
        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation(
            (bg, true)
        ));
    }

    public override void RefreshState()
    {
        ImageHelper.SetImagesActive(
            (bg, true)
        );
    }
}
