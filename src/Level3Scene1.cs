/*
 * Models a photo with three states: normal, broken by a dropped slingshot, or missing after its
 * prop is clicked into the bag. Drops and clicks change photoState and start an animated refresh.
 * Save and restore carry only photoState. Both refresh paths map that state to one background and
 * decide which props and which detector are active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Level3Scene1 : GameScene
{
    public Image bg, bgBrokenPhoto, bgNoPhoto;
    public Prop photoCouple, photoGroom;
    public DropDetector slingshotDetector;
    public PhotoState photoState = PhotoState.Normal;

    public override void OnPropDropped(Prop prop, DropDetector detector)
    {
        base.OnPropDropped(prop, detector);

        // A slingshot breaks the photo only while it is Normal. Any other drop, or a second
        // slingshot, returns without refreshing.
        if (prop.type == "slingshot" && photoState == PhotoState.Normal)
        {
            photoState = PhotoState.Broken;
            SFXManager.instance.Play("BrokenGlass");
        }
        else
        {
            return;
        }

        OnStateChangedWithAnimation();
    }

    public override void OnPropClicked(Prop prop)
    {
        // The couple photo is taken only in Normal, and the groom photo only in Broken. Either
        // branch records an undo point before changing state, and any other click returns without
        // refreshing.
        if (prop == photoCouple && photoState == PhotoState.Normal)
        {
            Singleton<GameManager>.instance.AddUndoPoint(this);
            photoState = PhotoState.Missing;
            MovePropToBag(prop);
        }
        else if (prop == photoGroom && photoState == PhotoState.Broken)
        {
            Singleton<GameManager>.instance.AddUndoPoint(this);
            photoState = PhotoState.Missing;
            MovePropToBag(prop);
        }
        else
        {
            return;
        }

        OnStateChangedWithAnimation();
    }

    public override SceneState SaveState()
    {
        return new SceneState(new()
        {
            ["photoState"] = photoState,
        });
    }

    public override void RestoreState(SceneState state)
    {
        photoState = state.Get("photoState", photoState);

        OnStateChanged();
    }

    public override IEnumerator RefreshStateWithAnimation()
    {
        // At most one of the two props is visible. The detector accepts drops only while the photo
        // is Normal.
        photoCouple.gameObject.SetActive(photoState == PhotoState.Normal);
        photoGroom.gameObject.SetActive(photoState == PhotoState.Broken);
        slingshotDetector.gameObject.SetActive(photoState == PhotoState.Normal);

        // Each PhotoState value matches exactly one background, so the fade swaps one image for
        // another.
        yield return StartCoroutine(ImageHelper.SetImagesActiveWithAnimation((bg, photoState == PhotoState.Normal),
            (bgBrokenPhoto, photoState == PhotoState.Broken),
            (bgNoPhoto, photoState == PhotoState.Missing)));
    }

    public override void RefreshState()
    {
        photoCouple.gameObject.SetActive(photoState == PhotoState.Normal);
        photoGroom.gameObject.SetActive(photoState == PhotoState.Broken);
        slingshotDetector.gameObject.SetActive(photoState == PhotoState.Normal);
        ImageHelper.SetImagesActive((bg, photoState == PhotoState.Normal),
            (bgBrokenPhoto, photoState == PhotoState.Broken),
            (bgNoPhoto, photoState == PhotoState.Missing));
    }
}

public enum PhotoState
{
    Normal,
    Broken,
    Missing
}
