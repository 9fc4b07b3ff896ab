/*
 * Plays the chosen UI sound on each OnClick message; Start can first pick the sound from the
 * attached button or toggle component.
 */
using UnityEngine;

public class UISoundTrigger : MonoBehaviour
{
    public AudioUtils.SoundType AudioToPlay = AudioUtils.SoundType.BUTTON_PRESS;
    public bool AutoDetectAudioToPlay = true;

    void Start()
    {
        // Buttons take priority over toggles, and with neither component the inspector value is
        // kept.
        if (AutoDetectAudioToPlay)
        {
            if (GetComponent<UIButtonScale>() != null || GetComponent<UIButton>() != null)
            {
                AudioToPlay = AudioUtils.SoundType.BUTTON_PRESS;
            }
            else if (GetComponent<UIToggle>() != null)
            {
                AudioToPlay = AudioUtils.SoundType.TOGGLE_PRESS;
            }
        }
    }
    void OnClick()
    {
        AudioUtils.PlaySFXSound(AudioToPlay);
    }
}
