/*
 * Shows the ending that follows from the level's favourite and from the slingshot and kettle flags
 * of Level3Scene3. The Broom branch has extra steps: dropping a flower sets hasFlower, and
 * clicking the cross moves it to the bag and clears hasCross. Both refresh paths pick exactly one
 * of eleven backgrounds. They also set the scene manager's satisfied flag, which is true only for
 * the Cross favorite with a kettle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level3Scene4 : GameScene
{
    public Image bgCryBroom, bgCryBird, bgCryFather, bgCryBride, bgBuryFlowerNoCross, bgBuryFlowerCross, bgCryMan,
        bgJailMan, bgAllHappy, bgCryDesert, bgBee;

    public Prop cross;
    public DropDetector flowerDetector;
    public bool hasFlower = false;
    /// <summary>
    /// Starts true, and only a click on the cross clears it.
    /// </summary>
    public bool hasCross = true;

    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        base.OnPropDropped(prop, detector);

        // Only a flower changes state; other drops return without a refresh.
        if (prop.type == "flower")
        {
            hasFlower = true;
        }
        else
        {
            return;
        }

        OnStateChangedWithAnimation();
    }

    public override void OnPropClicked(Prop prop)
    {
        // Clicks on any prop other than cross are ignored. Otherwise an undo point is recorded
        // before hasCross changes.
        if (prop != cross)
        {
            return;
        }

        Singleton<GameManager>.instance.AddUndoPoint(this);
        hasCross = false;
        MovePropToBag(prop);

        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new()
        {
            ["hasCross"] = hasCross,
            ["hasFlower"] = hasFlower,
        });
    }

    public override void RestoreState(SceneState state)
    {
        hasCross = state.Get("hasCross", hasCross);
        hasFlower = state.Get("hasFlower", hasFlower);

        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        // The favourite comes from two scenes back, and the slingshot and kettle flags from the
        // scene just before.
        var favorite = previous.GetPreviousScene<Level3Scene2>().favorite;
        var hasSlingshot = GetPreviousScene<Level3Scene3>().hasSlingshot;
        var hasKettle = GetPreviousScene<Level3Scene3>().hasKettle;

        // The cross is clickable only after a flower was dropped and while hasCross holds.
        // Example: Broom, no slingshot, hasFlower true and hasCross true show it.
        cross.gameObject.SetActive(favorite == FavoriteType.Broom && !hasSlingshot && hasFlower && hasCross);
        flowerDetector.gameObject.SetActive(favorite == FavoriteType.Broom && !hasSlingshot);
        // In bgCryMan's condition, && binds before ||. It therefore covers Broom with a slingshot
        // as well as Cross without a kettle.
        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation((bgCryBroom,
                favorite == FavoriteType.Bride && !hasSlingshot),
            (bgCryBird, favorite == FavoriteType.Bride && hasSlingshot),
            (bgCryFather, favorite == FavoriteType.Couple),
            (bgCryBride, favorite == FavoriteType.Broom && !hasSlingshot && !hasFlower),
            (bgBuryFlowerCross, favorite == FavoriteType.Broom && !hasSlingshot && hasFlower && hasCross),
            (bgBuryFlowerNoCross, favorite == FavoriteType.Broom && !hasSlingshot && hasFlower && !hasCross),
            (bgCryMan, favorite == FavoriteType.Broom && hasSlingshot || (favorite == FavoriteType.Cross && !hasKettle)),
            (bgJailMan, favorite == FavoriteType.Slingshot),
            (bgAllHappy, favorite == FavoriteType.Cross && hasKettle),
            (bgCryDesert, favorite == FavoriteType.Kettle),
            (bgBee, favorite == FavoriteType.Flower)
        ));

        // The jail sound plays after the fade, only for the Slingshot favorite.
        if (favorite == FavoriteType.Slingshot)
        {
            SFXManager.instance.Play("Jail");
        }

        // For example, Cross without a kettle leaves satisfied false.
        sceneManager.satisfied = favorite == FavoriteType.Cross && hasKettle;
    }

    public override void RefreshState()
    {
        var favorite = previous.GetPreviousScene<Level3Scene2>().favorite;
        var hasSlingshot = GetPreviousScene<Level3Scene3>().hasSlingshot;
        var hasKettle = GetPreviousScene<Level3Scene3>().hasKettle;

        cross.gameObject.SetActive(favorite == FavoriteType.Broom && !hasSlingshot && hasFlower && hasCross);
        flowerDetector.gameObject.SetActive(favorite == FavoriteType.Broom && !hasSlingshot);
        ImageHelper.SetImagesActive((bgCryBroom, favorite == FavoriteType.Bride && !hasSlingshot),
            (bgCryBird, favorite == FavoriteType.Bride && hasSlingshot),
            (bgCryFather, favorite == FavoriteType.Couple),
            (bgCryBride, favorite == FavoriteType.Broom && !hasSlingshot && !hasFlower),
            (bgBuryFlowerCross, favorite == FavoriteType.Broom && !hasSlingshot && hasFlower && hasCross),
            (bgBuryFlowerNoCross, favorite == FavoriteType.Broom && !hasSlingshot && hasFlower && !hasCross),
            (bgCryMan, favorite == FavoriteType.Broom && hasSlingshot ||
                       (favorite == FavoriteType.Cross && !hasKettle)),
            (bgJailMan, favorite == FavoriteType.Slingshot),
            (bgAllHappy, favorite == FavoriteType.Cross && hasKettle),
            (bgCryDesert, favorite == FavoriteType.Kettle),
            (bgBee, favorite == FavoriteType.Flower)
        );

        sceneManager.satisfied = favorite == FavoriteType.Cross && hasKettle;
    }
}
