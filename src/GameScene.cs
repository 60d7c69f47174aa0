/*
 * Base for one screen of a level, chained to other screens by previous and next through its
 * SceneManager. A change refreshes this scene and every later one in order, because later scenes
 * read earlier scenes' state. Prop clicks and bag drops first record an undo point through
 * GameManager and then change state, and subclasses keep that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameScene : UIBehaviour
{
    public GameScene previous => sceneManager.GetPreviousScene<GameScene>(this);
    public GameScene next => sceneManager.GetNextScene<GameScene>(this);
    public SceneManager sceneManager { get; private set; }

    public T GetPreviousScene<T>() where T : GameScene => sceneManager.GetPreviousScene<T>(this);
    public T GetNextScene<T>() where T : GameScene => sceneManager.GetNextScene<T>(this);

    protected override void Awake()
    {
        base.Awake();

        sceneManager = GetComponentInParent<SceneManager>();
    }

    public virtual void OnPropDropped(Prop prop, DropDetector detector)
    {
        Singleton<GameManager>.instance.AddUndoPoint(this);
    }

    public void OnStateChanged()
    {
        // Refreshes without animation from this scene to the end of the chain; restores from undo
        // use this.
        for (var scene = this; scene != null; scene = scene.next)
            scene.RefreshState();
    }

    public void OnStateChangedWithAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(_OnStateChangedWithAnimation());
    }

    public virtual void InitWithAnimation()
    {
        StopAllCoroutines();
        StartCoroutine(_InitWithAnimation());
    }

    public IEnumerator _OnStateChangedWithAnimation()
    {
        // Input stays blocked until every scene in the chain has finished its animated refresh,
        // one after another.
        Singleton<GameManager>.instance.BlockInput(true);

        var scene = this;
        while (scene != null)
        {
            yield return StartCoroutine(scene.RefreshStateWithAnimation());
            scene = scene.next;
        }

        Singleton<GameManager>.instance.BlockInput(false);
    }

    public IEnumerator _InitWithAnimation()
    {
        Singleton<GameManager>.instance.BlockInput(true);

        var scene = this;
        while (scene != null)
        {
            yield return StartCoroutine(scene.InitStateWithAnimation());
            scene = scene.next;
        }

        Singleton<GameManager>.instance.BlockInput(false);
    }

    public virtual IEnumerator RefreshStateWithAnimation()
    {
        RefreshState();
        yield break;
    }

    public virtual IEnumerator InitStateWithAnimation()
    {
        yield return StartCoroutine(RefreshStateWithAnimation());
    }

    public virtual void RefreshState()
    {
        StopAllCoroutines();
    }

    public virtual SceneState SaveState() => default;
    public virtual void RestoreState(SceneState state) { }

    public virtual void OnPropClicked(Prop prop)
    {
        Singleton<GameManager>.instance.AddUndoPoint(this);
        MovePropToBag(prop);
        OnStateChangedWithAnimation();
    }


    public void MovePropToBag(Prop prop)
    {
        // The bag flies its own copy in from this prop's placement, so the scene prop itself only
        // needs hiding.
        Singleton<BagBoard>.instance.AddPropWithAnimation(prop);
        prop.gameObject.SetActive(false);
        sceneManager.PlayGetItemAudio();
    }
}
