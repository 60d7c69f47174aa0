using UnityEngine;

public class CompleteToggle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        var audioSource = GetComponent<AudioSource>();
        // Plays the sound only when the toggle turns on, not when it turns off.
        GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener(isOn =>
        {
            if (isOn)
                audioSource.Play();
        });
    }
}
