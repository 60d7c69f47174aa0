/*
 * Holds the ordered scenes of a level and lets a scene find its neighbours by position in that
 * array. Changes to satisfied are reported to the game manager and mirrored on a toggle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SceneManager : UIBehaviour
{
    public GameScene[] scenes;
    public Toggle completedToggle;
    private bool _satisfied = false;
    public bool satisfied
    {
        get => _satisfied;
        set
        {
            // Assigning the value it already holds does not notify the game manager.
            if (_satisfied == value)
            {
                return;
            }
        
            _satisfied = value;
            Singleton<GameManager>.instance.SatisfiedChanged(this);
            completedToggle.isOn = _satisfied;
        }
    }
    public AudioSource getItemAudioSource;

    protected override void Start()
    {
        base.Start();

        // Only the first scene is initialised, with animation.
        if(scenes.Length > 0)
        {
            scenes[0].InitWithAnimation();
        }
    }

    public T GetPreviousScene<T>(GameScene scene) where T : GameScene
    {
        var index = scenes.ToList().IndexOf(scene);

        // Returns null for the first scene or for a scene not in the array; the as cast also
        // yields null when the neighbour is not a T.
        if (index <= 0)
        {
            return default;
        }
        
        return scenes[index - 1] as T;
    }

    public T GetNextScene<T>(GameScene scene) where T : GameScene
    {
        var index = scenes.ToList().IndexOf(scene);

        // Returns null past the last scene or for a scene not in the array.
        if (index + 1 >= scenes.Length || index < 0)
        {
            return default;
        }
        
        return scenes[index + 1] as T;
    }

    public void PlayGetItemAudio()
    {
        getItemAudioSource.Play();
    }
}
