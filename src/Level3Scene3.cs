/*
 * Shows the result of the favourite chosen in Level3Scene2, which can be changed by dropping a
 * slingshot or a kettle here. Only those two prop types set a flag and refresh. Both flags are
 * saved and restored. Both refresh paths combine them with the previous scene's favorite to pick
 * exactly one of ten backgrounds and to decide which detectors accept drops. Level3Scene4 reads
 * hasSlingshot and hasKettle from this scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level3Scene3 : GameScene
{
    public Image bgElopementBride, bgFightBroom, bgElopementCouple, bgElopementBroom, bgFightBride, bgElopementChild,
        bgFightFather, bgWaterFather, bgElopementKettle, bgElopementFlower;

    public DropDetector slingshotDetector, kettleDetector;
    public bool hasSlingshot = false, hasKettle = false;

    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        base.OnPropDropped(prop, detector);

        // Other prop types return before the refresh, so they leave the scene unchanged.
        switch (prop.type)
        {
            case "slingshot":
                hasSlingshot = true;
                break;
            case "kettle":
                hasKettle = true;
                break;
            default:
                return;
        }

        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new()
        {
            ["hasSlingshot"] = hasSlingshot,
            ["hasKettle"] = hasKettle,
        });
    }

    public override void RestoreState(SceneState state)
    {
        hasSlingshot = state.Get("hasSlingshot", hasSlingshot);
        hasKettle = state.Get("hasKettle", hasKettle);

        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        // The favourite is read again on every refresh, so a change made in the previous scene
        // shows up on the next refresh here.
        var favorite = GetPreviousScene<Level3Scene2>().favorite;

        // The slingshot detector opens only for Bride or Broom, and the kettle detector only for
        // Cross. Each one closes once its item has been dropped.
        slingshotDetector.gameObject.SetActive(!hasSlingshot &&
                                               (favorite == FavoriteType.Bride || favorite == FavoriteType.Broom));
        kettleDetector.gameObject.SetActive(favorite == FavoriteType.Cross && !hasKettle);

        // Each favorite selects one background. For Bride and Broom, hasSlingshot splits the
        // choice in two, and for Cross, hasKettle does. For example, Cross with hasKettle true
        // shows only bgWaterFather.
        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation((bgElopementBride,
                favorite == FavoriteType.Bride && !hasSlingshot),
            (bgFightBroom, favorite == FavoriteType.Bride && hasSlingshot),
            (bgElopementCouple, favorite == FavoriteType.Couple),
            (bgElopementBroom, favorite == FavoriteType.Broom && !hasSlingshot),
            (bgFightBride, favorite == FavoriteType.Broom && hasSlingshot),
            (bgElopementChild, favorite == FavoriteType.Slingshot),
            (bgFightFather, favorite == FavoriteType.Cross && !hasKettle),
            (bgWaterFather, favorite == FavoriteType.Cross && hasKettle),
            (bgElopementKettle, favorite == FavoriteType.Kettle),
            (bgElopementFlower, favorite == FavoriteType.Flower)
        ));

        // The splash plays after the fade, again on each animated refresh while Cross and the
        // kettle both hold.
        if (favorite == FavoriteType.Cross && hasKettle)
        {
            SFXManager.instance.Play("Splash");
        }
    }

    public override void RefreshState()
    {
        var favorite = GetPreviousScene<Level3Scene2>().favorite;

        slingshotDetector.gameObject.SetActive(!hasSlingshot &&
                                               (favorite == FavoriteType.Bride || favorite == FavoriteType.Broom));
        kettleDetector.gameObject.SetActive(favorite == FavoriteType.Cross && !hasKettle);
        ImageHelper.SetImagesActive((bgElopementBride,
                favorite == FavoriteType.Bride && !hasSlingshot),
            (bgFightBroom, favorite == FavoriteType.Bride && hasSlingshot),
            (bgElopementCouple, favorite == FavoriteType.Couple),
            (bgElopementBroom, favorite == FavoriteType.Broom && !hasSlingshot),
            (bgFightBride, favorite == FavoriteType.Broom && hasSlingshot),
            (bgElopementChild, favorite == FavoriteType.Slingshot),
            (bgFightFather, favorite == FavoriteType.Cross && !hasKettle),
            (bgWaterFather, favorite == FavoriteType.Cross && hasKettle),
            (bgElopementKettle, favorite == FavoriteType.Kettle),
            (bgElopementFlower, favorite == FavoriteType.Flower)
        );
    }
}
