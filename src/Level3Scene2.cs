/*
 * Tracks the current favourite, which changes when a prop is dropped onto the scene. Each listed
 * prop type maps to a FavoriteType. The chosen value is saved, restored and shown as the single
 * matching background. Level3Scene3 and Level3Scene4 read favorite to pick their own outcome.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level3Scene2 : GameScene
{
    public Image bgBride, bgCouple, bgBroom, bgSlingshot, bgCross, bgKettle, bgFlower;
    public DropDetector propDetector;
    public FavoriteType favorite = FavoriteType.Bride;

    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        base.OnPropDropped(prop, detector);

        // Each prop type string maps to one favorite. Bride is only the starting value, and no
        // prop sets it.
        var newFavorite = prop.type switch
        {
            "photoCouple" => FavoriteType.Couple,
            "photoGroom" => FavoriteType.Broom,
            "slingshot" => FavoriteType.Slingshot,
            "cross" => FavoriteType.Cross,
            "kettle" => FavoriteType.Kettle,
            "flower" => FavoriteType.Flower,
        };

        // Dropping a prop that matches the current favourite neither refreshes nor replays the
        // fade.
        if (newFavorite == favorite)
        {
            return;
        }

        favorite = newFavorite;

        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new()
        {
            ["favorite"] = favorite,
        });
    }

    public override void RestoreState(SceneState state)
    {
        favorite = state.Get("favorite", favorite);

        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        // The detector stays enabled in every state, so the favourite can be replaced any number
        // of times.
        propDetector.gameObject.SetActive(true);

        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation((bgBride, favorite == FavoriteType.Bride),
            (bgCouple, favorite == FavoriteType.Couple),
            (bgBroom, favorite == FavoriteType.Broom),
            (bgSlingshot, favorite == FavoriteType.Slingshot),
            (bgCross, favorite == FavoriteType.Cross),
            (bgKettle, favorite == FavoriteType.Kettle),
            (bgFlower, favorite == FavoriteType.Flower)
        ));
    }

    public override void RefreshState()
    {
        propDetector.gameObject.SetActive(true);
        ImageHelper.SetImagesActive((bgBride, favorite == FavoriteType.Bride),
            (bgCouple, favorite == FavoriteType.Couple),
            (bgBroom, favorite == FavoriteType.Broom),
            (bgSlingshot, favorite == FavoriteType.Slingshot),
            (bgCross, favorite == FavoriteType.Cross),
            (bgKettle, favorite == FavoriteType.Kettle),
            (bgFlower, favorite == FavoriteType.Flower)
        );
    }
}

/// <summary>
/// Bride is the first member, and also the starting favorite in Level3Scene2.
/// </summary>
public enum FavoriteType
{
    Bride,
    Couple,
    Broom,
    Slingshot,
    Cross,
    Kettle,
    Flower
}
